// Stand-in for the SSIS runtime, pipeline and designer types (not available here), written from the Salesforce
// connection manager and its component UIs: the connection manager base and its persistence, the package's
// connections, the component metadata a component editor works on, and the designer services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
  public enum DTSExecResult
  {
    Success,
    Failure,
    Completion,
    Canceled
  }

  public interface IDTSInfoEvents
  {
    void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext);
  }

  public interface IDTSComponentPersist
  {
    void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents);

    void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents);
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class DtsConnectionAttribute : Attribute
  {
    public string ConnectionType { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string IconResource { get; set; }
    public string UITypeName { get; set; }
    public Type LocalizationType { get; set; }
    public string ConnectionContact { get; set; }
  }

  // What the runtime asks of a custom connection manager.
  public abstract class ConnectionManagerBase
  {
    public virtual string ConnectionString { get; set; }

    public virtual DTSExecResult Validate(IDTSInfoEvents infoEvents)
    {
      return DTSExecResult.Success;
    }

    public virtual object AcquireConnection(object txn)
    {
      return null;
    }

    public virtual void ReleaseConnection(object connection)
    {
    }
  }

  // A connection manager of the package: the custom one inside it does the work.
  public sealed class ConnectionManager : IDTSConnectionManager100
  {
    internal ConnectionManager(string name, object innerObject)
    {
      Name = name;
      InnerObject = innerObject;
      ID = Guid.NewGuid().ToString("B").ToUpperInvariant();
    }

    public string Name { get; set; }

    public string ID { get; private set; }

    public object InnerObject { get; private set; }

    public string ConnectionString
    {
      get { return ((ConnectionManagerBase)InnerObject).ConnectionString; }
      set { ((ConnectionManagerBase)InnerObject).ConnectionString = value; }
    }

    public object AcquireConnection(object txn)
    {
      return ((ConnectionManagerBase)InnerObject).AcquireConnection(txn);
    }
  }

  public sealed class ConnectionEnumerator
  {
    private readonly IEnumerator<ConnectionManager> items;

    internal ConnectionEnumerator(IEnumerable<ConnectionManager> items)
    {
      this.items = items.GetEnumerator();
    }

    public ConnectionManager Current
    {
      get { return items.Current; }
    }

    public bool MoveNext()
    {
      return items.MoveNext();
    }
  }
}

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
  public interface IDTSConnectionManager100
  {
    string Name { get; }

    string ID { get; }

    string ConnectionString { get; }
  }
}

namespace Microsoft.SqlServer.Dts.Runtime.Design
{
  public sealed class ConnectionManagerUIArgs
  {
  }

  public interface IDtsConnectionManagerUI
  {
    void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider);

    bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);

    bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);

    void Delete(IWin32Window parentWindow);
  }

  public interface IDtsConnectionService
  {
    ArrayList CreateConnection(string connectionType);

    Connections GetConnections();
  }
}

namespace Microsoft.SqlServer.Dts.Design
{
  public interface IDtsClipboardService
  {
    bool IsPasteActive { get; }
  }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
  public interface IDtsComponentUI
  {
    void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider);

    void Help(IWin32Window parentWindow);

    void New(IWin32Window parentWindow);

    void Delete(IWin32Window parentWindow);

    bool Edit(IWin32Window parentWindow, Runtime.Variables variables, Runtime.Connections connections);
  }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
  public enum DTSUsageType
  {
    UT_READONLY = 0,
    UT_READWRITE = 1,
    UT_IGNORED = 2
  }

  public interface IDTSCustomProperty100
  {
    string Name { get; }

    object Value { get; set; }
  }

  public interface IDTSCustomPropertyCollection100 : IEnumerable
  {
    IDTSCustomProperty100 this[object index] { get; }
  }

  public interface IDTSRuntimeConnection100
  {
    string Name { get; }

    IDTSConnectionManager100 ConnectionManager { get; set; }

    string ConnectionManagerID { get; set; }
  }

  public interface IDTSRuntimeConnectionCollection100 : IEnumerable
  {
    IDTSRuntimeConnection100 this[object index] { get; }
  }

  public interface IDTSInputColumn100
  {
    string Name { get; set; }
  }

  public interface IDTSInputColumnCollection100 : IEnumerable
  {
    int Count { get; }

    IDTSInputColumn100 this[object index] { get; }

    void RemoveAll();
  }

  public interface IDTSVirtualInputColumn100
  {
    int LineageID { get; }

    string Name { get; }

    string SourceComponent { get; }

    DataType DataType { get; }
  }

  public interface IDTSVirtualInputColumnCollection100 : IEnumerable
  {
    IDTSVirtualInputColumn100 GetVirtualInputColumnByLineageID(int lineageID);
  }

  public interface IDTSVirtualInput100
  {
    IDTSVirtualInputColumnCollection100 VirtualInputColumnCollection { get; }
  }

  public interface IDTSInput100
  {
    int ID { get; }

    IDTSInputColumnCollection100 InputColumnCollection { get; }

    IDTSVirtualInput100 GetVirtualInput();
  }

  public interface IDTSInputCollection100 : IEnumerable
  {
    IDTSInput100 this[object index] { get; }
  }

  public interface CManagedComponentWrapper
  {
    IDTSInputColumn100 SetUsageType(int inputID, IDTSVirtualInput100 virtualInput, int lineageID, DTSUsageType usageType);

    void AcquireConnections(object transaction);

    void ReinitializeMetaData();

    void ReleaseConnections();
  }
}
