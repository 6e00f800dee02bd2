/*
 * Entity Framework provider services for MySQL. A command definition is built by translating the
 * command tree with CommandTreeTranslator and creating a command from the result through
 * CommandBuilder, both driven by the MySQL provider manifest. Manifest tokens and manifests come
 * from ProviderFactory.Registry. The create, delete, exists and script operations each build a
 * fresh DatabaseManager from the store items plus a token resolved from the connection or from the
 * given token string.
 */
using System;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;

using Devart.Common;
using Devart.Common.Entity;
using Devart.Data.MySql.Entity.Configuration;

namespace Devart.Data.MySql.Entity
{
  ///	<exclude/>
  public sealed class MySqlEntityProviderServices : DbEntityProviderServices
  {
    /// <summary>
    /// Shared instance; its field initializer runs before the static constructor body below.
    /// </summary>
    public static readonly MySqlEntityProviderServices Instance = new MySqlEntityProviderServices();

    static MySqlEntityProviderServices()
    {
      // Reading Instance forces the MySQL entity config to exist as soon as this class is first
      // touched.
      MySqlEntityProviderConfig cfg = MySqlEntityProviderConfig.Instance; // Ensure existence of config instance
    }

    public MySqlEntityProviderServices()
    {
    }

    protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
    {
      if (providerManifest == null)
        throw new ArgumentNullException("DbProviderManifest");

      // Only a MySqlProviderManifest is accepted, because CreateCommand passes the concrete type
      // to both the translator and the builder.
      if (!(providerManifest is MySqlProviderManifest))
        throw new ArgumentException(string.Format("DbProviderManifest argument: Waiting for MySqlEntityProviderManifest, but {0} found.",
          providerManifest.GetType().FullName));

      // The command built here is the prototype that the base class's CreateCommandDefinition
      // wraps.
      DbCommand prototype = CreateCommand((MySqlProviderManifest)providerManifest, commandTree);

      return CreateCommandDefinition(prototype);
    }

    private DbCommand CreateCommand(MySqlProviderManifest providerManifest, DbCommandTree commandTree)
    {
      // Translation comes first; the builder then creates the command from the translated
      // expression, using the same manifest.
      CommandTreeTranslator translator = new CommandTreeTranslator(providerManifest);
      CommandBuilder builder = new CommandBuilder(translator.ExpressionFromDbCommandTree(commandTree), providerManifest);
      return builder.CreateCommand();
    }

    protected override string GetDbProviderManifestToken(DbConnection connection)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");

      MySqlConnection con = connection as MySqlConnection;

      // Any other DbConnection subclass is rejected, since the registry's token lookup takes a
      // MySqlConnection.
      if (con == null)
        throw new InvalidOperationException(string.Format("Unexpected connection type {0}.", connection.GetType().FullName));

      return ProviderFactory.Registry.GetDbProviderManifestToken(con).Token;
    }

    protected override DbProviderManifest GetDbProviderManifest(string versionHint)
    {
      return new MySqlProviderManifest(ProviderFactory.Registry.GetDbProviderManifest(versionHint));
    }

    public void CreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
    {
      // Each call gets its own DatabaseManager, so no state carries over between the create,
      // delete and exists calls.
      DatabaseManager db = new DatabaseManager(storeItemCollection, connection, commandTimeout
        , ResolveManifestToken(connection));
      db.CreateDatabase();
    }

    public string CreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
    {
      // The script variants take no connection; only the resolved token and the store items shape
      // the generated text.
      DatabaseManager db = new DatabaseManager(storeItemCollection, ResolveManifestToken(providerManifestToken));
      return db.GetDatabaseScript();
    }

    public void DeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
    {
      new DatabaseManager(storeItemCollection, connection, commandTimeout, ResolveManifestToken(connection))
        .DeleteDatabase();
    }

    public bool DatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
    {
      return new DatabaseManager(storeItemCollection, connection, commandTimeout, ResolveManifestToken(connection))
        .CheckDatabaseExists();
    }

    public string DeleteDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
    {
      return new DatabaseManager(storeItemCollection, ResolveManifestToken(providerManifestToken)).GetDatabaseDeletionScript();
    }
  }
}
