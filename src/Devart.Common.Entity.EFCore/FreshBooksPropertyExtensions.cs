// Own code: the FreshBooks metadata of a property that 056's FreshBooksTypeMapper reads (its column type, the
// relational annotation of EF Core 3.1).
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Microsoft.EntityFrameworkCore
{
  internal static class FreshBooksPropertyExtensions
  {
    public static ProviderPropertyAnnotations FreshBooks(this IProperty property)
    {
      return new ProviderPropertyAnnotations(property);
    }
  }
}

namespace Devart.Common.Entity
{
  internal class ProviderPropertyAnnotations
  {
    private readonly IProperty property;

    public ProviderPropertyAnnotations(IProperty property)
    {
      this.property = property;
    }

    public string ColumnType
    {
      get { return Microsoft.EntityFrameworkCore.RelationalPropertyExtensions.GetColumnType(property); }
    }
  }
}
