/*
 * Builds the whole main window of Form1: it creates the menu bar, the toolbar, two nested split
 * panes, a checkbox tree, a virtual list, a web browser, labels and a status bar, then sets their
 * look and position and hooks their events to handler methods of this partial class. The window
 * stacks the menu and toolbar at the top, a tree on the left, and a logo, list, label block,
 * browser and tile list on the right. Control names and texts come from
 * StringTable.StringResources.GetString by numeric key, and images from the form's embedded
 * resources. Every control field is assigned here, so this must run before any other code touches
 * them.
 */
using BrightIdeasSoftware;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace QuasaNo
{

  public partial class Form1 : Form
  {
    private void BuildMainWindowControls()
    {
      // The container owns components that are not controls; the two ImageLists are created with
      // it, so disposing it disposes them too.
      components = new Container();
      // Reads the resources embedded for Form1, looked up by string key: images, image-list
      // streams and the window icon.
      ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
      menuStrip = new MenuStrip();
      fileMenu = new ToolStripMenuItem();
      keyMenuItem = new ToolStripMenuItem();
      importMenuItem = new ToolStripMenuItem();
      exitMenuItem = new ToolStripMenuItem();
      helpMenu = new ToolStripMenuItem();
      aboutMenuItem = new ToolStripMenuItem();
      FileMenuItem = new ToolStripMenuItem();
      helpContentsMenuItem = new ToolStripMenuItem();
      toolStrip = new ToolStrip();
      browseToolButton = new ToolStripButton();
      toolSeparator1 = new ToolStripSeparator();
      exportOptionToolButton = new ToolStripButton();
      toolSeparator2 = new ToolStripSeparator();
      office365ToolButton = new ToolStripButton();
      FirstToolSeparator = new ToolStripSeparator();
      BuyToolButton = new ToolStripButton();
      SecondToolSeparator = new ToolStripSeparator();
      ExportToolButton = new ToolStripButton();
      toolSeparator3 = new ToolStripSeparator();
      aboutToolButton = new ToolStripButton();
      toolSeparator4 = new ToolStripSeparator();
      exitToolButton = new ToolStripButton();
      mainSplitContainer = new SplitContainer();
      folderTree = new TreeView();
      iconImageList = new ImageList(components);
      logoPictureBox = new PictureBox();
      attachmentListView = new ListView();
      folderSplitContainer = new SplitContainer();
      messageListView = new FastObjectListView();
      attachmentColumn = new OLVColumn();
      messageImageColumn = new OLVColumn();
      fromColumn = new OLVColumn();
      subjectColumn = new OLVColumn();
      sentDateColumn = new OLVColumn();
      folderImageList = new ImageList(components);
      previewBrowser = new WebBrowser();
      detailPanel = new Panel();
      elapsedLabel = new Label();
      progressLabel = new Label();
      messageCountLabel = new Label();
      countLabel = new Label();
      bccLabel = new Label();
      ccLabel = new Label();
      subjectLabel = new Label();
      dateLabel = new Label();
      fromLabel = new Label();
      statusBar = new StatusStrip();
      folderHeader = new ColumnHeader();
      sizeColumn = new ColumnHeader();
      dateColumn = new ColumnHeader();
      // Layout stays suspended on each container while its properties change, so it is not
      // recalculated after every single assignment. Each SuspendLayout or BeginInit here is
      // matched in reverse order by ResumeLayout or EndInit at the end of the method.
      menuStrip.SuspendLayout();
      toolStrip.SuspendLayout();
      mainSplitContainer.Panel1.SuspendLayout();
      mainSplitContainer.Panel2.SuspendLayout();
      mainSplitContainer.SuspendLayout();
      ((ISupportInitialize)logoPictureBox).BeginInit();
      folderSplitContainer.Panel1.SuspendLayout();
      folderSplitContainer.Panel2.SuspendLayout();
      folderSplitContainer.SuspendLayout();
      ((ISupportInitialize)messageListView).BeginInit();
      SuspendLayout();

      // menuStrip
      menuStrip.BackColor = Color.DodgerBlue;
      // The order of this array is the order the menus appear, left to right.
      menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, helpMenu });
      menuStrip.Location = new Point(0, 0);
      // The Name and the Text both use the same key, so they are equal.
      menuStrip.Name = StringTable.StringResources.GetString(13896);
      menuStrip.Size = new Size(1183, 24);
      menuStrip.TabIndex = 0;
      menuStrip.Text = StringTable.StringResources.GetString(13896);

      // fileMenu
      fileMenu.DropDownItems.AddRange(new ToolStripItem[] { keyMenuItem, importMenuItem, exitMenuItem });
      fileMenu.Name = StringTable.StringResources.GetString(13920);
      fileMenu.Size = new Size(37, 20);
      fileMenu.Text = StringTable.StringResources.GetString(13966);

      // keyMenuItem
      keyMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(13978));
      keyMenuItem.Name = StringTable.StringResources.GetString(14036);
      keyMenuItem.Size = new Size(108, 22);
      keyMenuItem.Text = StringTable.StringResources.GetString(14082);
      // Each Click handler is a method of Form1 that is not part of this method; wiring happens
      // once, here.
      keyMenuItem.Click += OnActivateClick;

      // importMenuItem
      importMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14094));
      importMenuItem.Name = StringTable.StringResources.GetString(14156);
      importMenuItem.Size = new Size(108, 22);
      importMenuItem.Text = StringTable.StringResources.GetString(14206);

      // exitMenuItem
      exitMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14222));
      exitMenuItem.Name = StringTable.StringResources.GetString(14280);
      exitMenuItem.Size = new Size(108, 22);
      exitMenuItem.Text = StringTable.StringResources.GetString(14326);
      exitMenuItem.Click += OnCloseClick;

      // helpMenu
      helpMenu.DropDownItems.AddRange(new ToolStripItem[] { aboutMenuItem, FileMenuItem, helpContentsMenuItem });
      helpMenu.Name = StringTable.StringResources.GetString(14338);
      helpMenu.Size = new Size(44, 20);
      helpMenu.Text = StringTable.StringResources.GetString(14384);

      // aboutMenuItem
      aboutMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14396));
      aboutMenuItem.Name = StringTable.StringResources.GetString(14456);
      aboutMenuItem.Size = new Size(148, 22);
      aboutMenuItem.Text = StringTable.StringResources.GetString(14504);
      aboutMenuItem.Click += OnAboutMenuClick;

      // FileMenuItem
      FileMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14518));
      FileMenuItem.Name = StringTable.StringResources.GetString(14580);
      FileMenuItem.Size = new Size(148, 22);
      FileMenuItem.Text = StringTable.StringResources.GetString(14630);
      // FileMenuItem is wired to OnPurchaseClick; the handler is named by the method, not by the
      // field.
      FileMenuItem.Click += OnPurchaseClick;

      // helpContentsMenuItem
      helpContentsMenuItem.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14648));
      helpContentsMenuItem.Name = StringTable.StringResources.GetString(14722);
      helpContentsMenuItem.Size = new Size(148, 22);
      helpContentsMenuItem.Text = StringTable.StringResources.GetString(14784);
      helpContentsMenuItem.Click += OnHelpClick;

      // toolStrip
      toolStrip.AutoSize = false;
      toolStrip.BackColor = Color.LightSkyBlue;
      // Items appear left to right in array order, each button followed by its separator;
      // exitToolButton is last and has none after it.
      toolStrip.Items.AddRange(new ToolStripItem[] {
        browseToolButton, toolSeparator1, exportOptionToolButton, toolSeparator2, office365ToolButton, FirstToolSeparator,
        BuyToolButton, SecondToolSeparator, ExportToolButton, toolSeparator3, aboutToolButton, toolSeparator4,
        exitToolButton });
      // y = 24 puts the toolbar directly under the menu strip, whose height is 24.
      toolStrip.Location = new Point(0, 24);
      toolStrip.Name = StringTable.StringResources.GetString(14814);
      toolStrip.Size = new Size(1183, 65);
      toolStrip.TabIndex = 1;
      toolStrip.Text = StringTable.StringResources.GetString(14814);

      // browseToolButton
      browseToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14838));
      // Images are drawn at their stored size rather than scaled to the strip, and Magenta pixels
      // are drawn transparent.
      browseToolButton.ImageScaling = ToolStripItemImageScaling.None;
      browseToolButton.ImageTransparentColor = Color.Magenta;
      browseToolButton.Name = StringTable.StringResources.GetString(14880);
      browseToolButton.Size = new Size(88, 62);
      browseToolButton.Text = StringTable.StringResources.GetString(14910);
      browseToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      browseToolButton.Click += OnBrowseClicked;

      // toolSeparator1
      toolSeparator1.Name = StringTable.StringResources.GetString(14954);
      toolSeparator1.Size = new Size(6, 65);

      // exportOptionToolButton
      exportOptionToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(14996));
      exportOptionToolButton.ImageScaling = ToolStripItemImageScaling.None;
      exportOptionToolButton.ImageTransparentColor = Color.Magenta;
      exportOptionToolButton.Name = StringTable.StringResources.GetString(15042);
      exportOptionToolButton.Size = new Size(93, 62);
      exportOptionToolButton.Text = StringTable.StringResources.GetString(15076);
      exportOptionToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      exportOptionToolButton.ToolTipText = StringTable.StringResources.GetString(15124);
      // This button and toolSeparator2 both start hidden, so when the form opens the strip shows
      // browse, a separator, then office365.
      exportOptionToolButton.Visible = false;
      exportOptionToolButton.Click += OnExportOptionClick;

      // toolSeparator2
      toolSeparator2.Name = StringTable.StringResources.GetString(15238);
      toolSeparator2.Size = new Size(6, 65);
      // It is hidden together with exportOptionToolButton, so there is no doubled separator
      // between browse and office365.
      toolSeparator2.Visible = false;

      // office365ToolButton
      office365ToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(15274));
      office365ToolButton.ImageScaling = ToolStripItemImageScaling.None;
      office365ToolButton.ImageTransparentColor = Color.Magenta;
      office365ToolButton.Name = StringTable.StringResources.GetString(15322);
      office365ToolButton.Size = new Size(112, 62);
      office365ToolButton.Text = StringTable.StringResources.GetString(15358);
      office365ToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      office365ToolButton.ToolTipText = StringTable.StringResources.GetString(15414);
      office365ToolButton.Click += OnExportToOffice365Click;

      // FirstToolSeparator
      FirstToolSeparator.Name = StringTable.StringResources.GetString(15476);
      FirstToolSeparator.Size = new Size(6, 65);

      // BuyToolButton
      BuyToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(15518));
      BuyToolButton.ImageScaling = ToolStripItemImageScaling.None;
      BuyToolButton.ImageTransparentColor = Color.Magenta;
      BuyToolButton.Name = StringTable.StringResources.GetString(15566);
      BuyToolButton.Size = new Size(84, 62);
      BuyToolButton.Text = StringTable.StringResources.GetString(15602);
      BuyToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      // BuyToolButton is wired to OnRegisterClick and ExportToolButton to OnBuyClick; the handler
      // that runs is the one wired here, whatever the field name.
      BuyToolButton.Click += OnRegisterClick;

      // SecondToolSeparator
      SecondToolSeparator.Name = StringTable.StringResources.GetString(15642);
      SecondToolSeparator.Size = new Size(6, 65);

      // ExportToolButton
      ExportToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(15684));
      ExportToolButton.ImageScaling = ToolStripItemImageScaling.None;
      ExportToolButton.ImageTransparentColor = Color.Magenta;
      ExportToolButton.Name = StringTable.StringResources.GetString(15730);
      ExportToolButton.Size = new Size(107, 62);
      ExportToolButton.Text = StringTable.StringResources.GetString(15764);
      ExportToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      ExportToolButton.Click += OnBuyClick;

      // toolSeparator3
      toolSeparator3.Name = StringTable.StringResources.GetString(15814);
      toolSeparator3.Size = new Size(6, 65);

      // aboutToolButton
      aboutToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(15856));
      aboutToolButton.ImageScaling = ToolStripItemImageScaling.None;
      aboutToolButton.ImageTransparentColor = Color.Magenta;
      aboutToolButton.Name = StringTable.StringResources.GetString(15898);
      aboutToolButton.Size = new Size(92, 62);
      aboutToolButton.Text = StringTable.StringResources.GetString(15928);
      aboutToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      aboutToolButton.Click += OnAboutToolClick;

      // toolSeparator4
      toolSeparator4.Name = StringTable.StringResources.GetString(15974);
      toolSeparator4.Size = new Size(6, 65);

      // exitToolButton
      exitToolButton.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(16016));
      exitToolButton.ImageScaling = ToolStripItemImageScaling.None;
      exitToolButton.ImageTransparentColor = Color.Magenta;
      exitToolButton.Name = StringTable.StringResources.GetString(16058);
      exitToolButton.Size = new Size(78, 62);
      exitToolButton.Text = StringTable.StringResources.GetString(16088);
      exitToolButton.TextImageRelation = TextImageRelation.ImageAboveText;
      exitToolButton.Click += OnExitToolClick;

      // mainSplitContainer
      mainSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      mainSplitContainer.BorderStyle = BorderStyle.FixedSingle;
      // Panel1 keeps its width of 218 when the form resizes, so only the right side grows or
      // shrinks.
      mainSplitContainer.FixedPanel = FixedPanel.Panel1;
      mainSplitContainer.Location = new Point(3, 91);
      mainSplitContainer.Name = StringTable.StringResources.GetString(16132);
      mainSplitContainer.Panel1.BackColor = Color.White;
      // The left panel holds only the tree; the right panel holds the logo, the tile list and the
      // inner split pane. Panel2 is 952 wide: 1176 minus 2 for the single border, minus 218 for
      // Panel1, minus the default splitter width of 4.
      mainSplitContainer.Panel1.Controls.Add(folderTree);
      mainSplitContainer.Panel2.Controls.Add(logoPictureBox);
      mainSplitContainer.Panel2.Controls.Add(attachmentListView);
      mainSplitContainer.Panel2.Controls.Add(folderSplitContainer);
      mainSplitContainer.Size = new Size(1176, 602);
      mainSplitContainer.SplitterDistance = 218;
      mainSplitContainer.TabIndex = 2;

      // folderTree
      folderTree.BorderStyle = BorderStyle.None;
      // Each node shows a checkbox. BeforeCheck runs OnNodeCheckChanging before a check state
      // changes, and AfterCheck runs OnAfterNodeCheck once it has changed.
      folderTree.CheckBoxes = true;
      folderTree.Dock = DockStyle.Fill;
      // Nodes without their own image index show image 0 of iconImageList, both selected and
      // unselected.
      folderTree.ImageIndex = 0;
      folderTree.ImageList = iconImageList;
      folderTree.Location = new Point(0, 0);
      folderTree.Name = StringTable.StringResources.GetString(16166);
      folderTree.SelectedImageIndex = 0;
      folderTree.Size = new Size(216, 600);
      folderTree.TabIndex = 0;
      folderTree.AfterCheck += OnAfterNodeCheck;
      folderTree.AfterSelect += FolderTreeAfterSelect;
      folderTree.BeforeCheck += OnNodeCheckChanging;

      // iconImageList
      iconImageList.ImageStream = (ImageListStreamer)resources.GetObject(StringTable.StringResources.GetString(16188));
      iconImageList.TransparentColor = Color.Transparent;
      iconImageList.Images.SetKeyName(0, StringTable.StringResources.GetString(16236));
      iconImageList.Images.SetKeyName(1, StringTable.StringResources.GetString(16258));
      iconImageList.Images.SetKeyName(2, StringTable.StringResources.GetString(16286));
      iconImageList.Images.SetKeyName(3, StringTable.StringResources.GetString(16314));
      iconImageList.Images.SetKeyName(4, StringTable.StringResources.GetString(16340));
      iconImageList.Images.SetKeyName(5, StringTable.StringResources.GetString(16362));
      iconImageList.Images.SetKeyName(6, StringTable.StringResources.GetString(16384));
      iconImageList.Images.SetKeyName(7, StringTable.StringResources.GetString(16410));
      iconImageList.Images.SetKeyName(8, StringTable.StringResources.GetString(16438));
      iconImageList.Images.SetKeyName(9, StringTable.StringResources.GetString(16460));
      iconImageList.Images.SetKeyName(10, StringTable.StringResources.GetString(16480));

      // logoPictureBox
      logoPictureBox.Dock = DockStyle.Top;
      logoPictureBox.Image = (Image)resources.GetObject(StringTable.StringResources.GetString(8362));
      logoPictureBox.Location = new Point(0, 0);
      logoPictureBox.Name = StringTable.StringResources.GetString(8400);
      logoPictureBox.Size = new Size(952, 68);
      logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      logoPictureBox.TabIndex = 1;
      logoPictureBox.TabStop = false;

      // attachmentListView
      attachmentListView.Alignment = ListViewAlignment.Default;
      attachmentListView.BorderStyle = BorderStyle.None;
      // Docked to the bottom and 41 high, so it sits at y = 559 in the 600-high panel. It shows
      // its items as tiles with grid lines.
      attachmentListView.Dock = DockStyle.Bottom;
      attachmentListView.GridLines = true;
      attachmentListView.Location = new Point(0, 559);
      attachmentListView.Name = StringTable.StringResources.GetString(16508);
      attachmentListView.Size = new Size(952, 41);
      attachmentListView.TabIndex = 0;
      attachmentListView.UseCompatibleStateImageBehavior = false;
      attachmentListView.View = View.Tile;

      // folderSplitContainer
      folderSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      folderSplitContainer.BorderStyle = BorderStyle.FixedSingle;
      folderSplitContainer.FixedPanel = FixedPanel.Panel1;
      folderSplitContainer.Location = new Point(0, 72);
      folderSplitContainer.Name = StringTable.StringResources.GetString(16530);
      // Horizontal orientation stacks the panels top and bottom, so SplitterDistance 229 is the
      // height of the top panel. FixedPanel keeps that height when the window resizes.
      folderSplitContainer.Orientation = Orientation.Horizontal;
      folderSplitContainer.Panel1.BackColor = Color.White;
      folderSplitContainer.Panel1.Controls.Add(messageListView);
      folderSplitContainer.Panel2.BackColor = Color.White;
      // The bottom panel holds a block of labels at the top, a 1-pixel line at y = 87 and the
      // browser from y = 91. Its height is 482 - 2 border - 229 - 4 splitter = 247, and the
      // browser's 91 + 156 = 247 fills it to the bottom.
      folderSplitContainer.Panel2.Controls.Add(previewBrowser);
      folderSplitContainer.Panel2.Controls.Add(detailPanel);
      folderSplitContainer.Panel2.Controls.Add(elapsedLabel);
      folderSplitContainer.Panel2.Controls.Add(progressLabel);
      folderSplitContainer.Panel2.Controls.Add(messageCountLabel);
      folderSplitContainer.Panel2.Controls.Add(countLabel);
      folderSplitContainer.Panel2.Controls.Add(bccLabel);
      folderSplitContainer.Panel2.Controls.Add(ccLabel);
      folderSplitContainer.Panel2.Controls.Add(subjectLabel);
      folderSplitContainer.Panel2.Controls.Add(dateLabel);
      folderSplitContainer.Panel2.Controls.Add(fromLabel);
      folderSplitContainer.Size = new Size(953, 482);
      folderSplitContainer.SplitterDistance = 229;
      folderSplitContainer.TabIndex = 0;

      // messageListView
      messageListView.AllColumns.Add(attachmentColumn);
      messageListView.AllColumns.Add(messageImageColumn);
      messageListView.AllColumns.Add(fromColumn);
      messageListView.AllColumns.Add(subjectColumn);
      messageListView.AllColumns.Add(sentDateColumn);
      // Users can drag columns into a new order, and drag and drop onto the list is allowed.
      messageListView.AllowColumnReorder = true;
      messageListView.AllowDrop = true;
      messageListView.AlternateRowBackColor = Color.MintCream;
      messageListView.BackColor = Color.White;
      messageListView.BorderStyle = BorderStyle.None;
      messageListView.CellEditTabChangesRows = true;
      messageListView.CellEditUseWholeCell = false;
      messageListView.Columns.AddRange(new ColumnHeader[] {
        attachmentColumn, messageImageColumn, fromColumn, subjectColumn, sentDateColumn });
      messageListView.Cursor = Cursors.Default;
      messageListView.Dock = DockStyle.Fill;
      messageListView.FullRowSelect = true;
      messageListView.GridLines = true;
      messageListView.HeaderUsesThemes = true;
      messageListView.HeaderWordWrap = true;
      // With HideSelection off, the selected row stays marked when the list loses focus, drawn in
      // the UnfocusedSelected colors set below.
      messageListView.HideSelection = false;
      messageListView.HighlightBackgroundColor = Color.Empty;
      messageListView.HighlightForegroundColor = Color.Empty;
      messageListView.IncludeColumnHeadersInCopy = true;
      // One image list serves both image sizes. Column header images also come from it by key.
      messageListView.LargeImageList = folderImageList;
      messageListView.Location = new Point(0, 0);
      messageListView.Name = StringTable.StringResources.GetString(16564);
      messageListView.RowHeight = 20;
      // Right-clicking a header opens a submenu for choosing which columns of AllColumns are
      // shown.
      messageListView.SelectColumnsOnRightClickBehaviour = ObjectListView.ColumnSelectBehaviour.Submenu;
      messageListView.ShowGroups = false;
      messageListView.ShowImagesOnSubItems = true;
      messageListView.Size = new Size(951, 227);
      messageListView.SmallImageList = folderImageList;
      messageListView.TabIndex = 1;
      messageListView.UnfocusedSelectedBackColor = Color.FromArgb(192, 192, 255);
      messageListView.UnfocusedSelectedForeColor = Color.FromArgb(255, 128, 255);
      messageListView.UseCompatibleStateImageBehavior = false;
      messageListView.UseSubItemCheckBoxes = true;
      messageListView.View = View.Details;
      // The FastObjectListView runs in virtual mode: rows are drawn from the model objects on
      // demand instead of one ListViewItem being built per object.
      messageListView.VirtualMode = true;
      // Each change of selection calls OnMessageSelected.
      messageListView.SelectedIndexChanged += OnMessageSelected;

      // attachmentColumn
      attachmentColumn.AspectName = "";
      // The column can be resized only up to 80 pixels and starts at 42.
      attachmentColumn.ButtonMaxWidth = 80;
      // This header key equals the key given to folderImageList image 2, so the header shows that
      // image; the tooltip uses the same string.
      attachmentColumn.HeaderImageKey = StringTable.StringResources.GetString(16606);
      attachmentColumn.HeaderTextAlign = HorizontalAlignment.Center;
      attachmentColumn.ImageAspectName = "";
      attachmentColumn.MaximumWidth = 80;
      attachmentColumn.Text = "";
      attachmentColumn.ToolTipText = StringTable.StringResources.GetString(16606);
      attachmentColumn.Width = 42;

      // messageImageColumn
      messageImageColumn.AspectName = "";
      messageImageColumn.ButtonMaxWidth = 90;
      // The header image is looked up by this key in folderImageList, the list's SmallImageList.
      messageImageColumn.HeaderImageKey = StringTable.StringResources.GetString(16630);
      messageImageColumn.HeaderTextAlign = HorizontalAlignment.Center;
      messageImageColumn.MaximumWidth = 90;
      messageImageColumn.Text = "";
      messageImageColumn.Width = 42;

      // fromColumn
      fromColumn.AspectName = StringTable.StringResources.GetString(16646);
      fromColumn.Text = StringTable.StringResources.GetString(16646);
      fromColumn.Width = 277;

      // subjectColumn
      subjectColumn.AspectName = StringTable.StringResources.GetString(16658);
      // This column grows to fill whatever width the other columns leave, so the list has no empty
      // area on the right.
      subjectColumn.FillsFreeSpace = true;
      subjectColumn.Text = StringTable.StringResources.GetString(16658);
      subjectColumn.Width = 277;

      // sentDateColumn
      sentDateColumn.AspectName = StringTable.StringResources.GetString(16676);
      sentDateColumn.Text = StringTable.StringResources.GetString(16676);
      sentDateColumn.Width = 200;

      // folderImageList
      folderImageList.ImageStream = (ImageListStreamer)resources.GetObject(StringTable.StringResources.GetString(16688));
      folderImageList.TransparentColor = Color.Transparent;
      folderImageList.Images.SetKeyName(0, StringTable.StringResources.GetString(16736));
      folderImageList.Images.SetKeyName(1, StringTable.StringResources.GetString(16752));
      folderImageList.Images.SetKeyName(2, StringTable.StringResources.GetString(16606));
      folderImageList.Images.SetKeyName(3, StringTable.StringResources.GetString(16764));
      folderImageList.Images.SetKeyName(4, StringTable.StringResources.GetString(16774));
      folderImageList.Images.SetKeyName(5, StringTable.StringResources.GetString(16784));
      folderImageList.Images.SetKeyName(6, StringTable.StringResources.GetString(16794));
      folderImageList.Images.SetKeyName(7, StringTable.StringResources.GetString(16804));

      // previewBrowser
      previewBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      previewBrowser.Location = new Point(-1, 91);
      previewBrowser.MinimumSize = new Size(20, 20);
      previewBrowser.Name = StringTable.StringResources.GetString(16816);
      previewBrowser.Size = new Size(945, 156);
      previewBrowser.TabIndex = 0;

      // detailPanel
      detailPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      detailPanel.BackColor = Color.WhiteSmoke;
      detailPanel.BorderStyle = BorderStyle.FixedSingle;
      detailPanel.Location = new Point(0, 87);
      detailPanel.Name = StringTable.StringResources.GetString(13016);
      detailPanel.Size = new Size(950, 1);
      detailPanel.TabIndex = 11;

      // elapsedLabel
      elapsedLabel.AutoSize = true;
      // The font family name comes from the string table; size 8.25 points, bold, and the last
      // argument is the GDI character set.
      elapsedLabel.Font = new Font(StringTable.StringResources.GetString(8050), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      elapsedLabel.Location = new Point(3, 69);
      elapsedLabel.Name = StringTable.StringResources.GetString(10998);
      elapsedLabel.Size = new Size(30, 13);
      elapsedLabel.TabIndex = 10;
      elapsedLabel.Text = StringTable.StringResources.GetString(16842);

      // progressLabel
      progressLabel.AutoSize = true;
      // The four bold labels sit in a column at x of about 3, from y = 1 to y = 69.
      progressLabel.Font = new Font(StringTable.StringResources.GetString(8050), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      progressLabel.Location = new Point(3, 46);
      progressLabel.Name = StringTable.StringResources.GetString(13032);
      progressLabel.Size = new Size(30, 13);
      progressLabel.TabIndex = 9;
      progressLabel.Text = StringTable.StringResources.GetString(16854);

      // messageCountLabel
      messageCountLabel.AutoSize = true;
      messageCountLabel.Font = new Font(StringTable.StringResources.GetString(8050), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      messageCountLabel.Location = new Point(2, 24);
      messageCountLabel.Name = StringTable.StringResources.GetString(8828);
      messageCountLabel.Size = new Size(58, 13);
      messageCountLabel.TabIndex = 8;
      messageCountLabel.Text = StringTable.StringResources.GetString(16866);

      // countLabel
      countLabel.AutoSize = true;
      countLabel.Font = new Font(StringTable.StringResources.GetString(8050), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      countLabel.Location = new Point(3, 1);
      countLabel.Name = StringTable.StringResources.GetString(8878);
      countLabel.Size = new Size(42, 13);
      countLabel.TabIndex = 7;
      countLabel.Text = StringTable.StringResources.GetString(16888);

      // bccLabel
      bccLabel.AutoSize = true;
      bccLabel.Location = new Point(62, 70);
      bccLabel.Name = StringTable.StringResources.GetString(11040);
      bccLabel.Size = new Size(20, 13);
      bccLabel.TabIndex = 6;
      bccLabel.Text = StringTable.StringResources.GetString(16904);

      // ccLabel
      ccLabel.AutoSize = true;
      ccLabel.Location = new Point(62, 46);
      ccLabel.Name = StringTable.StringResources.GetString(16912);
      ccLabel.Size = new Size(20, 13);
      ccLabel.TabIndex = 5;
      ccLabel.Text = StringTable.StringResources.GetString(16938);

      // subjectLabel
      subjectLabel.AutoSize = true;
      subjectLabel.Location = new Point(60, 24);
      subjectLabel.Name = StringTable.StringResources.GetString(16946);
      subjectLabel.Size = new Size(43, 13);
      subjectLabel.TabIndex = 4;
      subjectLabel.Text = StringTable.StringResources.GetString(16658);

      // dateLabel
      dateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      dateLabel.AutoSize = true;
      dateLabel.Location = new Point(816, 9);
      dateLabel.Name = StringTable.StringResources.GetString(16982);
      dateLabel.Size = new Size(30, 13);
      dateLabel.TabIndex = 3;
      dateLabel.Text = StringTable.StringResources.GetString(16676);

      // fromLabel
      fromLabel.AutoSize = true;
      fromLabel.Location = new Point(62, 3);
      fromLabel.Name = StringTable.StringResources.GetString(17012);
      fromLabel.Size = new Size(30, 13);
      fromLabel.TabIndex = 2;
      fromLabel.Text = StringTable.StringResources.GetString(16646);

      // statusBar
      statusBar.Location = new Point(0, 696);
      statusBar.Name = StringTable.StringResources.GetString(17042);
      statusBar.Size = new Size(1183, 22);
      statusBar.TabIndex = 3;
      statusBar.Text = StringTable.StringResources.GetString(17042);

      folderHeader.Text = "";
      sizeColumn.Text = "";

      // Form1
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.WhiteSmoke;
      ClientSize = new Size(1183, 718);
      // Controls added later are docked first. The menu strip is added last, so it is docked at
      // the very top and the toolbar comes below it; the status bar takes the bottom edge.
      Controls.Add(statusBar);
      Controls.Add(mainSplitContainer);
      Controls.Add(toolStrip);
      Controls.Add(menuStrip);
      // The window icon comes from the same resource set as the button images.
      Icon = (Icon)resources.GetObject(StringTable.StringResources.GetString(8426));
      MainMenuStrip = menuStrip;
      Name = StringTable.StringResources.GetString(17070);
      StartPosition = FormStartPosition.CenterScreen;
      Text = StringTable.StringResources.GetString(17084);
      // The window opens maximized; CenterScreen gives its position when it is restored to 1183 by
      // 718.
      WindowState = FormWindowState.Maximized;
      // InitializeForm runs on Load, after this method has built every control and before the form
      // is first shown.
      Load += InitializeForm;
      // Each strip resumes without an immediate layout pass and then gets one explicit pass, so
      // its items are placed once with all their settings in effect.
      menuStrip.ResumeLayout(false);
      menuStrip.PerformLayout();
      toolStrip.ResumeLayout(false);
      toolStrip.PerformLayout();
      mainSplitContainer.Panel1.ResumeLayout(false);
      mainSplitContainer.Panel2.ResumeLayout(false);
      mainSplitContainer.ResumeLayout(false);
      ((ISupportInitialize)logoPictureBox).EndInit();
      folderSplitContainer.Panel1.ResumeLayout(false);
      folderSplitContainer.Panel2.ResumeLayout(false);
      // Of the split panels, only this one gets an explicit layout pass; it is the one holding the
      // AutoSize labels.
      folderSplitContainer.Panel2.PerformLayout();
      folderSplitContainer.ResumeLayout(false);
      ((ISupportInitialize)messageListView).EndInit();
      // The form resumes last, after all its children, and one final pass lays out the whole
      // window.
      ResumeLayout(false);
      PerformLayout();
    }

  }
}
