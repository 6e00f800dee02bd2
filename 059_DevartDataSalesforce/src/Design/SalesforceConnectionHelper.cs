/*
 * Design-time connection helper that creates Salesforce connections, connection string builders
 * and the connection editor dialog for the shared base service. It also produces a copy of a
 * connection string with its credential keys blanked. It reports the provider's DDEX identity, and
 * DDEX support applies only in the expanded view mode.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.Windows.Forms;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
  internal class SalesforceConnectionHelper : Devart.Common.Design.ConnectionHelperService
  {
    public SalesforceConnectionHelper(IServiceProvider serviceProvider)
      : base(serviceProvider, null) { }
    public SalesforceConnectionHelper(IServiceProvider serviceProvider, IIdeProject project)
      : base(serviceProvider, project) { }

    public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() 
    {
      return new SalesforceConnectionStringBuilder();
    }

    public override DbConnection CreateConnection()
    {
      return new SalesforceConnection();
    }

    public override ConnectionEditorForm CreateConnectionEditorForm(object designer)
    {
      return new SalesforceConnectionEditorForm(designer);
    }

    public override string GetConnectionName(DbConnection connection)
    {
      return ((SalesforceConnection)connection).Name;
    }

    public override void AddDbToolsConnections(ArrayList values)
    {
    }

    /// <summary>
    /// Parses the string and blanks the password, security token, session id, organization id,
    /// refresh token and client secret before rebuilding it. The other settings in the input pass
    /// through unchanged.
    /// </summary>
    public override string GetUserConnectionString(string connectionString)
    {
      SalesforceConnectionStringBuilder builder = new SalesforceConnectionStringBuilder(connectionString);
      builder.Password = string.Empty;
      builder.SecurityToken = string.Empty;
      builder.SessionId = string.Empty;
      builder.OrganizationId = string.Empty;
      builder.RefreshToken = string.Empty;
      builder.ClientSecret = string.Empty;
      return builder.ToString();
    }

    public override Guid DDEXProvider
    {
      get
      {
        return new Guid(DdexProviderId);
      }
    }

    /// <summary>
    /// True only when DesignUtils reports the expanded view mode.
    /// </summary>
    public override bool DDEXProviderSupport
    {
      get
      {
        return (DesignUtils.GetViewMode() == ViewMode.Expanded);
      }
    }

    public override string ProviderName
    {
      get
      {
        return "Devart.Data.Salesforce";
      }
    }

    /// <summary>
    /// This is a public, writable static field. DDEXProvider parses it on every read, so a
    /// malformed value makes that getter throw FormatException.
    /// </summary>
    public static string DdexProviderId = "{D05C8A01-A666-4D23-8850-88F8E926E1DC}";
  }
}
