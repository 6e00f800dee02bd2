/*
 * Manifest version that always answers with one fixed token: the base is given version 0.0, both
 * token methods ignore their version, and Prepare does nothing.
 */
using System;

namespace Devart.Common.Entity
{
  internal abstract class TokenProviderManifest : ManifestVersion
  {
    private string _token;

    public TokenProviderManifest(string token)
      : base(new Version(0, 0))
    {
      Guard.ThrowIfNullOrWhiteSpace(token, "token");
      _token = token;
    }

    protected override string GetDefaultToken()
    {
      return _token;
    }

    protected override string FormatToken(Version version)
    {
      return _token;
    }

    protected override void Prepare(Version version)
    {
    }
  }
}
