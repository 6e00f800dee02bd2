// Stand-in for the SSIS runtime and pipeline types (not available here), written from the connection managers
// that use them: the pipeline's column data types, and the component, variables and connections a component
// editor is opened with.
namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
  public enum DataType
  {
    DT_I2 = 2,
    DT_UI1 = 17,
    DT_I4 = 3,
    DT_R4 = 4,
    DT_R8 = 5,
    DT_CY = 6,
    DT_BOOL = 11,
    DT_I8 = 20,
    DT_GUID = 72,
    DT_BYTES = 128,
    DT_STR = 129,
    DT_WSTR = 130,
    DT_NUMERIC = 131,
    DT_DBDATE = 133,
    DT_DBTIME = 134,
    DT_DBTIMESTAMP = 135,
    DT_DBTIMESTAMPOFFSET = 146,
    DT_NTEXT = 301,
    DT_IMAGE = 303
  }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
  public interface IDTSComponentMetaData100
  {
    IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; }

    IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }

    IDTSInputCollection100 InputCollection { get; }

    CManagedComponentWrapper Instantiate();
  }
}

namespace Microsoft.SqlServer.Dts.Runtime
{
  public sealed class Variables
  {
  }

  public sealed class Connections
  {
    private readonly System.Collections.Generic.List<ConnectionManager> items = new System.Collections.Generic.List<ConnectionManager>();

    // By position, ID or name, as the package's collection answers.
    public ConnectionManager this[object index]
    {
      get
      {
        if (index is int)
          return items[(int)index];
        foreach (ConnectionManager item in items)
          if (item.ID == (string)index || item.Name == (string)index)
            return item;
        throw new System.ArgumentException("The connection manager \"" + index + "\" is not found.");
      }
    }

    // Creates the connection manager whose DtsConnection attribute names the creation name, among the loaded
    // assemblies.
    public ConnectionManager Add(string creationName)
    {
      foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
      {
        System.Type[] types;
        try { types = assembly.GetTypes(); }
        catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
        foreach (System.Type type in types)
        {
          if (type == null)
            continue;
          DtsConnectionAttribute attribute;
          // A type whose attributes need an assembly that isn't here (e.g. WPF's, under Mono) is no connection manager.
          try { attribute = (DtsConnectionAttribute)System.Attribute.GetCustomAttribute(type, typeof(DtsConnectionAttribute)); }
          catch (System.IO.FileNotFoundException) { continue; }
          if (attribute != null && attribute.ConnectionType == creationName)
          {
            var manager = new ConnectionManager(creationName + " " + (items.Count + 1), System.Activator.CreateInstance(type));
            items.Add(manager);
            return manager;
          }
        }
      }
      throw new System.ArgumentException("No connection manager of type \"" + creationName + "\" is registered.");
    }

    public ConnectionEnumerator GetEnumerator()
    {
      return new ConnectionEnumerator(items.ToArray());
    }
  }

  public static class DtsConvert
  {
    public static Wrapper.IDTSConnectionManager100 GetExtendedInterface(ConnectionManager connectionManager)
    {
      return connectionManager;
    }
  }
}
