// Stand-in for LumiSoft.Net.Mime (not served by any package registry): the parsed message the program reads
// (Mime, MimeEntity, AddressList, MailboxAddress), written from its callers; parsing is handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;
using MimeKit.Utils;

namespace LumiSoft.Net.Mime
{
    public class Mime
    {
        private readonly MimeEntity[] entities;
        private readonly MimeEntity[] attachments;

        public Mime()
        {
            entities = new[] { new MimeEntity(new HeaderList(), null) };
            attachments = new MimeEntity[0];
        }

        private Mime(MimeMessage message)
        {
            var list = new List<MimeEntity> { new MimeEntity(message.Headers, message.Body) };
            AddParts(list, message.Body as Multipart);
            entities = list.ToArray();
            attachments = list.FindAll(entity => entity.IsAttachment).ToArray();
        }

        // A file holding one message: an .eml file, or a chunk of an MBOX file that may begin with its "From " line.
        public static Mime Parse(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            int start = 0;
            if (bytes.Length >= 5 && Encoding.ASCII.GetString(bytes, 0, 5) == "From ")
            {
                start = Array.IndexOf(bytes, (byte)'\n') + 1;
                if (start == 0)
                {
                    start = bytes.Length;
                }
            }
            try
            {
                return Parse(new MemoryStream(bytes, start, bytes.Length - start));
            }
            catch (FormatException)
            {
                // No header block (an empty chunk, or text only): read it all as the body of a message without headers.
                var stream = new MemoryStream();
                stream.Write(new byte[] { 13, 10 }, 0, 2);
                stream.Write(bytes, start, bytes.Length - start);
                stream.Position = 0;
                return Parse(stream);
            }
        }

        private static Mime Parse(MemoryStream stream)
        {
            using (stream)
            {
                return new Mime(new MimeParser(stream, MimeFormat.Entity).ParseMessage());
            }
        }

        public MimeEntity MainEntity
        {
            get { return entities[0]; }
        }

        public MimeEntity[] MimeEntities
        {
            get { return entities; }
        }

        public MimeEntity[] Attachments
        {
            get { return attachments; }
        }

        public string BodyText
        {
            get { return FindText(false); }
        }

        public string BodyHtml
        {
            get { return FindText(true); }
        }

        private string FindText(bool html)
        {
            foreach (MimeEntity entity in entities)
            {
                string text = entity.GetText(html);
                if (text != null)
                {
                    return text;
                }
            }
            return null;
        }

        private static void AddParts(List<MimeEntity> list, Multipart multipart)
        {
            if (multipart == null)
            {
                return;
            }
            foreach (MimeKit.MimeEntity part in multipart)
            {
                list.Add(new MimeEntity(part.Headers, part));
                AddParts(list, part as Multipart);
            }
        }
    }

    public class MimeEntity
    {
        private readonly HeaderList headers;
        private readonly MimeKit.MimeEntity content;

        // headers: all of the entity's headers (the message's for the main entity); content: its body part.
        internal MimeEntity(HeaderList headers, MimeKit.MimeEntity content)
        {
            this.headers = headers;
            this.content = content;
        }

        public AddressList From
        {
            get { return GetAddresses(HeaderId.From); }
        }

        public AddressList To
        {
            get { return GetAddresses(HeaderId.To); }
        }

        public AddressList Cc
        {
            get { return GetAddresses(HeaderId.Cc); }
        }

        public AddressList Bcc
        {
            get { return GetAddresses(HeaderId.Bcc); }
        }

        public string Subject
        {
            get { return headers[HeaderId.Subject]; }
        }

        public DateTime Date
        {
            get
            {
                string value = headers[HeaderId.Date];
                DateTimeOffset date;
                if (value != null && DateUtils.TryParse(value, out date))
                {
                    return date.LocalDateTime;
                }
                return default(DateTime);
            }
        }

        public byte[] Data
        {
            get { return GetBytes(true); }
        }

        public byte[] DataEncoded
        {
            get { return GetBytes(false); }
        }

        public string ContentDisposition_FileName
        {
            get
            {
                ContentDisposition disposition = content == null ? null : content.ContentDisposition;
                return disposition == null ? null : disposition.FileName;
            }
        }

        public string ContentType_Name
        {
            get { return content == null ? null : content.ContentType.Name; }
        }

        internal bool IsAttachment
        {
            get
            {
                return content != null && !(content is Multipart)
                    && (content.IsAttachment || ContentDisposition_FileName != null || ContentType_Name != null);
            }
        }

        internal string GetText(bool html)
        {
            var text = content as TextPart;
            if (text == null || IsAttachment || (html ? !text.IsHtml : !text.IsPlain))
            {
                return null;
            }
            return text.Text;
        }

        private AddressList GetAddresses(HeaderId id)
        {
            int index = headers.IndexOf(id);
            if (index < 0)
            {
                return null;
            }
            InternetAddressList list;
            if (!InternetAddressList.TryParse(ParserOptions.Default, headers[index].RawValue, out list))
            {
                list = new InternetAddressList();
            }
            return new AddressList(list);
        }

        // Body bytes of a leaf part, decoded or as they stand in the message; null for a multipart.
        private byte[] GetBytes(bool decode)
        {
            var part = content as MimePart;
            var message = content as MessagePart;
            using (var stream = new MemoryStream())
            {
                if (message != null && message.Message != null)
                {
                    message.Message.WriteTo(stream);
                }
                else if (part == null)
                {
                    return null;
                }
                else if (part.Content != null && decode)
                {
                    part.Content.DecodeTo(stream);
                }
                else if (part.Content != null)
                {
                    part.Content.WriteTo(stream);
                }
                return stream.ToArray();
            }
        }
    }

    public class AddressList
    {
        private readonly List<Address> addresses = new List<Address>();

        // Group addresses are flattened into their mailboxes.
        internal AddressList(IEnumerable<InternetAddress> list)
        {
            foreach (InternetAddress address in list)
            {
                var group = address as GroupAddress;
                var mailbox = address as MimeKit.MailboxAddress;
                if (group != null)
                {
                    addresses.AddRange(new AddressList(group.Members).addresses);
                }
                else if (mailbox != null)
                {
                    addresses.Add(new MailboxAddress(mailbox.Name ?? "", mailbox.Address));
                }
            }
        }

        public int Count
        {
            get { return addresses.Count; }
        }

        public Address this[int index]
        {
            get { return addresses[index]; }
        }
    }

    public abstract class Address
    {
    }

    public class MailboxAddress : Address
    {
        internal MailboxAddress(string displayName, string emailAddress)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
        }

        public string DisplayName { get; private set; }

        public string EmailAddress { get; private set; }

        public string MailboxString
        {
            get
            {
                if (DisplayName.Length == 0)
                {
                    return EmailAddress;
                }
                return "\"" + DisplayName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\" <" + EmailAddress + ">";
            }
        }
    }
}
