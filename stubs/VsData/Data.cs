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
  // An open Server Explorer connection of a provider.
  public class DataConnection
  {
  }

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
