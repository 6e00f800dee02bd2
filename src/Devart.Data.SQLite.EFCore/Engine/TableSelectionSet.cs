using System.Collections.Generic;
using System.Linq;

namespace Microsoft.EntityFrameworkCore.Scaffolding.Internal
{
  // The tables and schemas a scaffolding run is limited to (EF Core 2.x's selection set; 3.1 passes
  // them as DatabaseModelFactoryOptions).
  public class TableSelectionSet
  {
    public TableSelectionSet(IEnumerable<string> tables, IEnumerable<string> schemas)
    {
      Tables = tables.Select(t => new Selection(t)).ToList();
      Schemas = schemas.Select(s => new Selection(s)).ToList();
    }

    public IReadOnlyList<Selection> Tables { get; }

    public IReadOnlyList<Selection> Schemas { get; }

    public class Selection
    {
      public Selection(string text)
      {
        Text = text;
      }

      public string Text { get; }

      // The bare table name of a "schema.table" selection.
      public string Name
      {
        get { int dot = Text.LastIndexOf('.'); return dot < 0 ? Text : Text.Substring(dot + 1); }
      }

      public bool IsMatched { get; set; }
    }
  }
}

namespace Microsoft.EntityFrameworkCore.Scaffolding
{
  // EF Core 2.x's code generator of the provider's Use... call in scaffolded code; 3.1 holds it as
  // IProviderConfigurationCodeGenerator.
  public interface IScaffoldingProviderCodeGenerator
  {
    string GenerateUseProvider(string connectionString, string providerOptions);
  }
}
