/*
 * Holds one process-wide instance of each provider service and option set in static fields. The
 * static constructor creates them all once, and they are handed out through public getters; the
 * setters are private, so code outside ServiceLocator cannot replace them after type
 * initialization. ProviderSettings keeps the per-provider insert, identifier-formatting and
 * null-default options, with fixed defaults set in its constructor.
 */
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity;
using System.Data.Entity.Core.Common;

namespace Devart.Common.Entity
{
	#region ServiceLocator

	internal class ServiceLocator
	{
		private static SqlSyntaxOptions fStoreService;
		private static EntityFlags fMetadataService;
		private static ProviderSettings fSettings;
		private static ProviderOptions fTypeService;
		private static ConnectionFlags fLoader;
		private static CodeGenerationOptions fTokenService;

		private ServiceLocator()
		{
		}

		/// <summary>
		/// Runs once, before the first getter call. The loader must be assigned before the last
		/// step, because EnableCaching is called on the instance GetLoader returns; moving that
		/// call above SetLoader would dereference a null field.
		/// </summary>
		static ServiceLocator()
		{
			SetStoreService(new SqlSyntaxOptions());
			SetMetadataService(new EntityFlags());
			SetSettings(new ProviderSettings());
			SetTypeService(new ProviderOptions());
			SetLoader(new ConnectionFlags());
			SetTokenService(new CodeGenerationOptions());

			GetLoader().EnableCaching(MigrationHistoryConfig.IsInitialized);
		}

		#region Properties

		public static SqlSyntaxOptions GetStoreService()
		{
			return fStoreService;
		}

		private static void SetStoreService(SqlSyntaxOptions value)
		{
			fStoreService = value;
		}

		public static EntityFlags GetMetadataService()
		{
			return fMetadataService;
		}

		private static void SetMetadataService(EntityFlags value)
		{
			fMetadataService = value;
		}

		public static ProviderSettings GetSettings()
		{
			return fSettings;
		}

		private static void SetSettings(ProviderSettings value)
		{
			fSettings = value;
		}

		public static ProviderOptions GetTypeService()
		{
			return fTypeService;
		}

		private static void SetTypeService(ProviderOptions value)
		{
			fTypeService = value;
		}

		public static ConnectionFlags GetLoader()
		{
			return fLoader;
		}

		private static void SetLoader(ConnectionFlags value)
		{
			fLoader = value;
		}

		public static CodeGenerationOptions GetTokenService()
		{
			return fTokenService;
		}

		private static void SetTokenService(CodeGenerationOptions value)
		{
			fTokenService = value;
		}

		#endregion
	}

	#endregion

	#region ProviderSettings

	/// <summary>
	/// Provider is fixed at construction because its setter is private. The other three options
	/// stay publicly settable after creation.
	/// </summary>
	internal class ProviderSettings : BoolFlagBase
	{
		private EntityOptions fProvider;
		private InsertNullBehaviour fInsertNullBehaviour;
		private bool fFormatIdentifiers;
		private bool fSupportsNullDefaults;

		/// <summary>
		/// Defaults until a caller changes them: identifiers are not formatted, null defaults are
		/// supported and inserts use InsertNullBehaviour.InsertNull.
		/// </summary>
		public ProviderSettings()
		{
			SetProvider(new EntityOptions());
			SetFormatIdentifiers(false);
			SetSupportsNullDefaults(true);
			SetInsertNullBehaviour(InsertNullBehaviour.InsertNull);
		}

		public EntityOptions GetProvider()
		{
			return fProvider;
		}

		private void SetProvider(EntityOptions value)
		{
			fProvider = value;
		}

		public InsertNullBehaviour GetInsertNullBehaviour()
		{
			return fInsertNullBehaviour;
		}

		public void SetInsertNullBehaviour(InsertNullBehaviour value)
		{
			fInsertNullBehaviour = value;
		}

		public bool GetFormatIdentifiers()
		{
			return fFormatIdentifiers;
		}

		public void SetFormatIdentifiers(bool value)
		{
			fFormatIdentifiers = value;
		}

		public bool GetSupportsNullDefaults()
		{
			return fSupportsNullDefaults;
		}

		public void SetSupportsNullDefaults(bool value)
		{
			fSupportsNullDefaults = value;
		}
	}
	#endregion
}
