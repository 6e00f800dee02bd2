/*
 * Design-time registration for scaffolding. It adds the geometry type-mapping plugin and the code
 * generator plugin as extra singletons, and it adds the shared NtsGeometryServices instance only
 * if none is registered yet.
 */
namespace Devart.Data.SQLite.Entity
{
	using Microsoft.EntityFrameworkCore.Design;
	using Microsoft.EntityFrameworkCore.Scaffolding;
	using Microsoft.EntityFrameworkCore.Storage;
	using Microsoft.Extensions.DependencyInjection;
	using Microsoft.Extensions.DependencyInjection.Extensions;
	using NetTopologySuite;

	public class SqlServerNetTopologySuiteDesignTimeServices : IDesignTimeServices
	{
		public void ConfigureDesignTimeServices(IServiceCollection serviceCollection)
		{
			serviceCollection
				.AddSingleton<IRelationalTypeMappingSourcePlugin, NtsTypeMappingSourcePlugin>()
				.AddSingleton<IProviderCodeGeneratorPlugin, SQLiteNetTopologySuiteCodeGeneratorPlugin>()
				.TryAddSingleton(NtsGeometryServices.Instance);
		}
	}
}
