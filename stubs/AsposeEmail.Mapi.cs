// Stand-in for Aspose.Email (paid, not served by any registry): MapiMessage and the items made from it.
// Only the members the program calls. Save(path) writes an Outlook .msg through MsgKit; Save(path, options)
// writes .eml, Apple Mail .emlx or one .html page through MimeKit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
    public enum MailMessageSaveType
    {
        EmlFormat,
        EmlxFormat,
        HtmlFormat
    }

    public class SaveOptions
    {
        private SaveOptions(MailMessageSaveType saveType)
        {
            SaveType = saveType;
        }

        public static SaveOptions DefaultEml
        {
            get { return new SaveOptions(MailMessageSaveType.EmlFormat); }
        }

        internal MailMessageSaveType SaveType { get; private set; }

        public static SaveOptions CreateSaveOptions(MailMessageSaveType type)
        {
            return new SaveOptions(type);
        }
    }
}

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        Html,
        PlainText,
        Rtf
    }

    [Flags]
    public enum MapiMessageFlags
    {
        MSGFLAG_READ = 0x1
    }

    public enum MapiRecipientType
    {
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3
    }

    public class MapiAttachment
    {
        internal MapiAttachment(string fileName, byte[] binaryData)
        {
            FileName = fileName;
            BinaryData = binaryData;
        }

        public string FileName { get; private set; }

        public byte[] BinaryData { get; private set; }
    }

    public class MapiAttachmentCollection : IEnumerable<MapiAttachment>
    {
        private readonly List<MapiAttachment> items = new List<MapiAttachment>();

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(string fileName, byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            items.Add(new MapiAttachment(fileName ?? "attachment", data));
        }

        public IEnumerator<MapiAttachment> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MapiRecipient
    {
        internal MapiRecipient(string emailAddress, string displayName, MapiRecipientType type)
        {
            EmailAddress = emailAddress;
            DisplayName = displayName;
            RecipientType = type;
        }

        public string EmailAddress { get; private set; }

        public string DisplayName { get; private set; }

        public MapiRecipientType RecipientType { get; private set; }
    }

    public class MapiRecipientCollection : IEnumerable<MapiRecipient>
    {
        private readonly List<MapiRecipient> items = new List<MapiRecipient>();

        public void Add(string email, string displayName, MapiRecipientType type)
        {
            items.Add(new MapiRecipient(email, displayName, type));
        }

        public IEnumerator<MapiRecipient> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MapiMessageItemBase
    {
        public MapiMessageItemBase()
        {
            Subject = "";
            Attachments = new MapiAttachmentCollection();
        }

        public string Subject { get; set; }

        public string Body { get; private set; }

        public MapiAttachmentCollection Attachments { get; private set; }

        internal BodyContentType BodyType { get; private set; }

        internal MapiMessageFlags Flags { get; private set; }

        public void SetBodyContent(string content, BodyContentType type)
        {
            Body = content;
            BodyType = type;
        }

        public void SetMessageFlags(MapiMessageFlags flags)
        {
            Flags = flags;
        }

        internal void CopyFrom(MapiMessageItemBase source)
        {
            Subject = source.Subject;
            SetBodyContent(source.Body, source.BodyType);
            Flags = source.Flags;
            Attachments = source.Attachments;
        }
    }

    public class MapiMessage : MapiMessageItemBase
    {
        public MapiMessage()
        {
            MessageClass = "IPM.Note";
            Recipients = new MapiRecipientCollection();
        }

        public string SenderName { get; set; }

        public string SenderEmailAddress { get; set; }

        public MapiRecipientCollection Recipients { get; private set; }

        public DateTime DeliveryTime { get; set; }

        public DateTime ClientSubmitTime { get; set; }

        public string MessageClass { get; set; }

        // The item the message class names, made from what the message holds; any other class: the message itself.
        public MapiMessageItemBase ToMapiMessageItem()
        {
            MapiMessageItemBase item;
            if (IsClass("IPM.Contact"))
            {
                MapiContact contact = new MapiContact();
                contact.NameInfo.DisplayName = Subject;
                item = contact;
            }
            else if (IsClass("IPM.Appointment"))
            {
                item = new MapiCalendar { StartDate = ClientSubmitTime, EndDate = DeliveryTime };
            }
            else if (IsClass("IPM.Task"))
            {
                item = new MapiTask { StartDate = ClientSubmitTime, DueDate = DeliveryTime };
            }
            else
            {
                return this;
            }
            item.CopyFrom(this);
            return item;
        }

        public void Save(string path)
        {
            using (MsgKit.Email email = new MsgKit.Email(new MsgKit.Sender(SenderEmailAddress ?? "", SenderName ?? ""), Subject ?? ""))
            {
                foreach (MapiRecipient r in Recipients)
                {
                    if (r.RecipientType == MapiRecipientType.MAPI_CC)
                    {
                        email.Recipients.AddCc(r.EmailAddress, r.DisplayName);
                    }
                    else if (r.RecipientType == MapiRecipientType.MAPI_BCC)
                    {
                        email.Recipients.AddBcc(r.EmailAddress, r.DisplayName);
                    }
                    else
                    {
                        email.Recipients.AddTo(r.EmailAddress, r.DisplayName);
                    }
                }
                string kind = BodyKind();
                if (kind == "plain")
                {
                    email.BodyText = Body ?? "";
                }
                else if (kind == "rtf")
                {
                    email.BodyRtf = Body;
                }
                else
                {
                    email.BodyHtml = Body;
                }
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (MapiAttachment a in Attachments)
                {
                    string name = a.FileName;
                    for (int n = 2; !names.Add(name); n++)
                    {
                        name = Path.GetFileNameWithoutExtension(a.FileName) + " (" + n + ")" + Path.GetExtension(a.FileName);
                    }
                    email.Attachments.Add(new MemoryStream(a.BinaryData), name);
                }
                email.IconIndex = (Flags & MapiMessageFlags.MSGFLAG_READ) != 0 ? MsgKit.Enums.MessageIconIndex.ReadMail : MsgKit.Enums.MessageIconIndex.UnreadMail;
                if (ClientSubmitTime != default(DateTime))
                {
                    email.SentOn = ClientSubmitTime.ToUniversalTime();
                }
                if (DeliveryTime != default(DateTime))
                {
                    email.ReceivedOn = DeliveryTime.ToUniversalTime();
                }
                email.Save(path);
            }
        }

        public void Save(string path, SaveOptions options)
        {
            if (options.SaveType == MailMessageSaveType.HtmlFormat)
            {
                File.WriteAllText(path, ToHtmlPage(), new UTF8Encoding(false));
                return;
            }
            FormatOptions format = FormatOptions.Default.Clone();
            format.NewLineFormat = options.SaveType == MailMessageSaveType.EmlxFormat ? NewLineFormat.Unix : NewLineFormat.Dos;
            byte[] eml;
            using (MemoryStream ms = new MemoryStream())
            {
                ToMimeMessage().WriteTo(format, ms);
                eml = ms.ToArray();
            }
            if (options.SaveType != MailMessageSaveType.EmlxFormat)
            {
                File.WriteAllBytes(path, eml);
                return;
            }
            // Apple Mail .emlx: the byte count of the message on the first line, the message, then a property list.
            long received = DeliveryTime == default(DateTime) ? 0 : new DateTimeOffset(DeliveryTime).ToUnixTimeSeconds();
            string plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                + "<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" \"http://www.apple.com/DTDs/PropertyList-1.0.dtd\">\n"
                + "<plist version=\"1.0\">\n<dict>\n"
                + "\t<key>date-received</key>\n\t<integer>" + received + "</integer>\n"
                + "\t<key>flags</key>\n\t<integer>" + ((int)Flags & 1) + "</integer>\n"
                + "</dict>\n</plist>\n";
            using (FileStream fs = File.Create(path))
            {
                byte[] head = Encoding.ASCII.GetBytes(eml.Length.ToString().PadRight(10) + "\n");
                byte[] tail = Encoding.UTF8.GetBytes(plist);
                fs.Write(head, 0, head.Length);
                fs.Write(eml, 0, eml.Length);
                fs.Write(tail, 0, tail.Length);
            }
        }

        private bool IsClass(string prefix)
        {
            return MessageClass != null && MessageClass.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        // "plain", "html" or "rtf": Rtf content that is not real RTF is taken as HTML.
        private string BodyKind()
        {
            if (BodyType == BodyContentType.PlainText || Body == null)
            {
                return "plain";
            }
            if (BodyType == BodyContentType.Rtf && Body.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
            {
                return "rtf";
            }
            return "html";
        }

        private static MailboxAddress Mailbox(string name, string address)
        {
            try
            {
                return new MailboxAddress(name ?? "", address ?? "");
            }
            catch (ParseException)
            {
                // Not an addr-spec: the text is kept, as a quoted local part.
                return new MailboxAddress(name ?? "", "\"" + (address ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            }
        }

        private MimeMessage ToMimeMessage()
        {
            MimeMessage mime = new MimeMessage();
            if (!string.IsNullOrEmpty(SenderEmailAddress) || !string.IsNullOrEmpty(SenderName))
            {
                mime.From.Add(Mailbox(SenderName, SenderEmailAddress));
            }
            foreach (MapiRecipient r in Recipients)
            {
                InternetAddressList list = r.RecipientType == MapiRecipientType.MAPI_CC ? mime.Cc : r.RecipientType == MapiRecipientType.MAPI_BCC ? mime.Bcc : mime.To;
                list.Add(Mailbox(r.DisplayName, r.EmailAddress));
            }
            mime.Subject = Subject ?? "";
            if (DeliveryTime != default(DateTime))
            {
                mime.Date = new DateTimeOffset(DeliveryTime);
            }
            TextPart body = new TextPart(BodyKind()) { Text = Body ?? "" };
            if (Attachments.Count == 0)
            {
                mime.Body = body;
                return mime;
            }
            Multipart mixed = new Multipart("mixed");
            mixed.Add(body);
            foreach (MapiAttachment a in Attachments)
            {
                mixed.Add(new MimePart(MimeTypes.GetMimeType(a.FileName))
                {
                    Content = new MimeContent(new MemoryStream(a.BinaryData)),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = a.FileName
                });
            }
            mime.Body = mixed;
            return mime;
        }

        private string ToHtmlPage()
        {
            StringBuilder page = new StringBuilder();
            page.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(Subject ?? "")).Append("</title></head>\n<body>\n<table>\n");
            MimeMessage mime = ToMimeMessage();
            HeaderRow(page, "From", mime.From.ToString());
            HeaderRow(page, "To", mime.To.ToString());
            HeaderRow(page, "Cc", mime.Cc.ToString());
            HeaderRow(page, "Subject", Subject);
            HeaderRow(page, "Date", DeliveryTime == default(DateTime) ? "" : MimeKit.Utils.DateUtils.FormatDate(new DateTimeOffset(DeliveryTime)));
            List<string> names = new List<string>();
            foreach (MapiAttachment a in Attachments)
            {
                names.Add(a.FileName);
            }
            HeaderRow(page, "Attachments", string.Join(", ", names));
            page.Append("</table>\n<hr>\n");
            if (BodyKind() == "html")
            {
                Match inner = Regex.Match(Body, "<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                page.Append(inner.Success ? inner.Groups[1].Value : Body);
            }
            else
            {
                page.Append("<pre>").Append(WebUtility.HtmlEncode(Body ?? "")).Append("</pre>");
            }
            return page.Append("\n</body></html>\n").ToString();
        }

        private static void HeaderRow(StringBuilder page, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                page.Append("<tr><th align=\"left\">").Append(name).Append(":</th><td>").Append(WebUtility.HtmlEncode(value)).Append("</td></tr>\n");
            }
        }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Location { get; set; }
    }

    public class MapiTask : MapiMessageItemBase
    {
        public DateTime StartDate { get; set; }

        public DateTime DueDate { get; set; }
    }
}
