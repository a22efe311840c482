/*
 * Browses mail stores in a tree and lists the messages of the chosen folder. A PST file is opened
 * with the PST library, and its folders become checked tree nodes; each node is paired with a
 * clsFolderList entry in folderList. Selecting a node looks up that entry. If the entry has no
 * cached header list, a BackgroundWorker runs LoadSelectedFolder and LoadFolderMessages while an
 * AlertForm shows progress. LoadFolderMessages reads either a directory of .eml files or one
 * mbox-style text file, builds a clsMessageHeader per message, and caches the list on the folder
 * unless isCancelled was set. The handlers and the worker share the fields currentFolder,
 * messageHeaders, isCancelled and progressForm, and worker code sends control updates through
 * Invoke when InvokeRequired is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using MarkupConverter;
using Microsoft.Exchange.WebServices.Data;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the controls first, then creates the folder list, the two image lists and the
        /// product object that InitializeForm and the loaders use later.
        /// </summary>
        public Form1()
        {
            BuildMainWindowControls();
            folderList = new List<clsFolderList>();
            smallImages = new ImageList();
            largeImages = new ImageList();
            product = new Product();
            // With the file-system separator, TreeNode.FullPath reads like a path.
            // LoadFolderMessages relies on this: it tests a node's FullPath as a directory or
            // opens it as a file.
            folderTree.PathSeparator = Path.DirectorySeparatorChar.ToString();
        }

        /// <summary>
        /// Adds one root node for a PST file and one child node per top-level folder, and registers
        /// each child in folderList so FolderTreeAfterSelect can find it by node. It can run on
        /// either thread, and each tree change goes through folderTree.Invoke when InvokeRequired
        /// is true. A missing file adds no node, but the closing tree updates still run with node
        /// left null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPstFile(string filename)
        {
            // Stays null when the file does not exist, and the final SelectedNode assignment then
            // receives null.
            TreeNode node = null;
            if (File.Exists(filename))
            {
                // Index 0 is used for the root file node, while GetFolderImageIndex returns 1 or
                // more for folders. The Invoke delegates below capture this variable and reuse it
                // for each folder.
                int imageIndex = 0;
                if (folderTree.InvokeRequired)
                {
                    // Invoke waits until the UI thread has added the node, so node is set before
                    // the folder loop uses it as a parent.
                    folderTree.Invoke((MethodInvoker)delegate
                    {
                        node = folderTree.Nodes.Add(filename, filename, imageIndex, imageIndex);
                    });
                }
                else
                {
                    node = folderTree.Nodes.Add(filename, filename, imageIndex, imageIndex);
                }
                try
                {
                    // Runs before the storage is opened. A failure here or in FromFile lands in
                    // the outer catch and is shown in a message box, leaving the root node without
                    // children.
                    LoadLicense();
                    using (pstStorage = PersonalStorage.FromFile(filename))
                    {
                        // Only the root's direct subfolders are walked here. Each one is passed
                        // with its node to AddSubFolderNodes for the deeper levels.
                        FolderInfoCollection folders = pstStorage.RootFolder.GetSubFolders();
                        foreach (FolderInfo folderInfo in folders)
                        {
                            // Errors for one folder are swallowed so one unreadable folder does
                            // not stop the others from being listed.
                            try
                            {
                                TreeNode tempNode = null;
                                // Read before the Invoke, on the calling thread. A folder with
                                // zero items gets no count suffix.
                                int countmessage = folderInfo.ContentCount;
                                if (folderTree.InvokeRequired)
                                {
                                    folderTree.Invoke((MethodInvoker)delegate
                                    {
                                        imageIndex = GetFolderImageIndex(folderInfo.DisplayName, folderInfo.ContainerClass);
                                        tempNode = node.Nodes.Add(folderInfo.DisplayName, folderInfo.DisplayName, imageIndex, imageIndex);
                                        tempNode.Checked = true;
                                        if (countmessage != 0)
                                        {
                                            // The item count is placed between two string-table
                                            // entries and appended to the node's display text,
                                            // while the key stays the bare DisplayName. FullPath
                                            // is built from Text, so the suffix becomes part of
                                            // this node's FullPath.
                                            tempNode.Text = tempNode.Text + StringTable.StringResources.GetString(23684) + countmessage.ToString() + StringTable.StringResources.GetString(23690);
                                        }
                                    });
                                }
                                else
                                {
                                    imageIndex = GetFolderImageIndex(folderInfo.DisplayName, folderInfo.ContainerClass);
                                    tempNode = node.Nodes.Add(folderInfo.DisplayName, folderInfo.DisplayName, imageIndex, imageIndex);
                                    tempNode.Checked = true;
                                    if (countmessage != 0)
                                    {
                                        tempNode.Text = tempNode.Text + StringTable.StringResources.GetString(23684) + countmessage.ToString() + StringTable.StringResources.GetString(23690);
                                    }
                                }
                                // FolderTreeAfterSelect matches this pairing of FolderInfo and
                                // TreeNode by reference. MessageHeaderList stays unset until the
                                // folder is first loaded.
                                clsFolderList folder = new clsFolderList();
                                folder.folderInfo = folderInfo;
                                folder.TreeNode = tempNode;
                                folderList.Add(folder);
                                // The storage is passed while still open, so the deeper folders
                                // are read inside the using block.
                                AddSubFolderNodes(pstStorage, folderInfo, tempNode);
                            }
                            catch
                            {
                            }
                        }
                        try
                        {
                            // Any exception from disposing the storage here is ignored.
                            pstStorage.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Shows the message of any error from loading the license, opening the file or
                    // reading its root folder.
                    MessageBox.Show(ex.Message);
                }
            }
            // These closing steps run whether or not the file existed or the load failed: every
            // node is expanded, the status text is cleared and the root node is selected.
            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke((MethodInvoker)delegate
                {
                    folderTree.ExpandAll();
                    statusBar.Text = "";
                    folderTree.SelectedNode = node;
                });
                return;
            }
            folderTree.ExpandAll();
            statusBar.Text = "";
            folderTree.SelectedNode = node;
        }

        /// <summary>
        /// DoWork handler for the loadWorker created in FolderTreeAfterSelect. It puts the window
        /// into a busy state, loads currentFolder, then restores the window. On a worker thread the
        /// changes go through BeginBusyState and EndBusyState via Invoke; the else branches make
        /// the changes directly on the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSelectedFolder(object sender, DoWorkEventArgs e)
        {
            folderWorker = sender as BackgroundWorker;
            Thread.Sleep(500);
            if (folderTree.InvokeRequired)
            {
                // This handler normally runs on the worker thread, so the busy state is set
                // through Invoke.
                folderTree.Invoke(new MethodInvoker(BeginBusyState));
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                folderTree.Enabled = false;
                progressForm.ProgressStyle = ProgressBarStyle.Blocks;
            }
            // Runs on the worker thread and blocks until the folder is read, the load is
            // cancelled, or an error has been shown. FolderTreeAfterSelect set currentFolder
            // before starting the worker.
            LoadFolderMessages(currentFolder);
            if (folderTree.InvokeRequired)
            {
                // Returns after the invoke, so the direct restore below runs only when no
                // marshaling was needed.
                folderTree.Invoke(new MethodInvoker(EndBusyState));
                return;
            }
            folderTree.Enabled = true;
            this.Cursor = Cursors.Default;
            progressForm.ProgressStyle = ProgressBarStyle.Marquee;
        }

        /// <summary>
        /// Fills messageListView and messageHeaders for one folder and picks the source from the
        /// node's FullPath. An existing directory is read as loose .eml files; anything else is
        /// opened as a text file split into messages at lines starting with "From ". Both branches
        /// build one clsMessageHeader per message: From, To, Cc and Bcc joined by "; ", the last
        /// non-null entity Subject, a date, and an attachment flag. The list is stored on the
        /// folder only while isCancelled is false, so a cancelled folder loads again the next time
        /// it is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadFolderMessages(clsFolderList folder)
        {
            try
            {
                if (folderTree.InvokeRequired)
                {
                    folderTree.Invoke(new MethodInvoker(ShowMarqueeProgress));
                }
                else
                {
                    progressForm.ProgressStyle = ProgressBarStyle.Marquee;
                }
                // Cleared at the start of each load. OnCancelClicked sets it from the UI thread,
                // and both loops read it once per message.
                isCancelled = false;
                try
                {
                    // FullPath joins the node texts with the directory separator set in the
                    // constructor, so a node whose path names a directory takes the .eml branch.
                    if (Directory.Exists(folder.TreeNode.FullPath))
                    {
                        DirectoryInfo directory = new DirectoryInfo(folder.TreeNode.FullPath);
                        // The count covers every file, not only .eml files. With 10 files of which
                        // 8 are .eml, the maximum is 11 and the value stops at 8.
                        if (directory.GetFiles().Count() > 0)
                        {
                            int countfile = directory.GetFiles().Count();
                            if (countfile > 0)
                            {
                                if (progressLabel.InvokeRequired)
                                {
                                    progressLabel.Invoke((MethodInvoker)delegate
                                    {
                                        // The maximum is one more than the file count; with 3
                                        // files it is 4.
                                        progressForm.ProgressMaximumValue = countfile + 1;
                                        progressForm.prStatus = "Preparing folder " + folder.TreeNode.FullPath + " for migration...";
                                    });
                                }
                                else
                                {
                                    progressForm.ProgressMaximumValue = countfile + 1;
                                    progressForm.prStatus = "Preparing folder " + folder.TreeNode.FullPath + " for migration...";
                                }
                                if (countfile > 0)
                                {
                                    // countj counts the messages parsed so far; it becomes each
                                    // header's Number and drives the progress value. counter stays
                                    // at the total file count for the status text.
                                    int countj = 0;
                                    int counter = countfile;
                                    foreach (FileInfo file in directory.GetFiles())
                                    {
                                        string extension = file.Extension;
                                        // The comparison is exact and case-sensitive, so a file
                                        // ending in .EML is skipped and not counted.
                                        if (extension == ".eml")
                                        {
                                            // Cancellation is checked only before each .eml file,
                                            // so the message already being read is finished first.
                                            if (isCancelled)
                                            {
                                                break;
                                            }
                                            // Any failure while reading this file is swallowed. A
                                            // failure before the header is added leaves the file
                                            // out, and countj does not advance.
                                            try
                                            {
                                                Mime message = Mime.Parse(file.FullName);
                                                clsMessageHeader tempheader = new clsMessageHeader();
                                                string from = "";
                                                string cc = "";
                                                string bcc = "";
                                                string subject = "";
                                                string to = "";
                                                string date = "";
                                                // Addresses are gathered from every entity in
                                                // MimeEntities, so all of them add to the same four
                                                // strings.
                                                MimeEntity[] entities = message.MimeEntities;
                                                if (entities != null)
                                                {
                                                    int entityCount = entities.Length;
                                                    for (int j = 0; j < entityCount; j++)
                                                    {
                                                        if (entities[j].From != null)
                                                        {
                                                            try
                                                            {
                                                                // Each address is cast to MailboxAddress. An entry
                                                                // of another kind throws on the cast, is caught and
                                                                // is left out. Each kept address is followed by ";
                                                                // ", so two kept senders give the first, "; ", the
                                                                // second and a trailing "; ".
                                                                AddressList fromList = entities[j].From;
                                                                for (int k = 0; k < fromList.Count; k++)
                                                                {
                                                                    if (fromList[k] != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            MailboxAddress mailboxAddress = (MailboxAddress)fromList[k];
                                                                            if (mailboxAddress != null)
                                                                            {
                                                                                from = from + mailboxAddress.MailboxString + "; ";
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

                                                        // Cc, Bcc and To below follow the same pattern, each
                                                        // into its own string.
                                                        if (entities[j].Cc != null)
                                                        {
                                                            try
                                                            {
                                                                AddressList ccList = entities[j].Cc;
                                                                for (int l = 0; l < ccList.Count; l++)
                                                                {
                                                                    if (ccList[l] != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            MailboxAddress mailboxAddress2 = (MailboxAddress)ccList[l];
                                                                            if (mailboxAddress2 != null)
                                                                            {
                                                                                cc = cc + mailboxAddress2.MailboxString + "; ";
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

                                                        if (entities[j].Bcc != null)
                                                        {
                                                            try
                                                            {
                                                                AddressList bccList = entities[j].Bcc;
                                                                for (int m = 0; m < bccList.Count; m++)
                                                                {
                                                                    if (bccList[m] != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            MailboxAddress mailboxAddress3 = (MailboxAddress)bccList[m];
                                                                            if (mailboxAddress3 != null)
                                                                            {
                                                                                bcc = bcc + mailboxAddress3.MailboxString + "; ";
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

                                                        if (entities[j].To != null)
                                                        {
                                                            try
                                                            {
                                                                AddressList toList = entities[j].To;
                                                                for (int n = 0; n < toList.Count; n++)
                                                                {
                                                                    if (toList[n] != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            MailboxAddress mailboxAddress4 = (MailboxAddress)toList[n];
                                                                            if (mailboxAddress4 != null)
                                                                            {
                                                                                to = to + mailboxAddress4.MailboxString + "; ";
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

                                                        // A later entity with a Subject overwrites an
                                                        // earlier one, so the last subject found wins.
                                                        if (entities[j].Subject != null)
                                                        {
                                                            subject = entities[j].Subject;
                                                        }
                                                    }
                                                    // The date comes from the main entity only, after
                                                    // all entities are scanned. Unlike the mbox branch,
                                                    // there is no fallback when the date is unset.
                                                    date = message.MainEntity.Date.ToString();
                                                }

                                                tempheader.HasAttachment = false;
                                                // The flag is set when any attachment carries a
                                                // Content-Disposition file name. An attachment with
                                                // only a content-type name does not count in this
                                                // branch.
                                                int attachmentCount = message.Attachments.Length;
                                                for (int a = 0; a < attachmentCount; a++)
                                                {
                                                    if (message.Attachments[a].ContentDisposition_FileName != null)
                                                    {
                                                        tempheader.HasAttachment = true;
                                                    }
                                                }

                                                // cPath points to the .eml file the header was read
                                                // from.
                                                tempheader.cPath = file.FullName;
                                                // Number is the zero-based position among the
                                                // messages parsed so far, e.g. 0 for the first one
                                                // that succeeds.
                                                tempheader.Number = countj;
                                                tempheader.Date = date.ToString();
                                                tempheader.From = from;
                                                tempheader.Subject = subject;
                                                tempheader.To = to;
                                                tempheader.Cc = cc;
                                                tempheader.Bcc = bcc;

                                                // The row is added on the UI thread, and the same
                                                // header is added to messageHeaders on the worker
                                                // thread right after.
                                                if (messageListView.InvokeRequired)
                                                {
                                                    messageListView.Invoke((MethodInvoker)delegate
                                                    {
                                                        progressForm.ProgressValue = countj;
                                                        messageListView.AddObject(tempheader);
                                                    });
                                                }
                                                else
                                                {
                                                    progressForm.ProgressValue = countj;
                                                    messageListView.AddObject(tempheader);
                                                }
                                                messageHeaders.Add(tempheader);
                                                // Incremented before the status update, so the text
                                                // counts from 1: after the first message of 5 files
                                                // it reads "Migrating message 1 of 5".
                                                countj++;
                                                if (progressLabel.InvokeRequired)
                                                {
                                                    countLabel.Invoke((MethodInvoker)delegate
                                                    {
                                                        progressForm.ProgressValue = countj;
                                                        progressForm.prStatus = "Migrating message " + countj + " of " + counter + ": " + message.MainEntity.Subject.ToString() + " for migration...";
                                                    });
                                                }
                                                else
                                                {
                                                    progressForm.ProgressValue = countj;
                                                    progressForm.prStatus = "Migrating message " + countj + " of " + counter + ": " + message.MainEntity.Subject.ToString() + " for migration...";
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }

                            // Skipped after a cancel, so the folder keeps a null list and
                            // FolderTreeAfterSelect starts a new load on its next selection.
                            if (!isCancelled)
                            {
                                // The list is stored by reference. FolderTreeAfterSelect assigns a
                                // new messageHeaders list before each load, so a folder cached
                                // earlier keeps its own list.
                                folder.MessageHeaderList = messageHeaders;
                            }
                        }
                    }
                    else
                    {
                        // In this branch FullPath is opened as a text file of concatenated
                        // messages. Each message is written to its own .eml file in a temporary
                        // directory and parsed from there.
                        clsMessageHeader tempheader6 = null;
                        using (StreamReader streamreader = File.OpenText(folder.TreeNode.FullPath))
                        {
                            // text holds the current line. flag2 stays true until the first line
                            // is buffered, so a "From " line at the very start of the file opens
                            // the first message instead of flushing an empty buffer.
                            string text = null;
                            bool flag2 = true;
                            // Each folder's messages have a directory of their own: the headers of a folder already listed point there.
                            string filePath = System.IO.Path.GetTempPath() + "mboxTempMessages/" + folderList.IndexOf(folder) + "/";
                            // Files left from an earlier load under the same folder index are
                            // removed first. ClearDirectory keeps the directory itself, and
                            // CreateDirectory does nothing when the directory already exists.
                            if (Directory.Exists(filePath))
                            {
                                this.ClearDirectory(filePath);
                            }
                            Directory.CreateDirectory(filePath);
                            StringBuilder stringBuilder = new StringBuilder();
                            // num3 counts the messages written. It names each file and becomes the
                            // header's Number.
                            int num3 = 0;

                            Mime message3;
                            while (!streamreader.EndOfStream)
                            {
                                text = streamreader.ReadLine();
                                // A message ends at the next line starting with "From " or at the
                                // last line of the file.
                                if (text.StartsWith("From ") || streamreader.EndOfStream)
                                {
                                    if (!flag2)
                                    {
                                        if (this.isCancelled)
                                        {
                                            break;
                                        }
                                        // At end of file the last line belongs to the current
                                        // message, unless that line itself starts with "From ".
                                        if (streamreader.EndOfStream && !text.StartsWith("From "))
                                        {
                                            stringBuilder.AppendLine(text);
                                        }
                                        string s = stringBuilder.ToString();
                                        // Four-digit zero padding gives names such as 0000.eml and
                                        // 0012.eml, so the first 10,000 files sort in read order.
                                        string text2 = num3.ToString("d4");
                                        string text3 = filePath + text2 + ".eml";
                                        File.WriteAllText(text3, s);
                                        string fromText = "";
                                        string toText = "";
                                        string ccText = "";
                                        string bccText = "";
                                        string subjectText = "";
                                        string dateText = "";
                                        // This parse is not inside a per-message try. A message
                                        // that fails to parse ends the whole load through the
                                        // outer catch; headers already added stay in the list
                                        // view, but the folder's list is not cached.
                                        message3 = Mime.Parse(text3);
                                        tempheader6 = new clsMessageHeader();
                                        MimeEntity[] mimeEntities = message3.MimeEntities;
                                        if (mimeEntities != null)
                                        {
                                            int num5 = mimeEntities.Length;
                                            for (int j = 0; j < num5; j++)
                                            {
                                                if (mimeEntities[j].From != null)
                                                {
                                                    try
                                                    {
                                                        AddressList from = mimeEntities[j].From;
                                                        for (int k = 0; k < from.Count; k++)
                                                        {
                                                            if (from[k] != null)
                                                            {
                                                                try
                                                                {
                                                                    MailboxAddress mailboxAddress = (MailboxAddress)from[k];
                                                                    if (mailboxAddress != null)
                                                                    {
                                                                        fromText = fromText + mailboxAddress.MailboxString + "; ";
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

                                                if (mimeEntities[j].Cc != null)
                                                {
                                                    try
                                                    {
                                                        AddressList cc = mimeEntities[j].Cc;
                                                        for (int l = 0; l < cc.Count; l++)
                                                        {
                                                            if (cc[l] != null)
                                                            {
                                                                try
                                                                {
                                                                    MailboxAddress mailboxAddress2 = (MailboxAddress)cc[l];
                                                                    if (mailboxAddress2 != null)
                                                                    {
                                                                        ccText = ccText + mailboxAddress2.MailboxString + "; ";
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

                                                if (mimeEntities[j].Bcc != null)
                                                {
                                                    try
                                                    {
                                                        AddressList bcc = mimeEntities[j].Bcc;
                                                        for (int m = 0; m < bcc.Count; m++)
                                                        {
                                                            if (bcc[m] != null)
                                                            {
                                                                try
                                                                {
                                                                    MailboxAddress mailboxAddress3 = (MailboxAddress)bcc[m];
                                                                    if (mailboxAddress3 != null)
                                                                    {
                                                                        bccText = bccText + mailboxAddress3.MailboxString + "; ";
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

                                                if (mimeEntities[j].To != null)
                                                {
                                                    try
                                                    {
                                                        AddressList to = mimeEntities[j].To;
                                                        for (int n = 0; n < to.Count; n++)
                                                        {
                                                            if (to[n] != null)
                                                            {
                                                                try
                                                                {
                                                                    MailboxAddress mailboxAddress4 = (MailboxAddress)to[n];
                                                                    if (mailboxAddress4 != null)
                                                                    {
                                                                        // In the To list, commas are removed from each
                                                                        // address. A single recipient is stored without a
                                                                        // trailing "; ", while two recipients are each
                                                                        // followed by "; ".
                                                                        string mailboxString = mailboxAddress4.MailboxString;
                                                                        mailboxString = mailboxString.Replace(",", "");
                                                                        if (to.Count == 1)
                                                                        {
                                                                            toText = mailboxString;
                                                                        }
                                                                        else
                                                                        {
                                                                            toText = toText + mailboxString + "; ";
                                                                        }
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

                                                if (mimeEntities[j].Subject != null)
                                                {
                                                    subjectText = mimeEntities[j].Subject;
                                                }
                                            }
                                            // If the main entity's date prints the same as
                                            // default(DateTime), the header had no usable date,
                                            // and ParseHeaderDate scans the raw message text
                                            // instead.
                                            dateText = message3.MainEntity.Date.ToString();
                                            DateTime dateTime = default(DateTime);
                                            if (dateText.ToString() == dateTime.ToString())
                                            {
                                                dateText = this.ParseHeaderDate(s).ToString();
                                            }
                                        }

                                        tempheader6.HasAttachment = false;
                                        int num6 = message3.Attachments.Length;
                                        for (int num7 = 0; num7 < num6; num7++)
                                        {
                                            // In this branch an attachment counts if it has either
                                            // a disposition file name or a content-type name.
                                            if (message3.Attachments[num7].ContentDisposition_FileName != null || message3.Attachments[num7].ContentType_Name != null)
                                            {
                                                tempheader6.HasAttachment = true;
                                            }
                                        }

                                        tempheader6.cPath = text3;
                                        tempheader6.Number = num3;
                                        tempheader6.Date = dateText.ToString();
                                        tempheader6.From = fromText;
                                        tempheader6.Subject = subjectText;
                                        tempheader6.To = toText;
                                        tempheader6.Cc = ccText;
                                        tempheader6.Bcc = bccText;
                                        // Failures while adding the row or setting the status are
                                        // swallowed, so the header still goes into messageHeaders.
                                        try
                                        {
                                            if (messageListView.InvokeRequired)
                                            {
                                                messageListView.Invoke((MethodInvoker)delegate
                                                {
                                                    messageListView.AddObject(tempheader6);
                                                    if (message3.MainEntity.Subject != null)
                                                    {
                                                        progressForm.prStatus = "Migrating message " + message3.MainEntity.Subject.ToString();
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                messageListView.AddObject(tempheader6);
                                                if (message3.MainEntity.Subject != null)
                                                {
                                                    progressForm.prStatus = "Migrating message " + message3.MainEntity.Subject.ToString();
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        messageHeaders.Add(tempheader6);
                                        // The buffer is emptied for the next message. continue
                                        // skips the append below, so the "From " line that ended
                                        // this message is not added to the next message's buffer.
                                        stringBuilder.Remove(0, stringBuilder.Length);
                                        num3++;
                                        continue;
                                    }
                                }
                                // Lines that do not end a message, and the first line of the file,
                                // collect here until the next boundary.
                                stringBuilder.AppendLine(text);
                                flag2 = false;
                            }
                        }

                        // As in the directory branch, a cancelled read leaves the folder uncached.
                        if (!isCancelled)
                        {
                            folder.MessageHeaderList = messageHeaders;
                        }
                    }
                }
                catch (Exception ex17)
                {
                    // Shows errors from either branch, such as a file that could not be opened or
                    // a message that failed to parse.
                    MessageBox.Show(ex17.Message);
                }
            }
            catch (Exception ex18)
            {
                MessageBox.Show(ex18.Message);
            }
        }

        /// <summary>
        /// Finds the first numeric date in the raw message text and parses it with
        /// DateTime.TryParse under the current culture. The pattern accepts day-or-month-first runs
        /// such as 5/3/2021 and year-first runs such as 2021-03-05, with - or / as separators. When
        /// nothing matches, or the match does not parse, the current time is returned, so the
        /// result is never default(DateTime).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime ParseHeaderDate(string input)
        {
            // For "5/3/2021", the first alternative takes "5/" and "3/", then tries the two digits
            // "20". That fails the word boundary, so it backtracks to the four digits "2021".
            string pattern = @"\b(?:\d{1,4}[-/])(?:\d{1,2}[-/])(?:\d{2}|\d{4})\b|\b(?:\d{2}|\d{4})(?:[-/]\d{2})(?:[-/]\d{1,2})\b";
            Match match = Regex.Match(input, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string text = match.Value.ToString();
                DateTime result;
                if (DateTime.TryParse(text, out result))
                {
                    return result;
                }
                // A match such as 31/31/2021 fits the pattern but fails to parse, so it also gives
                // the current time.
                return DateTime.Now;
            }
            else
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Deletes every file under path and, depth first, every subdirectory, leaving path itself
        /// in place. One try surrounds the whole walk, so the first file or directory that cannot
        /// be deleted stops the rest, and the error is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearDirectory(string path)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    fileInfo.Delete();
                }
                foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
                {
                    // Emptied first because DirectoryInfo.Delete without the recursive flag fails
                    // on a directory that is not empty.
                    this.ClearDirectory(directoryInfo2.FullName);
                    directoryInfo2.Delete();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the messages of the selected folder. Cached headers are added at once; otherwise a
        /// new BackgroundWorker loads them while an AlertForm shows progress. Nothing happens until
        /// isTreeLoaded is true, or when the selected node has no folderList entry, such as a root
        /// file node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FolderTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Cleared here as well as in LoadFolderMessages, so a cancel from an earlier load does
            // not carry over.
            this.isCancelled = false;
            try
            {
                if (this.isTreeLoaded)
                {
                    TreeNode selectedNode = this.folderTree.SelectedNode;
                    this.domainName = "";
                    this.currentFolder = null;
                    // Entries are matched by node reference in a linear scan, and the first match
                    // wins.
                    foreach (clsFolderList clsFolderList in this.folderList)
                    {
                        if (clsFolderList.TreeNode == selectedNode)
                        {
                            this.currentFolder = clsFolderList;
                            break;
                        }
                    }
                    if (this.currentFolder != null)
                    {
                        this.messageListView.ClearObjects();
                        // A fresh list for each selection. LoadFolderMessages fills it and hands
                        // it to the folder as its cache.
                        this.messageHeaders = new List<clsMessageHeader>();
                        this.mimeList = new List<Mime>();
                        if (this.currentFolder.MessageHeaderList == null)
                        {
                            // A new worker is built for each load and wired to LoadSelectedFolder
                            // and OnWorkerProgressChanged. Its completion handler
                            // OnTreeWorkerCompleted closes the progress form and sets
                            // isTreeLoaded.
                            this.loadWorker = new BackgroundWorker();
                            this.loadWorker.WorkerReportsProgress = true;
                            this.loadWorker.WorkerSupportsCancellation = true;
                            this.loadWorker.DoWork += new DoWorkEventHandler(this.LoadSelectedFolder);
                            this.loadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnTreeWorkerCompleted);
                            this.loadWorker.ProgressChanged += new ProgressChangedEventHandler(this.OnWorkerProgressChanged);
                            // A worker that was just created is not busy, so this branch always
                            // runs.
                            if (!this.loadWorker.IsBusy)
                            {
                                // Each load gets a new AlertForm. Its Canceled event sets
                                // isCancelled, which the load loop checks.
                                this.progressForm = new AlertForm();
                                this.progressForm.StartPosition = FormStartPosition.CenterScreen;
                                this.progressForm.Canceled += new EventHandler<EventArgs>(this.OnCancelClicked);
                                this.progressForm.Show();
                                this.loadWorker.RunWorkerAsync();
                            }
                        }
                        else
                        {
                            // The tree is disabled while the cached rows are added, and enabled
                            // again right after.
                            this.folderTree.Enabled = false;
                            this.messageListView.AddObjects(this.currentFolder.MessageHeaderList);
                            this.folderTree.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex21)
            {
                MessageBox.Show(ex21.Message.ToString());
            }
            // Set after every selection, including ones that did nothing or ended in an error.
            this.isConnected = true;
        }

        /// <summary>
        /// Prepares the image lists and labels, starts the activation check in the background, then
        /// calls the browse handler directly with null arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeForm(object sender, EventArgs e)
        {
            this.InitializeColumnImages();
            // Both image lists use 32-bit colour at 16 by 16 pixels. They are handed to
            // IconListManager and to the attachment list view, which share them.
            this.smallImages.ColorDepth = ColorDepth.Depth32Bit;
            this.largeImages.ColorDepth = ColorDepth.Depth32Bit;
            this.smallImages.ImageSize = new Size(16, 16);
            this.largeImages.ImageSize = new Size(16, 16);
            this.iconManager = new IconListManager(this.smallImages, this.largeImages);
            this.attachmentListView.SmallImageList = this.smallImages;
            this.attachmentListView.LargeImageList = this.largeImages;
            this.fromLabel.Text = "";
            this.subjectLabel.Text = "";
            this.dateLabel.Text = "";
            this.ccLabel.Text = "";
            this.bccLabel.Text = "";
            this.StartActivationCheck();
            // Runs with no sender or event args, right after the activation worker has been
            // started.
            this.OnBrowseClicked(null, null);
        }

        /// <summary>
        /// Runs CheckActivation on a background worker. No completion handler is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartActivationCheck()
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(this.CheckActivation);
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// When called from the worker thread, base.InvokeRequired is true once the form's handle
        /// exists, so the call sends UpdateActivationState to the UI thread and returns. The code
        /// below runs only when the method is called on the UI thread. There, software_activation
        /// picks the trial or licensed state: trial shows the buy button, file menu, export button
        /// and separators, licensed hides them, and the title gets the matching suffix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckActivation(object o, DoWorkEventArgs @as)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(this.UpdateActivationState));
                return;
            }
            if (!this.software_activation())
            {
                // ActivationStatus keeps the result as "Trial" or "Full".
                this.ActivationStatus = "Trial";
                this.Text = this.product.pd_title + " - Trial";
                this.BuyToolButton.Visible = true;
                this.FirstToolSeparator.Visible = true;
                this.FileMenuItem.Visible = true;
                this.SecondToolSeparator.Visible = true;
                this.ExportToolButton.Visible = true;
                return;
            }
            this.ActivationStatus = "Full";
            this.Text = this.product.pd_title + " - Licensed";
            this.BuyToolButton.Visible = false;
            this.FileMenuItem.Visible = false;
            this.FirstToolSeparator.Visible = false;
            this.SecondToolSeparator.Visible = false;
            this.ExportToolButton.Visible = false;
        }

        /// <summary>
        /// Runs on the UI thread after LoadSelectedFolder returns or throws. It closes the progress
        /// form, re-enables the tree and marks the tree as loaded, which FolderTreeAfterSelect
        /// checks before doing anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTreeWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.progressForm.Close();
            this.folderTree.Enabled = true;
            this.Cursor = Cursors.Default;
            this.isTreeLoaded = true;
        }

        /// <summary>
        /// Raised on the UI thread for ReportProgress calls on the worker. The reported number
        /// becomes the progress value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressForm.ProgressValue = e.ProgressPercentage;
        }

        /// <summary>
        /// Only sets isCancelled. The running load sees the flag at its next per-message check, and
        /// LoadFolderMessages then leaves the folder's cache empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelClicked(object sender, EventArgs e)
        {
            this.isCancelled = true;
        }

        /// <summary>
        /// Closes the progress form, re-enables the tree and reports completion, with the product
        /// title as the caption.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFolderWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.progressForm.Close();
            this.folderTree.Enabled = true;
            MessageBox.Show("Migration completed.", this.product.pd_title);
        }

        /// <summary>
        /// Picks a tree icon index by searching the lowercased folder name and container class,
        /// joined by a space, for keywords. Groups are tried in order and the first match wins,
        /// giving the group's position plus 2, from 2 for inbox to 10 for calendar or appointment.
        /// No match gives 1. For "Sent Items" with class "IPF.Note", the text is "sent items
        /// ipf.note", which first matches "sent", so the result is 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetFolderImageIndex(string folderName, string containerClass)
        {
            string name = (folderName + " " + containerClass).ToLower();
            // Group order decides ties: a name containing both "inbox" and "sent" gets the inbox
            // index. Deleted items also match "trash", and calendars also match "appointment".
            string[][] kinds = { new[] { "inbox" }, new[] { "sent" }, new[] { "draft" }, new[] { "deleted", "trash" }, new[] { "outbox" },
                new[] { "contact" }, new[] { "task" }, new[] { "stickynote" }, new[] { "calendar", "appointment" } };
            for (int i = 0; i < kinds.Length; i++)
            {
                // This is a substring test, so "drafts" matches "draft" and "contacts" matches
                // "contact".
                if (kinds[i].Any(name.Contains))
                {
                    return i + 2;
                }
            }
            return 1;
        }

        /// <summary>
        /// The attachment column calls this getter for each row. Rows whose header has
        /// HasAttachment set get the image key from the string table; other rows get null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeColumnImages()
        {
            this.attachmentColumn.ImageGetter = delegate (object row)
            {
                return ((clsMessageHeader)row).HasAttachment ? StringTable.StringResources.GetString(16606) : null;
            };
        }
    }
}
