// Own code: the REST connection base of 066 on the layer's ConnectionBase: signing in on open (or taking over the
// session of an earlier connection with the same options), a new sign-in and one more attempt when the session
// has expired, and the metadata of the service (written from SugarConnection2).
using System;
using Devart.Common;
using Devart.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;

namespace Devart.Connectivity
{
  internal interface IRestConnection
  {
  }

  internal interface ISqlExecutor
  {
  }

  internal interface IQueryConnection
  {
  }

  internal abstract class RestConnection : ConnectionBase, IQuickBooksMetadata, Devart.Data.IMetadataHolder
  {
    // Sessions of closed connections, by the hash of the options they were opened with.
    private static readonly Dictionary<int, Dictionary<string, string>> sessions = new Dictionary<int, Dictionary<string, string>>();
    private readonly RestConnectionOptions options;

    protected RestConnection(RestConnectionOptions options, string name)
      : base(options, name)
    {
      this.options = options;
    }

    protected abstract void Login();
    protected abstract void Logout();
    protected abstract Dictionary<string, string> GetSessionState();
    protected abstract bool RestoreSession(Dictionary<string, string> state);
    protected abstract bool IsSessionExpired(Exception exception);
    protected abstract DbException ConvertException(Exception exception);
    protected abstract int GetOptionsHash(RestConnectionOptions connectionOptions);
    protected abstract MetadataProvider CreateTransaction(MetadataContext context);

    // The metadata of the service.
    internal MetadataProvider ConnectionInfo
    {
      get { return (MetadataProvider)Schema; }
    }

    internal RestConnectionOptions GetSettings()
    {
      return options;
    }

    internal int GetCommandTimeout()
    {
      return options.GetDefaultCommandTimeout();
    }

    internal Stream CreateStream(string data)
    {
      return new MemoryStream(Encoding.UTF8.GetBytes(data));
    }

    MetadataProvider Devart.Data.IMetadataHolder.GetMetadata()
    {
      return (MetadataProvider)Schema;
    }

    protected override void OnOpen()
    {
      Dictionary<string, string> state;
      lock (sessions)
        sessions.TryGetValue(GetOptionsHash(options), out state);
      if (state == null || !RestoreSession(state))
        SignIn();
    }

    private void SignIn()
    {
      Login();
      lock (sessions)
        sessions[GetOptionsHash(options)] = GetSessionState();
    }

    protected override void OnClose()
    {
      Logout();
    }

    protected override SchemaProvider CreateSession(SessionOptions sessionOptions)
    {
      return CreateTransaction(new MetadataContext());
    }

    protected override int GetConnectionHash(ProviderConnection connection)
    {
      return GetOptionsHash((RestConnectionOptions)connection);
    }

    protected override DbException TranslateException(Exception exception)
    {
      return ConvertException(exception);
    }

    // Runs a request; when the session has expired it signs in again and runs the request once more.
    internal T ExecuteWithReconnect<T>(Func<T> request)
    {
      return ExecuteWithRetry(() =>
      {
        try
        {
          return request();
        }
        catch (Exception ex)
        {
          if (!IsSessionExpired(ex))
            throw;
          SignIn();
          return request();
        }
      });
    }

    internal QueryCommand CreateDefaultSqlCommand(SqlExpression node, bool option)
    {
      return CreateUnsupportedCommand(node, option);
    }
  }
}

namespace Devart.Data
{
  // A connection that holds the metadata of its service.
  internal interface IMetadataHolder
  {
    Devart.Connectivity.MetadataProvider GetMetadata();
  }
}
