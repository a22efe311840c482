/*
 * Holds the values for one mail message as plain auto-properties with no behaviour, so callers may
 * set or read them in any order. Most values, including size, dates, priority and unread state,
 * are kept as strings, so any parsing or formatting happens in the code that fills or reads them.
 * The record links to an ExMailBodyClass body, ExMessageAttachment entries, an
 * ExMessageCalenderData record and HashGeyTable pairs. Every reference-typed property, collections
 * included, stays null until assigned.
 */
using Microsoft.Exchange.WebServices.Data;
using System.Collections;
using System.Collections.Generic;

namespace QuasaNo
{
    public class ExMailHeaderClass
    {
        public long MessageNumber { get; set; }

        public string szATTSTAT { get; set; }

        public string szMAILSIZE { get; set; }

        public string SeekKey { get; set; }

        public string szDOMAINMAIL { get; set; }

        public string szTYPE { get; set; }

        public string szREPLY { get; set; }

        public string szFrom { get; set; }

        public string szFROMDISP { get; set; }

        public string szSubject { get; set; }

        public string szTempBody { get; set; }

        public string szDTSENT { get; set; }

        public string szDTUNKNOWN { get; set; }

        public string szDate { get; set; }

        public string ToAddress { get; set; }

        public string CcAddress { get; set; }

        public string BccAddress { get; set; }

        public string szCHARSET { get; set; }

        public string szMailBoxID { get; set; }

        public string szSELFLDID { get; set; }

        public string szNODENAME { get; set; }

        public string szPRIORITY { get; set; }

        public string szUNREAD { get; set; }

        public string CodePageValue { get; set; }

        public ExMailBodyClass MessageBody { get; set; }

        /// <summary>
        /// Hashtable entries are untyped, so readers must cast keys and values themselves.
        /// </summary>
        public Hashtable ContactItems { get; set; }

        public Hashtable CalendarItems { get; set; }

        public Hashtable TasksItems { get; set; }

        public Hashtable JournalItems { get; set; }

        public List<ExMessageAttachment> Attachment { get; set; }

        public List<HashGeyTable> coulmnArrayList { get; set; }

        public ExMessageCalenderData CalCData { get; set; }

        public Hashtable distlist { get; set; }

        public string BodyTableName { get; set; }

        public string AttachmentTableName { get; set; }
    }
}
