// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors
{
    // A list box item: a value shown by its text, with an image index.
    public class ImageListBoxItem
    {
        public ImageListBoxItem() : this(null, -1) { }
        public ImageListBoxItem(object value, int imageIndex) { Value = value; ImageIndex = imageIndex; }

        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public string Text { get { return Value == null ? string.Empty : Value.ToString(); } }

        public override string ToString() { return Text; }
    }
}
