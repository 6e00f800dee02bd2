/*
 * Holds a provider's Version and turns it into display text for subclasses. VersionString is built
 * on first read: the subclass first prepares the version, then either its default string or its
 * own formatting of the version is used, chosen by the provider flags from ServiceLocator.
 */
using System;

#nullable disable

namespace Devart.Common.Entity
{
  internal abstract class ProviderVersionBase
  {
    private string _name;
    private Version _version;
    internal const int MajorVersionLimit = 999;

    protected abstract void PrepareVersion(Version version);

    protected abstract string FormatVersion(Version version);

    protected abstract string GetDefaultVersionString();

    protected ProviderVersionBase(Version version)
    {
      ArgumentGuard.ThrowIfNull(version, nameof (version));
      this.ProviderVersion = version;
    }

    private string GetName(Version version)
    {
      // The subclass sees the version before the text is chosen.
      this.PrepareVersion(version);
      return ServiceLocator.GetProviderFlags().UseDefaultVersionString() ? this.GetDefaultVersionString() : this.FormatVersion(version);
    }

    public Version ProviderVersion
    {
      get => this._version;
      private set => this._version = value;
    }

    public string VersionString
    {
      get
      {
        // The name is cached, so a later change to the provider flags does not alter it.
        if (this._name == null)
          this._name = this.GetName(this.ProviderVersion);
        return this._name;
      }
    }

    public string SupportedVersionText
    {
      // A major of 999 or more gives an empty string; version 2.1 gives "2.1".
      get => this.ProviderVersion.Major < MajorVersionLimit ? this.ProviderVersion.ToString() : string.Empty;
    }

    protected static NotSupportedException CreateNotSupportedException(string productName)
    {
      return new NotSupportedException("ADO.NET Entity Framework is supported for " + productName + ".");
    }
  }
}
