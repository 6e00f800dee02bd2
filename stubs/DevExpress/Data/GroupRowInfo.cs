// Stand-in for DevExpress Data (not available here), written from its callers.
using System.Collections.Generic;

namespace DevExpress.Data
{
  // One group row of a grouped grid view: its handle, level, value and the data rows below it.
  public class GroupRowInfo
  {
    public int Handle;
    public int Level;
    public object GroupValue;
    public object Column;
    public int ChildControllerRow;
    public int ChildControllerRowCount;
    public bool Expanded;
    public GroupRowInfo ParentGroup;
    public readonly List<GroupRowInfo> ChildGroups = new List<GroupRowInfo>();
    internal string Key;
  }
}
