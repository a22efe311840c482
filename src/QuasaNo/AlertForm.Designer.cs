using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuasaNo
{
	public partial class AlertForm : Form
	{
		private IContainer components;

		private Label lbl_status;

		private Label lbl_trailMessage;

		private ProgressBar pb_progress;

		private Button btn_cancel;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.lbl_status = new Label();
			this.lbl_trailMessage = new Label();
			this.pb_progress = new ProgressBar();
			this.btn_cancel = new Button();
			base.SuspendLayout();
			this.lbl_status.AutoEllipsis = true;
			this.lbl_status.Location = new Point(12, 12);
			this.lbl_status.Name = "lbl_status";
			this.lbl_status.Size = new Size(420, 32);
			this.lbl_status.TabIndex = 0;
			this.lbl_status.Text = "Please wait...";
			this.pb_progress.Location = new Point(12, 50);
			this.pb_progress.Name = "pb_progress";
			this.pb_progress.Size = new Size(420, 23);
			this.pb_progress.TabIndex = 1;
			this.lbl_trailMessage.ForeColor = Color.Firebrick;
			this.lbl_trailMessage.Location = new Point(12, 82);
			this.lbl_trailMessage.Name = "lbl_trailMessage";
			this.lbl_trailMessage.Size = new Size(320, 32);
			this.lbl_trailMessage.TabIndex = 2;
			this.btn_cancel.Location = new Point(347, 84);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new Size(85, 28);
			this.btn_cancel.TabIndex = 3;
			this.btn_cancel.Text = "Cancel";
			this.btn_cancel.UseVisualStyleBackColor = true;
			this.btn_cancel.Click += new EventHandler(this.btn_cancel_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(444, 124);
			base.Controls.Add(this.btn_cancel);
			base.Controls.Add(this.lbl_trailMessage);
			base.Controls.Add(this.pb_progress);
			base.Controls.Add(this.lbl_status);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AlertForm";
			this.Text = "Please wait...";
			base.ResumeLayout(false);
		}
	}
}
