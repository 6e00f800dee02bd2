using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Devart.Shell.Utils
{
  // Asks the product update service (at UpdateServiceUrl) about the latest installation file and
  // downloads it. The service answers "info" with "Name=", "Size=", "Version=", "Url=" lines;
  // restricted requests carry the user's login and password hash.
  public class HttpHandler
  {
    public static string UpdateServiceUrl;

    private WebClient client;
    /// <summary>
    /// Start refuses while a request runs, so this is always the running request's state.
    /// Completion events report it, and CancelAsync matches against it.
    /// </summary>
    private object userState;

    public event EventHandler<DownloadCompletedEventArgs<HttpFileInfo?>> DownloadInfoCompleted;
    public event EventHandler<DownloadCompletedEventArgs<byte[]>> DownloadDataCompleted;
    public event DownloadProgressChangedEventHandler DownloadProgress;

    public bool IsBusy { get { return client != null && client.IsBusy; } }

    /// <summary>
    /// Lowercase hex SHA-256 of the UTF-8 bytes: 32 bytes give 64 characters. Null hashes like an
    /// empty string.
    /// </summary>
    public static string HashPassword(string password)
    {
      using (SHA256 sha = SHA256.Create())
      {
        StringBuilder result = new StringBuilder();
        foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)))
          result.Append(b.ToString("x2", CultureInfo.InvariantCulture));
        return result.ToString();
      }
    }

    private static Uri MakeUri(string action, string version, BuildType buildType, string editionCategory, string edition,
      bool hasLaysenseInfo, CultureInfo locale, string login, string password, bool hashPassword)
    {
      if (string.IsNullOrEmpty(UpdateServiceUrl))
        throw new InvalidOperationException("No product update service is configured.");
      List<string> query = new List<string>();
      query.Add("version=" + Uri.EscapeDataString(version ?? string.Empty));
      // The BuildType enum is sent by its member name.
      query.Add("build=" + buildType);
      query.Add("category=" + Uri.EscapeDataString(editionCategory ?? string.Empty));
      if (edition != null)
        query.Add("edition=" + Uri.EscapeDataString(edition));
      query.Add("trial=" + (hasLaysenseInfo ? "1" : "0"));
      query.Add("locale=" + (locale ?? CultureInfo.InvariantCulture).Name);
      // Without a login, neither login nor password is sent, even when a password is given.
      if (login != null)
      {
        query.Add("login=" + Uri.EscapeDataString(login));
        // ?? binds tighter than ?:, so only an unhashed null password becomes empty. HashPassword
        // handles null itself.
        query.Add("password=" + Uri.EscapeDataString(hashPassword ? HashPassword(password) : password ?? string.Empty));
      }
      // A trailing slash on UpdateServiceUrl is trimmed, so both forms give
      // "base/info?version=…&build=…".
      return new Uri(UpdateServiceUrl.TrimEnd('/') + "/" + action + "?" + string.Join("&", query.ToArray()));
    }

    private WebClient Start(object state)
    {
      if (IsBusy)
        throw new InvalidOperationException("A request is already running.");
      userState = state;
      // Each request gets a new WebClient, so handlers attached below belong to this request only.
      client = new WebClient();
      client.DownloadProgressChanged += delegate(object sender, DownloadProgressChangedEventArgs e)
      {
        if (DownloadProgress != null)
          DownloadProgress(this, e);
      };
      return client;
    }

    private static HttpFileInfo? ParseInfo(string text)
    {
      HttpFileInfo info = new HttpFileInfo();
      foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int eq = line.IndexOf('=');
        if (eq <= 0)
          continue;
        string value = line.Substring(eq + 1).Trim();
        switch (line.Substring(0, eq).Trim())
        {
          case "Name": info.Name = value; break;
          // TryParse writes 0 on failure, so a bad Size line resets an earlier good one. Later
          // duplicate keys win for every field.
          case "Size": long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out info.Size); break;
          case "Version": info.Version = value; break;
          case "Url": info.Url = value; break;
        }
      }
      // An answer with no Name line counts as "no file". The result is then null with no error.
      return string.IsNullOrEmpty(info.Name) ? (HttpFileInfo?)null : info;
    }

    private void GetInfo(object state, Uri uri)
    {
      WebClient web = Start(state);
      web.DownloadStringCompleted += delegate(object sender, DownloadStringCompletedEventArgs e)
      {
        HttpFileInfo? info = null;
        Exception error = e.Error;
        // Reading e.Result after an error or cancellation throws, so it is read only on success.
        if (error == null && !e.Cancelled)
          info = ParseInfo(e.Result);
        if (DownloadInfoCompleted != null)
          DownloadInfoCompleted(this, new DownloadCompletedEventArgs<HttpFileInfo?>(info, error, e.Cancelled, userState));
      };
      web.DownloadStringAsync(uri, state);
    }

    private void GetFile(object state, Uri uri)
    {
      WebClient web = Start(state);
      web.DownloadDataCompleted += delegate(object sender, DownloadDataCompletedEventArgs e)
      {
        // Same rule as in GetInfo: e.Result is touched only when the download succeeded.
        byte[] data = e.Error == null && !e.Cancelled ? e.Result : null;
        if (DownloadDataCompleted != null)
          DownloadDataCompleted(this, new DownloadCompletedEventArgs<byte[]>(data, e.Error, e.Cancelled, userState));
      };
      web.DownloadDataAsync(uri, state);
    }

    public void GetFileInfoAsync(object state, string version, BuildType buildType, string editionCategory, string edition,
      bool hasLaysenseInfo, CultureInfo locale)
    {
      GetInfo(state, MakeUri("info", version, buildType, editionCategory, edition, hasLaysenseInfo, locale, null, null, false));
    }

    public void GetRestrictedFileInfoAsync(object state, string version, BuildType buildType, string editionCategory, string edition,
      bool hasLaysenseInfo, CultureInfo locale, string login, string password, bool hashPassword)
    {
      GetInfo(state, MakeUri("info", version, buildType, editionCategory, edition, hasLaysenseInfo, locale, login, password, hashPassword));
    }

    public void DownloadFileAsync(object state, string version, BuildType buildType, string editionCategory, string edition,
      bool hasLaysenseInfo, CultureInfo locale)
    {
      GetFile(state, MakeUri("download", version, buildType, editionCategory, edition, hasLaysenseInfo, locale, null, null, false));
    }

    public void DownloadRestrictedFileAsync(object state, string version, BuildType buildType, string editionCategory, string edition,
      bool hasLaysenseInfo, CultureInfo locale, string login, string password, bool hashPassword)
    {
      GetFile(state, MakeUri("download", version, buildType, editionCategory, edition, hasLaysenseInfo, locale, login, password, hashPassword));
    }

    // Asks the service synchronously for the latest version of the product ("info" request) and
    // returns its "Version=" line's value, or null when the answer has none.
    public string GetLatestVersion(string version, BuildType buildType, string company, string productVersion,
      bool hasLaysenseInfo, CultureInfo locale, string assemblyVersion, string productId, string editions)
    {
      if (string.IsNullOrEmpty(UpdateServiceUrl))
        throw new InvalidOperationException("No product update service is configured.");
      List<string> query = new List<string>();
      query.Add("version=" + Uri.EscapeDataString(version ?? string.Empty));
      query.Add("build=" + buildType);
      query.Add("company=" + Uri.EscapeDataString(company ?? string.Empty));
      query.Add("productversion=" + Uri.EscapeDataString(productVersion ?? string.Empty));
      query.Add("trial=" + (hasLaysenseInfo ? "1" : "0"));
      query.Add("locale=" + (locale ?? CultureInfo.InvariantCulture).Name);
      query.Add("assembly=" + Uri.EscapeDataString(assemblyVersion ?? string.Empty));
      if (productId != null)
        query.Add("product=" + Uri.EscapeDataString(productId));
      query.Add("editions=" + Uri.EscapeDataString(editions ?? string.Empty));
      // This query has its own parameter set and does not go through MakeUri.
      Uri uri = new Uri(UpdateServiceUrl.TrimEnd('/') + "/info?" + string.Join("&", query.ToArray()));
      string text;
      // This blocks the calling thread, and WebClient errors reach the caller.
      using (WebClient web = new WebClient())
        text = web.DownloadString(uri);
      // The first Version line wins; others are ignored.
      foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int eq = line.IndexOf('=');
        if (eq > 0 && line.Substring(0, eq).Trim() == "Version")
          return line.Substring(eq + 1).Trim();
      }
      return null;
    }

    public void CancelAsync(object state)
    {
      // Equals lets a null state match a null state. Cancelling still raises the completion event,
      // with Cancelled set.
      if (client != null && client.IsBusy && Equals(state, userState))
        client.CancelAsync();
    }
  }
}
