/*
 * The SQLite options extension behind UseNetTopologySuite. ApplyServices registers the spatial
 * plugins through AddNetTopologySuite. Validate matters only when the application supplies its own
 * internal service provider: that provider must already contain NtsTypeMappingSourcePlugin. The
 * class has no state, so copying and cloning create an equivalent fresh object.
 */
namespace Devart.Data.SQLite.Entity
{
	using Devart.Common.Entity;
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Storage;
	using Microsoft.Extensions.DependencyInjection;
	using System;
	using System.Linq;

	public class SQLiteNetTopologySuiteOptionsExtension : EntityNetTopologySuiteOptionsExtension
	{
		public SQLiteNetTopologySuiteOptionsExtension()
		{
		}

		public SQLiteNetTopologySuiteOptionsExtension(SQLiteNetTopologySuiteOptionsExtension copyFrom)
			: base(copyFrom)
		{
		}

		public override void ApplyServices(IServiceCollection services)
		{
			services.AddNetTopologySuite();
		}

		/// <summary>
		/// When no internal service provider is configured, nothing is checked, because EF Core
		/// then builds its provider with the services this extension applies.
		/// </summary>
		public override void Validate(IDbContextOptions options)
		{
			var internalServiceProvider = options.FindExtension<CoreOptionsExtension>()
				?.InternalServiceProvider;

			if (internalServiceProvider != null)
			{
				// The scope is disposed after the lookup, so services resolved only for this check
				// are released.
				using (var scope = internalServiceProvider.CreateScope())
				{
					var typeMappingSourcePlugins = scope.ServiceProvider.GetService<System.Collections.Generic.IEnumerable<IRelationalTypeMappingSourcePlugin>>();

					if (typeMappingSourcePlugins == null
						|| !typeMappingSourcePlugins.Any(s => s is NtsTypeMappingSourcePlugin))
					{
						// The check fails when the plugin list is missing or has no
						// NtsTypeMappingSourcePlugin.
						throw new InvalidOperationException(
							$"NetTopologySuite services are missing.");
					}
				}
			}
		}

		public SQLiteNetTopologySuiteOptionsExtension Clone()
		{
			return new SQLiteNetTopologySuiteOptionsExtension(this);
		}
	}
}
