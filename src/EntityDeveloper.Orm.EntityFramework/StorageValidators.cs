namespace EntityDeveloper.EntityFramework.Storage
{
  // The validator of one storage-model object (table, column, constraint, function result column):
  // while the model is written for validation it keeps the lines of the object in the SSDL stream
  // (StreamValidationCache), the model's validator puts the errors found on those lines into
  // Result, and Finish sets the object's valid state from them.
  internal class StorageValidator : StreamValidationCache
  {
    public StorageValidator(IValidable owner) : base(owner)
    {
    }

    public override void Finish()
    {
      base.Finish();
      UpdateStatus();
    }
  }

  internal class StorageRelationValidator : StorageValidator
  {
    public StorageRelationValidator(IValidable owner) : base(owner)
    {
    }
  }

  internal class StorageModelObjectValidator : StorageValidator
  {
    public StorageModelObjectValidator(IValidable owner) : base(owner)
    {
    }
  }
}
