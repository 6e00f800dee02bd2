/*
 * Base for an EF Core options extension that describes itself to EF Core through a lazily built
 * info object. It leaves registering services and validating the options to subclasses. It holds
 * no settings of its own, so both constructors have nothing to set or copy.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	public abstract class EntityNetTopologySuiteOptionsExtension : IDbContextOptionsExtension
	{
		protected EntityNetTopologySuiteOptionsExtension()
		{
		}

		protected EntityNetTopologySuiteOptionsExtension(EntityNetTopologySuiteOptionsExtension copyFrom)
		{
		}

		private DbContextOptionsExtensionInfo info;
		/// <summary>
		/// The info object is created on the first read and reused on later reads, so it always
		/// refers back to this extension instance.
		/// </summary>
		public DbContextOptionsExtensionInfo Info => info ?? (info = new NtsExtensionInfo(this));

		public abstract void ApplyServices(IServiceCollection services);

		public abstract void Validate(IDbContextOptions options);

		private class NtsExtensionInfo : DbContextOptionsExtensionInfo
		{
			public NtsExtensionInfo(IDbContextOptionsExtension extension)
				: base(extension)
			{
			}

			/// <summary>
			/// Reports this extension as an add-on, so the context still needs a separate database
			/// provider extension.
			/// </summary>
			public override bool IsDatabaseProvider => false;

			public override string LogFragment => "NetTopologySuite";

			/// <summary>
			/// Returns the same value for every instance, so this extension never makes one options
			/// set look different from another when EF Core compares them for service-provider
			/// reuse.
			/// </summary>
			public override long GetServiceProviderHashCode() => 0;

			public override void PopulateDebugInfo(IDictionary<string, string> debugInfo)
			{
			}
		}
	}
}
