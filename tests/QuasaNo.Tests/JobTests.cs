using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Migration.Dialogs;
using Xunit;

namespace QuasaNo.Tests
{
    // The program's tasks, each run as a user runs it: the main window, its toolbar and menus, and its dialogs.
    public class JobTests
    {
        [Fact]
        public void StartOpensTrialWindowAndAsksForSource()
        {
            Ui.Run(ui =>
            {
                bool asked = false;
                ui.When<BrowseLoadDialog>(dialog =>
                {
                    asked = true;
                    Ui.Field<Button>(dialog, "btn_cancel").PerformClick();
                });
                Form1 form = new Form1();
                form.Show();
                ui.Until(() => form.Text.EndsWith("Trial"));
                Assert.True(asked);
                Assert.Equal(new Product().pd_title + " Professional - Trial", form.Text);
                Assert.True(Ui.Field<ToolStripButton>(form, "BuyToolButton").Visible);
                Assert.True(Ui.Field<ToolStripButton>(form, "ExportToolButton").Visible);
            });
        }

        [Fact]
        public void LoadSourceBuildsCheckedFolderTree()
        {
            string source = Samples.Source();
            // A file that another program holds open is not read, and the rest of the source loads.
            using (new FileStream(Path.Combine(source, "Archive", "locked.bin"), FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                Ui.Run(ui =>
                {
                    Form1 form = ui.Start(source, Samples.Folder());
                    string separator = Path.DirectorySeparatorChar.ToString();
                    TreeNode mbox = Ui.Node(form, source + separator + "Archive" + separator + "inbox.mbox");
                    TreeNode emlFolder = Ui.Node(form, source + separator + "Projects");
                    Assert.True(mbox.Checked && emlFolder.Checked);
                    List<clsFolderList> folders = Ui.Field<List<clsFolderList>>(form, "folderList");
                    Assert.Equal(new[] { mbox, emlFolder }, folders.Select(folder => folder.TreeNode).OrderBy(node => node.FullPath));
                    Assert.True(Ui.Field<Form>(form, "progressForm").IsDisposed);
                });
            }
        }

        [Fact]
        public void OpenMboxFolderListsItsMessages()
        {
            string source = Samples.Source();
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                ListView list = ui.Open(form, Ui.Node(form, Path.Combine(source, "Archive", "inbox.mbox")), 3);
                Assert.Equal(3, list.Items.Count);
                Assert.Equal(new[] { "\"Alice Smith\" <alice@example.com>; ", "Quarterly report", Samples.Local("Mon, 06 Jan 2025 09:15:00 +0000") },
                    new[] { list.Items[0].SubItems[2].Text, list.Items[0].SubItems[3].Text, list.Items[0].SubItems[4].Text });
                Assert.Equal("Photos from the trip", list.Items[1].SubItems[3].Text);
                Assert.Equal(new[] { "\"Erin Black\" <erin@example.com>; ", "Lunch on Friday?" }, new[] { list.Items[2].SubItems[2].Text, list.Items[2].SubItems[3].Text });
            });
        }

        [Fact]
        public void SelectMessageShowsHeadersBodyAndAttachments()
        {
            string source = Samples.Source();
            string work = Samples.Folder();
            File.WriteAllText(Path.Combine(source, "Archive", "old.mbox"), Samples.Mbox(new[] { Samples.Message("a@example.com", "Old news", "Mon, 06 Jan 2025 09:15:00 +0000") }));
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, work);
                ListView list = ui.Open(form, Ui.Node(form, Path.Combine(source, "Archive", "inbox.mbox")), 3);
                list.SelectedIndices.Add(1);
                ui.Until(() => Ui.Field<ListView>(form, "attachmentListView").Items.Count == 1);
                Assert.Equal("Photos from the trip", Ui.Field<Label>(form, "subjectLabel").Text);
                Assert.Equal("dave@example.com; ", Ui.Field<Label>(form, "fromLabel").Text);
                Assert.Equal("notes.txt", Ui.Field<ListView>(form, "attachmentListView").Items[0].Text);
                Assert.Contains("<b>attached</b>", File.ReadAllText(Path.Combine(work, "message.html")));
                Assert.DoesNotContain("<script", File.ReadAllText(Path.Combine(work, "message.html")));

                list.SelectedIndices.Clear();
                list.SelectedIndices.Add(0);
                ui.Until(() => Ui.Field<Label>(form, "ccLabel").Text != "");
                Assert.Equal("\"Carol White\" <carol@example.com>; ", Ui.Field<Label>(form, "ccLabel").Text);
                Assert.Equal(Samples.Local("Mon, 06 Jan 2025 09:15:00 +0000"), Ui.Field<Label>(form, "dateLabel").Text);
                Assert.Empty(Ui.Field<ListView>(form, "attachmentListView").Items);

                // Back from another MBOX file, the folder's messages are still its own.
                ui.Open(form, Ui.Node(form, Path.Combine(source, "Archive", "old.mbox")), 1);
                list = ui.Open(form, Ui.Node(form, Path.Combine(source, "Archive", "inbox.mbox")), 3);
                list.SelectedIndices.Add(1);
                ui.Until(() => Ui.Field<ListView>(form, "attachmentListView").Items.Count == 1 || ui.Messages.Count > 0);
                Assert.Empty(ui.Messages);
                Assert.Contains("<b>attached</b>", File.ReadAllText(Path.Combine(work, "message.html")));
            });
        }

        [Fact]
        public void UncheckingFolderUnchecksItsSubfolders()
        {
            string source = Samples.Source();
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                TreeNode archive = Ui.Node(form, Path.Combine(source, "Archive"));
                archive.Checked = false;
                Assert.False(archive.Nodes[0].Checked);
                archive.Checked = true;
                Assert.True(archive.Nodes[0].Checked);
            });
        }

        [Fact]
        public void MigrateUploadsCheckedFoldersIntoMailbox()
        {
            string source = Samples.Source();
            File.WriteAllText(Path.Combine(source, "Archive", "notes.mbox"), Samples.Mbox(new[] { Samples.Message("ivan@example.com", "Welcome", "Sat, 11 Jan 2025 07:00:00 +0000") }));
            string mailbox = Samples.Folder();
            string work = Samples.Folder();
            Ui.UseMailbox(mailbox);
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, work);
                Ui.Node(form, Path.Combine(source, "Projects")).Checked = false;
                ui.Migrate(form);

                // A working folder that is gone: the failure is reported.
                Directory.Delete(work, true);
                ui.Messages.Clear();
                ui.Migrate(form);
                Assert.Contains(ui.Messages, message => message.Contains("sourcepath.html"));
            });
            Assert.Equal(new[] { "Lunch on Friday?", "Photos from the trip", "Quarterly report" }, Samples.Subjects(Path.Combine(mailbox, "Archive", "inbox.mbox")));
            Assert.Equal(new[] { "Welcome" }, Samples.Subjects(Path.Combine(mailbox, "Archive", "notes.mbox")));
            Assert.False(Directory.Exists(Path.Combine(mailbox, "Projects")));
        }

        [Fact]
        public void ActivateRefusesEmptyAndWrongKeys()
        {
            string saved = File.Exists(Lisense.FilePath) ? File.ReadAllText(Lisense.FilePath) : null;
            Ui.Run(ui =>
            {
                string machineId = null;
                ui.When<BrowseLoadDialog>(dialog => Ui.Field<Button>(dialog, "btn_cancel").PerformClick());
                ui.When<ActivationForm>(dialog =>
                {
                    machineId = Ui.Field<TextBox>(dialog, "txt_machineId").Text;
                    Ui.Field<Button>(dialog, "btn_activate").PerformClick();
                    Ui.Field<TextBox>(dialog, "txt_key").Text = Convert.ToBase64String(new byte[256]);
                    Ui.Field<Button>(dialog, "btn_activate").PerformClick();
                    Ui.Field<Button>(dialog, "btn_cancel").PerformClick();
                });
                Form1 form = new Form1();
                form.Show();
                ui.Until(() => form.Text.EndsWith("Trial"));
                Ui.Field<ToolStripMenuItem>(form, "keyMenuItem").PerformClick();
                Assert.Equal(Lisense.GetMachineId(), machineId);
                Assert.Equal(new[] { "Please Enter the Activation Key", "This Activation Key is not valid for this machine." }, ui.Messages);
                Assert.EndsWith("Trial", form.Text);
                Assert.Equal(saved, File.Exists(Lisense.FilePath) ? File.ReadAllText(Lisense.FilePath) : null);
            });
        }

        [Fact]
        public void AboutShowsProductAndTrial()
        {
            Ui.Run(ui =>
            {
                string[] shown = null;
                ui.When<BrowseLoadDialog>(dialog => Ui.Field<Button>(dialog, "btn_cancel").PerformClick());
                ui.When<AboutDialog>(dialog =>
                {
                    shown = new[] { Ui.Field<Label>(dialog, "lbl_title").Text, Ui.Field<Label>(dialog, "lbl_registration").Text };
                    Ui.Field<Button>(dialog, "btn_ok").PerformClick();
                });
                Form1 form = new Form1();
                form.Show();
                ui.Until(() => form.Text.EndsWith("Trial"));
                Ui.Field<ToolStripButton>(form, "aboutToolButton").PerformClick();
                Assert.Equal(new[] { new Product().pd_title, "Trial" }, shown);
            });
        }

        [Fact]
        public void BuyNowAndHelpOpenTheProductPages()
        {
            // Mono looks a URL given to Process.Start up as a program on PATH before it asks the desktop's opener:
            // a script standing at each page's path records what the program handed to the system.
            string bin = Samples.Folder();
            string log = Path.Combine(bin, "opened.log");
            foreach (string url in new[] { new Product().pd_buyurl, new Product().pd_helpurl })
            {
                string script = Path.Combine(bin, url.Replace("://", ":/"));
                Directory.CreateDirectory(Path.GetDirectoryName(script));
                File.WriteAllText(script, "#!/bin/sh\necho " + url + " >> " + log + "\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            }
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                Ui.Run(ui =>
                {
                    ui.When<BrowseLoadDialog>(dialog => Ui.Field<Button>(dialog, "btn_cancel").PerformClick());
                    Form1 form = new Form1();
                    form.Show();
                    Ui.Field<ToolStripButton>(form, "ExportToolButton").PerformClick();
                    Ui.Field<ToolStripMenuItem>(form, "helpContentsMenuItem").PerformClick();
                    ui.Until(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.Equal(new[] { new Product().pd_buyurl, new Product().pd_helpurl }, File.ReadAllLines(log).OrderBy(url => url));
        }

        [Fact]
        public void ExitFromToolbarAndMenuClosesProgram()
        {
            Ui.Run(ui =>
            {
                ui.When<BrowseLoadDialog>(dialog => Ui.Field<Button>(dialog, "btn_cancel").PerformClick());
                foreach (string exit in new[] { "exitToolButton", "exitMenuItem" })
                {
                    Form1 form = new Form1();
                    form.Show();
                    ((ToolStripItem)Ui.Field(form, exit)).PerformClick();
                    Assert.True(form.IsDisposed, exit);
                }
            });
        }

        [Fact]
        public void CancelStopsLoadingFolder()
        {
            string source = Samples.Folder();
            File.WriteAllText(Path.Combine(source, "big.mbox"), Samples.Mbox(Enumerable.Range(1, 400).Select(i => Samples.Message("a@example.com", "Message " + i, "Mon, 06 Jan 2025 09:15:00 +0000"))));
            Ui.Run(ui =>
            {
                Form1 form = ui.Start(source, Samples.Folder());
                ListView list = Ui.Field<ListView>(form, "messageListView");
                Form progress = null;
                ui.When<AlertForm>(alert =>
                {
                    progress = alert;
                    // Cancel is pressed while the messages are being listed: the status line changes with each one.
                    Ui.Field<Label>(alert, "lbl_status").TextChanged += (sender, e) =>
                    {
                        if (list.Items.Count == 6)
                        {
                            Ui.Field<Button>(alert, "btn_cancel").PerformClick();
                        }
                    };
                });
                Ui.Field<TreeView>(form, "folderTree").SelectedNode = Ui.Node(form, Path.Combine(source, "big.mbox"));
                ui.Until(() => progress != null && progress.IsDisposed);
                Assert.InRange(list.Items.Count, 6, 399);

                // Opened again, the folder lists all of its messages.
                ui.When<AlertForm>(alert => { });
                Ui.Field<TreeView>(form, "folderTree").SelectedNode = Ui.Node(form, source);
                ui.Open(form, Ui.Node(form, Path.Combine(source, "big.mbox")), 400);
            });
        }
    }
}
