// Own code: the connection options every REST connection of 066 takes (proxy, timeouts, security info) on the
// layer's parsed connection string (written from SugarConnectionOptions and SugarConnection2).
using System.Collections;
using Devart.Data;
using System.Collections.Generic;
using System.Diagnostics;
using Devart.Common;

namespace Devart.Connectivity
{
  internal abstract class RestConnectionOptions : ProviderConnection
  {
    /// <summary>
    /// One trace source is shared by all connections. It traces nothing until its level is raised
    /// by configuration.
    /// </summary>
    private static readonly TraceSource traceSource = new TraceSource("Devart.Data.Rest", SourceLevels.Off);
    private readonly List<string> removedKeywords = new List<string>();

    protected RestConnectionOptions(string connectionString, Hashtable keywords)
      : base(connectionString, keywords)
    {
    }

    protected RestConnectionOptions(RestConnectionOptions options)
      : base(options)
    {
      // A copy keeps the keywords already removed, so its text still leaves them out.
      removedKeywords.AddRange(options.removedKeywords);
    }

    /// <summary>
    /// Maps each accepted spelling to its canonical key. Hashtable.Add throws on a duplicate key,
    /// so this runs once per table.
    /// </summary>
    internal static void AddCommonKeywords(Hashtable keywords)
    {
      keywords.Add("proxy host", "proxy host");
      keywords.Add("proxyhost", "proxy host");
      keywords.Add("proxy port", "proxy port");
      keywords.Add("proxyport", "proxy port");
      keywords.Add("proxy user", "proxy user");
      keywords.Add("proxyuser", "proxy user");
      keywords.Add("proxy password", "proxy password");
      keywords.Add("proxypassword", "proxy password");
      keywords.Add("connection timeout", "connection timeout");
      keywords.Add("connect timeout", "connection timeout");
      keywords.Add("default command timeout", "default command timeout");
      keywords.Add("persist security info", "persist security info");
    }

    internal ProxyOptions GetProxyOptions()
    {
      return new ProxyOptions(GetProxy());
    }

    internal int GetConnectionTimeout()
    {
      // In seconds; 15 when the key is absent.
      return ConvertValueToInt32("connection timeout", 15);
    }

    internal int GetDefaultCommandTimeout()
    {
      // In seconds; 60 when the key is absent.
      return ConvertValueToInt32("default command timeout", 60);
    }

    internal bool GetPersistSecurityInfo()
    {
      return ConvertValueToBoolean("persist security info", false);
    }

    internal TraceSource GetTraceSource()
    {
      return traceSource;
    }

    // Leaves the keyword out of this copy's text; gives the text without all keywords removed so far.
    internal string RemoveKeyword(string keyword)
    {
      removedKeywords.Add(keyword);
      // Removals add up: after removing "a" and then "b", both are left out.
      return GetConnectionStringWithout(removedKeywords.ToArray());
    }

    internal bool OptionsEqual(object obj)
    {
      // Options compare and hash by the proxy alone. GetOptionsHashCode must stay consistent with
      // this.
      return HasSameProxy(obj);
    }

    internal int GetOptionsHashCode()
    {
      return GetProxyHashCode();
    }

    public virtual string ToString(bool hidePassword)
    {
      return ToString();
    }

    public override string ToMaskedString(bool hidePassword)
    {
      return ToString(hidePassword);
    }
  }
}
