namespace EntityDeveloper
{
  // Keeps the values that depend on an edited model object in line with it; each ORM adds the
  // rules of its own objects.
  public class ModelSynchronizator : ModelChangeListener
  {
    public ModelSynchronizator(ContextModel model)
      : base(model)
    {
    }

    protected override void OnPropertyChanged(object owner, string propertyName)
    {
      SpecificObjectChanged(owner, propertyName);
    }

    // The rules of the ORM's own objects; the common model objects need none.
    protected virtual void SpecificObjectChanged(object obj, string propertyName)
    {
    }
  }
}
