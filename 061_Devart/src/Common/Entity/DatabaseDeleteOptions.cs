/*
 * Holds one DeleteDatabaseBehaviour choice. The default, ModelObjectsOnly, is also the enum's zero
 * value, so the field reads the same before and after the constructor's call.
 */
namespace Devart.Common.Entity
{
  internal class DatabaseDeleteOptions
  {
    internal DatabaseDeleteOptions()
    {
      this.Behaviour(DeleteDatabaseBehaviour.ModelObjectsOnly);
    }

    public DeleteDatabaseBehaviour Behaviour()
    {
      return deleteDatabaseBehavior;
    }

    public void Behaviour(DeleteDatabaseBehaviour value)
    {
        deleteDatabaseBehavior = value;
    }

    private DeleteDatabaseBehaviour deleteDatabaseBehavior;
  }
}
