// Stand-in for Visual Studio's DDEX (Microsoft.VisualStudio.Data, not available here), written from its callers:
// the bases a data provider derives its Server Explorer objects from.
using System;
using System.Linq;

namespace Microsoft.VisualStudio.Data.Core
{
  // What Server Explorer calls on the object factory service a provider's package registers.
  public interface IVsDataProviderObjectFactory
  {
    object CreateObject(Type objType);
  }
}

namespace Microsoft.VisualStudio.Data
{
  // Makes the provider's objects of the DDEX kinds Server Explorer asks for (null: the provider has none).
  public abstract class DataProviderObjectFactory : Microsoft.VisualStudio.Data.Core.IVsDataProviderObjectFactory
  {
    public abstract object CreateObject(Type objType);
  }

  // Orders identifier parts and property values of the provider's data objects.
  public abstract class DataObjectItemComparer
  {
    public abstract int Compare(string typeName, object[] identifier, int identifierPart, object value);
    public abstract int Compare(string typeName, string propertyName, object value1, object value2);
  }

  // Orders the version strings of a data source.
  public abstract class DataSourceVersionComparer
  {
    public abstract int Compare(string versionA, string versionB);
  }
}

namespace Microsoft.VisualStudio.Data
{
  // Converts a data object's identifier between its parts and the one string Server Explorer shows and reads.
  public abstract class DataObjectIdentifierConverter
  {
    public abstract string ConvertToString(string typeName, object[] identifier);
    public abstract object[] ConvertToArray(string typeName, string identifier);
  }
}

namespace Microsoft.VisualStudio.Data
{
  // The properties of a connection string, as the provider's connection dialog edits them.
  public abstract class DataConnectionProperties
  {
    public abstract object this[string propertyName] { get; set; }

    // The properties most often set (none unless the provider names them).
    public virtual string[] GetBasicProperties()
    {
      return new string[0];
    }

    // Whether the properties set suffice to connect.
    public virtual bool IsComplete
    {
      get { return true; }
    }
  }

  // Completes the identifiers of data objects Server Explorer gives in part (here: nothing to add).
  public abstract class DataObjectIdentifierResolver
  {
    public virtual object[] ExpandIdentifier(string typeName, object[] partialIdentifier, bool refresh)
    {
      return partialIdentifier;
    }

    protected virtual object[] QuickExpandIdentifier(string typeName, object[] partialIdentifier)
    {
      return partialIdentifier;
    }
  }

  // What a data source supports (identifier quoting, parameter prefix, ...), by property name.
  public class DataSourceInformation
  {
    private readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();

    public object this[string propertyName]
    {
      get { object value; return properties.TryGetValue(propertyName, out value) ? value : null; }
    }

    protected void AddProperty(string propertyName, object value)
    {
      properties[propertyName] = value;
    }
  }
}

namespace Microsoft.VisualStudio.Data.AdoDotNet
{
  // The connection properties of an ADO.NET provider: the keywords of its connection string.
  public class AdoDotNetConnectionProperties : DataConnectionProperties
  {
    private readonly System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();

    public AdoDotNetConnectionProperties(string providerName)
    {
    }

    public AdoDotNetConnectionProperties(string providerName, string connectionString)
    {
      builder.ConnectionString = connectionString;
    }

    public override object this[string propertyName]
    {
      get { object value; return builder.TryGetValue(propertyName, out value) ? value : null; }
      set { builder[propertyName] = value; }
    }

    public override string ToString()
    {
      return builder.ConnectionString;
    }
  }

  public class AdoDotNetDataSourceInformation : DataSourceInformation
  {
    public AdoDotNetDataSourceInformation(DataConnection connection)
    {
    }
  }

  // The factory of an ADO.NET provider: the provider's own factory makes its objects, this base none.
  public class AdoDotNetProviderObjectFactory : DataProviderObjectFactory
  {
    public override object CreateObject(Type objType)
    {
      return null;
    }
  }

  // The identifier converter of an ADO.NET provider: the string is split into its parts, each unformatted
  // (unquoted); the parts are formatted (quoted where needed) and joined with dots, parts left empty skipped.
  public class AdoDotNetObjectIdentifierConverter : DataObjectIdentifierConverter
  {
    public AdoDotNetObjectIdentifierConverter(DataConnection connection)
    {
    }

    public override string ConvertToString(string typeName, object[] identifier)
    {
      if (identifier == null)
        return null;
      return string.Join(".", identifier.Select(part => FormatPart(typeName, part, true)).Where(part => part.Length > 0));
    }

    public override object[] ConvertToArray(string typeName, string identifier)
    {
      return SplitIntoParts(typeName, identifier).Select(part => UnformatPart(typeName, part)).ToArray();
    }

    protected virtual string[] SplitIntoParts(string typeName, string identifier)
    {
      return identifier == null ? new string[0] : identifier.Split('.');
    }

    protected virtual object UnformatPart(string typeName, string identifierPart)
    {
      return identifierPart;
    }

    protected virtual string FormatPart(string typeName, object identifierPart, bool withQuotes)
    {
      return identifierPart == null ? "" : identifierPart.ToString();
    }
  }
}

namespace Microsoft.VisualStudio.Data
{
  // A parameter of a command run through a connection's support.
  public class DataParameter
  {
  }

  // The rows of an enumeration or a command, read one after another.
  public abstract class DataReader : IDisposable
  {
    public abstract bool Read();
    public abstract int ItemCount { get; }
    public abstract string GetName(int index);
    public abstract object GetItem(int index);

    public virtual void Dispose()
    {
    }
  }

  // How a provider connects, opens and runs commands for a Server Explorer connection.
  public abstract class DataConnectionSupport
  {
    public DataConnection Site { get; set; }
    public abstract string ConnectionString { get; set; }
    public abstract bool Open(bool doPromptCheck);
    public abstract object ProviderObject { get; }
    public abstract object GetService(Type serviceType);
  }

  // An open Server Explorer connection: its provider's connection support and the provider's connection object,
  // locked while an enumeration uses it.
  public class DataConnection
  {
    private readonly object gate = new object();

    public DataConnection()
    {
    }

    public DataConnection(DataConnectionSupport connectionSupport)
    {
      ConnectionSupport = connectionSupport;
      connectionSupport.Site = this;
    }

    public DataConnectionSupport ConnectionSupport { get; private set; }

    // The connection string as Server Explorer keeps it (here it is kept as it is).
    public string EncryptedConnectionString
    {
      get { return ConnectionSupport.ConnectionString; }
    }

    public object GetLockedProviderObject()
    {
      object providerObject = ConnectionSupport.ProviderObject;
      System.Threading.Monitor.Enter(gate);
      return providerObject;
    }

    public void UnlockProviderObject()
    {
      System.Threading.Monitor.Exit(gate);
    }
  }

  // Lists the data objects of one type (named in the provider's data object support XML) of a connection.
  public abstract class DataObjectEnumerator
  {
    public DataConnection Connection { get; set; }

    public abstract DataReader EnumerateObjects(string typeName, object[] items, object[] restrictions, string sort, object[] parameters);
  }

  // The provider's data object support XML (types, identifiers, enumerators), an embedded resource.
  public class DataObjectSupport
  {
    private readonly string resourceName;
    private readonly System.Reflection.Assembly assembly;

    public DataObjectSupport(string resourceName, System.Reflection.Assembly assembly)
    {
      this.resourceName = resourceName;
      this.assembly = assembly;
    }

    public virtual System.IO.Stream GetSupportStream(System.Globalization.CultureInfo culture)
    {
      return assembly.GetManifestResourceStream(resourceName + ".xml");
    }
  }

  // The provider's data view support XML (the Server Explorer nodes), an embedded resource.
  public class DataViewSupport
  {
    private readonly string resourceName;
    private readonly System.Reflection.Assembly assembly;

    public DataViewSupport(string resourceName, System.Reflection.Assembly assembly)
    {
      this.resourceName = resourceName;
      this.assembly = assembly;
    }

    public virtual System.IO.Stream GetSupportStream(System.Globalization.CultureInfo culture)
    {
      return assembly.GetManifestResourceStream(resourceName + ".xml");
    }
  }

  // Maps a data object's values to a concept (its provider type, DbType, .NET type).
  public abstract class DataObjectConceptMapper
  {
    public abstract object MapValuesToConcept(string typeName, string conceptName, object[] values);
  }

  // The provider's connection dialog: it edits the connection properties it is initialized with.
  public class DataConnectionUIControl : System.Windows.Forms.UserControl
  {
    public DataConnectionProperties ConnectionProperties { get; private set; }

    public virtual void Initialize(DataConnectionProperties connectionProperties)
    {
      ConnectionProperties = connectionProperties;
    }

    public virtual void LoadProperties()
    {
    }
  }

  public struct OleCommand
  {
    public OleCommand(Guid groupGuid, int commandId)
    {
      GroupGuid = groupGuid;
      CommandId = commandId;
    }

    public Guid GroupGuid { get; }
    public int CommandId { get; }
  }

  public class OleCommandStatus
  {
    public bool Supported { get; set; }
    public bool Visible { get; set; }
    public bool Enabled { get; set; }
  }

  public enum OleCommandTextType { None, Name, Status }

  public enum OleCommandExecutionOption { Default, PromptUser, DoNotPromptUser, ShowHelp }

  // What the data view handler reaches of the Server Explorer tree.
  public class DataViewHierarchyAccessor
  {
    public DataViewHierarchyAccessor(IServiceProvider serviceProvider)
    {
      ServiceProvider = serviceProvider;
    }

    public IServiceProvider ServiceProvider { get; private set; }
  }

  // Answers and runs the commands of Server Explorer nodes: unknown commands are not supported.
  public class DataViewCommandHandler
  {
    public DataViewHierarchyAccessor DataViewHierarchyAccessor { get; set; }

    public virtual OleCommandStatus GetCommandStatus(int[] itemIds, OleCommand command, OleCommandTextType textType, OleCommandStatus status)
    {
      status.Supported = false;
      return status;
    }

    public virtual object ExecuteCommand(int itemId, OleCommand command, OleCommandExecutionOption executionOption, object arguments)
    {
      return null;
    }
  }
}

namespace Microsoft.VisualStudio.Data.AdoDotNet
{
  // The connection support of an ADO.NET provider: the provider's connection, made by the provider factory of the
  // invariant name (the provider assembly of that name) when it is first needed, its commands run on it.
  public class AdoDotNetConnectionSupport : DataConnectionSupport
  {
    private readonly string providerInvariantName;
    private string connectionString = "";
    private System.Data.Common.DbConnection connection;
    private System.Data.Common.DbCommand command;

    public AdoDotNetConnectionSupport(string providerInvariantName)
    {
      this.providerInvariantName = providerInvariantName;
    }

    public override object ProviderObject
    {
      get
      {
        if (connection == null)
        {
          System.Reflection.Assembly provider = System.Reflection.Assembly.Load(providerInvariantName);
          Type factoryType = provider.GetExportedTypes().Single(t => typeof(System.Data.Common.DbProviderFactory).IsAssignableFrom(t));
          System.Data.Common.DbProviderFactory factory = (System.Data.Common.DbProviderFactory)factoryType.GetField("Instance").GetValue(null);
          connection = factory.CreateConnection();
          connection.ConnectionString = connectionString;
        }
        return connection;
      }
    }

    public override string ConnectionString
    {
      get { return connection == null ? connectionString : connection.ConnectionString; }
      set
      {
        connectionString = value;
        if (connection != null)
          connection.ConnectionString = value;
      }
    }

    public override bool Open(bool doPromptCheck)
    {
      ((System.Data.Common.DbConnection)ProviderObject).Open();
      return true;
    }

    // The command the support runs its commands with (made once).
    protected System.Data.Common.DbCommand Command
    {
      get { return command ?? (command = ((System.Data.Common.DbConnection)ProviderObject).CreateCommand()); }
    }

    public override object GetService(Type serviceType)
    {
      return GetServiceImpl(serviceType);
    }

    protected virtual object GetServiceImpl(Type serviceType)
    {
      if (serviceType == typeof(DataSourceInformation))
        return CreateDataSourceInformation();
      if (serviceType == typeof(DataObjectIdentifierConverter))
        return CreateObjectIdentifierConverter();
      return null;
    }

    protected virtual DataSourceInformation CreateDataSourceInformation()
    {
      return new AdoDotNetDataSourceInformation(Site);
    }

    protected virtual DataObjectIdentifierConverter CreateObjectIdentifierConverter()
    {
      return new AdoDotNetObjectIdentifierConverter(Site);
    }

    public virtual int ExecuteWithoutResults(string command, int commandType, DataParameter[] parameters, int commandTimeout)
    {
      Prepare(command, commandType, commandTimeout);
      return Command.ExecuteNonQuery();
    }

    public virtual DataReader Execute(string command, int commandType, DataParameter[] parameters, int commandTimeout)
    {
      Prepare(command, commandType, commandTimeout);
      System.Data.DataTable table = new System.Data.DataTable();
      using (System.Data.Common.DbDataReader reader = Command.ExecuteReader())
        table.Load(reader);
      return new AdoDotNetDataTableReader(table);
    }

    private void Prepare(string text, int commandType, int commandTimeout)
    {
      Command.CommandText = text;
      Command.CommandType = (System.Data.CommandType)commandType;
      Command.CommandTimeout = commandTimeout;
    }
  }

  // The rows of a DataTable as a DataReader.
  public class AdoDotNetDataTableReader : DataReader
  {
    private readonly System.Data.DataTable table;
    private int row = -1;

    public AdoDotNetDataTableReader(System.Data.DataTable dataTable)
    {
      table = dataTable;
    }

    public override bool Read()
    {
      return ++row < table.Rows.Count;
    }

    public override int ItemCount
    {
      get { return table.Columns.Count; }
    }

    public override string GetName(int index)
    {
      return table.Columns[index].ColumnName;
    }

    public override object GetItem(int index)
    {
      return table.Rows[row][index];
    }
  }
}

namespace Microsoft.VisualStudio.Data.Services
{
  // A connection node of Server Explorer: its provider and its connection string as Server Explorer keeps it.
  public interface IVsDataExplorerConnection
  {
    Guid Provider { get; }
    string EncryptedConnectionString { get; }
  }
}
