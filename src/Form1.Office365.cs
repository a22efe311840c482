/*
 * Drives the export of a loaded mailbox tree to Exchange Online: menu handlers open modal dialogs,
 * and each dialog's FormClosed handler hands control to thread-action methods. The background
 * conversion walks every checked entry of folderList, parses its EML files with LumiSoft, rebuilds
 * each one as an Aspose MapiMessage and passes it to SaveMessageByClass. SaveMessageByClass routes
 * by class string, and plain mail goes through UploadMessageToFolder, which writes a temporary EML
 * under outputFolder and saves its MIME bytes through EWS. The members share exchangeService,
 * selectedFolder, outputFolder and progressForm. GetTargetFolder must set selectedFolder for a
 * folder before any of that folder's messages are saved.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using Aspose.Email;
using Aspose.Email.Mapi;
using System.Runtime.CompilerServices;
using Migration.Dialogs;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Opens the export-options dialog only when the folder tree has at least one node. The
        /// real work starts from the dialog's FormClosed handler rather than from this method.
        /// </summary>
        private void OnExportOptionClick(object sender, EventArgs e)
        {
            if (folderTree.Nodes.Count == 0)
                return;
            // Clears any earlier cancel request so the next export starts fresh.
            isCancelled = false;
            using (ExportOption frm = new ExportOption())
            {
                frm.StartPosition = FormStartPosition.CenterParent;

                // Strips directory and extension from SourceFilePath, so a path such as
                // C:\data\box.pst gives "box".
                SourceFileName = Path.GetFileNameWithoutExtension(SourceFilePath);

                frm.ProductInfo = product;
                // FormClosed is raised while ShowDialog is still closing, before the using block
                // disposes the dialog, so the handler can still read the dialog's fields.
                frm.FormClosed += new FormClosedEventHandler(frmExportOption_FormClosed);

                frm.ShowDialog();
            }

        }

        /// <summary>
        /// Shows the About dialog with product, license and registration state. When it closes,
        /// OnIgnoredFormClosed is called.
        /// </summary>
        private void OnAboutMenuClick(object sender, EventArgs e)
        {
          
            AboutDialog frm = new AboutDialog();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.SetProduct(product);
            frm.SetLicense(license);
            frm.SetRegistration(ActivationStatus);

            frm.FormClosed += new FormClosedEventHandler(
               OnIgnoredFormClosed);

            frm.ShowDialog();
            
        }

        /// <summary>
        /// Same as OnAboutMenuClick except that the close event goes to OnIgnoredFormClosedAlt.
        /// </summary>
        private void OnAboutToolClick(object sender, EventArgs e)
        {
            AboutDialog frm = new AboutDialog();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.SetProduct(product);
            frm.SetLicense(license);
            frm.SetRegistration(ActivationStatus);

            frm.FormClosed += new FormClosedEventHandler(
               OnIgnoredFormClosedAlt);

            frm.ShowDialog();
        }



        /// <summary>
        /// Opens the Exchange Online export dialog with the same empty-tree guard and cancel reset
        /// as OnExportOptionClick.
        /// </summary>
        private void OnExportToOffice365Click(object sender, EventArgs e)
        {
            if (folderTree.Nodes.Count == 0)
                return;
            isCancelled = false;
            using (ExportToOffice365 frm = new ExportToOffice365())
            {
                frm.StartPosition = FormStartPosition.CenterParent;

                SourceFileName = Path.GetFileNameWithoutExtension(SourceFilePath);
                // Marks the dialog's target server type as "office365" before it is shown.
                frm.server_type = "office365";

                frm.ProductInfo = product;
                frm.FormClosed += new FormClosedEventHandler(frmExportToOffice365_FormClosed);

                frm.ShowDialog();
            }

        }

        #region "+ Form Events +"

        /// <summary>
        /// Passes the closing options dialog and its close arguments to ThreadAction.
        /// </summary>
        private void frmExportOption_FormClosed(object sender, FormClosedEventArgs  e)
        {
                ThreadAction((ExportOption)sender, e);
            
        }

        /// <summary>
        /// Passes the closing Office 365 dialog to ThreadActionExchangeOnline, which receives the
        /// still-live dialog instance.
        /// </summary>
        private void frmExportToOffice365_FormClosed(object sender, FormClosedEventArgs e)
        { 

            ThreadActionExchangeOnline((ExportToOffice365)sender, e);

        }

        #endregion

        #region "+ Thread Actions +"
        /// <summary>
        /// Walks a separator-delimited path down from the mailbox's message folder root, reusing
        /// matching child folders and creating the missing ones, and returns the deepest folder.
        /// Given "\Inbox\Work", the empty first segment is skipped, an existing "Inbox" is reused,
        /// and "Work" is created under it if absent. New folders take the normalized class. Both
        /// catch blocks rethrow, so any EWS failure reaches the caller unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Folder EnsureFolderPath(string strPath, string Folderclass)
        {
            try
            {
                string[] farray;
                char[] strDelimiter = { Path.DirectorySeparatorChar };

                // Splits on the platform directory separator, so a leading separator yields an
                // empty first segment that the loop skips.
                farray = strPath.Split(strDelimiter);

                // Normalizes the requested class into one of a few base classes. Any class not
                // listed here falls through to IPF.Note.
                if ((Folderclass == "IPF.Contact.MOC.QuickContacts") || (Folderclass == "IPF.Contact.MOC.ImContactList"))
                    Folderclass = "IPF.Contact";
                else if ((Folderclass == "IPF.StickyNote") || (Folderclass == "IPF.StickyNote.Purple"))
                    Folderclass = "IPF.StickyNote";
                else if ((Folderclass == "IPF.Contact.GAL") || (Folderclass == "IPF.Appointment.OutlookHomepage"))
                    Folderclass = "IPF.Appointment";
                else if ((Folderclass == "IPF.Note.SMS") || (Folderclass == "IPF.SMSTEXT"))
                    Folderclass = "IPF.Note.SMS";
                else if ((Folderclass == "IPF.Task") || (Folderclass == "IPF.Task.Recurring"))
                    Folderclass = "IPF.Task";
                else
                    Folderclass = "IPF.Note";


                // The walk always starts at the message folder root, so the path is taken relative
                // to it.
                Folder folderparent = Folder.Bind(exchangeService, WellKnownFolderName.MsgFolderRoot);
                foreach (string ftext in farray)
                {
                    if (!string.IsNullOrEmpty(ftext))
                    {
                        if (exchangeService != null)
                        {
                            try
                            {
                                // Asks for every child of the current parent in one page, using a
                                // view size of Int32.MaxValue.
                                FindFoldersResults subfolders = exchangeService.FindFolders(folderparent.Id, new FolderView(Int32.MaxValue));
                                bool flagsubfolder = false;
                                foreach (Folder f in subfolders)
                                {
                                    // Matching is by exact, case-sensitive display name. If
                                    // several children share the name, the last one listed becomes
                                    // the parent.
                                    if (f.DisplayName == ftext)
                                    {
                                        flagsubfolder = true;
                                        folderparent = f;   
                                    }
                                }
                                // When no child matched, a folder with this segment's name is
                                // created under the current parent, and the walk continues inside
                                // it.
                                if (!flagsubfolder)
                                {
                                    if (Folderclass == "")
                                    {
                                        if (ftext == "緑剫釚")
                                        {
                                            Folderclass = "IPF.Contact";
                                        }
                                        else if (ftext == "竂堊煪")
                                        {
                                            Folderclass = "IPF.Appointment";
                                        }
                                        else if (ftext == "翫櫥墮")
                                        {
                                            Folderclass = "IPF.Note";
                                        }
                                        else if (ftext == "猼堯剄")
                                        {
                                            Folderclass = "IPF.Note.SMS";
                                        }
                                        else if (ftext == "躓跢蹩")
                                        {
                                            Folderclass = "IPF.StickyNote";
                                        }
                                        else if (ftext == "緑婕墮")
                                        {
                                            Folderclass = "IPF.Task";
                                        }
                                        else
                                        {
                                            Folderclass = "IPF.Note";
                                        }

                                    }
                                    Folder NewFolder = new Folder(exchangeService);
                                    NewFolder.DisplayName = ftext;
                                    NewFolder.FolderClass = Folderclass;
                                    // Save with the parent's id creates the folder on the server.
                                    // The new object then serves as the parent for the next
                                    // segment.
                                    NewFolder.Save(folderparent.Id);
                                    folderparent = NewFolder;
                                }

                            }
                            catch (Exception)
                            {
                                throw;
                            }

                        }
                    }
                }
                // With an empty or separator-only path, no segment is processed and the root
                // folder itself is returned.
                return folderparent;
            }
            catch (Exception)
            {
                throw;
            }
            

        }
        /// <summary>
        /// Wraps EnsureFolderPath so a failed path walk does not abort the caller. The error is
        /// shown and the Inbox is used instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Folder GetTargetFolder(string strPath, string Folderclass)
        {
            Folder fldresult = null;
            try
            {
              fldresult=  EnsureFolderPath(strPath, Folderclass);
                return fldresult;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // This fallback bind is outside any try. If it also fails, the exception reaches
                // the caller, and ConvertMailboxInBackground's outer catch then ends the whole
                // run.
                fldresult = Folder.Bind(exchangeService, WellKnownFolderName.Inbox);
                return fldresult;
            }





        }
        /// <summary>
        /// DoWork handler for the upload. For each checked folder it loads the folder's EML paths,
        /// resolves or creates the matching Exchange folder, converts and saves each message, and
        /// updates the progress form through Invoke when called off the UI thread. At the end it
        /// loads a placeholder page into the preview browser and re-enables the tree. Any exception
        /// that escapes the per-message handling ends the run with a message box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertMailboxInBackground(object sender, DoWorkEventArgs e)
        {
            // Without a connected service nothing is converted, and the tree is not re-enabled
            // here.
            if (exchangeService == null)
                return;
            try
            {


                // Switches the progress bar to marquee style on the UI thread, either through
                // ResetMarqueeProgress or directly when already on it.
                MethodInvoker treemi = null;
                if (folderTree.InvokeRequired)
                    folderTree.Invoke(treemi = new MethodInvoker(ResetMarqueeProgress));
                else
                    progressForm.ProgressStyle = ProgressBarStyle.Marquee;


                // Only nodes the user checked in the tree are exported.
                foreach (clsFolderList fl in folderList)
                {
                    if (fl.TreeNode.Checked)
                    {
                     
                        // Fresh lists are created for every folder before ProcessFolder runs, so
                        // nothing carries over from the previous folder. The code below then reads
                        // fl.MessageEMLList.
                        mimeList = new List<Mime>();
                        emlFilePaths = new List<string>();
                        messageHeaders = new List<clsMessageHeader>();
                        ProcessFolder(fl);

                        string pathseat = "";
                        string pathresult = "";
                        if (fl.MessageEMLList != null)
                        {
                            if (fl.MessageEMLList.Count == 1)
                            {
                                pathseat = currentFolderPath;
                                pathresult = fl.TreeNode.FullPath;
                            }
                            else
                            {
                                pathseat = currentFolderPath;
                                pathresult = fl.TreeNode.FullPath;
                            }
                            // Removes every occurrence of currentFolderPath from the node's full
                            // path. For example, "Root\Inbox\Work" with currentFolderPath "Root"
                            // gives "\Inbox\Work".
                            string foldername = pathresult.Replace(currentFolderPath, "");
                            // Sets the shared selectedFolder that SaveMessageByClass writes into
                            // for every message of this folder.
                            selectedFolder = GetTargetFolder(foldername, "IPF.Note");
                            try
                            {
                                if (fl.MessageEMLList.Count() > 0)
                                {
                                    //파일갯수 구하기
                                    int countfile = fl.MessageEMLList.Count();
                                    MethodInvoker mi = null;
                                    if (folderTree.InvokeRequired)
                                        folderTree.Invoke(mi = delegate ()
                                        {
                                            // Sizes the progress bar to this folder's file count
                                            // and shows which source folder is being read.
                                            progressForm.ProgressMaximumValue = countfile;
                                            progressForm.prStatus = "Pegando do pasta de origem - " + pathseat + " para o pasta de destino -  ";
                                        });
                                    else
                                    {
                                        progressForm.ProgressMaximumValue = countfile;
                                        progressForm.prStatus = "Pegando do pasta de origem - " + pathseat + " para o pasta de destino -  ";
                                    }
                                    if (countfile > 0)
                                    {
                                        int i = 0;

                                        foreach (string emlPath in fl.MessageEMLList)
                                        {
                                            i++;
                                            // Unless ActivationStatus equals this exact string,
                                            // each folder stops after its first 30 files, because
                                            // i reaches 31 before the 31st file is touched.
                                            if ((ActivationStatus!="AplicarCondição")&&(i>30))
                                                break;
                                            try
                                            {
                                                string subj = "";
                                                // Each EML file is parsed on its own. A parse or
                                                // save failure shows a message and moves on to the
                                                // next file, and i has already counted it.
                                                Mime miMime = Mime.Parse(emlPath);
                                                MimeEntity[] miMimeEntry = miMime.MimeEntities;
                                                MapiMessage MailMessage = new MapiMessage();
                                                if (miMimeEntry != null)
                                                {
                                                    try
                                                    {
                                                        // Header copy and the read flag are best-effort, and
                                                        // a failure leaves the subject empty for the
                                                        // progress text.
                                                        GetMessageHeader(miMime, MailMessage);

                                                        subj = miMime.MainEntity.Subject;
                                                        MailMessage.SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                    }
                                                    catch { }
                                                    // Only attachments that carry a Content-Disposition
                                                    // filename are copied.
                                                    int attachlen = miMime.Attachments.Length;
                                                    for (int ci = 0; ci < attachlen; ci++)
                                                    {
                                                        if (miMime.Attachments[ci].ContentDisposition_FileName != null)
                                                        {
                                                            try
                                                            {
                                                                MailMessage.Attachments.Add(miMime.Attachments[ci].ContentDisposition_FileName, miMime.Attachments[ci].Data);
                                                            }
                                                            catch
                                                            {
                                                                try
                                                                {
                                                                    // If adding the decoded data throws, the
                                                                    // still-encoded bytes are tried before the
                                                                    // attachment is silently dropped.
                                                                    MailMessage.Attachments.Add(miMime.Attachments[ci].ContentDisposition_FileName, miMime.Attachments[ci].DataEncoded);
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                    try
                                                    {
                                                        // Body priority runs HTML first, then plain text.
                                                        // Plain text that contains "</div>" is stored as
                                                        // HTML.
                                                        if (miMime.BodyHtml != null)
                                                        {
                                                            MailMessage.SetBodyContent(miMime.BodyHtml, Aspose.Email.Mapi.BodyContentType.Html);
                                                        }
                                                        else if (miMime.BodyText != null)
                                                        {
                                                            if (miMime.BodyText.Contains("</div>"))
                                                            {
                                                                MailMessage.SetBodyContent(miMime.BodyText, Aspose.Email.Mapi.BodyContentType.Html);
                                                            }
                                                            else
                                                            {
                                                                MailMessage.SetBodyContent(miMime.BodyText, Aspose.Email.Mapi.BodyContentType.PlainText);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With neither body present, every entity that has
                                                            // data and is not an attachment is set as an RTF
                                                            // body in turn. The last such entity therefore wins.
                                                            int mcCount = miMime.MimeEntities.Length;
                                                            if (mcCount > 0)
                                                            {
                                                                for (int mi1 = 0; mi1 < mcCount; mi1++)
                                                                {
                                                                    var miMimeEntity = miMime.MimeEntities[mi1];
                                                                    if (miMimeEntity.Data != null && Array.IndexOf(miMime.Attachments, miMimeEntity) < 0)
                                                                    {
                                                                        byte[] bytes = miMimeEntity.Data;
                                                                        MailMessage.SetBodyContent(BytesToText(bytes), Aspose.Email.Mapi.BodyContentType.Rtf);
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                    catch { }
                                                }
                                                // Routing uses the class string the MapiMessage
                                                // reports. Save failures are swallowed inside
                                                // SaveMessageByClass.
                                                SaveMessageByClass(MailMessage.MessageClass, MailMessage);
                                                MethodInvoker fmi = null;
                                                if (folderTree.InvokeRequired)
                                                    folderTree.Invoke(fmi = delegate ()
                                                    {
                                                        // Progress shows the running count i, which includes
                                                        // files that failed, next to the subject.
                                                        progressForm.ProgressValue = i;
                                                        progressForm.prStatus = @"" + i + @" - " + subj + @" para o pasta de destino -  ";
                                                    });
                                                else
                                                {
                                                    progressForm.ProgressValue = i;
                                                    progressForm.prStatus = @"" + i + @" - " + subj + @" para o pasta de destino -  ";
                                                }

                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                            // Drops this folder's message lists once it is done, so they are not
                            // held while the following folders are processed.
                            fl.MessageEMLList = null;
                            fl.MessageList = null;
                            fl.MessageHeaderList = null;
                        }
                    }
                }
                // outputFolder is joined by plain concatenation, so it must already end with a
                // separator.
                string sourcepathname = outputFolder + @"sourcepath.html";
                if (File.Exists(sourcepathname))
                    File.Delete(sourcepathname);
                // Overwrites the file with a minimal HTML page, which the preview browser then
                // displays in place of any earlier message.
                using (StreamWriter writer = new StreamWriter(sourcepathname, false, Encoding.UTF8))

                {
                    writer.Write(@"<html></html>");
                    writer.Close();
                }
                MethodInvoker ts = null;
                if (folderTree.InvokeRequired)
                    folderTree.Invoke(ts = delegate ()
                    {

                        // Navigation and re-enabling happen on the UI thread that owns
                        // previewBrowser and folderTree.
                        if ((sourcepathname != "") && (File.Exists(sourcepathname)))
                        {
                            previewBrowser.Url = new Uri(sourcepathname);
                        }
                        folderTree.Enabled = true;
                    });
                else
                {
                    if ((sourcepathname != "") && (File.Exists(sourcepathname)))
                    {
                        previewBrowser.Url = new Uri(sourcepathname);
                    }
                    folderTree.Enabled = true;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Dispatches a converted message to the saver for its class, always targeting the shared
        /// selectedFolder. Nothing is saved while selectedFolder is null, and all exceptions are
        /// swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveMessageByClass(string fclass, MapiMessage newmessage)
        {
            try
            {
                if (selectedFolder != null)
                {
                    try
                    {
                        // Mail classes, and any class not matched below, go through the MIME
                        // upload path. Appointments, contacts, tasks and sticky notes each have
                        // their own saver.
                        if ((fclass == "IPF.Note")||(fclass == "IPF.Note.SMIME"))
                        {
                            UploadMessageToFolder(selectedFolder.Id, newmessage);
                        }
                        else if ((fclass == "IPF.Appointment")||(fclass== "IPF.Appointment.OutlookHomepage"))
                        {
                            SaveAppointmentItem(selectedFolder.Id, newmessage);
                        }
                        else if (fclass == "IPF.Contact")
                        {
                            SaveContactItem(selectedFolder.Id, newmessage);
                        }
                        else if (fclass == "IPF.Task")
                        {
                            SaveTodoItem(selectedFolder.Id, newmessage);
                        }
                        else if (fclass == "IPF.StickyNote")
                        {
                            SaveNoteItem(selectedFolder.Id,newmessage);
                        }
                        else
                        {
                            UploadMessageToFolder(selectedFolder.Id, newmessage);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Produces an 8-character uppercase hex token by XORing the four 32-bit words of a new
        /// random GUID. For example, words 1, 2, 4 and 8 give 0xF and "0000000F".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFormNumber()
        {
            Guid g = Guid.NewGuid();
            byte[] _ba = g.ToByteArray();
            UInt32 _a = BitConverter.ToUInt32(_ba, 0) ^ BitConverter.ToUInt32(_ba, 4) ^ BitConverter.ToUInt32(_ba, 8) ^ BitConverter.ToUInt32(_ba, 12);

            String _majrevno = _a.ToString("X8");
            return _majrevno;
        }


        /// <summary>
        /// Uploads one message by saving it as EML to a temporary file, loading those bytes as the
        /// EWS MimeContent, and saving the item into the given folder. Errors are shown in a
        /// message box and are not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UploadMessageToFolder(FolderId folder, MapiMessage newmessage)
        {
            try
            { 
               // A random GetFormNumber token gives each message its own temporary file name in
               // outputFolder.
               string smcfilename = outputFolder + @"EML_" + GetFormNumber() + @".eml";
                newmessage.Save(smcfilename,SaveOptions.DefaultEml);

               EmailMessage email = new EmailMessage(exchangeService);
               using (FileStream fileStream = new FileStream(smcfilename, FileMode.Open, FileAccess.Read))
               {
                    // Reads the whole file into a buffer sized to its length, looping because Read
                    // may return fewer bytes than asked. If Read returns 0 early, the rest of the
                    // buffer stays zero.
                    var buffer = new byte[fileStream.Length];
                    var remainingToRead = (int)fileStream.Length;
                    var alreadyRead = 0;
                    while (remainingToRead > 0)
                    {
                        var read = fileStream.Read(buffer, alreadyRead, remainingToRead);
                        if (read == 0)
                        {
                            break;
                        }
                        alreadyRead += read;
                        remainingToRead -= read;
                    }

                     // The raw EML bytes become the item's MIME content and are tagged with the
                     // UTF-8 character set.
                     email.MimeContent = new MimeContent("UTF-8", buffer);
                     fileStream.Close();
               }
               // These extended properties use the MAPI property tags for delivery time and
               // message flags.
               ExtendedPropertyDefinition PR_MESSAGE_DELIVERY_TIME = new ExtendedPropertyDefinition(0x0E06, Microsoft.Exchange.WebServices.Data.MapiPropertyType.SystemTime);
                ExtendedPropertyDefinition PR_MESSAGE_FLAGS = new ExtendedPropertyDefinition(0x0E07, Microsoft.Exchange.WebServices.Data.MapiPropertyType.Integer);

                // Copies the delivery time from the MapiMessage and sets the flags property to 1.
                email.SetExtendedProperty(PR_MESSAGE_DELIVERY_TIME, newmessage.DeliveryTime);
                email.SetExtendedProperty(PR_MESSAGE_FLAGS, 1);
                // The finally block deletes the temporary EML whether or not the server save
                // succeeds.
                try
                {
                    email.Save(folder);
                }
                finally
                {
                    File.Delete(smcfilename);
                }  
               email = null; 
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        #endregion
    }
}
