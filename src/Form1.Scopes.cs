/*
 * Holds the small state objects that carry progress counts, paths and export choices between Form1
 * and its background work, along with the methods that act on them. Counter and source-path
 * objects each hold one value, and the progress scopes keep references to them. The progress
 * scopes' Update methods copy a count into the progress form's value or maximum and build its
 * status text. The export-option and Office 365 scopes take a closed dialog's choices and store
 * them on the form, then create a BackgroundWorker, show a new AlertForm and start the worker.
 * BodySaveScope shows a saved message body in the preview browser and re-enables the folder tree.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;


namespace QuasaNo
{


    public partial class Form1 : Form
    {
        /// <summary>
        /// Keeps the count in its own object, so every scope that refers to the same CounterScope
        /// reads the current value rather than a copy.
        /// </summary>
        private sealed class CounterScope
        {
            public int counti;
        }

        private sealed class MessageProgressScope
        {
            public CounterScope Counter;
            public FileProgressUpdater3 Source;
            public FileCounterScope FileCounter;
            public BodyLoader Context;
            public string subject;

            /// <summary>
            /// Moves the progress bar to the current count and writes the count and the subject
            /// into the status text. For counti 7, ProgressValue becomes 7.
            /// </summary>
            public void UpdateMessageProgress()
            {
                Context.owner.progressForm.ProgressValue = Counter.counti;
                Context.owner.progressForm.prStatus = "" + Counter.counti + "" + subject + "";
            }
        }

        private sealed class SourcePathScope
        {
            public string sourcePath;
        }

        /// <summary>
        /// Works alongside ItemProgressScope: this scope sets the bar's maximum from the file's
        /// item count, and the item scope then sets the position.
        /// </summary>
        private sealed class FileProgressScope
        {
            public SourcePathScope Source;
            public BodyLoader Context;
            public int countfile;

            /// <summary>
            /// With countfile 20 here and a later counti of 5 in the item scope,
            /// ProgressMaximumValue is 20 and ProgressValue is 5.
            /// </summary>
            public void UpdateFileProgress()
            {
                Context.owner.progressForm.ProgressMaximumValue = countfile;
                Context.owner.progressForm.prStatus = "" + Source.sourcePath + "";
            }
        }

        private sealed class ItemCounterScope
        {
            public int counti;
        }

        private sealed class ItemProgressScope
        {
            public ItemCounterScope Counter;
            public FileProgressScope FileProgress;
            public SourcePathScope Source;
            public BodyLoader Context;
            public string subject;

            /// <summary>
            /// The count shown is whatever Counter holds when this is called, not the value it had
            /// when the scope was built.
            /// </summary>
            public void UpdateItemProgress()
            {
                Context.owner.progressForm.ProgressValue = Counter.counti;
                Context.owner.progressForm.prStatus = "" + Counter.counti + "" + subject + "";
            }
        }

        private sealed class ExportSourceScope
        {
            public string sourcePath;
        }

        /// <summary>
        /// Export counterpart of FileProgressScope; it updates the same progress form through
        /// Context.owner.
        /// </summary>
        private sealed class ExportFileProgressScope
        {
            public ExportSourceScope Source;
            public BodyLoader Context;
            public int countfile;

            public void UpdateExportFileProgress()
            {
                Context.owner.progressForm.ProgressMaximumValue = countfile;
                Context.owner.progressForm.prStatus = "" + Source.sourcePath + "";
            }
        }

        private sealed class ExportCounterScope
        {
            public int counti;
        }

        /// <summary>
        /// Export counterpart of ItemProgressScope, reading its count from a shared
        /// ExportCounterScope.
        /// </summary>
        private sealed class ExportItemProgressScope
        {
            public ExportCounterScope Counter;
            public ExportFileProgressScope FileProgress;
            public ExportSourceScope Source;
            public BodyLoader Context;
            public string subject;

            public void UpdateExportItemProgress()
            {
                Context.owner.progressForm.ProgressValue = Counter.counti;
                Context.owner.progressForm.prStatus = "" + Counter.counti + "" + subject + "";
            }
        }

        /// <summary>
        /// Runs the export-option handling at once on the calling thread, passing the dialog both
        /// as the stored options and as the sender.
        /// </summary>
        private void ThreadAction(ExportOption exportOption, FormClosedEventArgs e)
        {
            ExportOptionState state = new ExportOptionState();
            state.ExportOptions = exportOption;
            state.Owner = this;
            state.OnExportOptionsClosed(exportOption, e);
        }

        private sealed class ExportOptionState
        {
            public ExportOption ExportOptions;
            public Form1 Owner;

            public void OnExportOptionsClosed(object sender, FormClosedEventArgs e)
            {
                // If the dialog is missing or its CancelProcess is set, the form is left unchanged
                // and the method returns before ExportOptions is cleared.
                if (ExportOptions == null || ExportOptions.CancelProcess)
                    return;

                try
                {
                    // The format and folder are copied onto the form before the worker is created,
                    // so they are in place before ExportCheckedFolders runs on it.
                    Owner.exportFormat = ExportOptions.export_mode;
                    Owner.exportFolder = ExportOptions.destinationPath;

                    // A new worker replaces any earlier one in messageWorker. Its completion and
                    // progress events go to the form's shared handlers, and its work is
                    // ExportCheckedFolders.
                    Owner.messageWorker = new BackgroundWorker();
                    Owner.messageWorker.WorkerReportsProgress = true;
                    Owner.messageWorker.WorkerSupportsCancellation = true;
                    Owner.messageWorker.RunWorkerCompleted += Owner.OnFolderWorkerCompleted;
                    Owner.messageWorker.ProgressChanged += Owner.OnWorkerProgressChanged;
                    Owner.messageWorker.DoWork += Owner.ExportCheckedFolders;

                    if (!Owner.messageWorker.IsBusy)
                    {
                        // The AlertForm is created and shown before RunWorkerAsync, so
                        // progressForm is assigned before the background work begins. Its Canceled
                        // event goes to OnCancelClicked.
                        Owner.progressForm = new AlertForm();
                        Owner.progressForm.StartPosition = FormStartPosition.CenterScreen;
                        Owner.progressForm.Canceled += Owner.OnCancelClicked;
                        Owner.progressForm.Show();
                        Owner.messageWorker.RunWorkerAsync();
                    }
                }
                catch
                {
                }
                // Reached whether or not setup threw, since the catch absorbs any exception; the
                // dialog reference is then dropped.
                ExportOptions = null;
            }
        }

        /// <summary>
        /// Office 365 variant of ThreadAction, run directly on the calling thread with the exporter
        /// as sender.
        /// </summary>
        private void ThreadActionExchangeOnline(ExportToOffice365 exporter, FormClosedEventArgs e)
        {
            ExportToOffice365ClosedScope scope = new ExportToOffice365ClosedScope();
            scope.Exporter = exporter;
            scope.Owner = this;
            scope.OnExportToOffice365Closed(exporter, e);
        }

        private sealed class ExportToOffice365ClosedScope
        {
            public ExportToOffice365 Exporter;
            public Form1 Owner;

            public void OnExportToOffice365Closed(object sender, FormClosedEventArgs e)
            {
                if (Exporter == null || Exporter.CancelProcess)
                    return;

                try
                {
                    // The exchange service from the dialog is stored on the form before the worker
                    // that runs ConvertMailboxInBackground is created.
                    Owner.exchangeService = Exporter.Return_exchservices;

                    Owner.messageWorker = new BackgroundWorker();
                    Owner.messageWorker.WorkerReportsProgress = true;
                    Owner.messageWorker.WorkerSupportsCancellation = true;
                    Owner.messageWorker.RunWorkerCompleted += Owner.OnFolderWorkerCompleted;
                    Owner.messageWorker.ProgressChanged += Owner.OnWorkerProgressChanged;
                    Owner.messageWorker.DoWork += Owner.ConvertMailboxInBackground;

                    if (!Owner.messageWorker.IsBusy)
                    {
                        Owner.progressForm = new AlertForm();
                        Owner.progressForm.StartPosition = FormStartPosition.CenterScreen;
                        Owner.progressForm.Canceled += Owner.OnCancelClicked;
                        Owner.progressForm.Show();
                        Owner.messageWorker.RunWorkerAsync();
                    }
                }
                catch
                {
                }
                Exporter = null;
            }
        }

        /// <summary>
        /// Holds the path of a saved message body together with the form that displays it.
        /// </summary>
        private sealed class BodySaveScope
        {
            public string tempbodysavepath;
            public Form1 Owner;

            public void ShowSavedBody()
            {
                // The browser navigates only when a file exists at tempbodysavepath; new Uri turns
                // an absolute local path into a file URI.
                if (tempbodysavepath != "" && File.Exists(tempbodysavepath))
                {
                    Owner.previewBrowser.Url = new Uri(tempbodysavepath);
                }
                // The folder tree is re-enabled whether or not a body was shown.
                Owner.folderTree.Enabled = true;
            }
        }

        private sealed class AttachmentSourceScope
        {
            public string sourcePath;
        }

        /// <summary>
        /// Attachment counterpart of FileProgressScope; it reaches the form through BodySave.Owner
        /// instead of a BodyLoader.
        /// </summary>
        private sealed class AttachmentFileProgressScope
        {
            public AttachmentSourceScope Source;
            public BodySaveScope BodySave;
            public int countfile;

            public void UpdateAttachmentProgress()
            {
                BodySave.Owner.progressForm.ProgressMaximumValue = countfile;
                BodySave.Owner.progressForm.prStatus = "" + Source.sourcePath + "";
            }
        }

        private sealed class AttachmentCounterScope
        {
            public int counti;
        }

        private sealed class AttachmentItemProgressScope
        {
            public AttachmentCounterScope Counter;
            public AttachmentFileProgressScope FileProgress;
            public AttachmentSourceScope Source;
            /// <summary>
            /// This field holds the BodySaveScope rather than the form, so the form is reached as
            /// Owner.Owner.
            /// </summary>
            public BodySaveScope Owner;
            public string subject;

            public void UpdateAttachmentItemProgress()
            {
                Owner.Owner.progressForm.ProgressValue = Counter.counti;
                Owner.Owner.progressForm.prStatus = "" + Counter.counti + "" + subject + "";
            }
        }

        /// <summary>
        /// Takes the same steps as ExportToOffice365ClosedScope: it stores the exchange service,
        /// then starts a new worker running ConvertMailboxInBackground with a shown AlertForm.
        /// </summary>
        private sealed class ExchangeServicesClosedScope
        {
            public ExportToOffice365 Exporter;
            public Form1 Owner;

            public void OnExchangeServicesClosed(object sender, FormClosedEventArgs e)
            {
                // A null exporter or a cancelled one returns early, leaving Exporter set.
                if (Exporter == null || Exporter.CancelProcess)
                    return;

                try
                {
                    Owner.exchangeService = Exporter.Return_exchservices;

                    Owner.messageWorker = new BackgroundWorker();
                    Owner.messageWorker.WorkerReportsProgress = true;
                    Owner.messageWorker.WorkerSupportsCancellation = true;
                    Owner.messageWorker.RunWorkerCompleted += Owner.OnFolderWorkerCompleted;
                    Owner.messageWorker.ProgressChanged += Owner.OnWorkerProgressChanged;
                    Owner.messageWorker.DoWork += Owner.ConvertMailboxInBackground;

                    if (!Owner.messageWorker.IsBusy)
                    {
                        Owner.progressForm = new AlertForm();
                        Owner.progressForm.StartPosition = FormStartPosition.CenterScreen;
                        Owner.progressForm.Canceled += Owner.OnCancelClicked;
                        Owner.progressForm.Show();
                        Owner.messageWorker.RunWorkerAsync();
                    }
                }
                catch
                {
                }
                Exporter = null;
            }
        }
    }
}
