using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Devart.SSIS.Salesforce.Attributes
{
  // What a drop-down list of the component's properties reads from the property grid's context: the component
  // being edited and the designer host.
  internal static class DesignContext
  {
    public static IDTSComponentMetaData100 GetDtsComponentMetaData(this ITypeDescriptorContext context)
    {
      return context.Instance as IDTSComponentMetaData100 ?? (IDTSComponentMetaData100)context.GetService(typeof(IDTSComponentMetaData100));
    }

    public static IDesignerHost GetDesignerService(this ITypeDescriptorContext context)
    {
      return (IDesignerHost)context.GetService(typeof(IDesignerHost));
    }
  }
}
