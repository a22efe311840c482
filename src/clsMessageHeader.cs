/*
 * Carries one message's header fields for display or export: a Number, a cPath, attachment and
 * Mail flags, and the From, To, Cc, Bcc, Subject and Date text.
 */
namespace QuasaNo
{
    #region clsMessageHeader for headers
    public class clsMessageHeader
    {
        #region Variables
        /// <summary>
        /// Values that are never set keep their defaults: 0 for the number, false for both flags
        /// and null for every string.
        /// </summary>
        private int _no;
        private string _cPath;
        private bool _Att;
        private bool _Mail;
        private string _From;
        private string _To;
        private string _Cc;
        private string _Bcc;
        private string _Subject;
        /// <summary>
        /// Date is kept as text exactly as assigned; nothing here parses it or checks its format,
        /// so ordering by this field compares strings, not dates.
        /// </summary>
        private string _Date;
        #endregion

        #region Properties
        public int Number
        {
            get { return _no; }
            set { _no = value; }
        }
        public string cPath
        {
            get { return _cPath; }
            set { _cPath = value; }
        }
        public bool HasAttachment
        {
            get { return _Att; }
            set { _Att = value; }
        }
        public bool Mail
        {
            get { return _Mail; }
            set { _Mail = value; }
        }
        public string From
        {
            get { return _From; }
            set { _From = value; }
        }
        public string To
        {
            get { return _To; }
            set { _To = value; }
        }
        public string Cc
        {
            get { return _Cc; }
            set { _Cc = value; }
        }
        public string Bcc
        {
            get { return _Bcc; }
            set { _Bcc = value; }
        }
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        #endregion
    }
    #endregion
}
