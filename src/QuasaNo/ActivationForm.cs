using System;
using System.Windows.Forms;

namespace QuasaNo
{
    public partial class ActivationForm : Form
    {
        public ActivationForm()
        {
            InitializeComponent();
            txt_machineId.Text = Lisense.GetMachineId();
        }

        private void Activate_Click(object o, EventArgs e)
        {
            string id = txt_machineId.Text;
            string key = txt_key.Text.Trim();
            if (key == "")
            {
                MessageBox.Show("Please Enter the Activation Key", Text);
                return;
            }
            Lisense license = new Lisense { MachineId = id, Key = key };
            if (!license.Fits(id))
            {
                MessageBox.Show("This Activation Key is not valid for this machine.", Text);
                return;
            }
            license.Save();
            MessageBox.Show("Thank you: the software is activated.", Text);
            Close();
        }

        private void Cancel_Click(object o, EventArgs e)
        {
            Close();
        }
    }
}
