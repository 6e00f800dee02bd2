namespace EntityDeveloper.EntityFramework.Storage
{
  // The validator of one storage-model object (table, column, constraint, function result column):
  // the model's validator puts the errors it finds for the object into Result, and Finish sets the
  // object's valid state from them.
  public class StorageValidator : Validator
  {
    public StorageValidator(IValidable owner) : base(owner)
    {
    }

    public override void Finish()
    {
      UpdateStatus();
    }
  }

  public class StorageRelationValidator : StorageValidator
  {
    public StorageRelationValidator(IValidable owner) : base(owner)
    {
    }
  }

  public class StorageModelObjectValidator : StorageValidator
  {
    public StorageModelObjectValidator(IValidable owner) : base(owner)
    {
    }
  }
}
