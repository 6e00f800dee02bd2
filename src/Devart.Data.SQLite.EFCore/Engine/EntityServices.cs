using System;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.ValueGeneration;

namespace Devart.Common.Entity
{
  // The relational connection of an entity provider: the options extension it reads is the provider's own.
  internal abstract class DbRelationalConnection : RelationalConnection
  {
    protected DbRelationalConnection(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
    }

    protected abstract RelationalOptionsExtension GetEntityOptionsExtension(IDbContextOptions options);
  }

  // INSERT/UPDATE/DELETE text of SaveChanges; the store-generated key is read back through the
  // provider's last-insert-id function.
  internal abstract class EntityDmlGenerator : UpdateSqlGenerator
  {
    private readonly IRelationalTypeMappingSource typeMapper;

    protected EntityDmlGenerator(UpdateSqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMapper)
      : base(dependencies)
    {
      this.typeMapper = typeMapper;
    }

    protected ServerStorage Storage
    {
      get { return ((BaseProviderManifest)typeMapper).Storage; }
    }

    protected abstract string GetLastInsertIdFunctionName(PrimitiveTypeKind typeKind);

    public virtual bool CanAddCurrentValueParameter(ColumnModification columnModification)
    {
      return true;
    }

    public virtual bool CanAddOriginalValueParameter(ColumnModification columnModification)
    {
      return true;
    }
  }

  public abstract class EntityConventionSetBuilder : RelationalConventionSetBuilder
  {
    protected EntityConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }

    internal ServerStorage Storage
    {
      get { return ((BaseProviderManifest)Dependencies.TypeMappingSource).Storage; }
    }
  }

  internal class EntityValueGeneratorSelector : RelationalValueGeneratorSelector
  {
    public EntityValueGeneratorSelector(ValueGeneratorSelectorDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  // EF Core 3.1's forms of the composite member and method translators and of the select expression
  // factory: the relational ones, with SQLite's string translations.
  internal class EntityCompositeMemberTranslator : RelationalMemberTranslatorProvider
  {
    public EntityCompositeMemberTranslator(RelationalMemberTranslatorProviderDependencies dependencies)
      : base(dependencies)
    {
      AddTranslators(new[] { new Devart.Data.SQLite.Entity.SQLiteStringTranslator(dependencies.SqlExpressionFactory) });
    }
  }

  internal class EntityCompositeMethodCallTranslator : RelationalMethodCallTranslatorProvider
  {
    public EntityCompositeMethodCallTranslator(RelationalMethodCallTranslatorProviderDependencies dependencies)
      : base(dependencies)
    {
      AddTranslators(new[] { new Devart.Data.SQLite.Entity.SQLiteStringTranslator(dependencies.SqlExpressionFactory) });
    }
  }

  internal class EntitySelectExpressionFactory : SqlExpressionFactory
  {
    public EntitySelectExpressionFactory(SqlExpressionFactoryDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}

namespace Devart.Common.Entity
{
  // The database creator of an entity provider; long default object names are cut to the server's limit.
  internal abstract class EntityScriptGenerator : RelationalDatabaseCreator
  {
    protected EntityScriptGenerator(RelationalDatabaseCreatorDependencies dependencies)
      : base(dependencies)
    {
    }

    // A name over the limit keeps the prefix and as much of the rest as fits before a hash of the whole name.
    public static string GetTruncatedAndRenamedIndentifier(string prefix, string name, int maxLength)
    {
      if (name.Length <= maxLength)
        return name;
      uint fnv = 2166136261u;
      foreach (char c in name)
        fnv = (fnv ^ c) * 16777619u;
      string hash = fnv.ToString("X8");
      int keep = Math.Max(maxLength - hash.Length - 1, prefix.Length);
      return name.Substring(0, keep) + "_" + hash;
    }
  }
}
