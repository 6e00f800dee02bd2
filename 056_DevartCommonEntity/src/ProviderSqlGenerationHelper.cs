/*
 * Writes parameter placeholders with a colon prefix, so the name "p0" becomes ":p0"; everything
 * else comes from RelationalSqlGenerationHelper.
 */
using System.Text;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  internal class ProviderSqlGenerationHelper : RelationalSqlGenerationHelper
  {
    public ProviderSqlGenerationHelper(RelationalSqlGenerationHelperDependencies dependencies)
        : base(dependencies)
    {
    }

    public override string GenerateParameterName(string name)
    {
      return ":" + name;
    }

    public override void GenerateParameterName(StringBuilder builder, string name)
    {
      // Reuses the string overload so both forms produce identical text.
      builder.Append(GenerateParameterName(name));
    }
  }
}
