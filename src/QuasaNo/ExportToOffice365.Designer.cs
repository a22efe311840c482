using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuasaNo
{
	public partial class ExportToOffice365 : Form
	{
		private IContainer components;

		private Label lbl_account;

		private TextBox txt_account;

		private Label lbl_password;

		private TextBox txt_password;

		private Button btn_connect;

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
			this.lbl_account = new Label();
			this.txt_account = new TextBox();
			this.lbl_password = new Label();
			this.txt_password = new TextBox();
			this.btn_connect = new Button();
			this.btn_cancel = new Button();
			base.SuspendLayout();
			this.lbl_account.AutoSize = true;
			this.lbl_account.Location = new Point(12, 18);
			this.lbl_account.Name = "lbl_account";
			this.lbl_account.Size = new Size(120, 13);
			this.lbl_account.TabIndex = 0;
			this.lbl_account.Text = "Office 365 Account :";
			this.txt_account.Location = new Point(140, 15);
			this.txt_account.Name = "txt_account";
			this.txt_account.Size = new Size(240, 20);
			this.txt_account.TabIndex = 1;
			this.lbl_password.AutoSize = true;
			this.lbl_password.Location = new Point(12, 52);
			this.lbl_password.Name = "lbl_password";
			this.lbl_password.Size = new Size(60, 13);
			this.lbl_password.TabIndex = 2;
			this.lbl_password.Text = "Password :";
			this.txt_password.Location = new Point(140, 49);
			this.txt_password.Name = "txt_password";
			this.txt_password.Size = new Size(240, 20);
			this.txt_password.TabIndex = 3;
			this.txt_password.UseSystemPasswordChar = true;
			this.btn_connect.Location = new Point(204, 88);
			this.btn_connect.Name = "btn_connect";
			this.btn_connect.Size = new Size(85, 32);
			this.btn_connect.TabIndex = 4;
			this.btn_connect.Text = "Connect";
			this.btn_connect.UseVisualStyleBackColor = true;
			this.btn_connect.Click += new EventHandler(this.Connect_Click);
			this.btn_cancel.Location = new Point(295, 88);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new Size(85, 32);
			this.btn_cancel.TabIndex = 5;
			this.btn_cancel.Text = "Cancel";
			this.btn_cancel.UseVisualStyleBackColor = true;
			this.btn_cancel.Click += new EventHandler(this.Cancel_Click);
			base.AcceptButton = this.btn_connect;
			base.CancelButton = this.btn_cancel;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(394, 132);
			base.Controls.Add(this.btn_cancel);
			base.Controls.Add(this.btn_connect);
			base.Controls.Add(this.txt_password);
			base.Controls.Add(this.lbl_password);
			base.Controls.Add(this.txt_account);
			base.Controls.Add(this.lbl_account);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ExportToOffice365";
			this.Text = "Export to Office 365";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
