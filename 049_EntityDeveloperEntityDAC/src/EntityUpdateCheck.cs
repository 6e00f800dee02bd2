/*
 * Enumerates three update-check modes: Never, WhenChanged and Always.
 */
namespace EntityDeveloper.EntityDAC
{
  public enum EntityUpdateCheck
  {
    Never,
    WhenChanged,
    Always
  }
}
