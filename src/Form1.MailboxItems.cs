/*
 * Converts MAPI messages read with Aspose.Email into Exchange Web Services items and saves them
 * into a target folder, and also handles the main window's toolbar, licence, tree-check and
 * progress-display events. Each Save method takes a FolderId and a MapiMessage, casts the message
 * to its typed MAPI item where needed, copies fields onto a new EWS item bound to the shared
 * exchangeService, and calls Save. Errors are either swallowed or shown in message boxes, and none
 * is returned to the caller. The remaining handlers share form state: the license field filled by
 * LoadLicense, the ActivationStatus string set by UpdateActivationState and read by
 * UpdateTrailMessage, and the folderTree and progressForm controls switched between busy and idle
 * states.
 */
namespace QuasaNo
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.IO.Compression;
    using System.Management;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using Aspose.Email.Mapi;
    using Microsoft.Exchange.WebServices.Data;
    
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds an EWS Contact from a MAPI contact message and saves it to folderId. Fields are
        /// copied in separate try blocks with empty catches: names, professional and address data,
        /// e-mail entries, and phones with notes. A throw inside one group abandons the rest of
        /// that group, but later groups and the save still run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveContactItem(FolderId folderId, MapiMessage message)
        {
            try
            {
                // The three address entries and three e-mail entries are created up front and
                // filled piecemeal below. They are attached to the contact only at the end of
                // their groups.
                Contact contact = new Contact(exchangeService);
                PhysicalAddressEntry workAddress = new PhysicalAddressEntry();
                PhysicalAddressEntry homeAddress = new PhysicalAddressEntry();
                PhysicalAddressEntry otherAddress = new PhysicalAddressEntry();
                EmailAddress email1 = new EmailAddress();
                EmailAddress email2 = new EmailAddress();
                EmailAddress email3 = new EmailAddress();
                // A message that does not convert to a contact throws here. The outer catch shows
                // the error, and nothing is saved.
                MapiContact mapiContact = (MapiContact)message.ToMapiMessageItem();
                string displayName = mapiContact.NameInfo.DisplayName;
                // An empty display name is left unset rather than written as an empty string.
                if (!String.IsNullOrEmpty(displayName))
                {
                    try
                    {
                        contact.DisplayName = displayName;
                    }
                    catch
                    {
                    }
                }
                try
                {
                    contact.GivenName = mapiContact.NameInfo.GivenName;
                    contact.MiddleName = mapiContact.NameInfo.MiddleName;
                    contact.Surname = mapiContact.NameInfo.Surname;
                    // Files the contact as surname, comma, given name: given name "Ana" with
                    // surname "Ruiz" files as "Ruiz, Ana". This shares a try with the name parts,
                    // so a throw on any of them skips this mapping.
                    contact.FileAsMapping = FileAsMapping.SurnameCommaGivenName;
                }
                catch
                {
                }
                try
                {
                    // Each source value is copied only when it is non-empty. An absent MAPI field
                    // leaves the EWS property untouched instead of clearing it.
                    string companyName = mapiContact.ProfessionalInfo.CompanyName;
                    if (!String.IsNullOrEmpty(companyName))
                    {
                        contact.CompanyName = companyName;
                    }
                    string departmentName = mapiContact.ProfessionalInfo.DepartmentName;
                    if (!String.IsNullOrEmpty(departmentName))
                    {
                        contact.Department = departmentName;
                    }
                    string managerName = mapiContact.ProfessionalInfo.ManagerName;
                    if (!String.IsNullOrEmpty(managerName))
                    {
                        contact.Manager = managerName;
                    }
                    string officeLocation = mapiContact.ProfessionalInfo.OfficeLocation;
                    if (!String.IsNullOrEmpty(officeLocation))
                    {
                        contact.OfficeLocation = officeLocation;
                    }
                    string profession = mapiContact.ProfessionalInfo.Profession;
                    if (!String.IsNullOrEmpty(profession))
                    {
                        contact.Profession = profession;
                    }
                    string title = mapiContact.ProfessionalInfo.Title;
                    if (!String.IsNullOrEmpty(title))
                    {
                        contact.JobTitle = title;
                    }
                    string assistant = mapiContact.ProfessionalInfo.Assistant;
                    if (!String.IsNullOrEmpty(assistant))
                    {
                        contact.AssistantName = assistant;
                    }
                    // Home page and spouse name come from PersonalInfo but share this try block. A
                    // failure among the professional fields above skips them and all address
                    // handling below.
                    string businessHomePage = mapiContact.PersonalInfo.BusinessHomePage;
                    if (!String.IsNullOrEmpty(businessHomePage))
                    {
                        contact.BusinessHomePage = businessHomePage;
                    }
                    string spouseName = mapiContact.PersonalInfo.SpouseName;
                    if (!String.IsNullOrEmpty(spouseName))
                    {
                        contact.SpouseName = spouseName;
                    }
                    // The free-form Address text is written to Street first. If the dedicated
                    // Street value is also non-empty, it overwrites this further down. Example:
                    // Address "12 Elm Rd, Leeds" and Street "12 Elm Rd" leave Street as "12 Elm
                    // Rd".
                    string homeAddressText = mapiContact.PhysicalAddresses.HomeAddress.Address;
                    if (!String.IsNullOrEmpty(homeAddressText))
                    {
                        homeAddress.Street = homeAddressText;
                    }
                    string homeCity = mapiContact.PhysicalAddresses.HomeAddress.City;
                    if (!String.IsNullOrEmpty(homeCity))
                    {
                        homeAddress.City = homeCity;
                    }
                    string homeCountry = mapiContact.PhysicalAddresses.HomeAddress.Country;
                    if (!String.IsNullOrEmpty(homeCountry))
                    {
                        homeAddress.CountryOrRegion = homeCountry;
                    }
                    string homeCountryCode = mapiContact.PhysicalAddresses.HomeAddress.CountryCode;
                    // The country code is used only when no country name was found. It is appended
                    // to whatever CountryOrRegion already holds, so with nothing assigned earlier
                    // a code such as "GB" becomes the whole value.
                    if (!String.IsNullOrEmpty(homeCountryCode) && String.IsNullOrEmpty(homeCountry))
                    {
                        homeAddress.CountryOrRegion += homeCountryCode;
                    }
                    string homePostalCode = mapiContact.PhysicalAddresses.HomeAddress.PostalCode;
                    if (!String.IsNullOrEmpty(homePostalCode))
                    {
                        homeAddress.PostalCode = homePostalCode;
                    }
                    string homePostOfficeBox = mapiContact.PhysicalAddresses.HomeAddress.PostOfficeBox;
                    string.IsNullOrEmpty(homePostOfficeBox);
                    string homeState = mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince;
                    if (!String.IsNullOrEmpty(homeState))
                    {
                        homeAddress.State = homeState;
                    }
                    string homeStreet = mapiContact.PhysicalAddresses.HomeAddress.Street;
                    if (!String.IsNullOrEmpty(homeStreet))
                    {
                        homeAddress.Street = homeStreet;
                    }
                    // The business address follows the same order as the home address, with Street
                    // overriding the Address text.
                    string workAddressText = mapiContact.PhysicalAddresses.WorkAddress.Address;
                    if (!String.IsNullOrEmpty(workAddressText))
                    {
                        workAddress.Street = workAddressText;
                    }
                    string workCity = mapiContact.PhysicalAddresses.WorkAddress.City;
                    if (!String.IsNullOrEmpty(workCity))
                    {
                        workAddress.City = workCity;
                    }
                    string workCountry = mapiContact.PhysicalAddresses.WorkAddress.Country;
                    if (!String.IsNullOrEmpty(workCountry))
                    {
                        workAddress.CountryOrRegion = workCountry;
                    }
                    string workCountryCode = mapiContact.PhysicalAddresses.WorkAddress.CountryCode;
                    string.IsNullOrEmpty(workCountryCode);
                    string workPostalCode = mapiContact.PhysicalAddresses.WorkAddress.PostalCode;
                    if (!String.IsNullOrEmpty(workPostalCode))
                    {
                        workAddress.PostalCode = workPostalCode;
                    }
                    string workPostOfficeBox = mapiContact.PhysicalAddresses.WorkAddress.PostOfficeBox;
                    string.IsNullOrEmpty(workPostOfficeBox);
                    string workState = mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (!String.IsNullOrEmpty(workState))
                    {
                        workAddress.State = workState;
                    }
                    string workStreet = mapiContact.PhysicalAddresses.WorkAddress.Street;
                    if (!String.IsNullOrEmpty(workStreet))
                    {
                        workAddress.Street = workStreet;
                    }
                    // The other address uses the same pattern, with the later Street value taking
                    // precedence over Address.
                    string otherAddressText = mapiContact.PhysicalAddresses.OtherAddress.Address;
                    if (!String.IsNullOrEmpty(otherAddressText))
                    {
                        otherAddress.Street = otherAddressText;
                    }
                    string otherCity = mapiContact.PhysicalAddresses.OtherAddress.City;
                    if (!String.IsNullOrEmpty(otherCity))
                    {
                        otherAddress.City = otherCity;
                    }
                    string otherCountry = mapiContact.PhysicalAddresses.OtherAddress.Country;
                    if (!String.IsNullOrEmpty(otherCountry))
                    {
                        otherAddress.CountryOrRegion = otherCountry;
                    }
                    string otherCountryCode = mapiContact.PhysicalAddresses.OtherAddress.CountryCode;
                    string.IsNullOrEmpty(otherCountryCode);
                    string otherPostalCode = mapiContact.PhysicalAddresses.OtherAddress.PostalCode;
                    if (!String.IsNullOrEmpty(otherPostalCode))
                    {
                        otherAddress.PostalCode = otherPostalCode;
                    }
                    string otherPostOfficeBox = mapiContact.PhysicalAddresses.OtherAddress.PostOfficeBox;
                    string.IsNullOrEmpty(otherPostOfficeBox);
                    string otherState = mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince;
                    if (!String.IsNullOrEmpty(otherState))
                    {
                        otherAddress.State = otherState;
                    }
                    string otherStreet = mapiContact.PhysicalAddresses.OtherAddress.Street;
                    if (!String.IsNullOrEmpty(otherStreet))
                    {
                        otherAddress.Street = otherStreet;
                    }
                    // All three entries are stored under their keys whenever this block finishes,
                    // even if none of their fields was filled.
                    contact.PhysicalAddresses[PhysicalAddressKey.Home] = homeAddress;
                    contact.PhysicalAddresses[PhysicalAddressKey.Business] = workAddress;
                    contact.PhysicalAddresses[PhysicalAddressKey.Other] = otherAddress;
                }
                catch
                {
                }
                try
                {
                    // Each flag records whether its slot received a display name or an address. An
                    // entry is attached only when at least one part is non-empty. Example: an
                    // empty display name with a non-empty address sets the flag, and the stored
                    // entry holds the address alone.
                    bool hasEmail1 = false;
                    string email1Name = mapiContact.ElectronicAddresses.Email1.DisplayName;
                    if (!String.IsNullOrEmpty(email1Name))
                    {
                        email1.Name = email1Name;
                        hasEmail1 = true;
                    }
                    string email1Address = mapiContact.ElectronicAddresses.Email1.EmailAddress;
                    if (!String.IsNullOrEmpty(email1Address))
                    {
                        email1.Address = email1Address;
                        hasEmail1 = true;
                    }
                    bool hasEmail2 = false;
                    string email2Name = mapiContact.ElectronicAddresses.Email2.DisplayName;
                    if (!String.IsNullOrEmpty(email2Name))
                    {
                        email2.Name = email2Name;
                        hasEmail2 = true;
                    }
                    string email2Address = mapiContact.ElectronicAddresses.Email2.EmailAddress;
                    if (!String.IsNullOrEmpty(email2Address))
                    {
                        email2.Address = email2Address;
                        hasEmail2 = true;
                    }
                    bool hasEmail3 = false;
                    string email3Name = mapiContact.ElectronicAddresses.Email3.DisplayName;
                    if (!String.IsNullOrEmpty(email3Name))
                    {
                        email3.Name = email3Name;
                        hasEmail3 = true;
                    }
                    string email3Address = mapiContact.ElectronicAddresses.Email3.EmailAddress;
                    if (!String.IsNullOrEmpty(email3Address))
                    {
                        email3.Address = email3Address;
                        hasEmail3 = true;
                    }
                    // Slots are written independently. If Email1 is empty and Email3 is present,
                    // slot 1 stays unset and only slot 3 is filled.
                    if (hasEmail1)
                    {
                        contact.EmailAddresses[EmailAddressKey.EmailAddress1] = email1;
                    }
                    if (hasEmail2)
                    {
                        contact.EmailAddresses[EmailAddressKey.EmailAddress2] = email2;
                    }
                    if (hasEmail3)
                    {
                        contact.EmailAddresses[EmailAddressKey.EmailAddress3] = email3;
                    }
                }
                catch
                {
                }
                // Phone numbers go into the contact's PhoneNumbers by key, skipping empty values.
                // The two fax numbers come from ElectronicAddresses rather than Telephones.
                try
                {
                    string assistantPhone = mapiContact.Telephones.AssistantTelephoneNumber;
                    if (!String.IsNullOrEmpty(assistantPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.AssistantPhone] = assistantPhone;
                    }
                    string business2Phone = mapiContact.Telephones.Business2TelephoneNumber;
                    if (!String.IsNullOrEmpty(business2Phone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.BusinessPhone2] = business2Phone;
                    }
                    string businessPhone = mapiContact.Telephones.BusinessTelephoneNumber;
                    if (!String.IsNullOrEmpty(businessPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.BusinessPhone] = businessPhone;
                    }
                    string callbackPhone = mapiContact.Telephones.CallbackTelephoneNumber;
                    if (!String.IsNullOrEmpty(callbackPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.Callback] = callbackPhone;
                    }
                    string homeFax = mapiContact.ElectronicAddresses.HomeFax.FaxNumber;
                    if (!String.IsNullOrEmpty(homeFax))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.HomeFax] = homeFax;
                    }
                    string businessFax = mapiContact.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (!String.IsNullOrEmpty(businessFax))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.BusinessFax] = businessFax;
                    }
                    string carPhone = mapiContact.Telephones.CarTelephoneNumber;
                    if (!String.IsNullOrEmpty(carPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.CarPhone] = carPhone;
                    }
                    string companyMainPhone = mapiContact.Telephones.CompanyMainTelephoneNumber;
                    if (!String.IsNullOrEmpty(companyMainPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.CompanyMainPhone] = companyMainPhone;
                    }
                    string home2Phone = mapiContact.Telephones.Home2TelephoneNumber;
                    if (!String.IsNullOrEmpty(home2Phone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.HomePhone2] = home2Phone;
                    }
                    string homePhone = mapiContact.Telephones.HomeTelephoneNumber;
                    if (!String.IsNullOrEmpty(homePhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.HomePhone] = homePhone;
                    }
                    string isdnNumber = mapiContact.Telephones.IsdnNumber;
                    if (!String.IsNullOrEmpty(isdnNumber))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.Isdn] = isdnNumber;
                    }
                    string mobilePhone = mapiContact.Telephones.MobileTelephoneNumber;
                    if (!String.IsNullOrEmpty(mobilePhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.MobilePhone] = mobilePhone;
                    }
                    string otherPhone = mapiContact.Telephones.OtherTelephoneNumber;
                    if (!String.IsNullOrEmpty(otherPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.OtherTelephone] = otherPhone;
                    }
                    string pagerPhone = mapiContact.Telephones.PagerTelephoneNumber;
                    if (!String.IsNullOrEmpty(pagerPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.Pager] = pagerPhone;
                    }
                    string primaryPhone = mapiContact.Telephones.PrimaryTelephoneNumber;
                    if (!String.IsNullOrEmpty(primaryPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.PrimaryPhone] = primaryPhone;
                    }
                    string radioPhone = mapiContact.Telephones.RadioTelephoneNumber;
                    if (!String.IsNullOrEmpty(radioPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.RadioPhone] = radioPhone;
                    }
                    string telexNumber = mapiContact.Telephones.TelexNumber;
                    if (!String.IsNullOrEmpty(telexNumber))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.Telex] = telexNumber;
                    }
                    string ttyTddPhone = mapiContact.Telephones.TtyTddPhoneNumber;
                    if (!String.IsNullOrEmpty(ttyTddPhone))
                    {
                        contact.PhoneNumbers[PhoneNumberKey.TtyTddPhone] = ttyTddPhone;
                    }
                    // Initials, nickname and body share the phone block's try. A throw on any
                    // phone assignment above leaves them unset.
                    string initials = mapiContact.NameInfo.Initials;
                    if (!String.IsNullOrEmpty(initials))
                    {
                        contact.Initials = initials;
                    }
                    string nickname = mapiContact.NameInfo.Nickname;
                    if (!String.IsNullOrEmpty(nickname))
                    {
                        contact.NickName = nickname;
                    }
                    string body = mapiContact.Body;
                    if (!String.IsNullOrEmpty(body))
                    {
                        contact.Body = body;
                    }
                }
                catch
                {
                }
                // Save runs even after field groups have failed, so a partly filled contact can
                // still be stored. A save error is shown and the method ends.
                try
                {
                    contact.Save(folderId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Creates an EWS Appointment from a MAPI calendar message. Unlike the contact and task
        /// paths, any failure while copying fields shows the error and returns without saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveAppointmentItem(FolderId folderId, MapiMessage message)
        {
            try
            {
                Appointment appointment = new Appointment(exchangeService);
                try
                {
                    // The cast sits inside the inner try. A message that is not a calendar item
                    // therefore reports the cast error and skips the save.
                    MapiCalendar calendar = (MapiCalendar)message.ToMapiMessageItem();
                    appointment.Body = calendar.Body;
                    // Each attachment is added by file name and bytes in its own try. One failing
                    // attachment is skipped while the rest are still added.
                    if (calendar.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attachment in calendar.Attachments)
                        {
                            try
                            {
                                appointment.Attachments.AddFileAttachment(attachment.FileName, attachment.BinaryData);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // These are set after the attachment loop. An exception escaping the loop
                    // would leave them unset and end the method through the catch below.
                    appointment.Start = calendar.StartDate;
                    appointment.Subject = calendar.Subject;
                    appointment.Location = calendar.Location;
                    appointment.End = calendar.EndDate;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    // Returning here means nothing is saved when any field copy fails, even if
                    // other fields were already set.
                    return;
                }
                try
                {
                    appointment.Save(folderId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Saves a message as an EWS e-mail item in folderId, with a text body, the subject and
        /// item class "IPM.Note". The source is used as a MapiMessage directly, with no typed cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveNoteItem(FolderId folderId, MapiMessage message)
        {
            try
            {
                EmailMessage email = new EmailMessage(exchangeService);
                try
                {
                    // The body is sent as text-typed content. If any of these three assignments
                    // throws, the rest are skipped silently and the save below still runs.
                    email.Body = new MessageBody(BodyType.Text, message.Body);
                    // The item class is set explicitly to the fixed value, whatever class the
                    // source message had.
                    email.ItemClass = "IPM.Note";
                    email.Subject = message.Subject;
                }
                catch
                {
                }
                try
                {
                    email.Save(folderId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Creates an EWS Task from a MAPI task message, copies body, attachments, start date,
        /// subject and due date, then saves it. The cast sits outside the inner try, so a non-task
        /// message goes to the outer catch and is reported without saving. Field errors inside the
        /// inner try are swallowed, and the save still runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveTaskItem(FolderId folderId, MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task task = new Microsoft.Exchange.WebServices.Data.Task(exchangeService);
                MapiTask mapiTask = (MapiTask)message.ToMapiMessageItem();
                try
                {
                    task.Body = mapiTask.Body;
                    // The Count check only skips an empty loop. Each add has its own try, so one
                    // bad attachment does not stop the others.
                    if (mapiTask.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attachment in mapiTask.Attachments)
                        {
                            try
                            {
                                task.Attachments.AddFileAttachment(attachment.FileName, attachment.BinaryData);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Dates and subject are assigned after the attachments. If anything in this
                    // block throws, the remaining assignments are skipped but the save below still
                    // runs.
                    task.StartDate = mapiTask.StartDate;
                    task.Subject = mapiTask.Subject;
                    task.DueDate = mapiTask.DueDate;
                }
                catch
                {
                }
                try
                {
                    task.Save(folderId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Performs the same steps as SaveTaskItem, line for line: casts to MapiTask, copies body,
        /// attachments, start, subject and due date, and saves to folderId. A change to how tasks
        /// are mapped has to be made in both methods to keep them alike.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveTodoItem(FolderId folderId, MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task task = new Microsoft.Exchange.WebServices.Data.Task(exchangeService);
                MapiTask mapiTask = (MapiTask)message.ToMapiMessageItem();
                try
                {
                    task.Body = mapiTask.Body;
                    if (mapiTask.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attachment in mapiTask.Attachments)
                        {
                            try
                            {
                                task.Attachments.AddFileAttachment(attachment.FileName, attachment.BinaryData);
                            }
                            catch
                            {
                            }
                        }
                    }
                    task.StartDate = mapiTask.StartDate;
                    task.Subject = mapiTask.Subject;
                    task.DueDate = mapiTask.DueDate;
                }
                catch
                {
                }
                try
                {
                    task.Save(folderId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Opens the Office 365 export dialog modally, but only when the folder tree has at least
        /// one node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExportClick(Object sender, EventArgs e)
        {
            if (folderTree.Nodes.Count == 0)
            {
                return;
            }

            // Cleared before each dialog so a value from an earlier run does not carry over. The
            // closed handler below may set it again.
            isCancelled = false;
            using (ExportToOffice365 exportForm = new ExportToOffice365())
            {
                exportForm.StartPosition = FormStartPosition.CenterParent;
                // Strips directory and extension from SourceFilePath: "D:\data\box.pst" gives
                // "box".
                SourceFileName = Path.GetFileNameWithoutExtension(SourceFilePath);
                exportForm.server_type = "Office365";
                exportForm.ProductInfo = product;
                // Sets isCancelled to true only when the dialog reports finished; otherwise the
                // false set above remains. ShowDialog blocks until the form closes, so this
                // handler runs before the using block disposes the dialog.
                exportForm.FormClosed += delegate (Object closedSender, FormClosedEventArgs closedArgs)
                {
                    if (exportForm.finished)
                    {
                        isCancelled = true;
                    }
                };
                exportForm.ShowDialog();
            }
        }

        /// <summary>
        /// Starts product.pd_buyurl through the shell, so the system's registered handler opens it.
        /// OnPurchaseClick does exactly the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBuyClick(Object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(product.pd_buyurl);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPurchaseClick(Object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(product.pd_buyurl);
        }
        
        /// <summary>
        /// Opens product.pd_helpurl through the shell in the same way as the purchase handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHelpClick(Object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(product.pd_helpurl);
        }
        
        /// <summary>
        /// The Register and Activate handlers both lead to ShowActivationForm, so they behave
        /// identically.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRegisterClick(Object sender, EventArgs e)
        {
            ShowActivationForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActivateClick(Object sender, EventArgs e)
        {
            ShowActivationForm();
        }

        /// <summary>
        /// Both close handlers call Close, which raises the form's normal closing events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCloseClick(Object sender, EventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExitToolClick(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Replaces the license field with whatever Lisense.Load returns, which may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLicense()
        {
            license = Lisense.Load();
        }

        /// <summary>
        /// Reloads the licence on every call. The software counts as activated only when a licence
        /// exists and Fits accepts the current machine id. A null licence returns false without
        /// calling Fits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool software_activation()
        {
            LoadLicense();
            return license != null && license.Fits(Lisense.GetMachineId());
        }
        
        /// <summary>
        /// Copies the node's checked state to each of its descendants between StartTreeUpdate and
        /// EndTreeUpdate. Control.Invoke runs each delegate synchronously, so the begin step
        /// finishes before propagation starts and the end step runs after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAfterNodeCheck(Object sender, TreeViewEventArgs e)
        {
            folderTree.Invoke(new MethodInvoker(StartTreeUpdate));
            if (e.Node.Checked)
            {
                SetNodeChecked(e.Node, true);
            }
            else
            {
                SetNodeChecked(e.Node, false);
            }

            folderTree.Invoke(new MethodInvoker(EndTreeUpdate));
        }
        
        /// <summary>
        /// Walks the subtree depth first, setting Checked on each child before descending into it.
        /// A leaf returns false at once. Setting Checked in code raises the tree's check events for
        /// that child as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetNodeChecked(TreeNode node, bool isChecked)
        {
            if (node.Nodes.Count == 0)
            {
                return false;
            }

            foreach (TreeNode child in node.Nodes)
            {
                child.Checked = isChecked;
                if (SetNodeChecked(child, isChecked))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs the same propagation as OnAfterNodeCheck, but bracketed by BeginTreeUpdate and
        /// FinishTreeUpdate and taking a cancelable event. It never sets e.Cancel, so the check
        /// change always goes ahead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNodeCheckChanging(Object sender, TreeViewCancelEventArgs e)
        {
            folderTree.Invoke(new MethodInvoker(BeginTreeUpdate));

            if (e.Node.Checked)
            {
                SetNodeChecked(e.Node, true);
            }
            else
            {
                SetNodeChecked(e.Node, false);
            }

            folderTree.Invoke(new MethodInvoker(FinishTreeUpdate));
        }
        
        /// <summary>
        /// Switches the progress bar to blocks and expands every node so all folders are visible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowExpandedTree()
        {
            progressForm.ProgressStyle = ProgressBarStyle.Blocks;
            folderTree.ExpandAll();
        }
        
        /// <summary>
        /// Pairs with EndBusyState. This one shows the wait cursor, uses block progress style and
        /// disables the tree. EndBusyState re-enables the tree, restores the default cursor and
        /// switches to marquee. An unpaired call leaves the tree disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginBusyState()
        {
            Cursor = Cursors.WaitCursor;
            progressForm.ProgressStyle = ProgressBarStyle.Blocks;
            folderTree.Enabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndBusyState()
        {
            folderTree.Enabled = true;
            Cursor = Cursors.Default;
            progressForm.ProgressStyle = ProgressBarStyle.Marquee;
            return;
        }
        
        /// <summary>
        /// Sets marquee style only, without touching the cursor or the tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowMarqueeProgress()
        {
            progressForm.ProgressStyle = ProgressBarStyle.Marquee;
        }
        
        /// <summary>
        /// Refreshes licence state through software_activation. It then sets ActivationStatus, the
        /// window title, and visibility of the buy button, file menu, both separators and export
        /// button. Example: a pd_title of "X" gives "X Professional - Trial" when unlicensed and "X
        /// Professional - Registered" when licensed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateActivationState()
        {
            if (!software_activation())
            {
                // "TRAIL" is the exact value UpdateTrailMessage compares against, so the two
                // literals must stay identical.
                ActivationStatus = "TRAIL";
                Text = product.pd_title + " Professional - Trial";
                BuyToolButton.Visible = true;
                FileMenuItem.Visible = true;
                FirstToolSeparator.Visible = true;
                SecondToolSeparator.Visible = true;
                ExportToolButton.Visible = true;
            }
            else
            {
                ActivationStatus = "LICENSE";
                Text = product.pd_title + " Professional - Registered";
                BuyToolButton.Visible = false;
                FileMenuItem.Visible = false;
                FirstToolSeparator.Visible = false;
                SecondToolSeparator.Visible = false;
                ExportToolButton.Visible = false;
            }
        }

        /// <summary>
        /// Both status setters write fixed strings to progressForm.prStatus and change no other
        /// state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetStatusBusy()
        {
            progressForm.prStatus = "Uncheck the Desired Mailboxes for Migration";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetStatusReady()
        {
            progressForm.prStatus = "Effortless Exchange Server to Office 365 Migration";
        }

        /// <summary>
        /// Shows the purchase prompt only when ActivationStatus equals "TRAIL" and clears it
        /// otherwise. UpdateActivationState must have run first for the text to match the current
        /// licence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTrailMessage()
        {
            if (ActivationStatus == "TRAIL")
            {
                progressForm.trailMessage1 = "Purchase Full Version to Enable All Features!";
            }
            else
            {
                progressForm.trailMessage1 = "";
            }

            // The tree is disabled in both branches. Re-enabling is left to EndBusyState or
            // another caller.
            folderTree.Enabled = false;
        }
        
        /// <summary>
        /// Both of these FormClosed handlers are empty, so attaching either has no effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIgnoredFormClosed(Object sender, FormClosedEventArgs e)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIgnoredFormClosedAlt(Object sender, FormClosedEventArgs e)
        {
        }
        
        /// <summary>
        /// Has the same effect as ShowMarqueeProgress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetMarqueeProgress()
        {
            progressForm.ProgressStyle = ProgressBarStyle.Marquee;
        }
        
        /// <summary>
        /// Suspends tree repainting. WinForms keeps it suspended until a matching EndUpdate, so
        /// calls must stay balanced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartTreeUpdate()
        {
            folderTree.BeginUpdate();
        }
    }
}
