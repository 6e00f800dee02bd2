/*
 * Registers everything SQLite spatial queries need in one service collection and returns that
 * collection for chaining.
 */
namespace Devart.Data.SQLite.Entity
{
	using Devart.Common.Entity;
	using Devart.Data.SQLite.Entity.Spatials;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Query;
	using Microsoft.EntityFrameworkCore.Storage;
	using Microsoft.Extensions.DependencyInjection;
	using Microsoft.Extensions.DependencyInjection.Extensions;
	using NetTopologySuite;

	internal static class SpatialServiceExtensions
	{
		public static IServiceCollection AddNetTopologySuite(this IServiceCollection serviceCollection)
		{
			Guard.ThrowIfNull(serviceCollection, nameof(serviceCollection));

			// TryAdd keeps an NtsGeometryServices that is already registered, so an application
			// can supply its own before this runs.
			serviceCollection.TryAddSingleton(NtsGeometryServices.Instance);

			// This sets a process-wide default on EntitySpatialServices, not a per-collection one,
			// and it runs again on every call.
			EntitySpatialServices.SetDefault(SQLiteNetTopologySuiteSpatialServices.Instance);

			// The enumerable TryAdd calls add each plugin type once alongside other registered
			// plugins, so repeated calls do not add duplicates.
			new EntityFrameworkRelationalServicesBuilder(serviceCollection)
				.TryAddProviderSpecificServices(
					b => b
						.TryAddSingletonEnumerable<IRelationalTypeMappingSourcePlugin, NtsTypeMappingSourcePlugin>()
						.TryAddSingletonEnumerable<IMethodCallTranslatorPlugin, NtsMethodCallTranslatorPlugin>()
						.TryAddSingletonEnumerable<IMemberTranslatorPlugin, EntityNetTopologySuiteMemberTranslatorPlugin>()
				);

			return serviceCollection;
		}
	}
}
