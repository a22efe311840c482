// Stand-in for Aspose.Email.Storage.Pst (paid, not served by any registry). PST writing is not rebuilt:
// the store is a folder at the given path, each store folder a subfolder holding a small ".folderinfo" file
// (display name, container class) and its messages as Outlook .msg files (MapiMessage.Save).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public class PersonalStorage : IDisposable
    {
        private bool disposed;

        private PersonalStorage(string path)
        {
            RootFolder = new FolderInfo(this, Path.GetFullPath(path), null);
        }

        public FolderInfo RootFolder { get; private set; }

        public static PersonalStorage FromFile(string path)
        {
            if (!File.Exists(Path.Combine(path, FolderInfo.InfoFileName)))
            {
                throw new FileNotFoundException("No personal storage at " + path, path);
            }
            return new PersonalStorage(path);
        }

        // A store folder already at the path is kept as it is (its folders and messages stay).
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            if (File.Exists(path))
            {
                throw new IOException("A file is in the way of the personal storage: " + path);
            }
            Directory.CreateDirectory(path);
            FolderInfo.WriteInfo(path, "", "");
            return new PersonalStorage(path);
        }

        public void Dispose()
        {
            disposed = true;
        }

        internal void CheckOpen()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PersonalStorage");
            }
        }
    }

    public class FolderInfo
    {
        internal const string InfoFileName = ".folderinfo";

        private readonly PersonalStorage store;
        private readonly string directory;
        private readonly string fullPath;

        // parentPath: the parent's RetrieveFullPath(), null for the root.
        internal FolderInfo(PersonalStorage store, string directory, string parentPath)
        {
            this.store = store;
            this.directory = directory;
            string[] info = File.ReadAllLines(Path.Combine(directory, InfoFileName), Encoding.UTF8);
            DisplayName = info.Length > 0 ? info[0] : "";
            ContainerClass = info.Length > 1 ? info[1] : "";
            fullPath = parentPath == null ? "" : parentPath + Path.DirectorySeparatorChar + DisplayName;
        }

        public string DisplayName { get; private set; }

        public string ContainerClass { get; private set; }

        public int ContentCount
        {
            get
            {
                store.CheckOpen();
                return Directory.GetFiles(directory, "*.msg").Length;
            }
        }

        public FolderInfoCollection GetSubFolders()
        {
            return new FolderInfoCollection(EnumerateFolders().ToList());
        }

        public IEnumerable<FolderInfo> EnumerateFolders()
        {
            store.CheckOpen();
            List<string> dirs = Directory.GetDirectories(directory).Where(d => File.Exists(Path.Combine(d, InfoFileName))).ToList();
            dirs.Sort(StringComparer.Ordinal);
            return dirs.Select(d => new FolderInfo(store, d, fullPath)).ToList();
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A folder needs a name.", "name");
            }
            if (EnumerateFolders().Any(f => f.DisplayName == name))
            {
                throw new ArgumentException("The folder " + name + " already exists in " + DisplayName + ".", "name");
            }
            string safe = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            string dir = Path.Combine(directory, safe);
            for (int n = 2; Directory.Exists(dir) || File.Exists(dir); n++)
            {
                dir = Path.Combine(directory, safe + " (" + n + ")");
            }
            Directory.CreateDirectory(dir);
            WriteInfo(dir, name, containerClass ?? "");
            return new FolderInfo(store, dir, fullPath);
        }

        public void AddMessage(MapiMessage message)
        {
            store.CheckOpen();
            int n = ContentCount + 1;
            while (File.Exists(Path.Combine(directory, n.ToString("D6") + ".msg")))
            {
                n++;
            }
            message.Save(Path.Combine(directory, n.ToString("D6") + ".msg"));
        }

        // The folder's path inside the store: "" for the root, then a separator before each folder name.
        public string RetrieveFullPath()
        {
            return fullPath;
        }

        internal static void WriteInfo(string dir, string displayName, string containerClass)
        {
            File.WriteAllLines(Path.Combine(dir, InfoFileName), new[] { displayName, containerClass }, new UTF8Encoding(false));
        }
    }

    public class FolderInfoCollection : IEnumerable<FolderInfo>
    {
        private readonly List<FolderInfo> folders;

        internal FolderInfoCollection(List<FolderInfo> folders)
        {
            this.folders = folders;
        }

        public IEnumerator<FolderInfo> GetEnumerator()
        {
            return folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
