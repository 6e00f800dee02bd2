using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace SsisHost
{
  // Does the data flow's part for a component on the design surface: its custom properties, its runtime
  // connections, and one input fed by the upstream columns, from which the editor picks the columns it reads.
  public sealed class PipelineComponent : IDTSComponentMetaData100, CManagedComponentWrapper
  {
    private readonly Input input = new Input();
    private readonly Collection<RuntimeConnection> connections = new Collection<RuntimeConnection>();
    private readonly Collection<CustomProperty> properties = new Collection<CustomProperty>();

    /// <summary>
    /// Only names are set here. Values, connection managers and IDs stay null until the caller
    /// assigns them through the collections.
    /// </summary>
    public PipelineComponent(string[] runtimeConnections, string[] customProperties)
    {
      foreach (string name in runtimeConnections)
        connections.Add(new RuntimeConnection { Name = name });
      foreach (string name in customProperties)
        properties.Add(new CustomProperty { Name = name });
    }

    // A column of an upstream component, offered to this one's input.
    public void AddUpstreamColumn(string sourceComponent, string name, DataType type)
    {
      // LineageID is the count plus one, so columns get 1, 2, 3 in the order they are added. The
      // third upstream column gets 3. IDs stay unique only while nothing is removed from Virtual.
      input.Virtual.Add(new VirtualColumn { LineageID = input.Virtual.Count + 1, SourceComponent = sourceComponent, Name = name, DataType = type });
    }

    public IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection
    {
      get { return connections; }
    }

    public IDTSCustomPropertyCollection100 CustomPropertyCollection
    {
      get { return properties; }
    }

    public IDTSInputCollection100 InputCollection
    {
      // A new one-element collection is built on each read. It always holds the same Input, so
      // columns chosen through it stay.
      get { return new Collection<Input> { input }; }
    }

    public CManagedComponentWrapper Instantiate()
    {
      // The wrapper is this same object, so the designer's calls on it land in this class.
      return this;
    }

    /// <summary>
    /// Each call adds a new column, so calling twice with one lineage ID gives two columns of that
    /// name. An unknown lineage ID throws from GetVirtualInputColumnByLineageID.
    /// </summary>
    public IDTSInputColumn100 SetUsageType(int inputID, IDTSVirtualInput100 virtualInput, int lineageID, DTSUsageType usageType)
    {
      IDTSVirtualInputColumn100 source = virtualInput.VirtualInputColumnCollection.GetVirtualInputColumnByLineageID(lineageID);
      var column = new InputColumn { Name = source.Name };
      input.Columns.Add(column);
      return column;
    }

    // The component's own design-time work (connections and output columns) belongs to the component, which is not
    // hosted here.
    public void AcquireConnections(object transaction)
    {
    }

    public void ReinitializeMetaData()
    {
    }

    public void ReleaseConnections()
    {
    }

    /// <summary>
    /// Lets the shared Collection find any of its item types by name.
    /// </summary>
    private interface INamed
    {
      string Name { get; }
    }

    // A collection indexed by position or name, throwing on a name it lacks as the pipeline does.
    private class Collection<T> : List<T>, IDTSRuntimeConnectionCollection100, IDTSCustomPropertyCollection100, IDTSInputCollection100,
      IDTSInputColumnCollection100, IDTSVirtualInputColumnCollection100 where T : INamed
    {
      /// <summary>
      /// An int index is a position, and out of range throws ArgumentOutOfRangeException. Anything
      /// else is cast to string, so other types throw InvalidCastException. Names match
      /// case-sensitively, and the first match wins among duplicates.
      /// </summary>
      public T this[object index]
      {
        get
        {
          if (index is int)
            return base[(int)index];
          foreach (T item in this)
            if (item.Name == (string)index)
              return item;
          throw new ArgumentException("The object \"" + index + "\" is not in the collection.");
        }
      }

      /// <summary>
      /// These casts succeed only when T implements the interface asked for. Reading a
      /// Collection&lt;CustomProperty&gt; as an input collection fails at run time, not at compile
      /// time.
      /// </summary>
      IDTSRuntimeConnection100 IDTSRuntimeConnectionCollection100.this[object index] { get { return (IDTSRuntimeConnection100)this[index]; } }

      IDTSCustomProperty100 IDTSCustomPropertyCollection100.this[object index] { get { return (IDTSCustomProperty100)this[index]; } }

      IDTSInput100 IDTSInputCollection100.this[object index] { get { return (IDTSInput100)this[index]; } }

      IDTSInputColumn100 IDTSInputColumnCollection100.this[object index] { get { return (IDTSInputColumn100)this[index]; } }

      /// <summary>
      /// Empties the whole collection; lineage IDs handed out afterwards start again from 1.
      /// </summary>
      public void RemoveAll()
      {
        Clear();
      }

      public IDTSVirtualInputColumn100 GetVirtualInputColumnByLineageID(int lineageID)
      {
        // Cast throws unless the items are virtual columns, and First throws
        // InvalidOperationException when no column has the lineage ID.
        return this.Cast<IDTSVirtualInputColumn100>().First(column => column.LineageID == lineageID);
      }
    }

    private sealed class CustomProperty : IDTSCustomProperty100, INamed
    {
      public string Name { get; set; }

      public object Value { get; set; }
    }

    private sealed class RuntimeConnection : IDTSRuntimeConnection100, INamed
    {
      public string Name { get; set; }

      public IDTSConnectionManager100 ConnectionManager { get; set; }

      public string ConnectionManagerID { get; set; }
    }

    private sealed class InputColumn : IDTSInputColumn100, INamed
    {
      public string Name { get; set; }
    }

    private sealed class VirtualColumn : IDTSVirtualInputColumn100, INamed
    {
      public int LineageID { get; set; }

      public string Name { get; set; }

      public string SourceComponent { get; set; }

      public DataType DataType { get; set; }
    }

    /// <summary>
    /// One object is both the input and its virtual input, so the upstream columns and the chosen
    /// columns live side by side. Its name and ID are fixed.
    /// </summary>
    private sealed class Input : IDTSInput100, IDTSVirtualInput100, INamed
    {
      public readonly Collection<InputColumn> Columns = new Collection<InputColumn>();
      public readonly Collection<VirtualColumn> Virtual = new Collection<VirtualColumn>();

      public string Name
      {
        get { return "Input"; }
      }

      public int ID
      {
        get { return 1; }
      }

      public IDTSInputColumnCollection100 InputColumnCollection
      {
        get { return Columns; }
      }

      public IDTSVirtualInputColumnCollection100 VirtualInputColumnCollection
      {
        get { return Virtual; }
      }

      public IDTSVirtualInput100 GetVirtualInput()
      {
        return this;
      }
    }
  }
}
