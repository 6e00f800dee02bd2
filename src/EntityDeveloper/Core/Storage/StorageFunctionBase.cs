using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
  /// <summary>
  /// IsReference keeps an object that is referenced from several places as one instance when
  /// serialized.
  /// </summary>
  [DataContract(IsReference = true)]
  public abstract class StorageFunctionBase : StorageModelObjectBase
  {
    [DataMember] private string schema = string.Empty;
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<StorageParameterBase> parameters = new Devart.ObjectModel.ObservableCollection<StorageParameterBase>();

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
    public Collection<StorageParameterBase> Parameters
    {
      get { return parameters; }
    }
  }
}
