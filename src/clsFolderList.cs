/*
 * Holds one mail folder's data for the tree view: the PST FolderInfo, its TreeNode, directory and
 * file paths, a folder type string, and lists of parsed Mime messages, EML strings and message
 * headers. The class provides only a constructor and property access; callers fill and read the
 * lists.
 */
using System.Collections.Generic;
using Aspose.Email.Storage.Pst;
using System.Windows.Forms;
using Aspose.Email;
using LumiSoft.Net.Mime;

namespace QuasaNo
{
    #region clsFolderList for FolderList
    public class clsFolderList
    {
        #region Variables
        private Aspose.Email.Storage.Pst.FolderInfo _folderInfo;
        private TreeNode _TreeNode;
        private string _DirectoryPath;
        private string _FilePath;
        private string _type;
        /// <summary>
        /// The message, MBOX, EML and MBOX header lists start empty, so callers can call Add
        /// without a null check. _MessageHeaderList has no initializer and stays null until
        /// MessageHeaderList is set.
        /// </summary>
        private List<Mime> _MessageList = new List<Mime>();
        private List<Mime> _CSVMessageList = new List<Mime>();
        private List<string> _MessageEMLList = new List<string>();
        private List<clsMessageHeader> _CSVMessageHeaderList = new List<clsMessageHeader>();
        private List<clsMessageHeader> _MessageHeaderList;

        #endregion

        #region Constructors
        public clsFolderList()
        {
        }
        #endregion

        #region Properties
        public Aspose.Email.Storage.Pst.FolderInfo folderInfo
        {
            get { return _folderInfo; }
            set { _folderInfo = value; }
        }
        public TreeNode TreeNode
        {
            get { return _TreeNode; }
            set { _TreeNode = value; }
        }
        public string DirectoryPath
        {
            get { return _DirectoryPath; }
            set { _DirectoryPath = value; }
        }
        public string FilePath
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }
        public string FolderType
        {
            get { return _type; }
            set { _type = value; }
        }
        public List<Mime> MessageList
        {
            get { return _MessageList; }
            set { _MessageList = value; }
        }
        /// <summary>
        /// Reads and writes the _CSVMessageList field. Assigning replaces the list object, so a
        /// reference taken earlier still points at the old list.
        /// </summary>
        public List<Mime> MBOXMessageList
        {
            get { return _CSVMessageList; }
            set { _CSVMessageList = value; }
        }
        public List<string> MessageEMLList
        {
            get { return _MessageEMLList; }
            set { _MessageEMLList = value; }
        }
        /// <summary>
        /// Backed by _CSVMessageHeaderList and starts as an empty list, unlike MessageHeaderList
        /// below.
        /// </summary>
        public List<clsMessageHeader> MBOXMessageHeaderList
        {
            get { return _CSVMessageHeaderList; }
            set { _CSVMessageHeaderList = value; }
        }
        public List<clsMessageHeader> MessageHeaderList
        {
            get { return _MessageHeaderList; }
            set { _MessageHeaderList = value; }
        }
        #endregion

    }
    #endregion
}
