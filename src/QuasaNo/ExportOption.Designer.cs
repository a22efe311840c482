using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuasaNo
{
	public partial class ExportOption : Form
	{
		private IContainer components;

		private Label lb_destination;

		private TextBox txt_outputFolder;

		private Button btn_destin;

		private ComboBox cb_categ_list;

		private Label lbl_categ_list;

		private Button btn_cancel;

		private Button btn_export;

		private PictureBox pic_header;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportOption));
			this.lb_destination = new Label();
			this.txt_outputFolder = new TextBox();
			this.btn_destin = new Button();
			this.cb_categ_list = new ComboBox();
			this.lbl_categ_list = new Label();
			this.btn_cancel = new Button();
			this.btn_export = new Button();
			this.pic_header = new PictureBox();
			((ISupportInitialize)this.pic_header).BeginInit();
			base.SuspendLayout();
			this.lb_destination.AutoSize = true;
			this.lb_destination.Location = new Point(7, 91);
			this.lb_destination.Name = "lb_destination";
			this.lb_destination.Size = new Size(122, 13);
			this.lb_destination.TabIndex = 0;
			this.lb_destination.Text = "Destination Directory :-";
			this.txt_outputFolder.Enabled = false;
			this.txt_outputFolder.Location = new Point(7, 114);
			this.txt_outputFolder.Multiline = true;
			this.txt_outputFolder.Name = "txt_outputFolder";
			this.txt_outputFolder.Size = new Size(362, 24);
			this.txt_outputFolder.TabIndex = 1;
			this.btn_destin.Image = (Image)resources.GetObject("btn_destin.Image");
			this.btn_destin.ImageAlign = ContentAlignment.MiddleLeft;
			this.btn_destin.Location = new Point(383, 114);
			this.btn_destin.Name = "btn_destin";
			this.btn_destin.Size = new Size(97, 26);
			this.btn_destin.TabIndex = 2;
			this.btn_destin.Text = "  Browse";
			this.btn_destin.TextAlign = ContentAlignment.MiddleLeft;
			this.btn_destin.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btn_destin.UseVisualStyleBackColor = true;
			this.btn_destin.Click += new EventHandler(this.btn_destin_Click);
			this.cb_categ_list.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cb_categ_list.FormattingEnabled = true;
			this.cb_categ_list.Items.AddRange(new object[] { "Complete Export", "Sent Items Folder", "Inbox Folder", "Deleted Items Folder", "Outbox Folder" });
			this.cb_categ_list.Location = new Point(104, 148);
			this.cb_categ_list.Name = "cb_categ_list";
			this.cb_categ_list.Size = new Size(247, 21);
			this.cb_categ_list.TabIndex = 24;
			this.cb_categ_list.SelectedIndexChanged += new EventHandler(this.cb_categ_list_SelectedIndexChanged);
			this.lbl_categ_list.AutoSize = true;
			this.lbl_categ_list.BackColor = Color.Transparent;
			this.lbl_categ_list.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lbl_categ_list.Location = new Point(7, 150);
			this.lbl_categ_list.Name = "lbl_categ_list";
			this.lbl_categ_list.Size = new Size(91, 14);
			this.lbl_categ_list.TabIndex = 23;
			this.lbl_categ_list.Text = "Export Option :";
			this.btn_cancel.Image = (Image)resources.GetObject("btn_cancel.Image");
			this.btn_cancel.ImageAlign = ContentAlignment.MiddleLeft;
			this.btn_cancel.Location = new Point(265, 185);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new Size(85, 32);
			this.btn_cancel.TabIndex = 26;
			this.btn_cancel.Text = "Cancel";
			this.btn_cancel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btn_cancel.UseVisualStyleBackColor = true;
			this.btn_cancel.Click += new EventHandler(this.Cancel_Click);
			this.btn_export.Image = (Image)resources.GetObject("btn_export.Image");
			this.btn_export.ImageAlign = ContentAlignment.MiddleLeft;
			this.btn_export.Location = new Point(137, 185);
			this.btn_export.Name = "btn_export";
			this.btn_export.Size = new Size(122, 32);
			this.btn_export.TabIndex = 25;
			this.btn_export.Text = "Start Export";
			this.btn_export.TextAlign = ContentAlignment.MiddleLeft;
			this.btn_export.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btn_export.UseVisualStyleBackColor = true;
			this.btn_export.Click += new EventHandler(this.Save_Click);
			this.pic_header.Dock = DockStyle.Top;
			this.pic_header.Image = (Image)resources.GetObject("pic_header.Image");
			this.pic_header.Location = new Point(0, 0);
			this.pic_header.Name = "pic_header";
			this.pic_header.Size = new Size(492, 76);
			this.pic_header.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pic_header.TabIndex = 27;
			this.pic_header.TabStop = false;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			base.ClientSize = new Size(492, 228);
			base.Controls.Add(this.pic_header);
			base.Controls.Add(this.btn_cancel);
			base.Controls.Add(this.btn_export);
			base.Controls.Add(this.cb_categ_list);
			base.Controls.Add(this.lbl_categ_list);
			base.Controls.Add(this.btn_destin);
			base.Controls.Add(this.txt_outputFolder);
			base.Controls.Add(this.lb_destination);
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Name = "ExportOption";
			this.Text = "Export Option";
			base.Load += new EventHandler(this.ExportOption_Load);
			((ISupportInitialize)this.pic_header).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
