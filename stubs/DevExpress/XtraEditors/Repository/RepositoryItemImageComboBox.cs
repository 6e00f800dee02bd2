// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // A combo box of ImageComboBoxItems: it shows an item's image and description and edits its Value.
    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        internal static readonly EditorClassInfo ImageComboBoxInfo = new EditorClassInfo("ImageComboBoxEdit", typeof(ImageComboBoxEdit), typeof(RepositoryItemImageComboBox), typeof(BaseEditViewInfo), new BaseEditPainter(), true);

        protected override EditorClassInfo EditorClassInfo { get { return ImageComboBoxInfo; } }
        protected override ComboBoxItemCollection CreateItemCollection() { return new ImageComboBoxItemCollection(); }
        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
        // An ImageList (or any object with Images) the item image indexes point into.
        public object SmallImages { get; set; }

        protected internal override int IndexOfValue(object editValue)
        {
            ImageComboBoxItem item = editValue as ImageComboBoxItem ?? Items.GetItem(editValue);
            return item == null ? -1 : Items.IndexOf(item);
        }
        protected internal override object ValueOfItem(object item) { ImageComboBoxItem i = item as ImageComboBoxItem; return i == null ? item : i.Value; }

        public override string GetDisplayText(object editValue)
        {
            ImageComboBoxItem item = editValue as ImageComboBoxItem ?? Items.GetItem(editValue);
            return item != null ? item.Description : base.GetDisplayText(editValue);
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemImageComboBox source = item as RepositoryItemImageComboBox;
            if (source != null) SmallImages = source.SmallImages;
        }
    }
}
