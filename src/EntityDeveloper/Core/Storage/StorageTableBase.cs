using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
  [DataContract(IsReference = true)]
  public abstract class StorageTableBase : StorageModelObjectBase
  {
    [DataMember] private string schema = string.Empty;
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<StorageColumnBase> columns = new Devart.ObjectModel.ObservableCollection<StorageColumnBase>();

    [Category("General")]
    [DefaultValue("")]
    public virtual string Schema
    {
      // A null field, whether left by deserialization or by the setter, reads as an empty string.
      get { return schema ?? string.Empty; }
      set
      {
        if (Schema != value)
        {
          SendPropertyChanging("Schema");
          schema = value;
          SendPropertyChanged("Schema");
        }
      }
    }

    [Browsable(false)]
    public Collection<StorageColumnBase> Columns
    {
      get { return columns; }
    }

    public void AddColumn(StorageColumnBase column)
    {
      // Parent is set before the add, so collection change handlers already see the owner. Adding
      // through Columns directly leaves Parent unset.
      column.Parent = this;
      columns.Add(column);
    }
  }
}
