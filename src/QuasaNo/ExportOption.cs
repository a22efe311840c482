/*
 * Collects an export destination folder and an export mode in a dialog, which the caller reads
 * from destinationPath, export_mode and CancelProcess once it closes. On Load, "Complete Export"
 * is preselected, which raises the selection handler and sets export_mode to "comp". Browse stores
 * the chosen folder, and Start Export will not close the form until a folder is set.
 */
using System;
using System.Windows.Forms;

namespace QuasaNo
{
    public partial class ExportOption : Form
    {
        public ExportOption()
        {
            InitializeComponent();
        }

        public string destinationPath { get; set; }

        /// <summary>
        /// Set to false on Load and by Start Export, and to true only by Cancel.
        /// </summary>
        public bool CancelProcess { get; set; }

        public string tempPath { get; set; }

        public string export_mode { get; set; }

        public Product ProductInfo { get; set; }
        private void Cancel_Click(object sender, EventArgs e)
        {
            CancelProcess = true;
            Close();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(destinationPath))
            {
                // ProductInfo must be set before this runs, because its title is the message box
                // caption.
                MessageBox.Show("Please Select Output Folder to Save result", ProductInfo.pd_title);
                return;
            }
            CancelProcess = false;
            Close();
        }

        private void cb_categ_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_categ_list.SelectedIndex == -1)
            {
                return;
            }
            // The menu text is matched exactly, so renaming an item in the designer sends that
            // choice to the "comp" fallback below.
            if (cb_categ_list.Text == "Complete Export")
            {
                export_mode = "comp";
                return;
            }
            if (cb_categ_list.Text == "Inbox Folder")
            {
                export_mode = "inbox";
                return;
            }
            if (cb_categ_list.Text == "Sent Items Folder")
            {
                export_mode = "sent";
                return;
            }
            if (cb_categ_list.Text == "Outbox Folder")
            {
                export_mode = "outbox";
                return;
            }
            if (cb_categ_list.Text == "Deleted Items Folder")
            {
                export_mode = "deleted";
                return;
            }
            export_mode = "comp";
        }

        private void btn_destin_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            FolderBrowserDialog fl = new FolderBrowserDialog();
            dialogResult = fl.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                destinationPath = fl.SelectedPath.ToString();
                // An empty selection still clears destinationPath, so Start Export then refuses to
                // close even though the text box shows the earlier folder.
                if (destinationPath != "")
                {
                    txt_outputFolder.Text = destinationPath;
                }
            }
        }

        private void ExportOption_Load(object sender, EventArgs e)
        {
            CancelProcess = false;
            int num = cb_categ_list.FindString("Complete Export");
            cb_categ_list.SelectedIndex = num;
        }
    }
}
