/*
 * Scaffolding plugin that adds a call to UseNetTopologySuite, with no arguments, to the provider
 * options code generated for a reverse-engineered context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Scaffolding;

namespace Devart.Data.SQLite.Entity
{
    public class SQLiteNetTopologySuiteCodeGeneratorPlugin : ProviderCodeGeneratorPlugin
    {
        public override MethodCallCodeFragment GenerateProviderOptions()
            => new MethodCallCodeFragment(nameof(SQLiteNetTopologySuiteDbContextOptionsBuilderExtensions.UseNetTopologySuite));
    }
}
