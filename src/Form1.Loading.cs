/*
 * Loads a chosen source folder of mail files into the folder tree and previews whichever message
 * is selected in the message list. Closing the browse dialog without cancelling stores its paths
 * on the form and starts a BackgroundWorker whose DoLoadFolders scans the folder for .eml folders
 * and MBOX files, adding each node and folderList entry on the UI thread through Invoke. The many
 * small sealed classes carry values between the worker and those UI-thread calls; because Invoke
 * is synchronous, a value set inside one call can be read by the worker right after it. folderList
 * entries pair a source path or PST folder with the tree node that shows it, AddSubFolderNodes
 * builds the same pairing for a PST folder hierarchy, and OnMessageSelected writes a sanitized
 * HTML body file for the preview browser.
 */
using Aspose.Email.Storage.Pst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ganss.Xss;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Ends a batch of tree changes started by BeginTreeUpdate, letting folderTree redraw.
        /// </summary>
        private void EndTreeUpdate()
        {
            folderTree.EndUpdate();
        }

        /// <summary>
        /// Suspends redrawing of folderTree; each BeginUpdate needs a matching EndUpdate before the
        /// tree repaints.
        /// </summary>
        private void BeginTreeUpdate()
        {
            folderTree.BeginUpdate();
        }

        /// <summary>
        /// Has the same effect as EndTreeUpdate.
        /// </summary>
        private void FinishTreeUpdate()
        {
            folderTree.EndUpdate();
        }

        /// <summary>
        /// Shows the browse dialog modally; the state object gives the FormClosed handler access to
        /// both the dialog and this form.
        /// </summary>
        private void OnBrowseClicked(object sender, EventArgs e)
        {
            BrowseDialogState state = new BrowseDialogState();
            state.owner = this;
            using (state.browseDialog = new BrowseLoadDialog())
            {
                state.browseDialog.StartPosition = FormStartPosition.CenterParent;
                state.browseDialog.ProductInfo = product;
                state.browseDialog.FormClosed += state.OnDialogClosed;
                // ShowDialog returns only after the dialog closes, and FormClosed is raised before
                // that, so OnDialogClosed reads the dialog's paths while it is still undisposed
                // inside the using block.
                state.browseDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Ties one browse dialog to its owner form so the close handler can copy the dialog's
        /// results onto the form.
        /// </summary>
        private sealed class BrowseDialogState
        {
            public BrowseLoadDialog browseDialog;
            public Form1 owner;

            /// <summary>
            /// Does nothing when the dialog was cancelled; otherwise sets the form's output folder
            /// and source path, clears the export, loaded and cancelled flags, and starts loading
            /// the tree in the background behind a marquee progress form.
            /// </summary>
            public void OnDialogClosed(object sender, FormClosedEventArgs e)
            {
                if (browseDialog != null && !browseDialog.CancelProcess)
                {
                    owner.outputFolder = browseDialog.tempPath;
                    owner.currentFolderPath = browseDialog.SourceFolderPath;
                    owner.isExporting = false;
                    owner.isTreeLoaded = false;
                    owner.isCancelled = false;
                    try
                    {
                        owner.isConnected = false;
                        // A fresh worker is made for each load; DoLoadFolders runs on a pool
                        // thread, while the completed and progress handlers are raised back on the
                        // UI thread that started it.
                        owner.loadWorker = new BackgroundWorker();
                        owner.loadWorker.WorkerReportsProgress = true;
                        owner.loadWorker.WorkerSupportsCancellation = true;
                        owner.loadWorker.RunWorkerCompleted += owner.OnTreeWorkerCompleted;
                        owner.loadWorker.ProgressChanged += owner.OnWorkerProgressChanged;
                        owner.loadWorker.DoWork += owner.DoLoadFolders;
                        if (!owner.loadWorker.IsBusy)
                        {
                            // Shown modeless, so the handler goes on to start the worker; the
                            // form's Canceled event is routed to OnCancelClicked.
                            owner.progressForm = new AlertForm();
                            owner.progressForm.ProgressStyle = ProgressBarStyle.Marquee;
                            owner.progressForm.StartPosition = FormStartPosition.CenterScreen;
                            owner.progressForm.Canceled += owner.OnCancelClicked;
                            owner.progressForm.Show();
                            owner.loadWorker.RunWorkerAsync();
                        }
                        // With the field cleared, a repeated call fails the null check at the top
                        // and starts nothing.
                        browseDialog = null;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and changes folderTree only through Invoke, whose calls finish
        /// before it returns. It first empties the tree and folderList, adds the source root node,
        /// records any .eml files lying directly in the source, then collects every subfolder
        /// holding .eml files and every MBOX file below the source and builds a chain of nodes for
        /// each, ending by expanding the root.
        /// </summary>
        private void DoLoadFolders(object sender, DoWorkEventArgs e)
        {
            folderTree.Invoke((MethodInvoker)delegate
            {
                folderTree.Nodes.Clear();
                folderList.Clear();
            });
            FolderLoadState loadState = new FolderLoadState();
            loadState.owner = this;
            loadState.SourceFolderPath = currentFolderPath;
            FolderImageState imageState = new FolderImageState();
            imageState.nodeInfo = loadState;
            imageState.imageIndex = 0;
            // After this Invoke returns, loadState.Node holds the root node keyed and labelled by
            // the full source path; later steps use it as the parent of everything else.
            folderTree.Invoke(new MethodInvoker(imageState.AddSourceNode));
            DirectoryInfo source = new DirectoryInfo(loadState.SourceFolderPath);

            // .eml files right in the source folder: the source's own node is their folder.
            FileInfo[] sourceMessages = source.GetFiles("*.eml");
            // Only the first .eml file is recorded: one folderList entry stands for the whole
            // source folder, with the source as its DirectoryPath.
            if (sourceMessages.Length > 0)
            {
                FileListBuilder builder = new FileListBuilder();
                builder.nodeAdder = imageState;
                builder.nodeHolder = loadState;
                builder.theFile = sourceMessages[0];
                folderTree.Invoke(new MethodInvoker(builder.AddFileToList));
                // Runs on the worker, but the entry added by the Invoke above is already the last
                // one in folderList, so it is the one that gets the root node.
                folderList[folderList.Count - 1].TreeNode = loadState.Node;
            }

            // A node for each folder of .eml files and each MBOX file below the source, parents first.
            List<string> items = new List<string>();
            // GetFiles without a search option looks only directly inside each directory, so a
            // folder counts only when it holds .eml files itself, not merely in its subfolders.
            foreach (DirectoryInfo directory in source.GetDirectories("*", SearchOption.AllDirectories))
            {
                if (directory.GetFiles("*.eml").Length > 0)
                {
                    items.Add(directory.FullName);
                }
            }
            // Every other file anywhere below the source is a candidate MBOX file.
            foreach (FileInfo file in source.GetFiles("*", SearchOption.AllDirectories))
            {
                // Cancellation is checked only in this loop; items already found still get nodes
                // after it stops.
                if (isCancelled)
                {
                    break;
                }
                // The comparison is ordinal and case-sensitive, so a name ending in .EML is not
                // skipped here and gets the MBOX test instead.
                if (file.Extension == ".eml")
                {
                    continue;
                }
                // Only the first characters tell an MBOX file; a file that can't be read is not one.
                try
                {
                    using (StreamReader reader = file.OpenText())
                    {
                        char[] start = new char[5];
                        // A file counts as MBOX only when its first five characters are exactly
                        // "From " with a capital F and trailing space; a file shorter than five
                        // characters makes ReadBlock return fewer and is left out.
                        if (reader.ReadBlock(start, 0, start.Length) == start.Length && new string(start) == "From ")
                        {
                            items.Add(file.FullName);
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            // Ordinal order puts every path before the paths that begin with it, for example
            // C:\mail\Inbox before C:\mail\Inbox\Old, so each item's own node is made while that
            // item is processed. ResolveSubFolder sets the entry's TreeNode only on nodes it adds,
            // so a folder first reached as an intermediate segment of a deeper item would keep no
            // node.
            items.Sort(StringComparer.Ordinal);
            foreach (string item in items)
            {
                TempFolderHolder holder = new TempFolderHolder();
                holder.owner = this;
                DirectoryFileState fileState = new DirectoryFileState();
                fileState.holder = holder;
                // An MBOX item is its own file; a directory item is represented by its first .eml
                // file, which makes the entry's DirectoryPath that directory and its FilePath that
                // file's full path.
                fileState.theFile = File.Exists(item) ? new FileInfo(item) : new DirectoryInfo(item).GetFiles("*.eml")[0];
                // AddFileEntry creates holder.temp on the UI thread; the next lines read it, which
                // works because Invoke has already completed.
                folderTree.Invoke(new MethodInvoker(fileState.AddFileEntry));

                PathNodeState treeState = new PathNodeState();
                treeState.RootNode = loadState.Node;
                treeState.temp = holder.temp;
                AggregatePathHolder aggregatePath = new AggregatePathHolder();
                aggregatePath.subPathAgg = "";
                // The path relative to the source is split into folder names: source C:\mail and
                // item C:\mail\Inbox\2020 leave \Inbox\2020, giving Inbox and 2020, and
                // RemoveEmptyEntries drops the empty piece before the leading separator.
                foreach (string segment in item.Substring(source.FullName.Length).Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
                {
                    PathHolder pathHolder = new PathHolder();
                    pathHolder.subPath = segment;
                    // Each segment's key is the accumulated relative path, \Inbox then
                    // \Inbox\2020, which keeps same-named folders in different places apart when
                    // ResolveSubFolder searches by key.
                    aggregatePath.subPathAgg = aggregatePath.subPathAgg + Path.DirectorySeparatorChar + segment;
                    SegmentNodeState segmentState = new SegmentNodeState();
                    segmentState.subPathHolder = pathHolder;
                    segmentState.aggregatePathHolder = aggregatePath;
                    segmentState.treeState = treeState;
                    // The image is looked up by folder name alone, with an empty container class.
                    segmentState.imageIndex = GetFolderImageIndex(segment, "");
                    folderTree.Invoke(new MethodInvoker(segmentState.ResolveSubFolder));
                }
            }
            // Resets the progress bar and opens the root once all items are placed.
            folderTree.Invoke(new MethodInvoker(loadState.ResetAndExpand));
        }

        /// <summary>
        /// Shares the source root node between the UI-thread call that creates it and the worker
        /// that reads it afterwards.
        /// </summary>
        private sealed class FolderLoadState
        {
            public TreeNode Node;
            public Form1 owner;
            public string SourceFolderPath;

            public void ResetAndExpand()
            {
                owner.progressForm.ProgressValue = 0;
                if (Node != null)
                {
                    Node.Expand();
                }
            }
        }

        private sealed class FolderImageState
        {
            public FolderLoadState nodeInfo;
            public int imageIndex;

            /// <summary>
            /// Uses the full source path as both the node key and its text, and the given image
            /// index for the normal and selected states.
            /// </summary>
            public void AddSourceNode()
            {
                nodeInfo.Node = nodeInfo.owner.folderTree.Nodes.Add(nodeInfo.SourceFolderPath, nodeInfo.SourceFolderPath, imageIndex, imageIndex);
            }
        }

        /// <summary>
        /// Records .eml files lying directly in the source folder as a single folderList entry.
        /// </summary>
        private sealed class FileListBuilder
        {
            public FolderImageState nodeAdder;
            public FolderLoadState nodeHolder;
            public FileInfo theFile;

            public void AddFileToList()
            {
                clsFolderList folder = new clsFolderList();
                folder.DirectoryPath = theFile.Directory.ToString();
                // Only the file name is stored here, while DirectoryFileState stores the full
                // path, so code reading FilePath sees both forms.
                folder.FilePath = theFile.Name;
                folder.FolderType = StringTable.StringResources.GetString(13966);
                nodeHolder.owner.folderList.Add(folder);
                nodeHolder.owner.progressForm.prStatus = theFile.Name;
            }
        }

        /// <summary>
        /// Per-item state for walking one relative path: lastNode is the deepest node reached so
        /// far and temp is the folderList entry that receives the nodes made along the way.
        /// </summary>
        private sealed class PathNodeState
        {
            public TreeNode lastNode;
            public clsFolderList temp;
            public TreeNode RootNode;
        }

        private sealed class AggregatePathHolder
        {
            public string subPathAgg;
        }

        private sealed class PathHolder
        {
            public string subPath;
        }

        private sealed class SegmentNodeState
        {
            public PathHolder subPathHolder;
            public AggregatePathHolder aggregatePathHolder;
            public PathNodeState treeState;
            public int imageIndex;

            public void ResolveSubFolder()
            {
                // Find with true searches the whole subtree under the root by node key, which is
                // the accumulated relative path.
                TreeNode[] found = treeState.RootNode.Nodes.Find(aggregatePathHolder.subPathAgg, true);
                if (found.Length == 0)
                {
                    // lastNode is null only for an item's first segment, whose node therefore goes
                    // directly under the root.
                    if (treeState.lastNode == null)
                    {
                        treeState.lastNode = treeState.RootNode.Nodes.Add(aggregatePathHolder.subPathAgg, subPathHolder.subPath, imageIndex, imageIndex);
                        // New nodes start checked, and each one replaces the entry's TreeNode, so
                        // after the last segment the entry points at the item's own node.
                        treeState.lastNode.Checked = true;
                        treeState.temp.TreeNode = treeState.lastNode;
                    }
                    else
                    {
                        treeState.lastNode = treeState.lastNode.Nodes.Add(aggregatePathHolder.subPathAgg, subPathHolder.subPath, imageIndex, imageIndex);
                        treeState.lastNode.Checked = true;
                        treeState.temp.TreeNode = treeState.lastNode;
                    }
                }
                else
                {
                    // An existing node is reused as the parent for the next segment; the entry's
                    // TreeNode is left as it was.
                    treeState.lastNode = found[0];
                }
                // Expanding each node on the path leaves the item's node visible.
                treeState.lastNode.Expand();
            }
        }

        /// <summary>
        /// Carries the entry created on the UI thread back to the worker.
        /// </summary>
        private sealed class TempFolderHolder
        {
            public clsFolderList temp;
            public Form1 owner;
        }

        private sealed class DirectoryFileState
        {
            public TempFolderHolder holder;
            public FileInfo theFile;

            /// <summary>
            /// Builds a folderList entry for one item from its file, adds it to the form's list and
            /// shows the file name as progress status.
            /// </summary>
            public void AddFileEntry()
            {
                holder.temp = new clsFolderList();
                holder.temp.DirectoryPath = theFile.Directory.ToString();
                holder.temp.FilePath = theFile.FullName;
                holder.temp.FolderType = StringTable.StringResources.GetString(13966);
                holder.owner.folderList.Add(holder.temp);
                holder.owner.progressForm.prStatus = theFile.Name;
            }
        }

        /// <summary>
        /// Walks a PST folder hierarchy depth first: each subfolder gets a checked node under node
        /// and a folderList entry pairing its FolderInfo with that node, then its own subfolders
        /// are added beneath it, so each parent enters folderList before its children. It can run
        /// on either thread, since the node is created through Invoke only when the caller is not
        /// the UI thread.
        /// </summary>
        private void AddSubFolderNodes(PersonalStorage pst, FolderInfo folderInfo, TreeNode node)
        {
            FolderNodeState parentHolder = new FolderNodeState();
            parentHolder.owner = this;
            parentHolder.Node = node;
            foreach (FolderInfo subFolder in folderInfo.GetSubFolders())
            {
                FolderInfoHolder folderInfoHolder = new FolderInfoHolder();
                folderInfoHolder.folderInfo = subFolder;
                FolderNodeCreator creator = new FolderNodeCreator();
                creator.folderInfoHolder = folderInfoHolder;
                creator.imageHolder = new ImageIndexHolder();
                creator.parentHolder = parentHolder;
                // The message count is read here so AddFolderNode can append it to the label.
                creator.countmessage = subFolder.ContentCount;
                if (folderTree.InvokeRequired)
                {
                    folderTree.Invoke(new MethodInvoker(creator.AddFolderNode));
                }
                else
                {
                    creator.AddFolderNode();
                }
                clsFolderList folder = new clsFolderList();
                folder.folderInfo = subFolder;
                // tempNode was set by AddFolderNode, which has finished by now on either branch.
                folder.TreeNode = creator.tempNode;
                folderList.Add(folder);
                // Recursion depth follows the depth of the PST folder hierarchy.
                AddSubFolderNodes(pst, subFolder, creator.tempNode);
            }
        }

        /// <summary>
        /// Carries the form and the parent node into each FolderNodeCreator.
        /// </summary>
        private sealed class FolderNodeState
        {
            public Form1 owner;
            public TreeNode Node;
        }

        private sealed class ImageIndexHolder
        {
            public int imageIndex;
        }

        private sealed class FolderInfoHolder
        {
            public FolderInfo folderInfo;
        }

        private sealed class FolderNodeCreator
        {
            public FolderInfoHolder folderInfoHolder;
            public ImageIndexHolder imageHolder;
            public FolderNodeState parentHolder;
            public TreeNode tempNode;
            public int countmessage;

            /// <summary>
            /// Creates the subfolder's node keyed by its display name, with an image chosen from
            /// the name and container class, checked by default. A nonzero count is appended to the
            /// text between two resource strings: Inbox with 12 messages gets Inbox, the first
            /// string, 12, then the second string. The key keeps the bare name, so lookups by key
            /// still match after the text changes.
            /// </summary>
            public void AddFolderNode()
            {
                imageHolder.imageIndex = parentHolder.owner.GetFolderImageIndex(folderInfoHolder.folderInfo.DisplayName, folderInfoHolder.folderInfo.ContainerClass);
                tempNode = parentHolder.Node.Nodes.Add(folderInfoHolder.folderInfo.DisplayName, folderInfoHolder.folderInfo.DisplayName, imageHolder.imageIndex, imageHolder.imageIndex);
                tempNode.Checked = true;
                if (countmessage != 0)
                {
                    tempNode.Text = string.Concat(tempNode.Text, StringTable.StringResources.GetString(23684), countmessage.ToString(), StringTable.StringResources.GetString(23690));
                }
            }
        }

        /// <summary>
        /// Expands the whole tree, clears the status bar and selects Node, which AddNamedNode sets
        /// when a FileNodeState shares this object.
        /// </summary>
        private sealed class ExpandNodeAction
        {
            public TreeNode Node;
            public Form1 owner;
            public string filename;

            public void ExpandAndSelect()
            {
                owner.folderTree.ExpandAll();
                owner.statusBar.Text = "";
                owner.folderTree.SelectedNode = Node;
            }
        }

        private sealed class FileNodeState
        {
            public ExpandNodeAction expandHolder;
            public int imageIndex;

            /// <summary>
            /// Adds a top-level node keyed and labelled by filename and stores it in the shared
            /// ExpandNodeAction, so ExpandAndSelect later selects it.
            /// </summary>
            public void AddNamedNode()
            {
                expandHolder.Node = expandHolder.owner.folderTree.Nodes.Add(expandHolder.filename, expandHolder.filename, imageIndex, imageIndex);
            }
        }

        private sealed class PstFolderHolder
        {
            public FolderInfo folderInfo;
        }

        /// <summary>
        /// Works like FolderNodeCreator, but its parent is the node held by an ExpandNodeAction and
        /// the image index is written into the shared FileNodeState.
        /// </summary>
        private sealed class FolderNodeState2
        {
            public PstFolderHolder folderInfoHolder;
            public FileNodeState imageHolder;
            public ExpandNodeAction parentHolder;
            public TreeNode tempNode;
            public int countmessage;

            public void AddPstFolderNode()
            {
                imageHolder.imageIndex = parentHolder.owner.GetFolderImageIndex(folderInfoHolder.folderInfo.DisplayName, folderInfoHolder.folderInfo.ContainerClass);
                tempNode = parentHolder.Node.Nodes.Add(folderInfoHolder.folderInfo.DisplayName, folderInfoHolder.folderInfo.DisplayName, imageHolder.imageIndex, imageHolder.imageIndex);
                tempNode.Checked = true;
                if (countmessage != 0)
                {
                    tempNode.Text = string.Concat(tempNode.Text, StringTable.StringResources.GetString(23684), countmessage.ToString(), StringTable.StringResources.GetString(23690));
                }
            }
        }

        /// <summary>
        /// Pairs the form with one folderList entry for the message-loading state classes below.
        /// </summary>
        private sealed class FolderListHolder
        {
            public Form1 owner;
            public clsFolderList cFolderInfo;
        }

        private sealed class EmlFolderState
        {
            public FolderListHolder folderHolder;
            public int countfile;

            /// <summary>
            /// Sets the bar maximum to the file count plus one, so 40 files give a maximum of 41,
            /// and shows the folder's tree path; the entry's TreeNode must be set and inside the
            /// tree, as FullPath throws otherwise.
            /// </summary>
            public void UpdateProgressTotal()
            {
                folderHolder.owner.progressForm.ProgressMaximumValue = countfile + 1;
                folderHolder.owner.progressForm.prStatus = StringTable.StringResources.GetString(23696) + folderHolder.cFolderInfo.TreeNode.FullPath + StringTable.StringResources.GetString(23742);
            }
        }

        /// <summary>
        /// countj drives the progress value and is shown in the status text ahead of counter.
        /// </summary>
        private sealed class CounterHolder
        {
            public int countj;
            public int counter;
        }

        private sealed class EmlMessageState
        {
            public CounterHolder counterHolder;
            public EmlFolderState progressHolder;
            public FolderListHolder folderHolder;
            public Mime message;
            public clsMessageHeader tempheader;

            /// <summary>
            /// Moves the bar to countj and appends the header object to the message list view.
            /// </summary>
            public void AddMessageToList()
            {
                folderHolder.owner.progressForm.ProgressValue = counterHolder.countj;
                folderHolder.owner.messageListView.AddObject(tempheader);
            }

            public void UpdateMessageStatus()
            {
                folderHolder.owner.progressForm.ProgressValue = counterHolder.countj;
                // string.Concat over objects formats the two counters as text and treats a null
                // subject as empty.
                folderHolder.owner.progressForm.prStatus = string.Concat(new object[] { StringTable.StringResources.GetString(23768), counterHolder.countj, StringTable.StringResources.GetString(954), counterHolder.counter, StringTable.StringResources.GetString(23810), message.MainEntity.Subject, StringTable.StringResources.GetString(23742) });
            }
        }

        private sealed class HeaderHolder
        {
            public clsMessageHeader tempheader;
        }

        /// <summary>
        /// Adds one parsed message's header to the list and, only when the message has a subject,
        /// shows it as status.
        /// </summary>
        private sealed class MboxMessageState
        {
            public HeaderHolder headerHolder;
            public FolderListHolder folderHolder;
            public Mime message;

            public void AddMessageItem()
            {
                folderHolder.owner.messageListView.AddObject(headerHolder.tempheader);
                if (message.MainEntity.Subject != null)
                {
                    folderHolder.owner.progressForm.prStatus = StringTable.StringResources.GetString(23768) + message.MainEntity.Subject.ToString();
                }
            }
        }

        /// <summary>
        /// Shows the activation form modally; UpdateActivationState runs only after it closes.
        /// </summary>
        private void ShowActivationForm()
        {
            ActivationFormHolder holder = new ActivationFormHolder();
            holder.actFrm = new ActivationForm();
            holder.actFrm.StartPosition = FormStartPosition.CenterParent;
            holder.actFrm.FormClosed += holder.OnActivationClosed;
            holder.actFrm.ShowDialog();
            UpdateActivationState();
        }

        /// <summary>
        /// Drops the form reference when the activation form closes.
        /// </summary>
        private sealed class ActivationFormHolder
        {
            public ActivationForm actFrm;

            public void OnActivationClosed(object sender, FormClosedEventArgs e)
            {
                actFrm = null;
            }
        }

        /// <summary>
        /// Fills the header labels and the preview for the selected message, and does nothing when
        /// the selection is not a clsMessageHeader, including when nothing is selected. The body is
        /// taken as HTML when present, else as plain text encoded into a pre block, else converted
        /// from RTF; it is sanitized, written to message.html in the output folder and shown in the
        /// preview browser, then the attachments are listed.
        /// </summary>
        private void OnMessageSelected(object sender, EventArgs e)
        {
            clsMessageHeader header = messageListView.SelectedObject as clsMessageHeader;
            if (header == null)
            {
                return;
            }
            fromLabel.Text = header.From;
            subjectLabel.Text = header.Subject;
            ccLabel.Text = header.Cc;
            bccLabel.Text = header.Bcc;
            dateLabel.Text = header.Date;
            // The attachment list is cleared before parsing, so a message that fails to parse
            // leaves it empty.
            attachmentListView.Items.Clear();
            try
            {
                Mime message = Mime.Parse(header.cPath);
                string body;
                if (message.BodyHtml != null)
                {
                    body = message.BodyHtml;
                }
                else if (message.BodyText != null)
                {
                    // Encoding keeps characters such as < and & in plain text from being read as
                    // markup.
                    body = "<pre>" + WebUtility.HtmlEncode(message.BodyText) + "</pre>";
                }
                else
                {
                    // No text part: the body is the RTF data of the message's entities (its attachments aside), as ExportCheckedFolders reads it.
                    RtfHolder rtfHolder = new RtfHolder();
                    rtfHolder.rtfString = "";
                    // Each matching entity overwrites rtfString, so the last non-attachment entity
                    // with data supplies the RTF.
                    foreach (MimeEntity entity in message.MimeEntities)
                    {
                        if (entity.Data != null && Array.IndexOf(message.Attachments, entity) < 0)
                        {
                            rtfHolder.rtfString = BytesToText(entity.Data);
                        }
                    }
                    RtfConverterAction converter = new RtfConverterAction();
                    converter.rtfHolder = rtfHolder;
                    converter.markupConverter = new MarkupConverter.MarkupConverter1();
                    // Conversion runs on a separate single-threaded-apartment thread; Join blocks
                    // until it ends, so rtfHolder.output is set before body reads it.
                    Thread thread = new Thread(converter.ConvertRtf);
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    thread.Join();
                    body = rtfHolder.output;
                }
                // Plain concatenation, so outputFolder must end with a separator: C:\tmp\ gives
                // C:\tmp\message.html. Every selection overwrites the same file.
                string bodyPath = outputFolder + "message.html";
                // The sanitized document, not the raw body, is what reaches the preview browser.
                File.WriteAllText(bodyPath, new HtmlSanitizer().SanitizeDocument(body), Encoding.UTF8);
                // new Uri needs an absolute path here; a relative one throws and lands in the
                // catch below.
                previewBrowser.Url = new Uri(bodyPath);
                foreach (MimeEntity attachment in message.Attachments)
                {
                    // The Content-Disposition file name is preferred, with the Content-Type name
                    // as fallback; the same name picks the list icon.
                    string name = attachment.ContentDisposition_FileName ?? attachment.ContentType_Name;
                    attachmentListView.Items.Add(name, iconManager.AddFileIcon(name));
                }
            }
            catch (Exception ex)
            {
                // Any parse, conversion or file error ends here with its message shown, after the
                // header labels were already filled.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Passes the RTF input to the converter thread and carries its HTML output back.
        /// </summary>
        private sealed class RtfHolder
        {
            public string output;
            public string rtfString;
        }

        private sealed class RtfConverterAction
        {
            public RtfHolder rtfHolder;
            public MarkupConverter.MarkupConverter1 markupConverter;

            public void ConvertRtf()
            {
                rtfHolder.output = markupConverter.ConvertRtfToHtml(rtfHolder.rtfString);
            }
        }

        /// <summary>
        /// Builds status text around an entry's tree path, either on the progress form or as the
        /// tree's Text; the entry's TreeNode must be inside the tree for FullPath.
        /// </summary>
        private sealed class FolderProcessContext
        {
            public Form1 owner;
            public clsFolderList cFolderInfo;

            public void UpdateStatusFromNode()
            {
                owner.progressForm.prStatus = StringTable.StringResources.GetString(25032) + cFolderInfo.TreeNode.FullPath + StringTable.StringResources.GetString(23742);
            }

            public void SetTreeText()
            {
                owner.folderTree.Text = StringTable.StringResources.GetString(25032) + cFolderInfo.TreeNode.FullPath + StringTable.StringResources.GetString(23742);
            }
        }

        /// <summary>
        /// OnBodyLoaded shows a saved body file only when its path is non-empty and the file
        /// exists, and a null path also fails File.Exists; the tree is re-enabled in every case.
        /// </summary>
        private sealed class BodyLoader
        {
            public string tempbodysavepath;
            public Form1 owner;

            public void OnBodyLoaded()
            {
                if (tempbodysavepath != "" && File.Exists(tempbodysavepath))
                {
                    owner.previewBrowser.Url = new Uri(tempbodysavepath);
                }
                owner.folderTree.Enabled = true;
            }
        }

        private sealed class SourcePathHolder
        {
            public string sourcePath;
        }

        /// <summary>
        /// Unlike EmlFolderState, the maximum here is the file count itself, with no extra step.
        /// </summary>
        private sealed class FileProgressUpdater
        {
            public SourcePathHolder sourceHolder;
            public BodyLoader progressHolder;
            public int countfile;

            public void UpdateFileProgress()
            {
                progressHolder.owner.progressForm.ProgressMaximumValue = countfile;
                progressHolder.owner.progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
            }
        }

        private sealed class CounterHolder2
        {
            public int counti;
        }

        private sealed class SubjectStatusUpdater
        {
            public CounterHolder2 counterHolder;
            public FileProgressUpdater progressHolder;
            public SourcePathHolder sourceHolder;
            public BodyLoader progressHolder2;
            public string subject;

            /// <summary>
            /// Moves the bar to counti and shows that number with the subject; string.Concat turns
            /// a null subject into empty text.
            /// </summary>
            public void UpdateSubjectStatus()
            {
                progressHolder2.owner.progressForm.ProgressValue = counterHolder.counti;
                progressHolder2.owner.progressForm.prStatus = string.Concat(new object[] { StringTable.StringResources.GetString(25442), counterHolder.counti, StringTable.StringResources.GetString(23810), subject, StringTable.StringResources.GetString(23742) });
            }
        }

        private sealed class SourcePathHolder2
        {
            public string sourcePath;
        }

        /// <summary>
        /// Same updates as FileProgressUpdater, on its own set of holder classes.
        /// </summary>
        private sealed class FileProgressUpdater2
        {
            public SourcePathHolder2 sourceHolder;
            public BodyLoader progressHolder;
            public int countfile;

            public void UpdateFileProgress2()
            {
                progressHolder.owner.progressForm.ProgressMaximumValue = countfile;
                progressHolder.owner.progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
            }
        }

        private sealed class CounterHolder3
        {
            public int counti;
        }

        /// <summary>
        /// Same updates as SubjectStatusUpdater, paired with FileProgressUpdater2.
        /// </summary>
        private sealed class SubjectStatusUpdater2
        {
            public CounterHolder3 counterHolder;
            public FileProgressUpdater2 progressHolder;
            public SourcePathHolder2 sourceHolder;
            public BodyLoader progressHolder2;
            public string subject;

            public void UpdateSubjectStatus2()
            {
                progressHolder2.owner.progressForm.ProgressValue = counterHolder.counti;
                progressHolder2.owner.progressForm.prStatus = string.Concat(new object[] { StringTable.StringResources.GetString(25442), counterHolder.counti, StringTable.StringResources.GetString(23810), subject, StringTable.StringResources.GetString(23742) });
            }
        }

        private sealed class FileCounterScope
        {
            public string sourcePath;
        }

        /// <summary>
        /// Sets the bar maximum to countfile and shows sourcePath as status, like
        /// FileProgressUpdater.
        /// </summary>
        private sealed class FileProgressUpdater3
        {
            public FileCounterScope sourceHolder;
            public BodyLoader progressHolder;
            public int countfile;

            public void UpdateFileProgress3()
            {
                progressHolder.owner.progressForm.ProgressMaximumValue = countfile;
                progressHolder.owner.progressForm.prStatus = StringTable.StringResources.GetString(23696) + sourceHolder.sourcePath + StringTable.StringResources.GetString(23742);
            }
        }
    }
}
