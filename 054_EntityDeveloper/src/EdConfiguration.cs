/*
 * Exposes static shortcuts over one shared EdGenericConfiguration object. Database provider
 * lookups pass straight through, and each ORM getter requests one provider by its display name and
 * casts the result to ModelDescriptor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;


namespace EntityDeveloper
{
  public static partial class EdConfiguration
  {
    /// <summary>
    /// Set once when the class is first used; every method below delegates to this reference.
    /// </summary>
    static EdGenericConfiguration instance = EdGenericConfiguration.Instance;

    public static Vendor GetDatabaseProvider(string providerName, string connectionString)
    {
      return instance.GetDatabaseProvider(providerName, connectionString);
    }

    public static List<string> GetDatabaseProviders()
    {
      return instance.GetDatabaseProviders();
    }

    public static ModelDescriptor GetMsLinqDescriptor()
    {
      // The cast throws InvalidCastException if the returned provider is not a ModelDescriptor; a
      // null result comes back as null.
      return (ModelDescriptor)instance.GetOrmProvider("LINQ to SQL");
    }

    public static ModelDescriptor GetLinqConnectDescriptor()
    {
      return (ModelDescriptor)instance.GetOrmProvider("Devart LinqConnect");
    }

    public static ModelDescriptor GetEntityFrameworkDescriptor()
    {
      return (ModelDescriptor)instance.GetOrmProvider("Entity Framework");
    }

    public static ModelDescriptor GetHibernateDescriptor()
    {
      return (ModelDescriptor)instance.GetOrmProvider("NHibernate");
    }

    public static ModelDescriptor GetEntityDacDescriptor()
    {
      return (ModelDescriptor)instance.GetOrmProvider("EntityDAC");
    }

    public static IEnumerable<ModelDescriptor> GetOrmProviders()
    {
      // Cast is lazy, so an item of another type throws only when the sequence is enumerated.
      return instance.GetOrmProviders().Cast<ModelDescriptor>();
    }
  }
}
