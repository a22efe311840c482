using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuasaNo
{
    // Gives each file extension one icon, at the same index in a small and a large image list.
    public class IconListManager
    {
        private readonly Hashtable extensionList = new Hashtable();

        private readonly ImageList smallImageList;

        private readonly ImageList largeImageList;

        public IconListManager(ImageList smallImageList, ImageList largeImageList)
        {
            this.smallImageList = smallImageList;
            this.largeImageList = largeImageList;
        }

        public int AddFileIcon(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? "").ToLowerInvariant();
            if (extensionList.ContainsKey(extension))
            {
                return (int)extensionList[extension];
            }
            // The shell's icons for file types can't be had here: each extension shows a placeholder icon.
            Icon icon = SystemIcons.WinLogo;
            int index = smallImageList.Images.Count;
            using (Icon small = new Icon(icon, smallImageList.ImageSize), large = new Icon(icon, largeImageList.ImageSize))
            {
                smallImageList.Images.Add(small.ToBitmap());
                largeImageList.Images.Add(large.ToBitmap());
            }
            extensionList.Add(extension, index);
            return index;
        }
    }
}
