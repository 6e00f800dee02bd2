/*
 * Type mapper for the FreshBooks source: it hands the "FreshBooks" token to the shared
 * ProviderTypeMapper, which registers the common mappings, and reads each property's column type
 * through the FreshBooks() metadata extension.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Metadata;
using Devart.Common.Entity;

namespace Devart.Data.FreshBooks.Entity
{
  internal class FreshBooksTypeMapper : ProviderTypeMapper
  {
    public FreshBooksTypeMapper(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies)
      : base(dependencies, relationalDependencies, "FreshBooks")
    {
    }

    protected override string GetColumnType(IProperty property)
    {
      return property.FreshBooks().ColumnType;
    }
  }
}
