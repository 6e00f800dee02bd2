using System.ComponentModel;

namespace Devart.SSIS.Salesforce.Design
{
  // A property of the component whose value is picked from a list the subclass reads.
  internal abstract class ListConverterBase : StringConverter
  {
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }
  }
}
