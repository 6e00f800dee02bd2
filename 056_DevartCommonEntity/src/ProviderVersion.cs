/*
 * Describes a provider version and the name shown for it. ProviderVersion builds the name lazily:
 * it validates the version, then returns either the token or a formatted name depending on
 * ProviderEnvironment's UsesTokenNames, with subclasses supplying the three hooks.
 * TokenProviderVersion fixes the version at 0.0 and returns its token on both paths, so its name
 * is always that token, which must be non-empty.
 */
using System;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal abstract class ProviderVersion
  {
    private string versionName;
    private Version version;

    internal const int MajorVersionLimit = 999;

    protected abstract void ValidateVersion(Version version);

    protected abstract string FormatVersionName(Version version);

    protected abstract string GetToken();

    protected ProviderVersion(Version version)
    {
      ArgumentGuard.NotNull(version, "version");
      SetVersion(version);
    }

    private string BuildVersionName(Version version)
    {
      ValidateVersion(version);
      if (ProviderEnvironment.GetCurrent().UsesTokenNames())
        return GetToken();

      return FormatVersionName(version);
    }

    public Version GetVersion()
    {
      return version;
    }

    private void SetVersion(Version value)
    {
      version = value;
    }

    public string GetVersionName()
    {
      // Cached after the first build, so a later change in the environment's token setting does
      // not change the name.
      if (versionName == null)
        versionName = BuildVersionName(GetVersion());

      return versionName;
    }

    public string GetVersionText()
    {
      // A major number of 999 or more yields an empty string: version 5.2 prints "5.2", while
      // 999.0 prints nothing.
      if (GetVersion().Major < MajorVersionLimit)
        return GetVersion().ToString();

      return string.Empty;
    }

    protected static NotSupportedException NotSupportedFor(string versions)
    {
      return new NotSupportedException("ADO.NET Entity Framework is supported for " + versions + ".");
    }
  }

  internal class TokenProviderVersion : ProviderVersion
  {
    private string token;

    public TokenProviderVersion(string token)
      : base(new Version(0, 0))
    {
      ArgumentGuard.NotEmpty(token, "token");
      this.token = token;
    }

    protected override string GetToken()
    {
      return token;
    }

    protected override string FormatVersionName(Version version)
    {
      return token;
    }

    protected override void ValidateVersion(Version version)
    {
    }
  }
}
