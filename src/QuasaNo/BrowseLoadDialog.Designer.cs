using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuasaNo
{
	public partial class BrowseLoadDialog : Form
	{
		private IContainer components;

		private Label lbl_sourceFolder;

		private TextBox txt_sourceFolder;

		private Button btn_source;

		private Label lbl_tempFolder;

		private TextBox txt_tempFolder;

		private Button btn_temp;

		private Button btn_load;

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
			this.lbl_sourceFolder = new Label();
			this.txt_sourceFolder = new TextBox();
			this.btn_source = new Button();
			this.lbl_tempFolder = new Label();
			this.txt_tempFolder = new TextBox();
			this.btn_temp = new Button();
			this.btn_load = new Button();
			this.btn_cancel = new Button();
			base.SuspendLayout();
			this.lbl_sourceFolder.AutoSize = true;
			this.lbl_sourceFolder.Location = new Point(9, 12);
			this.lbl_sourceFolder.Name = "lbl_sourceFolder";
			this.lbl_sourceFolder.Size = new Size(300, 13);
			this.lbl_sourceFolder.TabIndex = 0;
			this.lbl_sourceFolder.Text = "Source Folder (MBOX files and/or folders of .eml files) :";
			this.txt_sourceFolder.Location = new Point(12, 32);
			this.txt_sourceFolder.Name = "txt_sourceFolder";
			this.txt_sourceFolder.ReadOnly = true;
			this.txt_sourceFolder.Size = new Size(362, 20);
			this.txt_sourceFolder.TabIndex = 1;
			this.btn_source.Location = new Point(383, 29);
			this.btn_source.Name = "btn_source";
			this.btn_source.Size = new Size(97, 26);
			this.btn_source.TabIndex = 2;
			this.btn_source.Text = "Browse";
			this.btn_source.UseVisualStyleBackColor = true;
			this.btn_source.Click += new EventHandler(this.btn_source_Click);
			this.lbl_tempFolder.AutoSize = true;
			this.lbl_tempFolder.Location = new Point(9, 68);
			this.lbl_tempFolder.Name = "lbl_tempFolder";
			this.lbl_tempFolder.Size = new Size(90, 13);
			this.lbl_tempFolder.TabIndex = 3;
			this.lbl_tempFolder.Text = "Working Folder :";
			this.txt_tempFolder.Location = new Point(12, 88);
			this.txt_tempFolder.Name = "txt_tempFolder";
			this.txt_tempFolder.ReadOnly = true;
			this.txt_tempFolder.Size = new Size(362, 20);
			this.txt_tempFolder.TabIndex = 4;
			this.btn_temp.Location = new Point(383, 85);
			this.btn_temp.Name = "btn_temp";
			this.btn_temp.Size = new Size(97, 26);
			this.btn_temp.TabIndex = 5;
			this.btn_temp.Text = "Browse";
			this.btn_temp.UseVisualStyleBackColor = true;
			this.btn_temp.Click += new EventHandler(this.btn_temp_Click);
			this.btn_load.Location = new Point(304, 128);
			this.btn_load.Name = "btn_load";
			this.btn_load.Size = new Size(85, 32);
			this.btn_load.TabIndex = 6;
			this.btn_load.Text = "Load";
			this.btn_load.UseVisualStyleBackColor = true;
			this.btn_load.Click += new EventHandler(this.Load_Click);
			this.btn_cancel.Location = new Point(395, 128);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new Size(85, 32);
			this.btn_cancel.TabIndex = 7;
			this.btn_cancel.Text = "Cancel";
			this.btn_cancel.UseVisualStyleBackColor = true;
			this.btn_cancel.Click += new EventHandler(this.Cancel_Click);
			base.AcceptButton = this.btn_load;
			base.CancelButton = this.btn_cancel;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(492, 172);
			base.Controls.Add(this.btn_cancel);
			base.Controls.Add(this.btn_load);
			base.Controls.Add(this.btn_temp);
			base.Controls.Add(this.txt_tempFolder);
			base.Controls.Add(this.lbl_tempFolder);
			base.Controls.Add(this.btn_source);
			base.Controls.Add(this.txt_sourceFolder);
			base.Controls.Add(this.lbl_sourceFolder);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "BrowseLoadDialog";
			this.Text = "Select source";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
