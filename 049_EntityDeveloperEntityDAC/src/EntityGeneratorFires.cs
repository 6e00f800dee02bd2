/*
 * Enumerates when a generator fires: on create or on save.
 */
namespace EntityDeveloper.EntityDAC
{
  public enum EntityGeneratorFires
  {
    OnCreate,
    OnSave
  }
}
