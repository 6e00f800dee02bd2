/*
 * The UseNetTopologySuite extension enables spatial support on a SQLite options builder. It reuses
 * the NetTopologySuite extension already on the options or creates one, adds or updates it on the
 * underlying builder, and sets UseSpatiaLite on the SQLite options extension. It returns the same
 * builder for chaining.
 */
namespace Microsoft.EntityFrameworkCore
{
	using Devart.Common.Entity;
	using Devart.Data.SQLite.Entity;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Infrastructure;

	public static class SQLiteNetTopologySuiteDbContextOptionsBuilderExtensions
	{
		/// <summary>
		/// Configures the context to use NetTopologySuite spatial services.
		/// </summary>
		/// <param name="optionsBuilder">The builder being used to configure the context.</param>
		/// <returns>The options builder.</returns>
		public static SQLiteDbContextOptionsBuilder UseNetTopologySuite(this SQLiteDbContextOptionsBuilder optionsBuilder)
		{
			Guard.ThrowIfNull(optionsBuilder, nameof(optionsBuilder));

			// The SQLite builder exposes its underlying DbContextOptionsBuilder only through this
			// infrastructure interface.
			var dbContextOptionsBuilder = ((IRelationalDbContextOptionsBuilderInfrastructure)optionsBuilder).OptionsBuilder;

			// AddOrUpdateExtension replaces an extension of the same type, so calling this twice
			// still leaves a single instance.
			var extension = GetOrCreateNetTopologySuiteOptionsExtension(dbContextOptionsBuilder);
			((IDbContextOptionsBuilderInfrastructure)dbContextOptionsBuilder).AddOrUpdateExtension(extension);

			#region (Development SQLite)
			// The SQLite options extension already present on the options is changed in place
			// here, not replaced through AddOrUpdateExtension.
			dbContextOptionsBuilder.Options.FindExtension<SQLiteOptionsExtension>().UseSpatiaLite = true;
			#endregion

			return optionsBuilder;
		}

		/// <summary>
		/// An existing extension is returned as is, not cloned; otherwise a new empty one is
		/// created.
		/// </summary>
		private static SQLiteNetTopologySuiteOptionsExtension GetOrCreateNetTopologySuiteOptionsExtension(
			DbContextOptionsBuilder optionsBuilder)
		{
			var extension = optionsBuilder.Options.FindExtension<SQLiteNetTopologySuiteOptionsExtension>();

			if (extension != null)
			{
				return extension;
			}

			return new SQLiteNetTopologySuiteOptionsExtension();
		}
	}
}
