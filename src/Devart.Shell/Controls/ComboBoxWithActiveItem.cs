using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
  // The drop-down list of the item (a connection, a schema) that is currently active.
  public class ComboBoxWithActiveItem : ComboBoxEdit
  {
  }
}
