using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
  // A named object of the storage (database) part of a model.
  [DataContract(IsReference = true)]
  public abstract class StorageModelObjectBase : NotifiedPropertyObjectBase
  {
    [DataMember] private string name = string.Empty;
    private StorageModelBase storageModel;
    private bool isValid = true;

    [Browsable(false)]
    protected string InternalName
    {
      get { return name; }
      set { name = value; }
    }

    [Category("General")]
    [Description("The name of the object in the database.")]
    public virtual string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          ValidateName(value);
          SendPropertyChanging("Name");
          name = value;
          SendPropertyChanged("Name");
        }
      }
    }

    [Browsable(false)]
    public virtual StorageModelBase StorageModel
    {
      get { return storageModel; }
      set { storageModel = value; }
    }

    public virtual void ValidateName(string name)
    {
      if (string.IsNullOrEmpty(name))
        throw new EDApplicationException(string.Format(ModelObjectBase.EmptyPropertyValueException, "Name"));
    }

    [Browsable(false)]
    public bool IsValid
    {
      get { return isValid; }
    }

    public virtual void SetIsValid(bool value)
    {
      if (isValid != value)
      {
        isValid = value;
        SendPropertyChanged("IsValid");
      }
    }

    public override string ToString()
    {
      return name;
    }
  }
}
