using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
  // The shell's list box of items with images (folder lists, filtered value lists).
  public class ImageListBox : BaseImageListBoxControl
  {
  }
}
