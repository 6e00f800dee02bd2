// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A combo box of ImageComboBoxItems: it shows an item's description and edits its Value.
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemImageComboBox.ImageComboBoxInfo; } }
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }
    }
}
