namespace EntityDeveloper.Storage
{
  // The storage (database) part of a model; each ORM keeps its own tables, functions and relations.
  public abstract class StorageModelBase : NotifiedPropertyObjectBase
  {
    public abstract IStorageActionProvider ActionProvider { get; }

    public abstract void Clear();
  }
}
