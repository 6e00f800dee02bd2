/*
 * Runs queries written against an Entity Framework model in a compiled assembly, and handles both
 * the Entity Framework versions before 6 and version 6 and later. PrepareNamespace adds the
 * ExecutionCount suffix to the model's namespace and container names. InternalPrepare forces the
 * mapping to be embedded in the output. PrepareAssembly writes the CSDL, SSDL and MSL mapping to
 * temporary files and embeds them. CreateQueryInvokerCoder builds an invoker whose connection
 * string points at those files, UnPrepare deletes them, and UnPrepareNamespace puts the saved
 * names back. Version 6 types live in an assembly loaded at run time, so the code reaches them by
 * reflection, by type or member name.
 */
namespace EntityDeveloper.EntityFramework
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data.Entity;
	using System.Data;
	using System.Data.Metadata.Edm;
	using System.Data.SqlClient;
	using System.Data.Objects;
	using System.CodeDom.Compiler;
	using System.IO;
	using System.Reflection;
	using System.Xml.Serialization;
	using System.ComponentModel.Design;

	using EntityDeveloper.Common;
	using EntityDeveloper.TemplateEngine;
	using EntityDeveloper.Exceptions;
	using System.Runtime.CompilerServices;

	using EntityDeveloper.EntityFramework.Serialization;
	using Devart.Shell;

	class EntityFrameworkModelExecutor : ModelQueryExecutor
	{
		public EntityFrameworkModelExecutor(ContextModel contextModel)
			: base(contextModel)
		{
		}

		#region override methods

		/// <summary>
		/// Clears Entity Framework's static metadata cache for the version in use, then saves the
		/// mapping. Before version 6 it calls MetadataWorkspace directly; from version 6 it calls
		/// the public static ClearCache of the runtime-loaded type. No clearing happens when
		/// Version6Assembly is null.
		/// </summary>
		protected override void PrepareAssembly(CompilerParameters options, QueryType queryType)
		{
			if (Model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
				MetadataWorkspace.ClearCache();
			else if (EntityAssemblyLoader.Version6Assembly != null)
			{
				Type type = EntityAssemblyLoader.Version6Assembly.GetType("System.Data.Entity.Core.Metadata.Edm.MetadataWorkspace");
				if (type == null)
					throw new InvalidOperationException("Unexpected MetadataWorkspace implementation.");

				MethodInfo method = type.GetMethod("ClearCache", BindingFlags.Static | BindingFlags.Public);
				if (method == null)
					throw new InvalidOperationException("Unexpected MetadataWorkspace implementation.");

				method.Invoke(null, null);
			}

			// The temp folder's trailing backslash is trimmed, and the extensionless name of a
			// fresh GetTempFileName result becomes the base name of the three mapping files.
			Edmx edmx = Edmx.SaveXmlMappingToFiles(Model, Path.GetTempPath().TrimEnd('\\'), Path.GetFileNameWithoutExtension(Path.GetTempFileName()));

			// These file names are read later by GetModelConnectionString for the metadata= part
			// and by UnPrepare for deletion, so this method must run before either.
			csdlFileName = edmx.Csdl.FileName;
			ssdlFileName = edmx.Ssdl.FileName;
			mslFileName = edmx.Msl.FileName;

			options.EmbeddedResources.Add(csdlFileName);
			options.EmbeddedResources.Add(ssdlFileName);
			options.EmbeddedResources.Add(mslFileName);
		}

		/// <summary>
		/// Each file is deleted only if its name was set and the file still exists, so this is
		/// harmless when PrepareAssembly never ran or the files were already removed.
		/// </summary>
		protected override void UnPrepare(string query, QueryType queryType)
		{
			if (!string.IsNullOrEmpty(csdlFileName) && File.Exists(csdlFileName))
				File.Delete(csdlFileName);

			if (!string.IsNullOrEmpty(ssdlFileName) && File.Exists(ssdlFileName))
				File.Delete(ssdlFileName);

			if (!string.IsNullOrEmpty(mslFileName) && File.Exists(mslFileName))
				File.Delete(mslFileName);
		}

		/// <summary>
		/// Spatial services are registered before the invoker is built. Query types other than
		/// LinqToEntities and ESQL yield null.
		/// </summary>
		protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior)
		{
			RegisterSpatialServicesIfNeeded();
			switch (queryType)
			{
				case QueryType.LinqToEntities:
					{
						// For LINQ the string may be the bare provider connection string, when
						// mapping files are not generated or fluent mapping is on; otherwise it is
						// a full metadata connection string.
						string modelConnectionString = GetModelConnectionString(false);

						// An empty EntityContainerNamespace falls back to the model namespace.
						string currentNamespace = !string.IsNullOrEmpty(Model.EntityContainerNamespace) ? Model.EntityContainerNamespace : Model.Namespace;
						// The Oracle-specific invoker is used only for the Devart.Data.Oracle
						// provider, when an enabled template has a true bool FluentMapping
						// property and the provider's EF assembly loads.
						if (IsOracleColumnTypeCasingConventionCompatible(Model))
							return new OracleEntityLinqQueryInvoker(query, executionBehavior, currentNamespace, Model.EntityContainerName, "\"" + modelConnectionString + "\"", Model.Settings.EntityFrameworkVersion, ef6Providers);
						else
							return new EntityLinqQueryInvoker(query, executionBehavior, currentNamespace, Model.EntityContainerName, "\"" + modelConnectionString + "\"", Model.Settings.EntityFrameworkVersion, ef6Providers);
					}
				case QueryType.ESQL:
					{
						string modelConnectionString = GetModelConnectionString(true);
						// ESQL accepts only ReturnResult; any other behaviour throws before the
						// invoker is built.
						if (executionBehavior != ModelExecutionBehaviour.ReturnResult)
							throw new NotSupportedException("Unsupported ModelExecutionBehaviour for ESQL.");

						// Every occurrence of the saved namespace is rewritten to the suffixed one
						// the model currently carries. For example, with saved "Sales" and
						// ExecutionCount 2, "Sales.Orders" becomes "Sales2.Orders".
						if (!string.IsNullOrEmpty(nativeNamespace))
							query = query.Replace(nativeNamespace, Model.NamespaceInternal);

						return new ESQLQueryInvoker(query, Model, modelConnectionString, ef6Providers);
					}
				default:
					return null;
			}
		}

		/// <summary>
		/// With useObjectContextOnly false, the quoted provider string is returned alone in two
		/// cases: DoNotGenerateMappingFiles, or the first enabled template with a bool
		/// FluentMapping set to true. Otherwise an EntityClient-style string is built, such as
		/// metadata=a.csdl|a.ssdl|a.msl;provider=P;provider connection string=..., using the file
		/// names stored by PrepareAssembly.
		/// </summary>
		private string GetModelConnectionString(bool useObjectContextOnly)
		{
			string connectionString = ModelUtils.GetQuotedString(Model.Connection.ConnectionString);
			if (!useObjectContextOnly)
			{
				if (Model.MetadataArtifactProcessing == MetadataArtifactProcessing.DoNotGenerateMappingFiles)
				{
					return connectionString;
				}

				// First on the next line cannot fail because this Any already found the property.
				// The cast to bool relies on the property type checked here.
				ModelTemplate defaultTmpl = Model.Settings.Templates.FirstOrDefault(tmpl => tmpl.Enabled && tmpl.Properties.Any(prop => prop.Property.Name == "FluentMapping" && prop.Property.PropertyType == typeof(bool)));
				if (defaultTmpl != null)
				{
					ObjectPropertyValue fluentValue = defaultTmpl.Properties.First(prop => prop.Property.Name == "FluentMapping");
					bool isFluent = (bool)fluentValue.Value;
					if (isFluent)
						return connectionString;
				}
			}

			// The provider string is wrapped in double quotes and passed through GetQuotedString a
			// second time, so it sits as the value of "provider connection string" inside the
			// outer string.
			connectionString = '"' + connectionString + '"';
			connectionString = ModelUtils.GetQuotedString(connectionString);

			string metadata = string.Format("metadata={0}|{1}|{2};provider={3};provider connection string={4}", csdlFileName, ssdlFileName, mslFileName, Model.Connection.ProviderName, connectionString);
			return metadata;
		}

		/// <summary>
		/// For version 6 and later, an object derived from the version 6 ObjectQuery type has its
		/// ToTraceString called by reflection. A pre-6 ObjectQuery is called directly, and any
		/// other object falls back to ToString.
		/// </summary>
		protected override string GetExecutesSQL(object queryObject)
		{
			if (Model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
			{
				Type qrType = queryObject.GetType();
				if (qrType.IsSubclassOf("System.Data.Entity.Core.Objects.ObjectQuery"))
				{
					MethodInfo traceStringMethod = qrType.GetMethod("ToTraceString");
					if (traceStringMethod == null)
						throw new InvalidOperationException("Unexpected ObjectQuery implementation.");

					return (string)traceStringMethod.Invoke(queryObject, null);
				}
			}

			if (!(queryObject is ObjectQuery))
				return queryObject.ToString();

			return ((ObjectQuery)queryObject).ToTraceString();
		}

		/// <summary>
		/// The added and deleted lists are not used here; the context's own change tracking decides
		/// what SaveChanges writes. A version 6 context is matched by base type name and its
		/// parameterless SaveChanges is invoked.
		/// </summary>
		public override void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
		{
			if (Context is ObjectContext)
			{
				((ObjectContext)Context).SaveChanges();
				return;
			}
			
			Type qrType = Context.GetType();
			if (!qrType.IsSubclassOf("System.Data.Entity.Core.Objects.ObjectContext"))
				throw new InvalidOperationException("Unexpected context type.");

			MethodInfo saveChangesMethod = qrType.GetMethod("SaveChanges", Type.EmptyTypes);
			if (saveChangesMethod == null)
				throw new InvalidOperationException("Unexpected ObjectContext implementation.");

			saveChangesMethod.Invoke(Context, null);
		}

		public override bool IsModifiedContext
		{
			get
			{
				// A pre-EF6 ObjectContext is queried directly; an EF6 context is queried through reflection.
				if (Context is ObjectContext)
					return ((ObjectContext)Context).ObjectStateManager.GetObjectStateEntries(EntityState.Added | EntityState.Deleted | EntityState.Modified).ToList().Count != 0;

				// Any context that is neither a pre-6 ObjectContext nor derived from the version 6
				// ObjectContext throws.
				Type qrType = Context.GetType();
				if (!qrType.IsSubclassOf("System.Data.Entity.Core.Objects.ObjectContext"))
					throw new InvalidOperationException("Unexpected context type.");

				PropertyInfo stateManagerProperty = qrType.GetProperty("ObjectStateManager");
				if (stateManagerProperty == null)
					throw new InvalidOperationException("Unexpected ObjectContext implementation.");

				object stateManager = stateManagerProperty.GetValue(Context, null);
				// The overload is chosen by shape, one enum parameter, because version 6 defines
				// its own EntityState enum distinct from the System.Data one.
				MethodInfo getEntriesMethod = stateManager == null ? null : stateManager.GetType().GetMethods().FirstOrDefault(m => m.Name == "GetObjectStateEntries" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsEnum);
				if (getEntriesMethod == null)
					throw new InvalidOperationException("Unexpected ObjectContext implementation.");

				// The numeric value of Added|Deleted|Modified is converted into the version 6 enum
				// type.
				object states = Enum.ToObject(getEntriesMethod.GetParameters()[0].ParameterType, (int)(EntityState.Added | EntityState.Deleted | EntityState.Modified));
				System.Collections.IEnumerable entries = (System.Collections.IEnumerable)getEntriesMethod.Invoke(stateManager, new object[] { states });
				// Only the first entry is fetched, so the answer is true as soon as one changed
				// entry exists.
				return entries != null && entries.GetEnumerator().MoveNext();
			}
		}

		/// <summary>
		/// The names are saved, then suffixed with ExecutionCount so each execution compiles under
		/// its own names. For example, container "Ctx" becomes "Ctx5" on execution 5.
		/// UnPrepareNamespace must follow to restore them.
		/// </summary>
		protected override void PrepareNamespace(ContextModel model)
		{
			nativeNamespace = Model.NamespaceInternal;
			nativeContainerName = Model.EntityContainerNameInternal;
			nativeStorageContainerName = Model.StorageModel.EntityContainerInternal;

			Model.NamespaceInternal = Model.Namespace + ExecutionCount.ToString();
			Model.EntityContainerNameInternal = Model.EntityContainerName + ExecutionCount.ToString();
			Model.StorageModel.EntityContainerInternal = Model.StorageModel.EntityContainer + ExecutionCount.ToString();
		}

		protected override void UnPrepareNamespace(ContextModel model)
		{
			Model.NamespaceInternal = nativeNamespace;
			Model.EntityContainerNameInternal = nativeContainerName;
			Model.StorageModel.EntityContainerInternal = nativeStorageContainerName;
		}

		/// <summary>
		/// Maps compiler messages back to the model's names by removing the ExecutionCount suffix,
		/// for example "Sales2.Order" becomes "Sales.Order".
		/// </summary>
		protected override string ValidateError(string error)
		{
			return error
				.Replace(Model.Namespace + ExecutionCount.ToString(), Model.Namespace)
				.Replace(Model.EntityContainerName + ExecutionCount.ToString(), Model.EntityContainerName)
				.Replace(Model.StorageModel.EntityContainer + ExecutionCount.ToString(), Model.StorageModel.EntityContainer);
		}

		/// <summary>
		/// Metadata processing is forced to EmbedInOutputAssembly without raising change events,
		/// and the finally block restores the previous value even when preparation throws.
		/// </summary>
		protected override List<OutputFile> InternalPrepare(ContextModel model)
		{
			MetadataArtifactProcessing processing = Model.MetadataArtifactProcessing;

			Model.SetMetadataArtifactProcessingWithoutEvents(MetadataArtifactProcessing.EmbedInOutputAssembly);
			
			try
			{
				return base.InternalPrepare(Model);
			}
			finally
			{
				Model.SetMetadataArtifactProcessingWithoutEvents(processing);
			}
		}

		/// <summary>
		/// Loads, reflection-only, every assembly in the AppDomain whose simple name starts with
		/// "EntityDeveloper.", plus one other named assembly. Entries whose Location is not an
		/// existing file, including an empty Location, are skipped.
		/// </summary>
		protected override void PreloadRequiredAssemblies()
		{
			// EntityDeveloper finder
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			IEnumerable<string> ed = assemblies
				.Where(a => { var name = new AssemblyName(a.FullName).Name; return name.StartsWith("EntityDeveloper.") || name == "Devart.Ole.UndoManager"; })
				.Select(a => a.Location);
			foreach (string location in ed)
			{
				if (File.Exists(location))
					Assembly.ReflectionOnlyLoadFrom(location);
			}
		}

		/// <summary>
		/// Static, so all executors share it. AddAdditionalAssemblies rebuilds it and the invokers
		/// receive it; before version 6 it ends up empty.
		/// </summary>
		private static List<string> ef6Providers = new List<string>();

		/// <summary>
		/// Before version 6, System.Data.Entity.dll is referenced, plus the code-first assembly
		/// when it loaded. From version 6 the runtime-loaded EntityFramework assembly is required,
		/// and a missing one throws.
		/// </summary>
		protected override List<string> PrepareReferences()
		{
			List<string> references = base.PrepareReferences();

			Assembly entityAssembly = null;
			if (Model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
			{
				references.Add("System.Data.Entity.dll");
				entityAssembly = EntityAssemblyLoader.CodeFirstOnlyAssembly;
			}
			else
				entityAssembly = EntityAssemblyLoader.Version6Assembly;

			if (entityAssembly != null)
				references.Add(entityAssembly.Location);

			if (Model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6 && entityAssembly == null)
				throw new InvalidOperationException("Could not load file or assembly 'EntityFramework' version 6.0.0.0 or higher. The system cannot find the file specified.");

			AddAdditionalAssemblies(Model, references);

			return references;
		}

		/// <summary>
		/// Adds the Oracle EF provider assembly when the fluent Oracle case applies, then refills
		/// ef6Providers for version 6 and later. A third-party provider's EF assembly is referenced
		/// and listed unless it is SQL Server. For providers that IsDevartProvider accepts, every
		/// provider in DevartProviders whose EF assembly loads is referenced and listed once,
		/// because the Oracle assembly may already be present.
		/// </summary>
		private static void AddAdditionalAssemblies(EntityContextModel model, List<string> references)
		{
			string assemblyLocation = null;

			if (IsOracleColumnTypeCasingConventionCompatible(model, out assemblyLocation))
				references.Add(assemblyLocation);

			ef6Providers.Clear();

			if (model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
			{
				string invariantProviderName = model.Connection.ProviderName;
				if (!ProvidersManager.IsDevartProvider(invariantProviderName))
				{
					Assembly assembly = EntityProviderAssemblyLoader.GetThirdPartyProviderEfAssembly(invariantProviderName, model.Settings.EntityFrameworkVersion);
					if (assembly != null)
					{
						references.Add(assembly.Location);

						if (!ProvidersManager.IsSqlServer(invariantProviderName))
						{
							ef6Providers.Add(invariantProviderName);
						}
					}
				}
				else
				{
					foreach (string provider in ProvidersManager.DevartProviders)
					{
						Assembly assembly = EntityProviderAssemblyLoader.GetDevartProviderEfAssembly(provider, model.Settings.EntityFrameworkVersion);
						if (assembly != null)
						{
							assemblyLocation = assembly.Location;
							if (!references.Contains(assemblyLocation))
								references.Add(assemblyLocation);
							if (!ef6Providers.Contains(provider))
								ef6Providers.Add(provider);
						}
					}
				}
			}
		}

		/// <summary>
		/// The same template test as GetModelConnectionString, limited to the Oracle invariant
		/// name. It also returns the provider EF assembly's location, and returns false when that
		/// assembly cannot be loaded.
		/// </summary>
		private static bool IsOracleColumnTypeCasingConventionCompatible(EntityContextModel model, out string providerAssemblyName)
		{
			providerAssemblyName = null;
			#region check whether this is Devart dotConnect for Oracle
			if (model.Connection.ProviderName != "Devart.Data.Oracle")
				return false;
			#endregion
			ModelTemplate defaultTmpl = model.Settings.Templates.FirstOrDefault(tmpl => tmpl.Enabled && tmpl.Properties.Any(prop => prop.Property.Name == "FluentMapping" && prop.Property.PropertyType == typeof(bool)));
			if (defaultTmpl == null)
				return false;
			ObjectPropertyValue formValue = defaultTmpl.Properties.First(p => p.Property.Name == "FluentMapping");
			bool isFluent = (bool)formValue.Value;
			if (isFluent)
			{
				var assembly = EntityProviderAssemblyLoader.GetDevartProviderEfAssembly("Devart.Data.Oracle", model.Settings.EntityFrameworkVersion);
				if (assembly == null)
					return false;
				providerAssemblyName = assembly.Location;
				return true;
			}
			return false;
		}

		private static bool IsOracleColumnTypeCasingConventionCompatible(EntityContextModel model)
		{
			string ignored;
			return IsOracleColumnTypeCasingConventionCompatible(model, out ignored);
		}

		#endregion override methods

		/// <summary>
		/// The names of the three mapping files from the latest PrepareAssembly.
		/// </summary>
		string csdlFileName;
		string ssdlFileName;
		string mslFileName;
		/// <summary>
		/// The names as they stood before PrepareNamespace, put back by UnPrepareNamespace.
		/// </summary>
		string nativeNamespace;
		string nativeContainerName;
		string nativeStorageContainerName;

		#region spatial
		/// <summary>
		/// Compared with the current provider so that repeated runs on the same provider skip
		/// registration. The early return for SqlClient records the name here.
		/// </summary>
		string lastUsedSpatialProviderName = null;
		/// <summary>
		/// Does nothing when the provider name is missing, the version is below Version3, the
		/// provider is not one of the four listed, or the model has no spatial property. A first
		/// run on SqlClient only records the provider name.
		/// </summary>
		private void RegisterSpatialServicesIfNeeded()
		{
			if (Model.Connection == null || string.IsNullOrEmpty(Model.Connection.ProviderName))
				return;

			if (Model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version3)
				return;

			if (Model.Connection.ProviderName != "Devart.Data.Oracle" &&
				Model.Connection.ProviderName != "Devart.Data.MySql" &&
				Model.Connection.ProviderName != "Devart.Data.PostgreSql" &&
				Model.Connection.ProviderName != "System.Data.SqlClient")
				return;

			if (lastUsedSpatialProviderName == Model.Connection.ProviderName)
				return;

			if (Model.Connection.ProviderName == "System.Data.SqlClient" && string.IsNullOrEmpty(lastUsedSpatialProviderName))
			{
				lastUsedSpatialProviderName = Model.Connection.ProviderName;
				return;
			}

			// Spatial properties are looked for in both entity classes and complex types.
			IEnumerable<Property> allProps = Model.Classes.SelectMany(cls => cls.Properties)
				.Union(Model.ComplexTypes.SelectMany(cls => cls.Properties));
			bool findOutSpatial = allProps.Any(p => p.Type is EntityDataType && ((EntityDataType)p.Type).IsSpatial());
			if (!findOutSpatial)
				return;

			switch (Model.Connection.ProviderName)
			{
				case "Devart.Data.Oracle":
				case "Devart.Data.MySql":
				case "Devart.Data.PostgreSql":
					// Before enabling the current provider, a recorded earlier provider is
					// disabled, except SqlClient, which AssignGlogalSpatialService rejects.
					if (!string.IsNullOrEmpty(lastUsedSpatialProviderName) && lastUsedSpatialProviderName != "System.Data.SqlClient")
						AssignGlogalSpatialService(false, lastUsedSpatialProviderName);
					AssignGlogalSpatialService(true, Model.Connection.ProviderName);
					break;
				case "System.Data.SqlClient":
					AssignGlogalSpatialService(false, lastUsedSpatialProviderName);
					break;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Maps the invariant name to the type name parts. For PostgreSql, dbName "PostgreSql" and
		/// suffix "PgSql" give a name ending
		/// ".PostgreSql.Entity.Configuration.PgSqlEntityProviderConfig". A provider EF assembly
		/// that does not load means a silent return, while any missing member along Instance,
		/// SpatialOptions and SpatialServiceType throws.
		/// </summary>
		private void AssignGlogalSpatialService(bool useSpatials, string invariantProviderName)
		{
			string dbDisplayName, dbName, dbSuffixName;
			switch (invariantProviderName)
			{
				case "Devart.Data.Oracle":
					dbDisplayName = dbName = dbSuffixName = "Oracle";
					break;
				case "Devart.Data.MySql":
					dbDisplayName = "MySQL";
					dbName = "MySql";
					dbSuffixName = "MySql";
					break;
				case "Devart.Data.PostgreSql":
					dbDisplayName = "PostgreSQL";
					dbName = "PostgreSql";
					dbSuffixName = "PgSql";
					break;
				case "System.Data.SqlClient":
					throw new InvalidOperationException("Unexpected SqlClient invariant name.");
				default:
					throw new InvalidOperationException(string.Format("Unexpected invariant name '{0}'.", invariantProviderName));
			}

			Assembly assembly = EntityProviderAssemblyLoader.GetDevartProviderEfAssembly(invariantProviderName, Model.Settings.EntityFrameworkVersion);
			if (assembly == null)
				return;

			string typeName = "Devart.Data." + dbName + ".Entity.Configuration." + dbSuffixName + "EntityProviderConfig";
			Type type = assembly.GetType(typeName);
			if (type == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);

			PropertyInfo instanceProperty = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
			if (instanceProperty == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);
            
			object instance = instanceProperty.GetValue(null, null);
			if (instance == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);

			PropertyInfo spatialOptionsProperty = type.GetProperty("SpatialOptions");
			if (spatialOptionsProperty == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);

			object spatialOptions = spatialOptionsProperty.GetValue(instance, null);
			if (spatialOptions == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);

			Type spatialOptionsType = spatialOptions.GetType();

			PropertyInfo spatialServiceTypeProperty = spatialOptionsType.GetProperty("SpatialServiceType");
			if (spatialServiceTypeProperty == null)
				throw UnexpectedSpatialProviderImplementation(dbDisplayName);			

			// Writes 4 when enabling and 1 when disabling.
			spatialServiceTypeProperty.SetValue(spatialOptions, useSpatials ? 4 : 1, null);
		}

		/// <summary>
		/// Returns the exception rather than throwing it, so each call site writes its own throw.
		/// </summary>
		private Exception UnexpectedSpatialProviderImplementation(string databaseName)
		{
			return new InvalidOperationException("Unexpected Devart dotConnect for " + databaseName + " spatial services implementation.");
		}
		#endregion spatial

		/// <summary>
		/// Casts the base model; a model that is not an EntityContextModel throws
		/// InvalidCastException.
		/// </summary>
		public new EntityContextModel Model
		{
			get
			{
				return (EntityContextModel)base.Model;
			}
		}

		/// <summary>
		/// Typed as object because the context may come from either the pre-6 or the version 6
		/// ObjectContext hierarchy.
		/// </summary>
		public object Context
		{
			get
			{
				return context;
			}
		}
	}
}
