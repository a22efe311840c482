// Stands in for the EWS managed API (Microsoft.Exchange.WebServices.Data) and the Office 365 mailbox behind it.
// The mailbox is kept in the local folder that the service's file: Url names: each mail folder is a directory,
// each saved item a file (MIME content as .eml, any other item its set properties as "Name: value" text).
// Any other Url fails as with no network. Sign-in is a plain stand-in: the account and password are taken as given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2013_SP1
    }

    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox
    }

    public enum BodyType
    {
        HTML,
        Text
    }

    public enum MapiPropertyType
    {
        Integer,
        SystemTime
    }

    public enum FileAsMapping
    {
        SurnameCommaGivenName
    }

    public enum EmailAddressKey
    {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3
    }

    public enum PhoneNumberKey
    {
        AssistantPhone, BusinessFax, BusinessPhone, BusinessPhone2, Callback, CarPhone, CompanyMainPhone, HomeFax,
        HomePhone, HomePhone2, Isdn, MobilePhone, OtherTelephone, Pager, PrimaryPhone, RadioPhone, Telex, TtyTddPhone
    }

    public enum PhysicalAddressKey
    {
        Business,
        Home,
        Other
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message)
        {
        }
    }

    public abstract class ExchangeCredentials
    {
    }

    public class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(string user, string password)
        {
            User = user;
            Password = password;
        }

        internal string User { get; }

        internal string Password { get; }
    }

    public class ExchangeService
    {
        public ExchangeService(ExchangeVersion version)
        {
            Version = version;
        }

        private ExchangeVersion Version { get; }

        public ExchangeCredentials Credentials { get; set; }

        public Uri Url { get; set; }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            MailboxRoot();
            return new FindFoldersResults(Directory.GetDirectories(parentFolderId.Path)
                .OrderBy(d => d, StringComparer.Ordinal)
                .Take(view.PageSize)
                .Select(d => new Folder(this, d))
                .ToList());
        }

        // Every request starts here: the mailbox is the directory of a file: Url; nothing else can be reached.
        internal string MailboxRoot()
        {
            if (Url == null || !Url.IsFile)
            {
                throw new ServiceRequestException("The request failed. Unable to connect to the remote server");
            }
            string root = Url.LocalPath;
            Directory.CreateDirectory(Path.Combine(root, "Inbox"));
            return root;
        }
    }

    public class FolderId
    {
        internal FolderId(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public class FolderView
    {
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        internal int PageSize { get; }
    }

    public class FindFoldersResults : IEnumerable<Folder>
    {
        private readonly List<Folder> folders;

        internal FindFoldersResults(List<Folder> folders)
        {
            this.folders = folders;
        }

        public IEnumerator<Folder> GetEnumerator()
        {
            return folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Folder
    {
        private const string ClassFile = ".folderclass";
        private readonly ExchangeService service;

        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        internal Folder(ExchangeService service, string path) : this(service)
        {
            Id = new FolderId(path);
            DisplayName = Path.GetFileName(path);
            string classPath = Path.Combine(path, ClassFile);
            FolderClass = File.Exists(classPath) ? File.ReadAllText(classPath) : null;
        }

        public string DisplayName { get; set; }

        public string FolderClass { get; set; }

        public FolderId Id { get; private set; }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            string root = service.MailboxRoot();
            return new Folder(service, name == WellKnownFolderName.Inbox ? Path.Combine(root, "Inbox") : root);
        }

        public void Save(FolderId parentFolderId)
        {
            service.MailboxRoot();
            if (string.IsNullOrEmpty(DisplayName))
            {
                throw new InvalidOperationException("The folder has no DisplayName.");
            }
            string path = Path.Combine(parentFolderId.Path, Item.SafeName(DisplayName));
            Directory.CreateDirectory(path);
            if (!string.IsNullOrEmpty(FolderClass))
            {
                File.WriteAllText(Path.Combine(path, ClassFile), FolderClass);
            }
            Id = new FolderId(path);
        }
    }

    public class MimeContent
    {
        public MimeContent(string characterSet, byte[] content)
        {
            CharacterSet = characterSet;
            Content = content;
        }

        internal string CharacterSet { get; }

        internal byte[] Content { get; }
    }

    public class MessageBody
    {
        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        internal BodyType BodyType { get; }

        internal string Text { get; }

        // The callers hand over MAPI plain-text bodies as strings.
        public static implicit operator MessageBody(string text)
        {
            return new MessageBody(BodyType.Text, text);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ExtendedPropertyDefinition
    {
        public ExtendedPropertyDefinition(int tag, MapiPropertyType type)
        {
            Tag = tag;
            Type = type;
        }

        internal int Tag { get; }

        internal MapiPropertyType Type { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4} {1}", Tag, Type);
        }
    }

    public class AttachmentCollection
    {
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();

        public void AddFileAttachment(string name, byte[] content)
        {
            Files.Add(new KeyValuePair<string, byte[]>(name, content ?? new byte[0]));
        }
    }

    // A keyed property of an item (EmailAddresses, PhoneNumbers, PhysicalAddresses): each entry is a property "Name[Key]".
    public class ItemDictionary<TKey, TEntry>
    {
        private readonly Item owner;
        private readonly string name;

        internal ItemDictionary(Item owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public TEntry this[TKey key]
        {
            get { return owner.Get<TEntry>(name + "[" + key + "]"); }
            set { owner.Set(value, name + "[" + key + "]"); }
        }
    }

    public class Item
    {
        private readonly ExchangeService service;
        private readonly OrderedDictionary properties = new OrderedDictionary();

        public Item(ExchangeService service) : this(service, "IPM.Item")
        {
        }

        protected Item(ExchangeService service, string itemClass)
        {
            this.service = service;
            ItemClass = itemClass;
        }

        public string ItemClass { get => Get<string>(); set => Set(value); }

        public string Subject { get => Get<string>(); set => Set(value); }

        public MessageBody Body
        {
            get => Get<MessageBody>();
            set
            {
                Set(value?.BodyType, "BodyType");
                Set(value);
            }
        }

        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        public void SetExtendedProperty(ExtendedPropertyDefinition definition, object value)
        {
            Set(value, "ExtendedProperty[" + definition + "]");
        }

        // Writes the item as a new file in the folder's directory: MIME content as .eml, else its set properties.
        public void Save(FolderId parentFolderId)
        {
            service.MailboxRoot();
            MimeContent mime = (this as EmailMessage)?.MimeContent;
            string path = NewFile(parentFolderId.Path, mime != null ? ".eml" : ".txt");
            if (mime != null)
            {
                File.WriteAllBytes(path, mime.Content ?? new byte[0]);
                return;
            }
            var text = new StringBuilder();
            foreach (DictionaryEntry entry in properties)
            {
                string value = Format(entry.Value);
                if (!string.IsNullOrEmpty(value))
                {
                    text.Append(entry.Key).Append(": ").AppendLine(value.Replace("\r\n", "\n").Replace("\n", "\n "));
                }
            }
            string stem = Path.GetFileNameWithoutExtension(path);
            foreach (KeyValuePair<string, byte[]> file in Attachments.Files)
            {
                string filePath = NewFile(parentFolderId.Path, "-" + SafeName(file.Key ?? "attachment"), stem);
                File.WriteAllBytes(filePath, file.Value);
                text.Append("Attachment: ").AppendLine(Path.GetFileName(filePath));
            }
            File.WriteAllText(path, text.ToString());
        }

        internal T Get<T>([CallerMemberName] string name = null)
        {
            object value = properties[name];
            return value == null ? default(T) : (T)value;
        }

        internal void Set(object value, [CallerMemberName] string name = null)
        {
            properties.Remove(name);
            if (value != null)
            {
                properties.Add(name, value);
            }
        }

        internal static string SafeName(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            string safe = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
            return safe.Trim('.').Length == 0 ? safe.Replace('.', '_') : safe;
        }

        private static string Format(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value?.ToString();
        }

        // Creates an empty file with a new name (the next free number, or the given stem) and returns its path.
        private static string NewFile(string directory, string suffix, string stem = null)
        {
            int first = stem == null ? Directory.GetFiles(directory).Count(f => !Path.GetFileName(f).StartsWith(".")) + 1 : 1;
            for (int n = first; ; n++)
            {
                string name = stem == null ? n.ToString("D6", CultureInfo.InvariantCulture) : stem + (n > 1 ? "-" + n : "");
                string path = Path.Combine(directory, name + suffix);
                try
                {
                    new FileStream(path, FileMode.CreateNew).Dispose();
                    return path;
                }
                catch (IOException) when (File.Exists(path))
                {
                }
            }
        }
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service, "IPM.Note")
        {
        }

        public MimeContent MimeContent { get; set; }
    }

    public class EmailAddress
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Address : "\"" + Name + "\" <" + Address + ">";
        }
    }

    public class PhysicalAddressEntry
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string CountryOrRegion { get; set; }

        public override string ToString()
        {
            return string.Join(", ", new[] { Street, City, State, PostalCode, CountryOrRegion }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    public class Contact : Item
    {
        public Contact(ExchangeService service) : base(service, "IPM.Contact")
        {
            EmailAddresses = new ItemDictionary<EmailAddressKey, EmailAddress>(this, nameof(EmailAddresses));
            PhoneNumbers = new ItemDictionary<PhoneNumberKey, string>(this, nameof(PhoneNumbers));
            PhysicalAddresses = new ItemDictionary<PhysicalAddressKey, PhysicalAddressEntry>(this, nameof(PhysicalAddresses));
        }

        public string DisplayName { get => Get<string>(); set => Set(value); }
        public string GivenName { get => Get<string>(); set => Set(value); }
        public string MiddleName { get => Get<string>(); set => Set(value); }
        public string Surname { get => Get<string>(); set => Set(value); }
        public string Initials { get => Get<string>(); set => Set(value); }
        public string NickName { get => Get<string>(); set => Set(value); }
        public FileAsMapping FileAsMapping { get => Get<FileAsMapping>(); set => Set(value); }
        public string CompanyName { get => Get<string>(); set => Set(value); }
        public string Department { get => Get<string>(); set => Set(value); }
        public string Manager { get => Get<string>(); set => Set(value); }
        public string OfficeLocation { get => Get<string>(); set => Set(value); }
        public string Profession { get => Get<string>(); set => Set(value); }
        public string JobTitle { get => Get<string>(); set => Set(value); }
        public string AssistantName { get => Get<string>(); set => Set(value); }
        public string BusinessHomePage { get => Get<string>(); set => Set(value); }
        public string SpouseName { get => Get<string>(); set => Set(value); }

        public ItemDictionary<EmailAddressKey, EmailAddress> EmailAddresses { get; }

        public ItemDictionary<PhoneNumberKey, string> PhoneNumbers { get; }

        public ItemDictionary<PhysicalAddressKey, PhysicalAddressEntry> PhysicalAddresses { get; }
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service, "IPM.Appointment")
        {
        }

        public DateTime Start { get => Get<DateTime>(); set => Set(value); }

        public DateTime End { get => Get<DateTime>(); set => Set(value); }

        public string Location { get => Get<string>(); set => Set(value); }
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service, "IPM.Task")
        {
        }

        public DateTime? StartDate { get => Get<DateTime?>(); set => Set(value); }

        public DateTime? DueDate { get => Get<DateTime?>(); set => Set(value); }
    }
}
