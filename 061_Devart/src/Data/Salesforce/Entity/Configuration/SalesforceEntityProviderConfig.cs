/*
 * Process-wide provider options exposed through a single instance. The static constructor creates
 * it on first use of the type, and the private constructor stops callers from making others.
 * DmlOptions is created once with the instance and cannot be replaced from outside.
 */
using System;
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity.Configuration
{
  /// <summary>
  ///  Object that stores general configuration options of the provider.
  /// </summary>
  public class SalesforceEntityProviderConfig : DbEntityProviderConfig
  {
    #region Static

    private static SalesforceEntityProviderConfig _instance;

    #endregion

    #region Cnstructor

    private SalesforceEntityProviderConfig()
    {
      DmlOptions = new SalesforceEntityProviderDmlConfig();
    }

    static SalesforceEntityProviderConfig()
    {
      _instance = new SalesforceEntityProviderConfig();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Provider Configuration options.
    /// </summary>
    public static SalesforceEntityProviderConfig Instance
    {
      get { return _instance; }
    }
    
 	  public SalesforceEntityProviderDmlConfig DmlOptions { get; private set; }

    #endregion
  }
}
