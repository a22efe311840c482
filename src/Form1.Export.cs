/*
 * Exports every checked folder of the folder tree, message by message, in one of five ways chosen
 * by comparing exportFormat with resource strings. One way opens or creates a PST file and adds
 * each message through currentFolderInfo; the other four save each message as its own file in a
 * directory tree built under exportFolder, each with a different Save mode and extension.
 * ExportCheckedFolders runs as a BackgroundWorker DoWork handler. For each checked clsFolderList
 * it resets the shared emlFilePaths, mimeList and messageHeaders lists, calls ProcessFolder, then
 * parses each entry of fd.MessageEMLList with LumiSoft Mime and rebuilds it as an Aspose
 * MapiMessage with headers, attachments and a body. Progress reaches progressForm either directly
 * or through small holder objects whose methods are marshalled to the UI thread with Invoke. A
 * final preview file is then written under outputFolder and shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Entered on the worker thread, so every touch of folderTree, progressForm or
        /// previewBrowser either goes through folderTree.Invoke or runs directly when
        /// InvokeRequired is false. The body is one if/else-if chain on exportFormat. If no format
        /// string matches, no folder is processed, but the closing preview step still runs. An
        /// exception that escapes a branch is shown by the outer catch, and the preview step still
        /// follows it.
        /// </summary>
        private void ExportCheckedFolders(object sender, DoWorkEventArgs e)
        {
            // A single BodyLoader is created for the whole export. It is handed to every progress
            // holder below as progressHolder, progressHolder2 or Context. At the end it carries
            // tempbodysavepath into the preview step.
            BodyLoader bodyLoader = new BodyLoader();
            bodyLoader.owner = this;
            // The 'as' cast leaves folderWorker null if sender is not a BackgroundWorker. Nothing
            // else in this method reads folderWorker.
            folderWorker = sender as BackgroundWorker;
            // SourceFileName, taken from resource 25198, becomes the base name of the PST file in
            // OpenOrCreatePst. The worker thread then sleeps for 500 ms before touching the UI.
            SourceFileName = StringTable.StringResources.GetString(25198); Thread.Sleep(500);

            // On the worker thread InvokeRequired is true, so UpdateTrailMessage runs
            // synchronously on the UI thread. When called from the UI thread, the else branch does
            // the trail-message and tree work inline instead.
            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke(new MethodInvoker(UpdateTrailMessage));
            }
            else
            {
                // trailMessage1 gets resource 25222 only when ActivationStatus equals resource
                // 17172. Any other status clears it to an empty string.
                if (ActivationStatus == StringTable.StringResources.GetString(17172))
                {
                    progressForm.trailMessage1 = StringTable.StringResources.GetString(25222);
                }
                else
                {
                    progressForm.trailMessage1 = "";
                }
                // Disabling the tree stops the user from changing check boxes through it while the
                // loops below read fd.TreeNode.Checked. On this direct path, the tree is
                // re-enabled only in the final preview step.
                folderTree.Enabled = false;
            }
            // Everything from format selection through the last folder sits inside this try. An
            // exception that leaves a branch skips any remaining folders and goes to the message
            // box in the outer catch.
            try
            {

                // PST branch: all checked folders go into one PST file, which is opened before the
                // folder loop and closed in its finally block.
                if (exportFormat == StringTable.StringResources.GetString(7080))
                {
                    // The target is exportFolder with a guaranteed trailing separator, plus
                    // SourceFileName and ".pst". An existing file is reopened and added to rather
                    // than replaced. This call sits before the try, so if it throws, ClosePst is
                    // not reached and the outer catch handles the error.
                    OpenOrCreatePst(getPSTPath(exportFolder), SourceFileName);
                    // The try/finally makes sure personalStorage is disposed even when the folder
                    // loop throws. The exception then still travels on to the outer catch.
                    try
                    {
                        // Folders are visited in folderList order, and unchecked nodes are skipped
                        // without any work.
                        foreach (clsFolderList fd in folderList)
                        {
                            if (fd.TreeNode.Checked == true)
                            {
                                // A new holder is made per folder, so the progress delegates for
                                // this folder read this folder's path and not a later one.
                                SourcePathHolder sourceHolder = new SourcePathHolder();

                                // These shared fields are replaced with empty lists before each
                                // ProcessFolder call, so nothing collected for the previous folder
                                // carries over.
                                emlFilePaths = new List<string>();
                                mimeList = new List<Mime>();
                                messageHeaders = new List<clsMessageHeader>();
                                // The lines below read fd.MessageEMLList and currentFolderPath
                                // right after this call.
                                ProcessFolder(fd);

                                string parentfoldername;

                                string pparent = "";

                                // The source path starts empty. It stays empty only when the
                                // folder's message list is null, in which case the folder is
                                // skipped entirely.
                                sourceHolder.sourcePath = "";

                                // A null message list skips this folder completely: no PST folder
                                // is added, no progress is shown and the list clean-up below is
                                // not run.
                                if (fd.MessageEMLList != null)
                                {
                                    // Both branches set the same two values, so a folder holding
                                    // one message is handled exactly like a larger one.
                                    if (fd.MessageEMLList.Count == 1)
                                    {
                                        sourceHolder.sourcePath = currentFolderPath;
                                        pparent = fd.TreeNode.FullPath;
                                    }
                                    else
                                    {
                                        sourceHolder.sourcePath = currentFolderPath;
                                        pparent = fd.TreeNode.FullPath;
                                    }
                                    // Every occurrence of currentFolderPath is cut out of the tree
                                    // node's full path, not only a leading one. For example, a
                                    // FullPath made of P followed by the rest R, where P occurs
                                    // nowhere in R, yields R. That relative name identifies the
                                    // folder inside the PST.
                                    parentfoldername = pparent.Replace(currentFolderPath, "");

                                    // AddFolder and then CreateFolderPath both receive the same
                                    // relative name. Messages added below go to whatever
                                    // currentFolderInfo holds after these two calls.
                                    AddFolder(parentfoldername, StringTable.StringResources.GetString(25410));

                                    CreateFolderPath(parentfoldername);

                                    // This try covers all messages of the folder. Its empty catch
                                    // drops anything the per-message handler does not catch, and
                                    // the list clean-up below still runs.
                                    try
                                    {
                                        if (fd.MessageEMLList.Count() > 0)
                                        {
                                            // The holder bundles the source path, the shared
                                            // BodyLoader and the message count, so
                                            // UpdateFileProgress can run on the UI thread without
                                            // reaching into this method's locals.
                                            FileProgressUpdater LocalsStorea = new FileProgressUpdater();
                                            LocalsStorea.sourceHolder = sourceHolder;
                                            LocalsStorea.progressHolder = bodyLoader;
                                            LocalsStorea.countfile = fd.MessageEMLList.Count();
                                            // Invoke blocks until the UI thread has run
                                            // UpdateFileProgress. On the direct path the bar
                                            // maximum becomes the message count, and the status
                                            // becomes resource 23696 plus the source path plus
                                            // resource 23742.
                                            if (folderTree.InvokeRequired)
                                                folderTree.Invoke(new MethodInvoker(LocalsStorea.UpdateFileProgress));
                                            else
                                            {
                                                progressForm.ProgressMaximumValue = LocalsStorea.countfile;
                                                progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
                                            }

                                            if (LocalsStorea.countfile > 0)
                                            {
                                                // One counter per folder, shared by reference with
                                                // each message's status updater, so the updater
                                                // reads the running count. counti is 1-based: it is
                                                // raised before the message is handled.
                                                CounterHolder2 LocalsStoreb = new CounterHolder2();
                                                LocalsStoreb.counti = 0;
                                                foreach (string Message in fd.MessageEMLList)
                                                {
                                                    LocalsStoreb.counti += 1;
                                                    // Unless ActivationStatus equals resource 24022, the
                                                    // loop breaks when counti reaches 31, so at most 30
                                                    // messages per folder are processed. With 50
                                                    // messages, messages 1 to 30 are exported and the
                                                    // 31st triggers the break. The bar maximum still
                                                    // shows the full count.
                                                    if (ActivationStatus != StringTable.StringResources.GetString(24022) && (LocalsStoreb.counti > 30))
                                                        break;
                                                    // A failure on one message shows its text in a
                                                    // message box and the loop moves on to the next
                                                    // message. The worker thread waits while the box is
                                                    // open.
                                                    try
                                                    {
                                                        // A fresh updater per message links the running
                                                        // counter, the folder's progress holder, the source
                                                        // path and the BodyLoader. It also gets the subject
                                                        // set below, for UpdateSubjectStatus.
                                                        SubjectStatusUpdater LocalsStorec = new SubjectStatusUpdater();
                                                        LocalsStorec.counterHolder = LocalsStoreb;
                                                        LocalsStorec.progressHolder = LocalsStorea;
                                                        LocalsStorec.sourceHolder = sourceHolder;
                                                        LocalsStorec.progressHolder2 = bodyLoader;

                                                        // With a string argument, LumiSoft's Mime.Parse
                                                        // reads the message from a file of that name. A
                                                        // missing or unparsable file throws into the
                                                        // per-message catch.
                                                        Mime myMessage = Mime.Parse(Message);

                                                        // If MimeEntities is null, the whole build block
                                                        // below is skipped. An empty MapiMessage with no
                                                        // headers, attachments or body is then still added
                                                        // to the PST.
                                                        MimeEntity[] eml = myMessage.MimeEntities;

                                                        MapiMessage pstMessage = new MapiMessage();

                                                        // The subject is cleared first, so the status line
                                                        // shows an empty subject whenever the header step
                                                        // fails.
                                                        LocalsStorec.subject = "";

                                                        if (eml != null)
                                                        {
                                                            // GetMessageHeader gets both messages before the
                                                            // subject is read. If anything in this try throws,
                                                            // the subject stays empty and the read flag is not
                                                            // set. The attachment and body steps still run.
                                                            try
                                                            {
                                                                GetMessageHeader(myMessage, pstMessage);
                                                                LocalsStorec.subject = myMessage.MainEntity.Subject;
                                                                ((MapiMessageItemBase)pstMessage).SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            // The attachment count is read once. Each attachment
                                                            // is then looked up by index on
                                                            // myMessage.Attachments.
                                                            int Attachments = myMessage.Attachments.Length;
                                                            for (int i = 0; i < Attachments; i++)
                                                            {
                                                                // Attachments without a Content-Disposition file
                                                                // name are not copied at all.
                                                                if (myMessage.Attachments[i].ContentDisposition_FileName != null)
                                                                {
                                                                    // The decoded Data bytes are tried first. If Add
                                                                    // throws, the raw DataEncoded bytes are tried under
                                                                    // the same name. If that also throws, this
                                                                    // attachment is left out and the rest continue.
                                                                    try
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].Data);
                                                                    }
                                                                    catch
                                                                    {
                                                                        try
                                                                        {
                                                                            ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].DataEncoded);
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }



                                                                }
                                                            }

                                                            try
                                                            {
                                                                // Body precedence is HTML part, then text part, then
                                                                // a scan of the MIME entities. Only the first
                                                                // available source is used, and any exception leaves
                                                                // the message without a body.
                                                                if (myMessage.BodyHtml != null)
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyHtml, BodyContentType.Html);
                                                                }
                                                                else if (myMessage.BodyText != null)
                                                                {
                                                                    // A text body that contains resource 25426 is stored
                                                                    // as HTML content. Otherwise it is stored as plain
                                                                    // text.
                                                                    if (myMessage.BodyText.Contains(StringTable.StringResources.GetString(25426)))
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.Html);
                                                                    }
                                                                    else
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.PlainText);
                                                                    }
                                                                }

                                                                else
                                                                {
                                                                    // The fallback only runs when neither an HTML nor a
                                                                    // text body was found. It looks for entities that
                                                                    // carry Data and are not attachments.
                                                                    int messageCount = myMessage.MimeEntities.Length;
                                                                    if (messageCount > 0)
                                                                    {

                                                                        // Every matching entity calls SetBodyContent, so
                                                                        // each one overwrites the last and the final match
                                                                        // wins. For entities [attachment with data, B with
                                                                        // data, C without data], only B becomes the body.
                                                                        for (int i = 0; i < messageCount; i++)
                                                                        {
                                                                            MimeEntity item = myMessage.MimeEntities[i];
                                                                            // Array.IndexOf returns -1 when the entity is not
                                                                            // one of the message's attachments, so attachment
                                                                            // parts are never used as the body.
                                                                            if (item.Data != null && Array.IndexOf(myMessage.Attachments, item) < 0)
                                                                            {
                                                                                // The bytes are turned into a string by BytesToText
                                                                                // and stored as RTF body content.
                                                                                byte[] a = item.Data;
                                                                                ((MapiMessageItemBase)pstMessage).SetBodyContent(BytesToText(a), BodyContentType.Rtf);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }

                                                        // The message is added whether or not the header,
                                                        // attachment and body steps worked. An exception
                                                        // from AddMessage goes to the per-message catch.
                                                        currentFolderInfo.AddMessage(pstMessage);

                                                        // Because Invoke waits for UpdateSubjectStatus to
                                                        // finish, the updater reads this message's counti
                                                        // and subject before the loop moves on. On the
                                                        // direct path, the third message with subject "Hi"
                                                        // sets the value to 3 and the status to resource
                                                        // 25442, "3", resource 23810, "Hi", resource 23742.
                                                        if (folderTree.InvokeRequired)
                                                            folderTree.Invoke(new MethodInvoker(LocalsStorec.UpdateSubjectStatus));
                                                        else
                                                        {
                                                            progressForm.ProgressValue = LocalsStoreb.counti;

                                                            progressForm.prStatus = StringTable.StringResources.GetString(25442) + LocalsStoreb.counti + StringTable.StringResources.GetString(23810) + LocalsStorec.subject + StringTable.StringResources.GetString(23742);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Only the exception's Message text is shown. The
                                                        // stack trace is not kept, and the next message is
                                                        // processed.
                                                        MessageBox.Show(ex.Message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    { }

                                    // The folder's three message lists are set to null after
                                    // export. This clean-up sits inside the null check, so a
                                    // folder whose list was null is left as it is.
                                    fd.MessageEMLList = null;
                                    fd.MessageList = null;
                                    fd.MessageHeaderList = null;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Disposing personalStorage runs after the last folder and also when an
                        // exception leaves the loop. That exception then reaches the outer catch.
                        ClosePst();
                    }


                }
                else if (exportFormat == StringTable.StringResources.GetString(25476) || exportFormat == StringTable.StringResources.GetString(25486) || exportFormat == StringTable.StringResources.GetString(25496))
                {
                    // Any of three resource strings (25476, 25486, 25496) picks this branch. Each
                    // message is written to its own file with MapiMessage.Save given only a path,
                    // and the file extension comes from resource 25506.
                    foreach (clsFolderList fd in folderList)
                    {
                        if (fd.TreeNode.Checked == true)
                        {
                            // A per-folder path holder, read by the file-progress and
                            // subject-status delegates of this branch.
                            SourcePathHolder2 sourceHolder = new SourcePathHolder2();

                            // The shared lists are cleared before ProcessFolder, as in the PST
                            // branch. The lines after read fd.MessageEMLList and
                            // currentFolderPath.
                            emlFilePaths = new List<string>();
                            mimeList = new List<Mime>();
                            messageHeaders = new List<clsMessageHeader>();
                            ProcessFolder(fd);

                            string pparent = "";

                            sourceHolder.sourcePath = "";

                            // With a null list, no output directory is created and the folder is
                            // not cleaned up.
                            if (fd.MessageEMLList != null)
                            {
                                // Both branches set the same values, whatever the message count.
                                if (fd.MessageEMLList.Count == 1)
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }
                                else
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }

                                // The output directory is exportFolder, resource 17586, and the
                                // node's full path with currentFolderPath cut out. The whole
                                // result then has every resource 17592 replaced by resource 17586.
                                // The replacement also runs over exportFolder, not only over the
                                // tree part.
                                string folderpath = exportFolder + StringTable.StringResources.GetString(17586) + pparent.Replace(currentFolderPath, "");
                                folderpath = folderpath.Replace(StringTable.StringResources.GetString(17592), StringTable.StringResources.GetString(17586));
                                // CreateDirectory builds every missing level and does nothing if
                                // the folder exists. This call is outside the inner try, so a
                                // failure here ends the whole export through the outer catch.
                                Directory.CreateDirectory(folderpath);
                                // The empty catch swallows anything that escapes the per-message
                                // handler. The clean-up after it still runs.
                                try
                                {
                                    if (fd.MessageEMLList.Count() > 0)
                                    {
                                        // Plays the same role as the PST branch's holder, using
                                        // the UpdateFileProgress2 delegate.
                                        FileProgressUpdater2 LocalsStorea = new FileProgressUpdater2();
                                        LocalsStorea.sourceHolder = sourceHolder;
                                        LocalsStorea.progressHolder = bodyLoader;
                                        LocalsStorea.countfile = fd.MessageEMLList.Count();
                                        // Invoke is synchronous, so the UI has the new maximum and
                                        // status before the first message is saved.
                                        if (folderTree.InvokeRequired)
                                            folderTree.Invoke(new MethodInvoker(LocalsStorea.UpdateFileProgress2));
                                        else
                                        {
                                            progressForm.ProgressMaximumValue = LocalsStorea.countfile;
                                            progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
                                        }

                                        if (LocalsStorea.countfile > 0)
                                        {
                                            // The counter is shared by reference with each
                                            // message's updater. It is 1-based and raised before
                                            // the message is handled.
                                            CounterHolder3 LocalsStoreb = new CounterHolder3();
                                            LocalsStoreb.counti = 0;
                                            foreach (string Message in fd.MessageEMLList)
                                            {
                                                LocalsStoreb.counti += 1;
                                                // The same 30-message cap per folder applies
                                                // whenever ActivationStatus differs from resource
                                                // 24022.
                                                if (ActivationStatus != StringTable.StringResources.GetString(24022) && (LocalsStoreb.counti > 30))
                                                    break;
                                                try
                                                {
                                                    // A per-message updater carrying the counter, folder
                                                    // progress, source path, BodyLoader and subject, for
                                                    // UpdateSubjectStatus2.
                                                    SubjectStatusUpdater2 LocalsStorec = new SubjectStatusUpdater2();
                                                    LocalsStorec.counterHolder = LocalsStoreb;
                                                    LocalsStorec.progressHolder = LocalsStorea;
                                                    LocalsStorec.sourceHolder = sourceHolder;
                                                    LocalsStorec.progressHolder2 = bodyLoader;

                                                    // Reads and parses the message named by this list
                                                    // entry. A failure goes to the per-message message
                                                    // box.
                                                    Mime myMessage = Mime.Parse(Message);

                                                    MimeEntity[] eml = myMessage.MimeEntities;

                                                    MapiMessage pstMessage = new MapiMessage();

                                                    LocalsStorec.subject = "";

                                                    // The message build matches the PST branch. When
                                                    // MimeEntities is null, an empty message is still
                                                    // saved below.
                                                    if (eml != null)
                                                    {
                                                        try
                                                        {
                                                            // On any exception here the subject stays empty and
                                                            // no read flag is set, but attachments and body are
                                                            // still tried.
                                                            GetMessageHeader(myMessage, pstMessage);
                                                            LocalsStorec.subject = myMessage.MainEntity.Subject;
                                                            ((MapiMessageItemBase)pstMessage).SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                        }
                                                        catch
                                                        {

                                                        }

                                                        int Attachments = myMessage.Attachments.Length;
                                                        for (int i = 0; i < Attachments; i++)
                                                        {
                                                            // Unnamed attachments are skipped. Named ones try
                                                            // Data first, then DataEncoded, and are dropped if
                                                            // both throw.
                                                            if (myMessage.Attachments[i].ContentDisposition_FileName != null)
                                                            {
                                                                try
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].Data);
                                                                }
                                                                catch
                                                                {
                                                                    try
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].DataEncoded);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }



                                                            }
                                                        }

                                                        try
                                                        {
                                                            // Precedence is HTML, then text (HTML when it
                                                            // contains resource 25426), then the last
                                                            // non-attachment entity with data, stored as RTF.
                                                            if (myMessage.BodyHtml != null)
                                                            {
                                                                ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyHtml, BodyContentType.Html);
                                                            }
                                                            else if (myMessage.BodyText != null)
                                                            {
                                                                if (myMessage.BodyText.Contains(StringTable.StringResources.GetString(25426)))
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.Html);
                                                                }
                                                                else
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.PlainText);
                                                                }

                                                            }
                                                            else
                                                            {

                                                                int messageCount = myMessage.MimeEntities.Length;
                                                                if (messageCount > 0)
                                                                {

                                                                    for (int i = 0; i < messageCount; i++)
                                                                    {
                                                                        MimeEntity item = myMessage.MimeEntities[i];
                                                                        // Entities found among myMessage.Attachments are
                                                                        // excluded. Each remaining entity with data
                                                                        // overwrites the body, so the last one counts.
                                                                        if (item.Data != null && Array.IndexOf(myMessage.Attachments, item) < 0)
                                                                        {
                                                                            byte[] a = item.Data;

                                                                            ((MapiMessageItemBase)pstMessage).SetBodyContent(BytesToText(a), BodyContentType.Rtf);
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // The file name starts from the MapiMessage subject,
                                                    // not the parsed one. Four resource strings are each
                                                    // replaced with resource 16, applied in order, so
                                                    // later replacements see the result of earlier ones.
                                                    // Any exception from building the name or saving
                                                    // lands in the per-message catch.
                                                    string s = ((MapiMessageItemBase)pstMessage).Subject.Replace(StringTable.StringResources.GetString(6410), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(17586), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(24722), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(954), StringTable.StringResources.GetString(16));
                                                    // On a name clash, resource 23684, counti and
                                                    // resource 23690 are appended. For example, a
                                                    // subject already saved, met again as message 12,
                                                    // gets 12 wrapped in those two strings. The new name
                                                    // is not checked a second time.
                                                    if (File.Exists(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25506)))
                                                        s += StringTable.StringResources.GetString(23684) + LocalsStoreb.counti + StringTable.StringResources.GetString(23690);
                                                    // The save path is the folder, resource 17586, the
                                                    // cleaned subject and the extension from resource
                                                    // 25506.
                                                    pstMessage.Save(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25506));

                                                    // Invoke waits for UpdateSubjectStatus2, so it sees
                                                    // this message's count and subject. The direct path
                                                    // builds the same status line as the PST branch.
                                                    if (folderTree.InvokeRequired)

                                                        folderTree.Invoke(new MethodInvoker(LocalsStorec.UpdateSubjectStatus2));
                                                    else
                                                    {
                                                        progressForm.ProgressValue = LocalsStoreb.counti;

                                                        progressForm.prStatus = StringTable.StringResources.GetString(25442) + LocalsStoreb.counti + StringTable.StringResources.GetString(23810) + LocalsStorec.subject + StringTable.StringResources.GetString(23742);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Shows the error text and continues with the next
                                                    // message, leaving no file for the failed one.
                                                    MessageBox.Show(ex.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                { }


                                // Drops the folder's lists after its messages are written. Like
                                // the PST branch, this happens only for a non-null list.
                                fd.MessageEMLList = null;
                                fd.MessageList = null;
                                fd.MessageHeaderList = null;
                            }
                        }
                    }
                }
                else if (exportFormat == StringTable.StringResources.GetString(25518))
                {
                    // Resource 25518 picks this branch: each message is saved with
                    // SaveOptions.DefaultEml and the extension from resource 23750.
                    foreach (clsFolderList fd in folderList)
                    {
                        if (fd.TreeNode.Checked == true)
                        {
                            // Here the per-folder path holder is a FileCounterScope. Its
                            // sourcePath feeds the status text and the progress delegates.
                            FileCounterScope sourceHolder = new FileCounterScope();

                            // Fresh shared lists before ProcessFolder, whose results are read
                            // right after.
                            emlFilePaths = new List<string>();
                            mimeList = new List<Mime>();
                            messageHeaders = new List<clsMessageHeader>();
                            ProcessFolder(fd);

                            string pparent = "";

                            sourceHolder.sourcePath = "";

                            // A null message list skips directory creation, export and clean-up
                            // for this folder.
                            if (fd.MessageEMLList != null)
                            {
                                // Either branch records currentFolderPath and the node's full path
                                // in the same way.
                                if (fd.MessageEMLList.Count == 1)
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }
                                else
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }

                                // The same directory recipe as the other file branches:
                                // exportFolder plus resource 17586 plus the relative tree path,
                                // with resource 17592 swapped for resource 17586 across the whole
                                // path.
                                string folderpath = exportFolder + StringTable.StringResources.GetString(17586) + pparent.Replace(currentFolderPath, "");
                                folderpath = folderpath.Replace(StringTable.StringResources.GetString(17592), StringTable.StringResources.GetString(17586));
                                // Sits outside the inner try, so an error creating the directory
                                // aborts all remaining folders through the outer catch.
                                Directory.CreateDirectory(folderpath);
                                try
                                {
                                    if (fd.MessageEMLList.Count() > 0)
                                    {
                                        // Holder for UpdateFileProgress3. It carries the path
                                        // holder, the shared BodyLoader and the message count.
                                        FileProgressUpdater3 LocalsStorea = new FileProgressUpdater3();
                                        LocalsStorea.sourceHolder = sourceHolder;
                                        LocalsStorea.progressHolder = bodyLoader;
                                        LocalsStorea.countfile = fd.MessageEMLList.Count();
                                        // Invoke blocks until the UI has set the bar maximum and
                                        // folder status. The direct path sets them inline.
                                        if (folderTree.InvokeRequired)
                                        {
                                            folderTree.Invoke(new MethodInvoker(LocalsStorea.UpdateFileProgress3));
                                        }
                                        else
                                        {
                                            progressForm.ProgressMaximumValue = LocalsStorea.countfile;
                                            progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
                                        }

                                        if (LocalsStorea.countfile > 0)
                                        {
                                            // A running 1-based counter per folder. Each
                                            // MessageProgressScope gets a reference to it as
                                            // Counter.
                                            CounterScope LocalsStoreb = new CounterScope();
                                            LocalsStoreb.counti = 0;
                                            foreach (string Message in fd.MessageEMLList)
                                            {
                                                LocalsStoreb.counti += 1;
                                                // Unless ActivationStatus equals resource 24022,
                                                // processing stops after the 30th message of each
                                                // folder.
                                                if (ActivationStatus != StringTable.StringResources.GetString(24022) && (LocalsStoreb.counti > 30))
                                                    break;
                                                try
                                                {
                                                    // The scope's properties here are Counter, Source
                                                    // (the file-progress holder), FileCounter (the path
                                                    // holder) and Context (the BodyLoader), plus subject
                                                    // for UpdateMessageProgress.
                                                    MessageProgressScope LocalsStorec = new MessageProgressScope();
                                                    LocalsStorec.Counter = LocalsStoreb;
                                                    LocalsStorec.Source = LocalsStorea;
                                                    LocalsStorec.FileCounter = sourceHolder;
                                                    LocalsStorec.Context = bodyLoader;

                                                    // The list entry is parsed as a message file. Any
                                                    // failure is reported by the per-message catch.
                                                    Mime myMessage = Mime.Parse(Message);

                                                    MimeEntity[] eml = myMessage.MimeEntities;

                                                    MapiMessage pstMessage = new MapiMessage();

                                                    LocalsStorec.subject = "";

                                                    // Headers, attachments and body are copied exactly
                                                    // as in the other branches. A null entity array
                                                    // still leads to an empty saved message.
                                                    if (eml != null)
                                                    {
                                                        try
                                                        {
                                                            // If this step throws, the status shows an empty
                                                            // subject and the message is not flagged as read.
                                                            GetMessageHeader(myMessage, pstMessage);
                                                            LocalsStorec.subject = myMessage.MainEntity.Subject;
                                                            ((MapiMessageItemBase)pstMessage).SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                        }
                                                        catch
                                                        {

                                                        }

                                                        // Attachments without a file name are skipped. The
                                                        // others try decoded Data first and encoded data
                                                        // second.
                                                        int Attachments = myMessage.Attachments.Length;
                                                        for (int i = 0; i < Attachments; i++)
                                                        {
                                                            if (myMessage.Attachments[i].ContentDisposition_FileName != null)
                                                            {
                                                                try
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].Data);
                                                                }
                                                                catch
                                                                {
                                                                    try
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].DataEncoded);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        try
                                                        {
                                                            // The body is chosen as HTML first, then text, then
                                                            // the last non-attachment entity with data as RTF.
                                                            // Any exception leaves it without a body.
                                                            if (myMessage.BodyHtml != null)
                                                            {
                                                                ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyHtml, BodyContentType.Html);
                                                            }
                                                            else if (myMessage.BodyText != null)
                                                            {
                                                                if (myMessage.BodyText.Contains(StringTable.StringResources.GetString(25426)))
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.Html);
                                                                }
                                                                else
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.PlainText);
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // Only reached when both BodyHtml and BodyText are
                                                                // null.
                                                                int messageCount = myMessage.MimeEntities.Length;
                                                                if (messageCount > 0)
                                                                {

                                                                    for (int i = 0; i < messageCount; i++)
                                                                    {
                                                                        MimeEntity item = myMessage.MimeEntities[i];
                                                                        if (item.Data != null && Array.IndexOf(myMessage.Attachments, item) < 0)
                                                                        {
                                                                            byte[] a = item.Data;
                                                                            ((MapiMessageItemBase)pstMessage).SetBodyContent(BytesToText(a), BodyContentType.Rtf);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // The file name comes from the MapiMessage subject,
                                                    // with four resource strings replaced by resource 16
                                                    // in turn.
                                                    string s = ((MapiMessageItemBase)pstMessage).Subject.Replace(StringTable.StringResources.GetString(6410), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(17586), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(24722), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(954), StringTable.StringResources.GetString(16));
                                                    // The clash check uses the same extension (resource
                                                    // 23750) that Save uses. On a clash, counti is
                                                    // inserted between resources 23684 and 23690, and
                                                    // the result is not checked again.
                                                    if (File.Exists(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(23750)))
                                                        s += StringTable.StringResources.GetString(23684) + LocalsStoreb.counti + StringTable.StringResources.GetString(23690);

                                                    // Saved with SaveOptions.DefaultEml. An exception
                                                    // here lands in the per-message catch, so no file
                                                    // remains for this message.
                                                    pstMessage.Save(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(23750), SaveOptions.DefaultEml);

                                                    // The synchronous Invoke of UpdateMessageProgress
                                                    // reads the current counti and subject. The direct
                                                    // path sets the bar value and the same status string
                                                    // as the other branches.
                                                    if (folderTree.InvokeRequired)

                                                        folderTree.Invoke(new MethodInvoker(LocalsStorec.UpdateMessageProgress));
                                                    else
                                                    {
                                                        progressForm.ProgressValue = LocalsStoreb.counti;

                                                        progressForm.prStatus = StringTable.StringResources.GetString(25442) + LocalsStoreb.counti + StringTable.StringResources.GetString(23810) + LocalsStorec.subject + StringTable.StringResources.GetString(23742);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Reports the failing message's error text and goes
                                                    // on to the next entry.
                                                    MessageBox.Show(ex.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                { }


                                // Releases the folder's lists once its messages are processed.
                                fd.MessageEMLList = null;
                                fd.MessageList = null;
                                fd.MessageHeaderList = null;
                            }
                        }
                    }
                }
                else if (exportFormat == StringTable.StringResources.GetString(25528))
                {
                    // Resource 25528 picks this branch: each message is saved with EmlxFormat save
                    // options and the extension from resource 25540.
                    foreach (clsFolderList fd in folderList)
                    {
                        if (fd.TreeNode.Checked == true)
                        {
                            // Per-folder path holder for this branch, read by FileProgressScope
                            // and ItemProgressScope.
                            SourcePathScope sourceHolder = new SourcePathScope();

                            // The shared lists are reset before ProcessFolder fills this folder's
                            // data.
                            emlFilePaths = new List<string>();
                            mimeList = new List<Mime>();
                            messageHeaders = new List<clsMessageHeader>();
                            ProcessFolder(fd);

                            string pparent = "";

                            sourceHolder.sourcePath = "";

                            // A folder whose message list is null produces no directory and no
                            // files.
                            if (fd.MessageEMLList != null)
                            {
                                // Both paths assign the same source path and parent path.
                                if (fd.MessageEMLList.Count == 1)
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }
                                else
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }

                                // Relative tree path appended to exportFolder, then resource 17592
                                // replaced by resource 17586 throughout, as in the other file
                                // branches.
                                string folderpath = exportFolder + StringTable.StringResources.GetString(17586) + pparent.Replace(currentFolderPath, "");
                                folderpath = folderpath.Replace(StringTable.StringResources.GetString(17592), StringTable.StringResources.GetString(17586));
                                // An exception here is not caught per folder and ends the export
                                // through the outer catch.
                                Directory.CreateDirectory(folderpath);
                                try
                                {
                                    if (fd.MessageEMLList.Count() > 0)
                                    {
                                        // Holder with Source (path holder), Context (BodyLoader)
                                        // and countfile, used by UpdateFileProgress on the UI
                                        // thread.
                                        FileProgressScope LocalsStorea = new FileProgressScope();
                                        LocalsStorea.Source = sourceHolder;
                                        LocalsStorea.Context = bodyLoader;
                                        LocalsStorea.countfile = fd.MessageEMLList.Count();
                                        // Invoke waits, so the bar maximum is set before any
                                        // message is saved.
                                        if (folderTree.InvokeRequired)
                                            folderTree.Invoke(new MethodInvoker(LocalsStorea.UpdateFileProgress));
                                        else
                                        {
                                            progressForm.ProgressMaximumValue = LocalsStorea.countfile;
                                            progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
                                        }

                                        if (LocalsStorea.countfile > 0)
                                        {
                                            // A 1-based running counter shared with each
                                            // ItemProgressScope through Counter.
                                            ItemCounterScope LocalsStoreb = new ItemCounterScope();
                                            LocalsStoreb.counti = 0;
                                            foreach (string Message in fd.MessageEMLList)
                                            {
                                                LocalsStoreb.counti += 1;
                                                // The same activation-dependent cap of 30 messages
                                                // per folder.
                                                if (ActivationStatus != StringTable.StringResources.GetString(24022) && (LocalsStoreb.counti > 30))
                                                    break;
                                                try
                                                {
                                                    // The per-message scope has Counter, FileProgress,
                                                    // Source and Context set, plus the subject, for
                                                    // UpdateItemProgress.
                                                    ItemProgressScope LocalsStorec = new ItemProgressScope();
                                                    LocalsStorec.Counter = LocalsStoreb;
                                                    LocalsStorec.FileProgress = LocalsStorea;
                                                    LocalsStorec.Source = sourceHolder;
                                                    LocalsStorec.Context = bodyLoader;

                                                    // A parse failure skips this message through the
                                                    // per-message catch.
                                                    Mime myMessage = Mime.Parse(Message);

                                                    MimeEntity[] eml = myMessage.MimeEntities;

                                                    MapiMessage pstMessage = new MapiMessage();

                                                    LocalsStorec.subject = "";

                                                    // The build steps match the other branches. Without
                                                    // MIME entities, an empty message is still written.
                                                    if (eml != null)
                                                    {
                                                        try
                                                        {
                                                            // Header or subject failure leaves the subject empty
                                                            // and the message unflagged, but the later steps
                                                            // continue.
                                                            GetMessageHeader(myMessage, pstMessage);
                                                            LocalsStorec.subject = myMessage.MainEntity.Subject;
                                                            ((MapiMessageItemBase)pstMessage).SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                        }
                                                        catch
                                                        {

                                                        }

                                                        int Attachments = myMessage.Attachments.Length;
                                                        for (int i = 0; i < Attachments; i++)
                                                        {
                                                            // Only named attachments are copied, with a fallback
                                                            // from Data to DataEncoded and silent loss if both
                                                            // fail.
                                                            if (myMessage.Attachments[i].ContentDisposition_FileName != null)
                                                            {
                                                                try
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].Data);
                                                                }
                                                                catch
                                                                {
                                                                    try
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].DataEncoded);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }



                                                            }
                                                        }

                                                        try
                                                        {
                                                            // HTML body first, then text (HTML when it contains
                                                            // resource 25426, else plain), then the last
                                                            // non-attachment entity with data as RTF.
                                                            if (myMessage.BodyHtml != null)
                                                            {
                                                                ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyHtml, BodyContentType.Html);
                                                            }
                                                            else if (myMessage.BodyText != null)
                                                            {
                                                                if (myMessage.BodyText.Contains(StringTable.StringResources.GetString(25426)))
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.Html);
                                                                }
                                                                else
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.PlainText);
                                                                }

                                                            }
                                                            else
                                                            {

                                                                int messageCount = myMessage.MimeEntities.Length;
                                                                if (messageCount > 0)
                                                                {

                                                                    for (int i = 0; i < messageCount; i++)
                                                                    {
                                                                        MimeEntity item = myMessage.MimeEntities[i];
                                                                        // Array.IndexOf returning -1 marks an entity that is
                                                                        // not an attachment. Each such entity with data
                                                                        // overwrites the body set before it.
                                                                        if (item.Data != null && Array.IndexOf(myMessage.Attachments, item) < 0)
                                                                        {
                                                                            byte[] a = item.Data;

                                                                            ((MapiMessageItemBase)pstMessage).SetBodyContent(BytesToText(a), BodyContentType.Rtf);
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // Builds the file name from the saved message's
                                                    // subject, with four resource-string substitutions
                                                    // applied in sequence.
                                                    string s = ((MapiMessageItemBase)pstMessage).Subject.Replace(StringTable.StringResources.GetString(6410), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(17586), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(24722), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(954), StringTable.StringResources.GetString(16));
                                                    // Clash check against the resource 25540 extension.
                                                    // A clash appends counti between resources 23684 and
                                                    // 23690, once.
                                                    if (File.Exists(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25540)))
                                                        s += StringTable.StringResources.GetString(23684) + LocalsStoreb.counti + StringTable.StringResources.GetString(23690);
                                                    // EmlxFormat save options are created for each
                                                    // message, and the file goes into this folder's
                                                    // directory.
                                                    pstMessage.Save(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25540), SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));

                                                    // Synchronous marshalling of UpdateItemProgress. The
                                                    // direct path sets the bar value to counti and the
                                                    // shared status pattern.
                                                    if (folderTree.InvokeRequired)

                                                        folderTree.Invoke(new MethodInvoker(LocalsStorec.UpdateItemProgress));
                                                    else
                                                    {
                                                        progressForm.ProgressValue = LocalsStoreb.counti;

                                                        progressForm.prStatus = StringTable.StringResources.GetString(25442) + LocalsStoreb.counti + StringTable.StringResources.GetString(23810) + LocalsStorec.subject + StringTable.StringResources.GetString(23742);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Shows the error for this message only. The loop
                                                    // continues.
                                                    MessageBox.Show(ex.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                { }


                                // Clears the three message lists for this folder.
                                fd.MessageEMLList = null;
                                fd.MessageList = null;
                                fd.MessageHeaderList = null;
                            }
                        }
                    }
                }
                else if (exportFormat == StringTable.StringResources.GetString(25554))
                {
                    // Resource 25554 picks this branch: each message is saved with HtmlFormat save
                    // options and the extension from resource 25566.
                    foreach (clsFolderList fd in folderList)
                    {
                        if (fd.TreeNode.Checked == true)
                        {
                            // Per-folder path holder, read by ExportFileProgressScope and
                            // ExportItemProgressScope.
                            ExportSourceScope sourceHolder = new ExportSourceScope();

                            // Resets the shared collections before ProcessFolder for this folder.
                            emlFilePaths = new List<string>();
                            mimeList = new List<Mime>();
                            messageHeaders = new List<clsMessageHeader>();
                            ProcessFolder(fd);

                            string pparent = "";

                            sourceHolder.sourcePath = "";

                            // A null message list skips the directory, export and clean-up for
                            // this folder.
                            if (fd.MessageEMLList != null)
                            {
                                // Either branch stores the same source and parent paths.
                                if (fd.MessageEMLList.Count == 1)
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }
                                else
                                {
                                    sourceHolder.sourcePath = currentFolderPath;
                                    pparent = fd.TreeNode.FullPath;
                                }

                                // The directory recipe matches the other file branches, with
                                // resource 17592 mapped to resource 17586 across the full path.
                                string folderpath = exportFolder + StringTable.StringResources.GetString(17586) + pparent.Replace(currentFolderPath, "");
                                folderpath = folderpath.Replace(StringTable.StringResources.GetString(17592), StringTable.StringResources.GetString(17586));
                                // Not covered by the inner try, so a failure aborts the remaining
                                // folders.
                                Directory.CreateDirectory(folderpath);
                                try
                                {
                                    if (fd.MessageEMLList.Count() > 0)
                                    {
                                        // Progress holder for UpdateExportFileProgress, carrying
                                        // Source, Context and the message count.
                                        ExportFileProgressScope LocalsStorea = new ExportFileProgressScope();
                                        LocalsStorea.Source = sourceHolder;
                                        LocalsStorea.Context = bodyLoader;
                                        LocalsStorea.countfile = fd.MessageEMLList.Count();
                                        // Invoke returns only after the UI has shown the folder
                                        // status and bar maximum.
                                        if (folderTree.InvokeRequired)
                                            folderTree.Invoke(new MethodInvoker(LocalsStorea.UpdateExportFileProgress));
                                        else
                                        {
                                            progressForm.ProgressMaximumValue = LocalsStorea.countfile;
                                            progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
                                        }

                                        if (LocalsStorea.countfile > 0)
                                        {
                                            // 1-based per-folder counter, referenced by every
                                            // ExportItemProgressScope.
                                            ExportCounterScope LocalsStoreb = new ExportCounterScope();
                                            LocalsStoreb.counti = 0;
                                            foreach (string Message in fd.MessageEMLList)
                                            {
                                                LocalsStoreb.counti += 1;
                                                // Stops after 30 messages per folder unless
                                                // ActivationStatus equals resource 24022.
                                                if (ActivationStatus != StringTable.StringResources.GetString(24022) && (LocalsStoreb.counti > 30))
                                                    break;
                                                try
                                                {
                                                    // Scope for UpdateExportItemProgress, linking
                                                    // counter, file progress, source path, BodyLoader
                                                    // and subject.
                                                    ExportItemProgressScope LocalsStorec = new ExportItemProgressScope();
                                                    LocalsStorec.Counter = LocalsStoreb;
                                                    LocalsStorec.FileProgress = LocalsStorea;
                                                    LocalsStorec.Source = sourceHolder;
                                                    LocalsStorec.Context = bodyLoader;

                                                    // Parses this entry as a message file. A failure
                                                    // goes to the per-message catch.
                                                    Mime myMessage = Mime.Parse(Message);

                                                    MimeEntity[] eml = myMessage.MimeEntities;

                                                    MapiMessage pstMessage = new MapiMessage();

                                                    LocalsStorec.subject = "";

                                                    // The same header, attachment and body steps as the
                                                    // other branches. An empty entity array still
                                                    // produces a saved file.
                                                    if (eml != null)
                                                    {
                                                        try
                                                        {
                                                            // If this throws, the subject stays empty and the
                                                            // read flag is not set.
                                                            GetMessageHeader(myMessage, pstMessage);
                                                            LocalsStorec.subject = myMessage.MainEntity.Subject;
                                                            ((MapiMessageItemBase)pstMessage).SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                                        }
                                                        catch
                                                        {

                                                        }

                                                        int Attachments = myMessage.Attachments.Length;
                                                        for (int i = 0; i < Attachments; i++)
                                                        {
                                                            // Named attachments only, trying Data and then
                                                            // DataEncoded.
                                                            if (myMessage.Attachments[i].ContentDisposition_FileName != null)
                                                            {
                                                                try
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].Data);
                                                                }
                                                                catch
                                                                {
                                                                    try
                                                                    {
                                                                        ((MapiMessageItemBase)pstMessage).Attachments.Add(myMessage.Attachments[i].ContentDisposition_FileName, myMessage.Attachments[i].DataEncoded);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }



                                                            }
                                                        }

                                                        try
                                                        {
                                                            // HTML, then text, then the last non-attachment
                                                            // entity with data as RTF, with every exception
                                                            // ignored.
                                                            if (myMessage.BodyHtml != null)
                                                            {
                                                                ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyHtml, BodyContentType.Html);
                                                            }
                                                            else if (myMessage.BodyText != null)
                                                            {
                                                                if (myMessage.BodyText.Contains(StringTable.StringResources.GetString(25426)))
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.Html);
                                                                }
                                                                else
                                                                {
                                                                    ((MapiMessageItemBase)pstMessage).SetBodyContent(myMessage.BodyText, BodyContentType.PlainText);
                                                                }

                                                            }
                                                            else
                                                            {
                                                                int messageCount = myMessage.MimeEntities.Length;
                                                                if (messageCount > 0)
                                                                {

                                                                    for (int i = 0; i < messageCount; i++)
                                                                    {
                                                                        MimeEntity item = myMessage.MimeEntities[i];
                                                                        if (item.Data != null && Array.IndexOf(myMessage.Attachments, item) < 0)
                                                                        {
                                                                            byte[] a = item.Data;
                                                                            ((MapiMessageItemBase)pstMessage).SetBodyContent(BytesToText(a), BodyContentType.Rtf);
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // The subject, with four resource strings each
                                                    // turned into resource 16, forms the file name.
                                                    string s = ((MapiMessageItemBase)pstMessage).Subject.Replace(StringTable.StringResources.GetString(6410), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(17586), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(24722), StringTable.StringResources.GetString(16)).Replace(StringTable.StringResources.GetString(954), StringTable.StringResources.GetString(16));
                                                    // A name clash with an existing resource 25566 file
                                                    // appends counti between resources 23684 and 23690,
                                                    // without a further check.
                                                    if (File.Exists(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25566)))
                                                        s += StringTable.StringResources.GetString(23684) + LocalsStoreb.counti + StringTable.StringResources.GetString(23690);
                                                    // HtmlFormat save options. An exception skips this
                                                    // message and shows its text.
                                                    pstMessage.Save(folderpath + StringTable.StringResources.GetString(17586) + s + StringTable.StringResources.GetString(25566), SaveOptions.CreateSaveOptions(MailMessageSaveType.HtmlFormat));

                                                    // Invoke waits for UpdateExportItemProgress. The
                                                    // direct path sets the value to counti and the usual
                                                    // status text.
                                                    if (folderTree.InvokeRequired)

                                                        folderTree.Invoke(new MethodInvoker(LocalsStorec.UpdateExportItemProgress));
                                                    else
                                                    {
                                                        progressForm.ProgressValue = LocalsStoreb.counti;

                                                        progressForm.prStatus = StringTable.StringResources.GetString(25442) + LocalsStoreb.counti + StringTable.StringResources.GetString(23810) + LocalsStorec.subject + StringTable.StringResources.GetString(23742);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The failing message is reported and the loop moves
                                                    // on.
                                                    MessageBox.Show(ex.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                { }


                                // Releases this folder's message lists after export.
                                fd.MessageEMLList = null;
                                fd.MessageList = null;
                                fd.MessageHeaderList = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the text of any exception that escaped the chosen branch, including one
                // rethrown after ClosePst. Execution then falls through to the preview step, so
                // the UI is still restored.
                MessageBox.Show(ex.Message);
            }

            // The preview file lives under outputFolder, which is a separate field from
            // exportFolder. Its name comes from resource 24584.
            bodyLoader.tempbodysavepath = outputFolder + StringTable.StringResources.GetString(24584);
            // Any earlier preview file at that path is deleted before the new one is written.
            if (File.Exists(bodyLoader.tempbodysavepath))
                File.Delete(bodyLoader.tempbodysavepath);
            // StreamWriter with append false and UTF-8 encoding. Resource 25580 is the whole
            // content of the file.
            using (StreamWriter savemessageBody = new StreamWriter(bodyLoader.tempbodysavepath, false, Encoding.UTF8))
            {
                savemessageBody.Write(StringTable.StringResources.GetString(25580));
                // Closing before the preview is shown flushes the text and releases the file, so
                // the browser can read it. The using block's Dispose afterwards has nothing left
                // to do.
                savemessageBody.Close();
                // From the worker thread, OnBodyLoaded runs synchronously on the UI thread. When
                // already on the UI thread, the preview and the tree re-enable happen inline.
                if (folderTree.InvokeRequired)
                    folderTree.Invoke(new MethodInvoker(bodyLoader.OnBodyLoaded));
                else
                {
                    // The URL is set only for a non-empty path to an existing file. new Uri needs
                    // an absolute path here; a relative one would throw.
                    if (bodyLoader.tempbodysavepath != "" && File.Exists(bodyLoader.tempbodysavepath))
                        previewBrowser.Url = new Uri(bodyLoader.tempbodysavepath);
                    // The tree disabled at the start is enabled again only on this direct path.
                    folderTree.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Adds the resource 17586 separator unless the folder already ends with it. For example, a
        /// folder X without it becomes X followed by the separator, while an input that already
        /// ends with it is returned unchanged.
        /// </summary>
        private string getPSTPath(string folder)
        {
            string separator = StringTable.StringResources.GetString(17586);
            return folder.EndsWith(separator) ? folder : folder + separator;
        }

        /// <summary>
        /// Builds folder plus fileName plus ".pst". An existing file is opened with FromFile;
        /// otherwise a new Unicode-format PST is created. The result is stored in personalStorage,
        /// which ClosePst later disposes.
        /// </summary>
        private void OpenOrCreatePst(string folder, string fileName)
        {
            string pstPath = folder + fileName + ".pst";
            personalStorage = File.Exists(pstPath) ? PersonalStorage.FromFile(pstPath) : PersonalStorage.Create(pstPath, FileFormatVersion.Unicode);
        }

        /// <summary>
        /// Disposes the storage opened by OpenOrCreatePst. It is called only from the PST branch's
        /// finally block, after a successful open.
        /// </summary>
        private void ClosePst()
        {
            personalStorage.Dispose();
        }
    }
}
