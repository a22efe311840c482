using System;
using System.Windows.Forms;

namespace QuasaNo
{
    public partial class AlertForm : Form
    {
        public AlertForm()
        {
            InitializeComponent();
        }

        public event EventHandler<EventArgs> Canceled;

        public string prStatus
        {
            get { return lbl_status.Text; }
            set { lbl_status.Text = value; }
        }

        public string trailMessage1
        {
            get { return lbl_trailMessage.Text; }
            set { lbl_trailMessage.Text = value; }
        }

        public int ProgressValue
        {
            get { return pb_progress.Value; }
            set { pb_progress.Value = Math.Max(pb_progress.Minimum, Math.Min(pb_progress.Maximum, value)); }
        }

        public int ProgressMaximumValue
        {
            get { return pb_progress.Maximum; }
            set { pb_progress.Maximum = Math.Max(pb_progress.Minimum, value); }
        }

        public ProgressBarStyle ProgressStyle
        {
            get { return pb_progress.Style; }
            set { pb_progress.Style = value; }
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = Canceled;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
