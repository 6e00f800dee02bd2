/*
 * Supplies one shared NHibernate provider object whose overrides return a fixed Guid, display name
 * and key string; the private constructor leaves the static Instance as the only way to reach it.
 */
using System;

namespace EntityDeveloper
{
  internal class NHibernateProvider : OrmProviderBase
  {
    private NHibernateProvider()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Guid ProviderId()
    {
      return new Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string ProviderName()
    {
      return "NHibernate";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string ProviderKey()
    {
      return "NHibProviderID";
    }

    /// <summary>
    /// Set once by the static constructor before the class is first used, so all callers share this
    /// object.
    /// </summary>
    public static readonly NHibernateProvider Instance;

    static NHibernateProvider()
    {
      Instance = new NHibernateProvider();
    }
  }
}
