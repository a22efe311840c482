using System;
using System.Windows.Forms;
using QuasaNo;

namespace Migration.Dialogs
{
    public partial class AboutDialog : Form
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        public void SetProduct(Product product)
        {
            lbl_title.Text = product.pd_title;
            Text = "About " + product.pd_title;
        }

        public void SetLicense(Lisense license)
        {
            lbl_license.Text = license == null ? "No licence" : "Licensed to machine " + license.MachineId;
        }

        public void SetRegistration(string activationStatus)
        {
            lbl_registration.Text = activationStatus == "LICENSE" ? "Registered" : "Trial";
        }

        private void OK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
