// Stand-in for Visual Studio's DDEX (Microsoft.VisualStudio.Data, not available here), written from its callers:
// the bases a data provider derives its Server Explorer objects from.
using System;

namespace Microsoft.VisualStudio.Data
{
  // Makes the provider's objects of the DDEX kinds Server Explorer asks for (null: the provider has none).
  public abstract class DataProviderObjectFactory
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
