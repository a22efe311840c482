using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    public partial class Form1 : Form
    {
        #region Private Methods
        private string ResolveFolderPath(string folderPath, string FolderType)
        {
            string[] folders = folderPath.Split(Path.DirectorySeparatorChar);

            if (FolderType == "Inbox" || FolderType.ToLower().Contains("InboxFolder") || FolderType.ToLower().Contains("inbox"))
            {
                FolderType = "Inbox";
            }
            else if (FolderType == "Deleted Items" || FolderType == "Deleted Items Folder" || FolderType.ToLower().Contains("Deleted Items Folder") || FolderType.ToLower().Contains("deleted"))
            {
                FolderType = "DeletedItems";
            }
            else if (FolderType == "Outbox" || FolderType == "Outgoing" || FolderType.ToLower().Contains("outgoing"))
            {
                FolderType = "Outbox";
            }
            else if (FolderType == "Sent" || FolderType == "SentmailFolder" || FolderType.ToLower().Contains("sent"))
            {
                FolderType = "SentItems";
            }
            else if (FolderType == "Calendar" || FolderType == "CalendarFolder" || FolderType.ToLower().Contains("calendarfolder"))
            {
                FolderType = "Calendar";
            }
            FolderInfo info = personalStorage.RootFolder;
            foreach (string sF in folders)
            {
                if (personalStorage != null)
                {
                    try
                    {
                        var subFolders = info.EnumerateFolders();
                        bool Exists = false;
                        foreach (FolderInfo clinfo in subFolders)
                        {
                            if (clinfo.DisplayName == sF)
                            {
                                Exists = true;
                                info = clinfo;
                            }
                        }
                        if (!Exists)
                        {
                            if (sF == "Sent Items")
                            {
                                FolderType = "IPF.Note";
                            }
                            else if (FolderType == "")
                            {
                                if (sF == "Inbox")
                                {
                                    FolderType = "IPF.Note";
                                }
                                else if (sF == "Calendar")
                                {
                                    FolderType = "Calendar";
                                }
                                else if (sF == "Contacts")
                                {
                                    FolderType = "IPF.Contact";
                                }
                                else if (sF == "Tasks")
                                {
                                    FolderType = "IPF.Task";
                                }
                                else if (sF == "Sent")
                                {
                                    FolderType = "SentItems";
                                }
                                else if (sF == "Journal")
                                {
                                    FolderType = "IPF.Journal";
                                }
                                else
                                {
                                    FolderType = "IPF.Note";
                                }
                            }
                            info = info.AddSubFolder(sF, FolderType);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return info.RetrieveFullPath();
        }

        private string CreateFolderPath(string folderPath)
        {
            try
            {
                string[] folders = folderPath.Split(Path.DirectorySeparatorChar);
                FolderInfo info = personalStorage.RootFolder;
                foreach (string sF in folders)
                {
                    if (personalStorage != null)
                    {
                        try
                        {
                            var subFolders = info.EnumerateFolders();
                            bool Exists = false;
                            foreach (FolderInfo clinfo in subFolders)
                            {
                                if (clinfo.DisplayName == sF)
                                {
                                    Exists = true;
                                    info = clinfo;
                                }
                            }
                            if (!Exists)
                            {
                                info = info.AddSubFolder(sF);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                currentFolderInfo = info;
            }
            catch
            {
            }

            return currentFolderInfo.RetrieveFullPath();
        }
        /// <summary>
        /// Converts a byte array to a string, detecting the encoding from a byte order mark and otherwise reading it as UTF-8.
        /// </summary>
        /// <param name="byteArray">The byte array to be converted to a string.</param>
        /// <returns>The string representation of the byte array.</returns>
        private static string BytesToText(byte[] byteArray)
        {
            using (MemoryStream ms = new MemoryStream(byteArray))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    return sr.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// Retrieves the header information from a MIME message and populates a MapiMessage object.
        /// </summary>
        /// <param name="tempmime">The MIME message object containing the message data.</param>
        /// <param name="msg">The MapiMessage object to be populated with the message data.</param>
        /// <remarks>
        /// This method iterates through the MIME entities in the provided MIME message and extracts the From, Cc, Bcc, To, and Subject header information.
        /// The extracted information is then used to populate the corresponding properties in the MapiMessage object.
        /// </remarks>
        public void GetMessageHeader(Mime tempmime, MapiMessage msg)
        {
            if (tempmime.MimeEntities != null)
            {
                //Get sender and recipients from Mime and add them into MapiMessage
                foreach (MimeEntity item in tempmime.MimeEntities)
                {
                    if (item.From != null)
                    {
                        try
                        {
                            AddressList FromAddrss = item.From;

                            for (int i2 = 0; i2 < FromAddrss.Count; i2++)
                            {
                                if (FromAddrss[i2] != null)
                                {
                                    try
                                    {
                                        MailboxAddress mai1 = (MailboxAddress)FromAddrss[i2];
                                        if (mai1 != null)
                                        {
                                            if (mai1.DisplayName != "")
                                            {
                                                msg.SenderName = mai1.DisplayName;
                                            }
                                            else
                                            {
                                                msg.SenderName = mai1.EmailAddress;
                                            }
                                            msg.SenderEmailAddress = mai1.EmailAddress;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (item.Cc != null)
                    {
                        try
                        {
                            AddressList ccAddress = item.Cc;

                            for (int i2 = 0; i2 < ccAddress.Count; i2++)
                            {
                                if (ccAddress[i2] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ma1 = (MailboxAddress)ccAddress[i2];
                                        if (ma1 != null)
                                        {
                                            msg.Recipients.Add(ma1.EmailAddress, ma1.DisplayName, MapiRecipientType.MAPI_CC);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (item.Bcc != null)
                    {
                        try
                        {
                            AddressList BccAddress = item.Bcc;

                            for (int i2 = 0; i2 < BccAddress.Count; i2++)
                            {
                                if (BccAddress[i2] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ma1 = (MailboxAddress)BccAddress[i2];
                                        if (ma1 != null)
                                        {
                                            msg.Recipients.Add(ma1.EmailAddress, ma1.DisplayName, MapiRecipientType.MAPI_BCC);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    //Get To-Address from Mime and Add Recipients into MapiMessage
                    if (item.To != null)
                    {
                        try
                        {
                            AddressList ToAddress = item.To;

                            for (int i2 = 0; i2 < ToAddress.Count; i2++)
                            {
                                if (ToAddress[i2] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ma1 = (MailboxAddress)ToAddress[i2];
                                        if (ma1 != null)
                                        {
                                            msg.Recipients.Add(ma1.EmailAddress, ma1.DisplayName, MapiRecipientType.MAPI_TO);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (item.Subject != null)
                    {
                        msg.Subject = item.Subject;
                    }
                }

                msg.DeliveryTime = tempmime.MainEntity.Date;
                msg.ClientSubmitTime = tempmime.MainEntity.Date;
            }
        }

        /****************************************************************
        Purpose     :   Add msg Folder recursively
        Parameters  :   Path, FolderType
        Returns     :   FolderPath
        *****************************************************************/
        public string AddFolder(string folderPath, string FolderType)
        {
            string[] folders = folderPath.Split(Path.DirectorySeparatorChar);

            if (FolderType == "Inbox" || FolderType == "InboxFolder")
            {
                FolderType = "Inbox";
            }
            else if (FolderType == "Deleted Items" || FolderType == "Deleted Items Folder")
            {
                FolderType = "DeletedItems";
            }
            else if (FolderType == "Outbox" || FolderType == "Outgoing")
            {
                FolderType = "Outbox";
            }
            else if (FolderType == "Sent" || FolderType == "SentmailFolder")
            {
                FolderType = "SentItems";
            }
            else if (FolderType == "Calendar" || FolderType == "CalendarFolder")
            {
                FolderType = "Calendar";
            }
            FolderInfo info = personalStorage.RootFolder;
            foreach (string sF in folders)
            {
                if (personalStorage != null)
                {
                    try
                    {
                        var subFolders = info.EnumerateFolders();
                        bool Exists = false;
                        foreach (FolderInfo clinfo in subFolders)
                        {
                            if (clinfo.DisplayName == sF)
                            {
                                Exists = true;
                                info = clinfo;
                            }
                        }
                        if (!Exists)
                        {
                            if (FolderType == "")
                            {
                                if (sF == "Inbox")
                                {
                                    FolderType = "IPF.Note";
                                }
                                else if (sF == "Calendar")
                                {
                                    FolderType = "Calendar";
                                }
                                else if (sF == "Contacts")
                                {
                                    FolderType = "IPF.Contact";
                                }
                                else if (sF == "Tasks")
                                {
                                    FolderType = "IPF.Task";
                                }
                                else if (sF == "Sent")
                                {
                                    FolderType = "SentItems";
                                }
                                else if (sF == "Journal")
                                {
                                    FolderType = "IPF.Journal";
                                }
                                else
                                {
                                    FolderType = "IPF.Note";
                                }
                            }
                            info = info.AddSubFolder(sF, FolderType);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return info.RetrieveFullPath();
        }

        private void ProcessFolder(clsFolderList cFolderInfo)
        {
            try
            {
                emlFilePaths = new List<string>();

                if (Directory.Exists(cFolderInfo.TreeNode.FullPath))
                {
                    if (folderTree.InvokeRequired)
                    {
                        folderTree.Invoke(new System.Windows.Forms.MethodInvoker(delegate { progressForm.prStatus = "Reading file(s) from " + cFolderInfo.TreeNode.FullPath + " folder"; }));
                    }
                    else
                    {
                        progressForm.prStatus = "Reading file(s) from " + cFolderInfo.TreeNode.FullPath + " folder";
                    }

                    DirectoryInfo info = new DirectoryInfo(cFolderInfo.TreeNode.FullPath);
                    if (info.GetFiles().Count() > 0)
                    {
                        int result = info.GetFiles().Count();
                        if (result > 0)
                        {
                            for (int i = 0; i < result; i++)
                            {
                                string strfileType = Path.GetExtension(info.GetFiles()[i].FullName);
                                if (strfileType == ".eml")
                                {
                                    try
                                    {
                                        emlFilePaths.Add(info.GetFiles()[i].FullName);
                                        if (folderTree.InvokeRequired)
                                        {
                                            folderTree.Invoke(new System.Windows.Forms.MethodInvoker(SetStatusBusy));
                                        }
                                        else
                                        {
                                            progressForm.prStatus = "Reading messages from mbox";
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        cFolderInfo.MessageEMLList = emlFilePaths;
                        cFolderInfo.MessageList = mimeList;
                        cFolderInfo.MessageHeaderList = messageHeaders;
                    }
                }
                else
                {
                    // Open the file to read from.
                    using (StreamReader sr = File.OpenText(cFolderInfo.TreeNode.FullPath))
                    {
                        string s;
                        bool bStart = true;

                        if (folderTree.InvokeRequired)
                        {
                            folderTree.Invoke(new System.Windows.Forms.MethodInvoker(delegate { folderTree.Text = "Reading file(s) from " + cFolderInfo.TreeNode.FullPath + " folder"; }));
                        }
                        else
                        {
                            folderTree.Text = "Reading file(s) from " + cFolderInfo.TreeNode.FullPath + " folder";
                        }

                        string destFilePath = Path.GetTempPath() + @"GalnoVexToEML\";
                        if (Directory.Exists(destFilePath))
                        {
                            ClearDirectory(destFilePath);
                        }
                        Directory.CreateDirectory(destFilePath);

                        StringBuilder emlContents = new StringBuilder();
                        int value = 0;
                        while (sr.EndOfStream != true)
                        {
                            s = sr.ReadLine();
                            if (s.StartsWith("From ") || sr.EndOfStream)
                            {
                                if (!bStart)
                                {
                                    if (!s.StartsWith("From "))
                                    {
                                        emlContents.AppendLine(s);
                                    }
                                    string contents = emlContents.ToString();
                                    string fileName = value.ToString("D5");
                                    string filePath = destFilePath + fileName + ".eml";
                                    File.WriteAllText(filePath, contents);
                                    emlFilePaths.Add(filePath);
                                    if (folderTree.InvokeRequired)
                                    {
                                        folderTree.Invoke(new System.Windows.Forms.MethodInvoker(SetStatusReady));
                                    }
                                    else
                                    {
                                        progressForm.prStatus = "MBOX to EML Conversion in progress";
                                    }
                                    emlContents.Remove(0, emlContents.Length);
                                    value++;
                                    continue;
                                }
                            }
                            if (!s.StartsWith("From "))
                            {
                                emlContents.AppendLine(s);
                            }
                            bStart = false;
                        }
                    }
                    cFolderInfo.MessageEMLList = emlFilePaths;
                    cFolderInfo.MessageList = mimeList;
                    cFolderInfo.MessageHeaderList = messageHeaders;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
    }
}
