using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Migration.Dialogs
{
	public partial class AboutDialog : Form
	{
		private IContainer components;

		private Label lbl_title;

		private Label lbl_license;

		private Label lbl_registration;

		private Button btn_ok;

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
			this.lbl_title = new Label();
			this.lbl_license = new Label();
			this.lbl_registration = new Label();
			this.btn_ok = new Button();
			base.SuspendLayout();
			this.lbl_title.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lbl_title.Location = new Point(12, 15);
			this.lbl_title.Name = "lbl_title";
			this.lbl_title.Size = new Size(360, 24);
			this.lbl_title.TabIndex = 0;
			this.lbl_license.Location = new Point(12, 52);
			this.lbl_license.Name = "lbl_license";
			this.lbl_license.Size = new Size(360, 18);
			this.lbl_license.TabIndex = 1;
			this.lbl_license.Text = "";
			this.lbl_registration.Location = new Point(12, 76);
			this.lbl_registration.Name = "lbl_registration";
			this.lbl_registration.Size = new Size(360, 18);
			this.lbl_registration.TabIndex = 2;
			this.lbl_registration.Text = "";
			this.btn_ok.Location = new Point(287, 104);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new Size(85, 32);
			this.btn_ok.TabIndex = 3;
			this.btn_ok.Text = "OK";
			this.btn_ok.UseVisualStyleBackColor = true;
			this.btn_ok.Click += new EventHandler(this.OK_Click);
			base.AcceptButton = this.btn_ok;
			base.CancelButton = this.btn_ok;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(384, 148);
			base.Controls.Add(this.btn_ok);
			base.Controls.Add(this.lbl_registration);
			base.Controls.Add(this.lbl_license);
			base.Controls.Add(this.lbl_title);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AboutDialog";
			this.Text = "About";
			base.ResumeLayout(false);
		}
	}
}
