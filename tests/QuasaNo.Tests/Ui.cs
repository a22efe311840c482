using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuasaNo.Tests
{
    // Drives the program's windows as a user does, on a UI thread of its own: dialogs are answered as they show,
    // message boxes are read and closed.
    internal sealed class Ui : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private readonly Dictionary<Type, Action<Form>> answers = new Dictionary<Type, Action<Form>>();
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public readonly List<string> Messages = new List<string>();

        private Ui()
        {
            timer.Interval = 50;
            timer.Tick += Answer;
            timer.Start();
        }

        // Mono's WinForms marshals BackgroundWorker and Invoke calls through one control made on the first UI thread:
        // every test runs on that one thread.
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action action in Work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action<Ui> body)
        {
            Exception failure = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                Work.Add(() =>
                {
                    using (Ui ui = new Ui())
                    {
                        try
                        {
                            body(ui);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                    }
                    done.Set();
                });
                done.WaitOne();
            }
            if (failure != null)
            {
                throw new Exception(failure.GetType().Name + ": " + failure.Message, failure);
            }
        }

        // Each window of type T that shows is handed to act (after the message that showed it is done).
        public void When<T>(Action<T> act) where T : Form
        {
            answers[typeof(T)] = form => act((T)form);
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                Action<Form> act;
                if (!form.Visible || answered.Contains(form))
                {
                    continue;
                }
                if (form.GetType().Name == "MessageBoxForm")
                {
                    answered.Add(form);
                    Messages.Add((string)Field(form, "msgbox_text"));
                    form.BeginInvoke(new MethodInvoker(form.Close));
                }
                else if (answers.TryGetValue(form.GetType(), out act))
                {
                    answered.Add(form);
                    form.BeginInvoke(new MethodInvoker(() => act(form)));
                }
            }
        }

        public void Until(Func<bool> condition, int seconds = 60)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    throw new TimeoutException("Waited " + seconds + " s; messages: " + string.Join(" | ", Messages));
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Starts the program as a user does: the source dialog that opens by itself is given the source and the
        // working folder, and Load is pressed; returns once the folder tree is built.
        public Form1 Start(string source, string work)
        {
            When<BrowseLoadDialog>(dialog =>
            {
                Field<TextBox>(dialog, "txt_sourceFolder").Text = source;
                Field<TextBox>(dialog, "txt_tempFolder").Text = work;
                Field<Button>(dialog, "btn_load").PerformClick();
            });
            Form1 form = new Form1();
            form.Show();
            Until(() => Field<bool>(form, "isTreeLoaded"));
            return form;
        }

        // Migrates the checked folders as a user does: the Office 365 button, an account, Connect.
        public void Migrate(Form1 form)
        {
            When<ExportToOffice365>(dialog =>
            {
                Field<TextBox>(dialog, "txt_account").Text = "bob@contoso.com";
                Field<TextBox>(dialog, "txt_password").Text = "secret";
                Field<Button>(dialog, "btn_connect").PerformClick();
            });
            Field<ToolStripButton>(form, "office365ToolButton").PerformClick();
            Until(() => Messages.Contains("Migration completed."));
        }

        public ListView Open(Form1 form, TreeNode node, int count)
        {
            Field<TreeView>(form, "folderTree").SelectedNode = node;
            ListView list = Field<ListView>(form, "messageListView");
            Until(() => list.Items.Count >= count && Field<TreeView>(form, "folderTree").Enabled);
            return list;
        }

        public static TreeNode Node(Form1 form, string path)
        {
            return Nodes(Field<TreeView>(form, "folderTree").Nodes).First(node => node.FullPath == path);
        }

        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Nodes(node.Nodes)));
        }

        public static void UseMailbox(string folder)
        {
            Type settings = typeof(Form1).Assembly.GetType("QuasaNo.Properties.Settings");
            SettingsBase value = (SettingsBase)settings.GetProperty("Default").GetValue(null);
            value["ExchangeUrl"] = folder == null ? "https://outlook.office365.com/EWS/Exchange.asmx" : new Uri(folder + "/").AbsoluteUri;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)Field(owner, name);
        }

        public static object Field(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }

        public void Dispose()
        {
            timer.Stop();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        }
    }

    // Small sources made for each test: an MBOX file of three messages (the second in HTML with a script and an
    // attachment, the first with a Cc) in Archive, and a folder of two .eml files, Projects.
    internal static class Samples
    {
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "QuasaNoTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Message(string from, string subject, string date, string more = "")
        {
            return "From: " + from + "\nTo: bob@example.com\n" + more + "Subject: " + subject + "\nDate: " + date +
                "\nMIME-Version: 1.0\nContent-Type: text/plain; charset=utf-8\n\nHello.\n";
        }

        public static string Mbox(IEnumerable<string> messages)
        {
            StringBuilder mbox = new StringBuilder();
            foreach (string message in messages)
            {
                mbox.Append("From sender@example.com Mon Jan  6 09:15:00 2025\n").Append(message).Append("\n");
            }
            return mbox.ToString();
        }

        public static string Source()
        {
            string source = Folder();
            Directory.CreateDirectory(Path.Combine(source, "Archive"));
            Directory.CreateDirectory(Path.Combine(source, "Projects"));
            File.WriteAllText(Path.Combine(source, "Archive", "inbox.mbox"), Mbox(new[]
            {
                Message("Alice Smith <alice@example.com>", "Quarterly report", "Mon, 06 Jan 2025 09:15:00 +0000", "Cc: Carol White <carol@example.com>\n"),
                "From: dave@example.com\nTo: bob@example.com\nSubject: Photos from the trip\nDate: Tue, 07 Jan 2025 10:30:00 +0000\n" +
                "MIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"XYZ\"\n\n--XYZ\nContent-Type: text/html; charset=utf-8\n\n" +
                "<p>See the <b>attached</b> notes.</p><script>document.title = 'Trip';</script>\n--XYZ\nContent-Type: text/plain; name=\"notes.txt\"\n" +
                "Content-Disposition: attachment; filename=\"notes.txt\"\n\nTrip notes\n--XYZ--\n",
                Message("\"Erin Black\" <erin@example.com>", "Lunch on Friday?", "Wed, 08 Jan 2025 11:45:00 +0000"),
            }));
            File.WriteAllText(Path.Combine(source, "Projects", "one.eml"), Message("Frank Green <frank@example.com>", "Project kickoff", "Thu, 09 Jan 2025 08:00:00 +0000"));
            File.WriteAllText(Path.Combine(source, "Projects", "two.eml"), Message("grace@example.com", "Budget approved", "Fri, 10 Jan 2025 16:20:00 +0000"));
            return source;
        }

        public static string Local(string date)
        {
            return DateTimeOffset.Parse(date).LocalDateTime.ToString();
        }

        public static string[] Subjects(string folder)
        {
            return Directory.GetFiles(folder, "*.eml").Select(file => File.ReadAllLines(file).First(line => line.StartsWith("Subject: ")).Substring(9)).OrderBy(s => s).ToArray();
        }
    }
}
