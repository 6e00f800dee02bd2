/*
 * Model-first settings for NHibernate models, adding nothing to the base settings.
 */
namespace EntityDeveloper.NHibernate
{
  public class HibernateModelFirstSettings : ModelFirstSettings
  {
    public HibernateModelFirstSettings()
    {
    }
  }
}
