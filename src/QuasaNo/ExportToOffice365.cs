using System;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace QuasaNo
{
    public partial class ExportToOffice365 : Form
    {
        public ExportToOffice365()
        {
            InitializeComponent();
            CancelProcess = true;
        }

        public string server_type { get; set; }

        public Product ProductInfo { get; set; }

        public bool CancelProcess { get; set; }

        public bool finished { get; set; }

        public ExchangeService Return_exchservices { get; set; }

        private string Title
        {
            get { return ProductInfo != null ? ProductInfo.pd_title : Text; }
        }

        private void Connect_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txt_account.Text) || string.IsNullOrEmpty(txt_password.Text))
            {
                MessageBox.Show("Please Enter Office 365 Account and Password", Title);
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                ExchangeService service = new ExchangeService(ExchangeVersion.Exchange2013_SP1);
                service.Credentials = new WebCredentials(txt_account.Text, txt_password.Text);
                service.Url = new Uri(Properties.Settings.Default.ExchangeUrl);
                Folder.Bind(service, WellKnownFolderName.MsgFolderRoot);
                Return_exchservices = service;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not connect to Office 365: " + ex.Message, Title);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            CancelProcess = false;
            finished = true;
            Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            CancelProcess = true;
            Close();
        }
    }
}
