// Stand-in for ObjectListView (namespace BrightIdeasSoftware; not served by any package registry): a WinForms
// ListView that keeps model objects and shows, for each column, the model property its AspectName names.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate object ImageGetterDelegate(object rowObject);

    public class ObjectListView : ListView, ISupportInitialize
    {
        private readonly List<object> objects = new List<object>();

        public enum ColumnSelectBehaviour
        {
            None,
            Submenu
        }

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();

        public Color AlternateRowBackColor { get; set; } = Color.Empty;

        public bool CellEditTabChangesRows { get; set; }

        public bool CellEditUseWholeCell { get; set; }

        public bool HeaderUsesThemes { get; set; }

        public bool HeaderWordWrap { get; set; }

        public Color HighlightBackgroundColor { get; set; }

        public Color HighlightForegroundColor { get; set; }

        public bool IncludeColumnHeadersInCopy { get; set; }

        public int RowHeight { get; set; }

        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }

        public bool ShowImagesOnSubItems { get; set; }

        public Color UnfocusedSelectedBackColor { get; set; }

        public Color UnfocusedSelectedForeColor { get; set; }

        public bool UseSubItemCheckBoxes { get; set; }

        // The model of the first selected row, null if none.
        public object SelectedObject
        {
            get
            {
                if (SelectedIndices.Count == 0 || SelectedIndices[0] >= objects.Count)
                {
                    return null;
                }
                return objects[SelectedIndices[0]];
            }
        }

        public void AddObject(object modelObject)
        {
            AddObjects(new[] { modelObject });
        }

        public void AddObjects(ICollection modelObjects)
        {
            int first = objects.Count;
            foreach (object modelObject in modelObjects)
            {
                objects.Add(modelObject);
            }
            if (VirtualMode)
            {
                VirtualListSize = objects.Count;
                Invalidate();
                return;
            }
            BeginUpdate();
            for (int i = first; i < objects.Count; i++)
            {
                Items.Add(MakeItem(i));
            }
            EndUpdate();
        }

        public void ClearObjects()
        {
            SelectedIndices.Clear();
            objects.Clear();
            if (VirtualMode)
            {
                VirtualListSize = 0;
                Invalidate();
            }
            else
            {
                Items.Clear();
            }
        }

        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            EndUpdate();
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            e.Item = MakeItem(e.ItemIndex);
            base.OnRetrieveVirtualItem(e);
        }

        // One row: a sub-item per column with its aspect's text; the first column's image; odd rows tinted.
        private ListViewItem MakeItem(int index)
        {
            object model = index < objects.Count ? objects[index] : null;
            var item = new ListViewItem(Columns.Count > 0 ? AspectText(Columns[0], model) : "");
            for (int i = 1; i < Columns.Count; i++)
            {
                item.SubItems.Add(AspectText(Columns[i], model));
            }
            var firstColumn = Columns.Count > 0 ? Columns[0] as OLVColumn : null;
            object image = firstColumn == null ? null : firstColumn.GetImage(model);
            if (image is string)
            {
                item.ImageKey = (string)image;
            }
            else if (image is int)
            {
                item.ImageIndex = (int)image;
            }
            if (index % 2 == 1 && !AlternateRowBackColor.IsEmpty)
            {
                item.BackColor = AlternateRowBackColor;
            }
            item.Tag = model;
            return item;
        }

        private static string AspectText(ColumnHeader column, object model)
        {
            var olvColumn = column as OLVColumn;
            object value = olvColumn == null ? null : OLVColumn.GetProperty(model, olvColumn.AspectName);
            return value == null ? "" : value.ToString();
        }
    }

    public class FastObjectListView : ObjectListView
    {
    }

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }

        public int ButtonMaxWidth { get; set; }

        public bool FillsFreeSpace { get; set; }

        // The header's image, from the list's SmallImageList.
        public string HeaderImageKey
        {
            get { return ImageKey; }
            set { ImageKey = value; }
        }

        public HorizontalAlignment HeaderTextAlign { get; set; }

        public string ImageAspectName { get; set; }

        public int MaximumWidth { get; set; }

        public string ToolTipText { get; set; }

        // Gives a row's image for this column: an image key (string) or an index (int) into SmallImageList.
        public ImageGetterDelegate ImageGetter { get; set; }

        internal object GetImage(object model)
        {
            if (model != null && ImageGetter != null)
            {
                return ImageGetter(model);
            }
            return GetProperty(model, ImageAspectName);
        }

        internal static object GetProperty(object model, string name)
        {
            if (model == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            PropertyInfo property = model.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(model, null);
        }
    }
}
