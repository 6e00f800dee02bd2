// Stand-in for DevExpress Data (not available here), written from its callers.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
  // A field of the bound list as seen by a data controller.
  public class DataColumnInfo
  {
    public DataColumnInfo(PropertyDescriptor descriptor, int index)
    {
      PropertyDescriptor = descriptor;
      Index = index;
    }

    public PropertyDescriptor PropertyDescriptor { get; private set; }
    public int Index { get; private set; }
    public string Name { get { return PropertyDescriptor.Name; } }
    public string Caption { get { return PropertyDescriptor.DisplayName; } }
    public Type Type { get { return PropertyDescriptor.PropertyType; } }
    // The error a summary over this field met (part 032's SummaryItemBase).
    public Exception SummaryError { get; set; }
    public Type GetDataType() { return Type; }
  }
}
