/*
 * Adapts the common ConnectionSupport base to the Salesforce provider in Visual Studio data tools.
 * GetServiceImpl lazily creates view, object and identifier-resolver supports once per instance
 * and reuses them, while data source information is built fresh on each request. Both command
 * entry points set IgnoreOptimisticConcurrency on the underlying SalesforceCommand for the length
 * of the base call and clear it in a finally block.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

using Devart.Common;
using Devart.Common.Vs.DDEX;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  internal class SalesforceConnectionSupport : ConnectionSupport
  {
    /// <summary>
    /// Cached service objects, created on first request in GetServiceImpl and returned again on
    /// later requests to this instance.
    /// </summary>
    private DataViewSupport viewSupport = null;
    private DataObjectSupport objectSupport = null;
    private DataObjectIdentifierResolver objectIdentifierResolver = null;

    public SalesforceConnectionSupport()
      : base("Devart.Data.Salesforce")
    {
    }

    protected override void InitializeConnectForm(ConnectForm form)
    {
      form.InitializeConnectForm(this, new SalesforceConnectionUIControl(), new SalesforceConnectionProperties());
    }

    protected override object GetServiceImpl(Type serviceType)
    {
      if (serviceType == typeof(DataViewSupport))
      {
        if (viewSupport == null)
        {
          viewSupport = new SalesforceDataViewSupport();
        }
        return viewSupport;
      }
      if (serviceType == typeof(DataObjectSupport))
      {
        if (objectSupport == null)
        {
          objectSupport = new SalesforceDataObjectSupport();
        }
        return objectSupport;
      }
      if (serviceType == typeof(DataObjectIdentifierResolver))
      {
        if (objectIdentifierResolver == null)
        {
          // The resolver captures Site at creation; if Site is not a DataConnection it receives
          // null, and the cached instance keeps the site seen on first request.
          objectIdentifierResolver = new SalesforceDataObjectIdentifierResolver(base.Site as DataConnection);
        }
        return objectIdentifierResolver;
      }
      // Unlike the three cached cases above, this returns a new instance on every request.
      if (serviceType == typeof(DataSourceInformation))
        return new SalesforceDataSourceInformation(Site as DataConnection);

      return base.GetServiceImpl(serviceType);
    }

    protected override DataSourceInformation CreateDataSourceInformation()
    {
      return new SalesforceDataSourceInformation(Site as DataConnection);
    }

    protected override DataObjectIdentifierConverter CreateObjectIdentifierConverter()
    {
      return new SalesforceDataObjectIdentifierConverter(Site as DataConnection);
    }

    public override int ExecuteWithoutResults(string command, int commandType, DataParameter[] parameters, int commandTimeout)
    {
      // The flag is set only when BaseCommand is a SalesforceCommand; any other command type runs
      // unchanged.
      if (this.BaseCommand is SalesforceCommand)
        ((SalesforceCommand)this.BaseCommand).IgnoreOptimisticConcurrency = true;

      try
      {
        return base.ExecuteWithoutResults(command, commandType, parameters, commandTimeout);
      }
      finally
      {
        // Clearing in finally turns the flag off even when the base call throws, so later commands
        // on the same BaseCommand start without it.
        if (this.BaseCommand is SalesforceCommand)
          ((SalesforceCommand)this.BaseCommand).IgnoreOptimisticConcurrency = false;
      }
    }

    public override DataReader Execute(string command, int commandType, DataParameter[] parameters, int commandTimeout)
    {
      if (this.BaseCommand is SalesforceCommand)
        ((SalesforceCommand)this.BaseCommand).IgnoreOptimisticConcurrency = true;

      try
      {
        // The finally block runs before the caller receives the reader, so the flag is already off
        // when the caller starts reading.
        return base.Execute(command, commandType, parameters, commandTimeout);
      }
      finally
      {
        if (this.BaseCommand is SalesforceCommand)
          ((SalesforceCommand)this.BaseCommand).IgnoreOptimisticConcurrency = false;
      }
    }
  }
}
