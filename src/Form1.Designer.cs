using LumiSoft.Net.Mime;

namespace QuasaNo {
    public partial class Form1 : System.Windows.Forms.Form {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        private System.Windows.Forms.MenuStrip menuStrip;
        
        private System.Windows.Forms.ToolStrip toolStrip;
        
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        
        private System.Windows.Forms.SplitContainer folderSplitContainer;
        
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        
        private System.Windows.Forms.ToolStripMenuItem keyMenuItem;
        
        private System.Windows.Forms.ToolStripMenuItem importMenuItem;
        
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        
        private System.Windows.Forms.ToolStripMenuItem helpMenu;
        
        private System.Windows.Forms.ToolStripMenuItem aboutMenuItem;
        
        private System.Windows.Forms.ToolStripMenuItem FileMenuItem;
        
        private System.Windows.Forms.ToolStripMenuItem helpContentsMenuItem;
        
        private System.Windows.Forms.ToolStripButton browseToolButton;
        
        private System.Windows.Forms.ToolStripSeparator toolSeparator1;
        
        private System.Windows.Forms.ToolStripSeparator toolSeparator2;
        
        private System.Windows.Forms.ToolStripButton aboutToolButton;
        
        private System.Windows.Forms.ToolStripSeparator toolSeparator3;
        
        private System.Windows.Forms.ToolStripButton exitToolButton;
        
        private System.Windows.Forms.ToolStripSeparator toolSeparator4;
        
        private System.Windows.Forms.StatusStrip statusBar;
        
        private System.Windows.Forms.ToolStripButton ExportToolButton;
        
        private System.Windows.Forms.TreeView folderTree;
        
        private System.Windows.Forms.ToolStripButton exportOptionToolButton;
        
        private System.Windows.Forms.ToolStripButton office365ToolButton;
        
        private System.Windows.Forms.ToolStripSeparator FirstToolSeparator;
        
        private System.Windows.Forms.ColumnHeader folderHeader;
        
        private System.Windows.Forms.ColumnHeader sizeColumn;
        
        private System.Windows.Forms.ColumnHeader dateColumn;
        private BrightIdeasSoftware.FastObjectListView messageListView;
        
        private BrightIdeasSoftware.OLVColumn attachmentColumn;
        
        private BrightIdeasSoftware.OLVColumn messageImageColumn;
        
        private BrightIdeasSoftware.OLVColumn fromColumn;
        
        private BrightIdeasSoftware.OLVColumn subjectColumn;
        
        private BrightIdeasSoftware.OLVColumn sentDateColumn;
        
        private System.Windows.Forms.ImageList folderImageList;
        
        private System.Windows.Forms.WebBrowser previewBrowser;
        
        private System.Windows.Forms.ListView attachmentListView;
        
        private System.Windows.Forms.Label fromLabel;
        
        private System.Windows.Forms.Label dateLabel;
        
        private System.Windows.Forms.Label subjectLabel;
        
        private System.Windows.Forms.Label ccLabel;
        
        private System.Windows.Forms.Label bccLabel;
        
        private System.Windows.Forms.Label elapsedLabel;
        
        private System.Windows.Forms.Label progressLabel;
        
        private System.Windows.Forms.Label messageCountLabel;
        
        private System.Windows.Forms.Label countLabel;
        
        private System.Windows.Forms.Panel detailPanel;
        
        private System.Windows.Forms.ToolStripButton BuyToolButton;
        
        private System.Windows.Forms.ToolStripSeparator SecondToolSeparator;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.ImageList iconImageList;

        private string outputFolder;
        private string SourceFilePath;
        private string SourceFileName;
        private string exportFormat;
        private string exportFolder;
        private string domainName;
        private string outputPath;
        private string lastError;
        private Microsoft.Exchange.WebServices.Data.Folder selectedFolder;
        private bool isExporting;
        private bool isConnected;
        private string ActivationStatus;
        private string licenseText;
        private bool isTreeLoaded;
        private Aspose.Email.Storage.Pst.PersonalStorage personalStorage;
        private string currentFolderPath;
        private Aspose.Email.Storage.Pst.FolderInfo currentFolderInfo;
        private System.ComponentModel.BackgroundWorker loadWorker;
        private System.ComponentModel.BackgroundWorker messageWorker;
        private System.ComponentModel.BackgroundWorker folderWorker;
        private Lisense license;
        private Product product;
        private Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
        private Aspose.Email.Storage.Pst.PersonalStorage backupStorage;
        private System.Collections.Generic.List<clsFolderList> folderList;
        private System.Collections.Generic.List<Mime> mimeList;
        private System.Collections.Generic.List<string> emlFilePaths;
        private System.Collections.Generic.List<clsMessageHeader> messageHeaders;
        private clsFolderList currentFolder;
        private AlertForm progressForm;
        private System.Windows.Forms.ImageList smallImages;
        private System.Windows.Forms.ImageList largeImages;
        private IconListManager iconManager;
        private Microsoft.Exchange.WebServices.Data.ExchangeService exchangeService;
        private bool isLoggedIn;
        private bool isCancelled;
        private string tempFolderPath;
        private string activationKey;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
