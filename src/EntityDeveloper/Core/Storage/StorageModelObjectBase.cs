using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
  // A named object of the storage (database) part of a model; a model object like the conceptual
  // ones (documentation, validation state), named by the database's rules.
  [DataContract(IsReference = true)]
  public abstract class StorageModelObjectBase : ModelObjectBase
  {
    [DataMember] private string name = string.Empty;
    private StorageModelBase storageModel;

    [Browsable(false)]
    protected string InternalName
    {
      get { return name; }
      set { name = value; }
    }

    [Category("General")]
    [Description("The name of the object in the database.")]
    public override string Name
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

    public override void ValidateName(string name)
    {
      if (string.IsNullOrEmpty(name))
        throw new EDApplicationException(string.Format(ModelObjectBase.EmptyPropertyValueException, "Name"));
    }

    public override string ToString()
    {
      return name;
    }
  }
}
