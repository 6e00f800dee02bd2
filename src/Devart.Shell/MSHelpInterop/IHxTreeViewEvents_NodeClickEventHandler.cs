using System.Runtime.InteropServices;

namespace MSHelpControls
{
  // Raw COM event delegate of the contents control (the AxMSHelpControls one adds sender and args).
  [ComVisible(false)]
  public delegate void IHxTreeViewEvents_NodeClickEventHandler([In] int hNode);
}
