using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper.DataAccess
{
  // The generators a model offers as its default identity generator (DataAccessContextModel.DefaultIdentityGenerator):
  // the Data Access generators, no empty entry; the current one keeps its instance.
  internal class IdGeneratorListConverter : PropertyIdGeneratorConverter
  {
    public IdGeneratorListConverter()
      : base(false, false)
    {
    }

    protected override void FillGenerators()
    {
      foreach (KeyValuePair<string, System.Type> item in DataAccessGenerators.Generators)
        generators.Add(item.Key, item.Value);
    }

    protected override IdGenerator GetCurrentValue(ITypeDescriptorContext context)
    {
      DataAccessContextModel model = context == null ? null : context.Instance as DataAccessContextModel;
      return model == null ? null : model.DefaultIdentityGenerator;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }
  }
}
