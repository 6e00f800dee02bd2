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
  // sign-in link opened in the browser is mapped the same way.
  public static class OAuthServers
  {
    private static readonly Dictionary<string, string> servers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public static void Load()
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Options\OAuthServers"))
      {
        if (key == null)
          return;
        foreach (string server in key.GetValueNames())
        {
          string replacement = key.GetValue(server) as string;
          if (string.IsNullOrEmpty(replacement) || servers.ContainsKey(server))
            continue;
          servers[server] = replacement;
          WebRequest.RegisterPrefix(server, new ReplacementRequestCreator());
        }
      }
    }

    // The address on the replacement server of an address on a mapped server; others stay.
    public static string Map(string url)
    {
      foreach (KeyValuePair<string, string> server in servers)
        if (url.StartsWith(server.Key, StringComparison.OrdinalIgnoreCase))
          return server.Value.TrimEnd('/') + "/" + url.Substring(server.Key.Length).TrimStart('/');
      return url;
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
