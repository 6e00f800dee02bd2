/*
 * Insert and update options that keep no state of their own: InsertNullBehaviour reads and writes
 * the shared settings from ServiceLocator, so every instance sees the same value.
 */
using System;
using System.Data.Entity.Core.Metadata.Edm;
using Devart.Common.Entity;
using Devart.Data.Salesforce;

namespace Devart.Data.Salesforce.Entity.Configuration
{
  /// <summary>
  ///  Object that stores Insert/Update operations specific configuration options of the provider.
  /// </summary>
  public class SalesforceEntityProviderDmlConfig : DbEntityProviderConfig
  {
    internal SalesforceEntityProviderDmlConfig()
    {
    }

    public InsertNullBehaviour InsertNullBehaviour
    {
      // The two enum types convert by underlying numeric value, so their members must line up.
      get { return (InsertNullBehaviour)ServiceLocator.GetSettings().GetInsertNullBehaviour(); }
      set { ServiceLocator.GetSettings().SetInsertNullBehaviour((Devart.Common.Entity.InsertNullBehaviour)value); }
    }

  }
}
