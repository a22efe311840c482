using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace QuasaNo.Tests
{
    // The rules and error paths that the program's tasks rest on.
    public class RuleTests
    {
        [Fact]
        public void EmlFolderListsHeadersOfItsEmlFilesOnly()
        {
            string source = Samples.Source();
            File.WriteAllText(Path.Combine(source, "Projects", "notes.txt"), "not a message");
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                ListView list = ui.Open(form, Ui.Node(form, Path.Combine(source, "Projects")), 2);
                Assert.Equal(2, list.Items.Count);
                Assert.Equal(new[] { "\"Frank Green\" <frank@example.com>; ", "Project kickoff", Samples.Local("Thu, 09 Jan 2025 08:00:00 +0000") },
                    new[] { list.Items[0].SubItems[2].Text, list.Items[0].SubItems[3].Text, list.Items[0].SubItems[4].Text });
                Assert.Equal(new[] { "grace@example.com; ", "Budget approved" }, new[] { list.Items[1].SubItems[2].Text, list.Items[1].SubItems[3].Text });
            });
        }

        [Fact]
        public void SourceDialogRefusesEmptyOrMissingSource()
        {
            Ui.Run(ui =>
            {
                BrowseLoadDialog shown = null;
                ui.When<BrowseLoadDialog>(dialog =>
                {
                    Ui.Field<Button>(dialog, "btn_load").PerformClick();
                    Ui.Field<TextBox>(dialog, "txt_sourceFolder").Text = Path.Combine(Samples.Folder(), "missing");
                    Ui.Field<Button>(dialog, "btn_load").PerformClick();
                    shown = dialog.Visible ? dialog : null;
                    Ui.Field<Button>(dialog, "btn_cancel").PerformClick();
                });
                Form1 form = new Form1();
                form.Show();
                Assert.Equal(2, ui.Messages.Count);
                Assert.StartsWith("Please Select Source Folder", ui.Messages[0]);
                Assert.StartsWith("Source Folder does not exist", ui.Messages[1]);
                Assert.True(shown.CancelProcess);
                Assert.Empty(Ui.Field<TreeView>(form, "folderTree").Nodes);
            });
        }

        [Fact]
        public void Office365DialogRefusesEmptyPasswordAndReportsUnreachableServer()
        {
            Ui.UseMailbox(null);
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(Samples.Source(), Samples.Folder());
                bool stayedOpen = false;
                ui.When<ExportToOffice365>(dialog =>
                {
                    Ui.Field<TextBox>(dialog, "txt_account").Text = "bob@contoso.com";
                    Ui.Field<Button>(dialog, "btn_connect").PerformClick();
                    Ui.Field<TextBox>(dialog, "txt_password").Text = "secret";
                    Ui.Field<Button>(dialog, "btn_connect").PerformClick();
                    stayedOpen = dialog.Visible;
                    Ui.Field<Button>(dialog, "btn_cancel").PerformClick();
                });
                Ui.Field<ToolStripButton>(form, "office365ToolButton").PerformClick();
                Assert.Equal(new[] { "Please Enter Office 365 Account and Password", "Could not connect to Office 365: The request failed. Unable to connect to the remote server" }, ui.Messages);
                Assert.True(stayedOpen);
                Assert.Null(Ui.Field<BackgroundWorker>(form, "messageWorker"));
            });
        }

        [Fact]
        public void TrialMigratesAtMostThirtyMessagesAFolder()
        {
            string source = Samples.Folder();
            File.WriteAllText(Path.Combine(source, "many.mbox"), Samples.Mbox(Enumerable.Range(1, 35).Select(i => Samples.Message("a@example.com", "Message " + i, "Mon, 06 Jan 2025 09:15:00 +0000"))));
            string mailbox = Samples.Folder();
            Ui.UseMailbox(mailbox);
            Ui.Run(ui => ui.Migrate(ui.Start(source, Samples.Folder())));
            Assert.Equal(30, Directory.GetFiles(Path.Combine(mailbox, "many.mbox"), "*.eml").Length);
        }

        [Fact]
        public void MigratingAgainReusesTheMailboxFolders()
        {
            string source = Samples.Source();
            string mailbox = Samples.Folder();
            Ui.UseMailbox(mailbox);
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                ui.Migrate(form);
                ui.Messages.Clear();
                ui.Migrate(form);
            });
            Assert.Equal(new[] { "inbox.mbox" }, Directory.GetDirectories(Path.Combine(mailbox, "Archive")).Select(Path.GetFileName));
            Assert.Equal(6, Directory.GetFiles(Path.Combine(mailbox, "Archive", "inbox.mbox"), "*.eml").Length);
            Assert.Equal(4, Directory.GetFiles(Path.Combine(mailbox, "Projects"), "*.eml").Length);
        }

        [Fact]
        public void ExportAsEmlWritesEachMessageWholeUnderSafeFileNames()
        {
            string source = Samples.Folder();
            File.WriteAllText(Path.Combine(source, "odd.mbox"), Samples.Mbox(new[] { "Re: a/b?", "Plain", "Plain" }.Select(subject => Samples.Message("a@example.com", subject, "Mon, 06 Jan 2025 09:15:00 +0000"))).TrimEnd('\n'));
            string destination = Export(source, "EML");
            Assert.Equal(new[] { "Plain(3).eml", "Plain.eml", "Re ab.eml" }, Directory.GetFiles(Path.Combine(destination, "odd.mbox")).Select(Path.GetFileName).OrderBy(name => name, System.StringComparer.Ordinal));
            Assert.Contains("Hello.", File.ReadAllText(Path.Combine(destination, "odd.mbox", "Plain(3).eml")));
        }

        [Fact]
        public void ExportAsPstStoresFoldersAndMessages()
        {
            string source = Samples.Source();
            File.WriteAllText(Path.Combine(source, "note.eml"), Samples.Message("a@example.com", "Note", "Mon, 06 Jan 2025 09:15:00 +0000"));
            File.WriteAllText(Path.Combine(source, "Archive", "sent.mbox"), Samples.Mbox(new[] { Samples.Message("a@example.com", "Sent", "Mon, 06 Jan 2025 09:15:00 +0000") }));
            string destination = Export(source, "PST");
            using (PersonalStorage pst = PersonalStorage.FromFile(Path.Combine(destination, "MailExport.pst")))
            {
                FolderInfo archive = pst.RootFolder.GetSubFolders().Single(folder => folder.DisplayName == "Archive");
                Assert.Equal(3, archive.GetSubFolders().Single(folder => folder.DisplayName == "inbox.mbox").ContentCount);
                Assert.Equal(1, archive.GetSubFolders().Single(folder => folder.DisplayName == "sent.mbox").ContentCount);
                Assert.Equal(1, pst.RootFolder.ContentCount);
            }
        }

        // The Export Option dialog is hidden in the toolbar: its closing is played as the program handles it, with the
        // source's own node checked.
        private static string Export(string source, string format)
        {
            string destination = Samples.Folder();
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                Ui.Node(form, source).Checked = true;
                ExportOption option = new ExportOption { export_mode = format, destinationPath = destination };
                Ui.Call(form, "ThreadAction", option, null);
                ui.Until(() => ui.Messages.Contains("Migration completed."));
            });
            return destination;
        }
    }
}
