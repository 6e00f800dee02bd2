using System;
using System.Collections;
using Devart.Shell;

namespace EntityDeveloper
{
  // Helpers the server infos share: a keyword table extended by a vendor's reserved words, and
  // the options the user set for a server in the servers' option group.
  internal static class VendorKeywords
  {
    public static Hashtable Extend(Hashtable baseKeywords, params string[] words)
    {
      Hashtable table = new Hashtable(baseKeywords, StringComparer.InvariantCultureIgnoreCase);
      foreach (string word in words)
        if (!table.ContainsKey(word))
          table.Add(word, word);
      return table;
    }

    public static ServerOptions GetOptions(string key)
    {
      IOptionService options = ServiceManager.Options;
      IOptionGroup group = options == null ? null : options.GetOptionGroup("ServersOptions");
      return group == null ? null : group.GetValue(key) as ServerOptions;
    }
  }
}
