using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Devart.Common.Entity;
using Microsoft.Extensions.Logging;

namespace Devart.Data.Salesforce.Entity
{
    /// <summary>
    /// Salesforce-specific extension options for Entity Framework DbContext.
    /// </summary>
    public class SalesforceOptionsExtension : EntityOptionsExtension
    {
        #region Constructors

        public SalesforceOptionsExtension()
        {
        }

        /// <summary>
        /// Copy constructor used by Clone and by UseSalesforce, so every change produces a new
        /// extension instance.
        /// </summary>
        public SalesforceOptionsExtension(SalesforceOptionsExtension copyFrom)
            : base(copyFrom)
        {
        }
        #endregion

        #region Service configuration

        /// <summary>
        /// Adds the services required to make the selected Entity Framework options work.
        /// </summary>
        /// <param name="services"> The collection to add services to.</param>
        public override void ApplyServices(IServiceCollection services)
        {
            ArgumentGuard.ThrowIfNull(services, "services");
            // Registers the provider's services whenever EF builds the internal service provider
            // for these options.
            SalesforceServiceCollectionExtensions.AddSalesforce(services);
        }
        #endregion

        #region Extension builders
        /// <summary>
        /// Create and return a new SalesforceOptionsExtension with the same settings than the current one.
        /// </summary>
        /// <returns>A clone of the current extension.</returns>
        protected override RelationalOptionsExtension Clone()
        {
            // Clone must return this concrete type, otherwise later With* calls would lose the
            // Salesforce type and the casts in UseSalesforce would fail.
            return new SalesforceOptionsExtension(this);
        }

        /// <summary>
        /// Create and return the extension info for this extension.
        /// </summary>
        /// <returns>The new Salesforce extension info.</returns>
        protected override EntityOptionsExtension.EntityExtensionInfo CreateEntityExtensionInfo()
        {
            return new SalesforceOptionsExtension.SalesforceExtensionInfo(this);
        }
        #endregion

		#region Extension Info
		/// <summary>
		/// Extension info adds nothing beyond the base; it exists so the info is tied to this
		/// extension type.
		/// </summary>
		protected class SalesforceExtensionInfo : EntityOptionsExtension.EntityExtensionInfo
		{
			#region Constructors
			public SalesforceExtensionInfo(IDbContextOptionsExtension extension)
				: base(extension)
			{
			}
			#endregion
		}
		#endregion
	}
}
