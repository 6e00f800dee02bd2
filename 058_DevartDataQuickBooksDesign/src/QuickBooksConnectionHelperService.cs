/*
 * Gives the shared design-time infrastructure its QuickBooks factories and metadata:
 * connection-string builder, connection, editor form, provider id and assembly name.
 * NormalizeConnectionString clears the OAuth tokens and consumer credentials, and design support
 * is reported only for one product type.
 */
using System;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  internal class QuickBooksConnectionHelperService : ConnectionHelperService
  {
    public static string ProviderGuidText = "{BBAAA636-1705-453A-B65B-6FCC7A7139A0}";

    public QuickBooksConnectionHelperService(IServiceProvider serviceProvider)
      : base(serviceProvider, null)
    {
    }

    public QuickBooksConnectionHelperService(IServiceProvider serviceProvider, IIdeProject project) 
      : base(serviceProvider, project)
    {
    }

    public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      return new QuickBooksConnectionStringBuilder();
    }

    public override DbConnection CreateConnection()
    {
      return new QuickBooksConnection();
    }

    public override ConnectionEditorForm CreateEditorForm(object connection)
    {
      return new ConnectionEditorForm2(connection);
    }

    public override string GetConnectionName(DbConnection connection)
    {
      // Throws InvalidCastException if the connection is not a DbConnectionBase.
      return ((DbConnectionBase)connection).Name;
    }

    /// <summary>
    /// Left empty, so no saved connections are added to the list.
    /// </summary>
    public override void LoadConnections(System.Collections.ArrayList connections)
    {
    }

    /// <summary>
    /// Removes the OAuth tokens and consumer keys from the connection string.
    /// </summary>
    public override string NormalizeConnectionString(string baseConnectionString)
    {
      // Parses the given string, sets the four credential keys to empty strings and rebuilds the
      // string from the builder.
      return new QuickBooksConnectionStringBuilder(baseConnectionString)
      {
        AccessToken = string.Empty,
        AccessTokenSecret = string.Empty,
        ConsumerKey = string.Empty,
        ConsumerSecret = string.Empty
      }.ToString();
    }

    public override Guid ProviderId 
    { 
      get { return new Guid(ProviderGuidText); }
    }

    public override bool IsDesignSupported
    {
      get
      {
        if (Enterprise.ProductType == EnterpriseProduct.dOTConnect)
          return true;
        else
          return false;
      }
    }

    public override string ProviderAssemblyName
    {
      get { return "Devart.Data.QuickBooks"; }
    }
  }
}
