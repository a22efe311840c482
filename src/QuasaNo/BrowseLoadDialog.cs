using System;
using System.IO;
using System.Windows.Forms;

namespace QuasaNo
{
    public partial class BrowseLoadDialog : Form
    {
        public BrowseLoadDialog()
        {
            InitializeComponent();
            CancelProcess = true;
            txt_tempFolder.Text = Path.Combine(Path.GetTempPath(), "QuasaNo");
        }

        public bool CancelProcess { get; set; }

        public string SourceFolderPath { get; set; }

        public string tempPath { get; set; }

        public Product ProductInfo { get; set; }

        private string Title
        {
            get { return ProductInfo != null ? ProductInfo.pd_title : Text; }
        }

        private static string BrowseFolder(string current)
        {
            FolderBrowserDialog fl = new FolderBrowserDialog();
            fl.SelectedPath = current;
            if (fl.ShowDialog() == DialogResult.OK && fl.SelectedPath != "")
            {
                return fl.SelectedPath;
            }
            return current;
        }

        private void btn_source_Click(object sender, EventArgs e)
        {
            txt_sourceFolder.Text = BrowseFolder(txt_sourceFolder.Text);
        }

        private void btn_temp_Click(object sender, EventArgs e)
        {
            txt_tempFolder.Text = BrowseFolder(txt_tempFolder.Text);
        }

        private void Load_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txt_sourceFolder.Text))
            {
                MessageBox.Show("Please Select Source Folder to Load", Title);
                return;
            }
            if (!Directory.Exists(txt_sourceFolder.Text))
            {
                MessageBox.Show("Source Folder does not exist: " + txt_sourceFolder.Text, Title);
                return;
            }
            if (string.IsNullOrEmpty(txt_tempFolder.Text))
            {
                MessageBox.Show("Please Select Working Folder", Title);
                return;
            }
            string work = txt_tempFolder.Text;
            if (!work.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                work += Path.DirectorySeparatorChar;
            }
            try
            {
                Directory.CreateDirectory(work);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
                return;
            }
            SourceFolderPath = txt_sourceFolder.Text;
            tempPath = work;
            CancelProcess = false;
            Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            CancelProcess = true;
            Close();
        }
    }
}
