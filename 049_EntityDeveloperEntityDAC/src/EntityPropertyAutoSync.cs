/*
 * Enumerates four AutoSync modes; the model validator tests OnInsert and Always.
 */
namespace EntityDeveloper.EntityDAC
{
  public enum EntityPropertyAutoSync
  {
    Never,
    OnInsert,
    OnUpdate,
    Always
  }
}
