namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
  // A class with the associations that reach it as their child end (ParentRelations) and those
  // that leave it as their parent end (ChildRelations); the builder looks for join classes by it.
  internal class ClassRelations<TClass, TParentRelations, TChildRelations>
  {
    public ClassRelations(TClass cls, TParentRelations parentRelations, TChildRelations childRelations)
    {
      Class = cls;
      ParentRelations = parentRelations;
      ChildRelations = childRelations;
    }

    public TClass Class { get; private set; }

    public TParentRelations ParentRelations { get; private set; }

    public TChildRelations ChildRelations { get; private set; }
  }
}
