/*
 * Holds the server kind and version for PostgreSQL or Amazon Redshift, rejects versions below 8,
 * builds a display string, and exposes feature flags as threshold checks on Major and Minor.
 */
using System;
using System.Text;

using Devart.Common.Entity;

namespace Devart.Data.PostgreSql.Entity
{
	internal class PostgreSqlServerVersion : ServerVersionBase
	{
		#region Fields

		private PgSqlServerKind serverKind;

		#endregion

		#region Constructors

		public PostgreSqlServerVersion(PgSqlServerKind serverKind, Version version)
			: base(version)
		{
			this.ServerKind = serverKind;
		}

		#endregion

		#region Methods

		protected override void ValidateVersion(Version version)
		{
			// Only the major number is checked: 7.4 is rejected and 8.0 is accepted.
			if (version.Major < 8)
				throw ValidateVersionException("PostgreSQL Server version 8.0 or higher");
		}

		protected override string DescribeServer(Version version)
		{
			StringBuilder result = new StringBuilder();

			// A kind other than PostgreSql or Redshift throws instead of producing a description.
			if (this.ServerKind == PgSqlServerKind.PostgreSql)
				result.Append("PostgreSQL");
			else if (this.ServerKind == PgSqlServerKind.Redshift)
				result.Append("Amazon Redshift");
			else
				throw PgSqlExceptions.UnknownServer(this.ServerKind);

			// A major version of exactly 999 leaves the version out: a Redshift kind gives "Amazon
			// Redshift", while PostgreSQL 9.6 gives "PostgreSQL, 9.6".
			if (version.Major != 999)
			{
				result.Append(", ");
				result.Append(version.ToString());
			}

			return result.ToString();
		}

		protected override string ServerName
		{
			// Returns "PostgreSQL" for both server kinds.
			get { return "PostgreSQL"; }
		}

		// Specific features:

		public bool IsVersion8_2OrLater
		{
			// Major above 8, or 8 with minor at least 2: 8.1 gives false, while 8.2 and 9.0 give
			// true; the other flags follow the same pattern.
			get { return (Version.Major > 8) || ((Version.Major == 8) && (Version.Minor >= 2)); }
		}

		public bool IsVersion8_4OrLater
		{
			get { return (Version.Major > 8) || ((Version.Major == 8) && (Version.Minor >= 4)); }
		}

		public bool IsVersion9OrLater
		{
			get { return (Version.Major >= 9); }
		}

		public bool IsVersion9_1OrLater
		{
			get { return (Version.Major > 9) || ((Version.Major == 9) && (Version.Minor >= 1)); }
		}

		public bool IsVersion9_2OrLater
		{
			get { return (Version.Major > 9) || ((Version.Major == 9) && (Version.Minor >= 2)); }
		}

		public bool IsVersion9_3OrLater
		{
			get { return (Version.Major > 9) || ((Version.Major == 9) && (Version.Minor >= 3)); }
		}

		public bool IsVersion9_4OrLater
		{
			get { return (Version.Major > 9) || ((Version.Major == 9) && (Version.Minor >= 4)); }
		}

		public bool IsVersion10OrLater
		{
			get { return Version.Major >= 10; }
		}

		public bool IsVersion11OrLater
		{
			get { return Version.Major >= 11; }
		}

		public bool IsVersion13OrLater
		{
			get { return Version.Major >= 13; }
		}

		// Main properties

		public PgSqlServerKind ServerKind
		{
			get { return serverKind; }
			private set { serverKind = value; }
		}

		#endregion
	}
}
