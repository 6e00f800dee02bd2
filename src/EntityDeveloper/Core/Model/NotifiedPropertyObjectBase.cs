using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  [DataContract(IsReference = true)]
  public abstract class NotifiedPropertyObjectBase : INotifyPropertyChanging, INotifyPropertyChanged
  {
    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Subclasses call this before writing the field and SendPropertyChanged after it, so listeners
    /// can see the old value as well as the new one.
    /// </summary>
    protected virtual void SendPropertyChanging(string propertyName)
    {
      if (PropertyChanging != null)
        PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
    }

    protected virtual void SendPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
