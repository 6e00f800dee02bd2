using System;
using System.Collections.Generic;
using System.Net;
using Devart.Shell;
using Microsoft.Win32;

namespace EntityDeveloper.Core
{
  // Replacement sign-in servers of the cloud sources: each value of the option key
  // HKCU\<registry root>\Options\OAuthServers maps the address of a source's OAuth server (the
  // value name, e.g. "https://login.mailchimp.com/") to the server used instead (the value, e.g. a
  // server on loopback). The token requests to a mapped server go to its replacement, and the
  // sign-in link opened in the browser is mapped the same way. The map is the application domain's
  // ("OAuthServers"), shared with the other sign-in code of the process; a later Load takes over a
  // server's address.
  public static class OAuthServers
  {
    private static readonly object creating = new object();

  private static Dictionary<string, string> servers
    {
      get
      {
        lock (creating)
        {
          Dictionary<string, string> map = AppDomain.CurrentDomain.GetData("OAuthServers") as Dictionary<string, string>;
          if (map == null)
            AppDomain.CurrentDomain.SetData("OAuthServers", map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
          return map;
        }
      }
    }

    public static void Load()
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Options\OAuthServers"))
      {
        if (key == null)
          return;
        foreach (string server in key.GetValueNames())
        {
          string replacement = key.GetValue(server) as string;
          if (string.IsNullOrEmpty(replacement))
            continue;
          lock (servers)
          {
            if (!servers.ContainsKey(server))
              WebRequest.RegisterPrefix(server, new ReplacementRequestCreator());
            servers[server] = replacement;
          }
        }
      }
    }

    // The address on the replacement server of an address on a mapped server; others stay.
    public static string Map(string url)
    {
      KeyValuePair<string, string> mapped = default(KeyValuePair<string, string>);
      lock (servers)
        foreach (KeyValuePair<string, string> server in servers)
          if (url.StartsWith(server.Key, StringComparison.OrdinalIgnoreCase) && (mapped.Key == null || server.Key.Length > mapped.Key.Length))
            mapped = server;
      return mapped.Key == null ? url : mapped.Value.TrimEnd('/') + "/" + url.Substring(mapped.Key.Length).TrimStart('/');
    }

    private sealed class ReplacementRequestCreator : IWebRequestCreate
    {
      public WebRequest Create(Uri uri)
      {
        return WebRequest.CreateDefault(new Uri(Map(uri.AbsoluteUri)));
      }
    }
  }
}
