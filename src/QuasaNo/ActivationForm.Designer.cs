using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuasaNo
{
	public partial class ActivationForm : Form
	{
		private IContainer components;

		private Label lbl_machineId;

		private TextBox txt_machineId;

		private Label lbl_key;

		private TextBox txt_key;

		private Button btn_activate;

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
			this.lbl_machineId = new Label();
			this.txt_machineId = new TextBox();
			this.lbl_key = new Label();
			this.txt_key = new TextBox();
			this.btn_activate = new Button();
			this.btn_cancel = new Button();
			base.SuspendLayout();
			this.lbl_machineId.AutoSize = true;
			this.lbl_machineId.Location = new Point(12, 12);
			this.lbl_machineId.Name = "lbl_machineId";
			this.lbl_machineId.Size = new Size(70, 13);
			this.lbl_machineId.TabIndex = 0;
			this.lbl_machineId.Text = "Machine ID :";
			this.txt_machineId.Location = new Point(12, 30);
			this.txt_machineId.Name = "txt_machineId";
			this.txt_machineId.ReadOnly = true;
			this.txt_machineId.Size = new Size(440, 20);
			this.txt_machineId.TabIndex = 1;
			this.lbl_key.AutoSize = true;
			this.lbl_key.Location = new Point(12, 62);
			this.lbl_key.Name = "lbl_key";
			this.lbl_key.Size = new Size(80, 13);
			this.lbl_key.TabIndex = 2;
			this.lbl_key.Text = "Activation Key :";
			this.txt_key.Location = new Point(12, 80);
			this.txt_key.Multiline = true;
			this.txt_key.Name = "txt_key";
			this.txt_key.ScrollBars = ScrollBars.Vertical;
			this.txt_key.Size = new Size(440, 60);
			this.txt_key.TabIndex = 3;
			this.btn_activate.Location = new Point(276, 152);
			this.btn_activate.Name = "btn_activate";
			this.btn_activate.Size = new Size(85, 32);
			this.btn_activate.TabIndex = 4;
			this.btn_activate.Text = "Activate";
			this.btn_activate.UseVisualStyleBackColor = true;
			this.btn_activate.Click += new EventHandler(this.Activate_Click);
			this.btn_cancel.Location = new Point(367, 152);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new Size(85, 32);
			this.btn_cancel.TabIndex = 5;
			this.btn_cancel.Text = "Cancel";
			this.btn_cancel.UseVisualStyleBackColor = true;
			this.btn_cancel.Click += new EventHandler(this.Cancel_Click);
			base.CancelButton = this.btn_cancel;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(464, 196);
			base.Controls.Add(this.btn_cancel);
			base.Controls.Add(this.btn_activate);
			base.Controls.Add(this.txt_key);
			base.Controls.Add(this.lbl_key);
			base.Controls.Add(this.txt_machineId);
			base.Controls.Add(this.lbl_machineId);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ActivationForm";
			this.Text = "Activate";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
