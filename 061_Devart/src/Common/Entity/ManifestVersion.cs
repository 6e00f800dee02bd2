/*
 * Wraps a provider manifest Version and derives a manifest token string from it. The token is
 * computed lazily through three abstract steps supplied by subclasses: Prepare runs first, then
 * the loader's EnableTracing result picks GetDefaultToken or FormatToken.
 */
using System;


namespace Devart.Common.Entity
{
	internal abstract class ManifestVersion
	{
		private string fToken;
		private Version fVersion;
		internal const int MaxMajorVersion = 999;

		protected ManifestVersion(Version version)
		{
			Guard.ThrowIfNull(version, "version");
			SetVersion(version);
		}

		private string GetToken(Version version)
		{
			Prepare(version);

			if (ServiceLocator.GetLoader().EnableTracing())
				return GetDefaultToken();
			else
				return FormatToken(version);
		}

		protected abstract string GetDefaultToken();
		protected abstract string FormatToken(Version version);
		protected abstract void Prepare(Version version);

		public Version GetVersion()
		{
			return fVersion;
		}

		private void SetVersion(Version value)
		{
			fVersion = value;
		}

		/// <summary>
		/// Built on the first call and cached; a null result is not cached and is rebuilt on the
		/// next call.
		/// </summary>
		public string GetToken()
		{
			if (fToken == null)
				fToken = GetToken(GetVersion());

			return fToken;
		}

		/// <summary>
		/// A major version of 999 or higher gives an empty string, for example 999.0; 5.1 gives
		/// "5.1".
		/// </summary>
		public string GetVersionString()
		{
			if (GetVersion().Major < MaxMajorVersion)
				return GetVersion().ToString();

			return string.Empty;
		}

		protected static NotSupportedException CreateUnsupportedException(string provider)
		{
			return new NotSupportedException("ADO.NET Entity Framework is supported for " + provider + ".");
		}
	}
}
