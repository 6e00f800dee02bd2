using System.Collections.ObjectModel;

namespace EntityDeveloper.Storage
{
  // The storage (database) part of a model; each ORM keeps its own tables, functions and relations.
  public abstract class StorageModelBase : NotifiedPropertyObjectBase
  {
    private string name = string.Empty;
    private readonly Devart.ObjectModel.ObservableCollection<StorageTableBase> entities = new Devart.ObjectModel.ObservableCollection<StorageTableBase>();
    private readonly Devart.ObjectModel.ObservableCollection<StorageFunctionBase> functions = new Devart.ObjectModel.ObservableCollection<StorageFunctionBase>();
    private readonly Devart.ObjectModel.ObservableCollection<StorageRelationBase> relations = new Devart.ObjectModel.ObservableCollection<StorageRelationBase>();

    public abstract IStorageActionProvider ActionProvider { get; }

    public abstract void Clear();

    public virtual string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          // Validation runs before PropertyChanging, so an override that throws leaves the name
          // unchanged and sends no notification.
          ValidateName(value);
          SendPropertyChanging("Name");
          name = value;
          SendPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// The base implementation accepts every name.
    /// </summary>
    public virtual void ValidateName(string name)
    {
    }

    /// <summary>
    /// The collections are fixed for the object's lifetime: callers change their contents but never
    /// replace them.
    /// </summary>
    public Collection<StorageTableBase> Entities
    {
      get { return entities; }
    }

    public Collection<StorageFunctionBase> Functions
    {
      get { return functions; }
    }

    public Collection<StorageRelationBase> Relations
    {
      get { return relations; }
    }
  }
}
