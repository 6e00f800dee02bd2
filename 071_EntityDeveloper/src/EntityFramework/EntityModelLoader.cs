/*
 * Loads a storage schema, a conceptual schema and a mapping from three XML streams and collects
 * the validation errors of each stage. It does this by calling Entity Framework metadata types
 * that it finds through reflection in an assembly the caller supplies. LoadModel first swaps in a
 * fresh configuration manager and registers the given provider through a DbConfiguration instance,
 * then runs the parse stages in order. Nested FactoryInvoker subclasses wrap each reflected static
 * Create method, and ValidationErrorReader turns the assembly's schema error objects into
 * SchemaValidationError values. Later stages run only when earlier ones report no errors, and the
 * four error lists are read back through public getters afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Data.EntityClient;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Validation error that carries a list of line numbers rather than a single one; the
	/// parameterless constructor leaves the list empty, while the other seeds it with one line.
	/// </summary>
	class SchemaValidationError : ValidationError
	{
		private List<int> lineNumbers = new List<int>();

		public List<int> LineNumbers { get { return lineNumbers; } }

		public SchemaValidationError() {}

		/// <summary>
		/// ErrorCode, Message and Severity are inherited members set here; the line goes into the
		/// list as its first entry.
		/// </summary>
		public SchemaValidationError(int line, int errorCode, string message, ValidationErrorSerevity severity)
		{
			this.lineNumbers.Add(line);
			this.ErrorCode = errorCode;
			this.Message = message;
			this.Severity = severity;
		}
	}

	/// <summary>
	/// Keeps the provider settings given at construction; every error getter returns null until
	/// LoadModel has set its list.
	/// </summary>
	class EntityModelLoader
	{
		private Assembly assembly;
		private ValidationErrorReader typeList;
		private string providerInvariantName;
		private object providerManifest;
		private System.Data.Common.DbProviderFactory dbProviderFactory;
		private const string dbConfig = "System.Data.Entity.DbConfiguration";

		public EntityModelLoader(Assembly assembly,
			string providerInvariantName, object providerManifest,
			System.Data.Common.DbProviderFactory dbProviderFactory)
		{
			this.assembly = assembly;
			// The schema error type is resolved at once with the throwing GetType overload, so an
			// assembly without it fails construction rather than a later load.
			this.typeList = new ValidationErrorReader(assembly);
			this.providerInvariantName = providerInvariantName;
			this.providerManifest = providerManifest;
			this.dbProviderFactory = dbProviderFactory;
		}

		/// <summary>
		/// Configuration state is replaced and set before any metadata type is created; a missing
		/// reflected type or member surfaces as an exception from the step that needs it.
		/// </summary>
		public void LoadModel(Stream ssdl, Stream csdl, Stream msl)
		{
			InitDbConfigurationManagerForEF41();
            SetDbConfiguration();
			LoadSchemaCore(ssdl, csdl, msl);
		}

		/// <summary>
		/// Builds a new manager from a loader and a finder, each made through its public
		/// parameterless constructor, and writes it into the manager type's private static field.
		/// This replaces state that is shared by everything in the process using this assembly.
		/// </summary>
		void InitDbConfigurationManagerForEF41()
		{
 			Type type = assembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager", false);
			Type loaderType = assembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader", false);
			Type finderType = assembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder", false);
			// All three types are checked before anything is constructed, so a partial match
			// changes nothing.
			if (type == null)
				throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation.");
            if (loaderType == null)
                throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation.");
            if (finderType == null)
                throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation.");
			ConstructorInfo ctc = type.GetConstructor(new Type[] { loaderType, finderType });
            ConstructorInfo ctcl = loaderType.GetConstructor(new Type[] { });
            ConstructorInfo ctf = finderType.GetConstructor(new Type[] { });
            object cfg = ctcl.Invoke(new object[] { });
            object cfgfinder = ctf.Invoke(new object[] { });
			object cfgman = ctc.Invoke(new object[] { cfg, cfgfinder });
			FieldInfo field = type.GetField("_configManager", BindingFlags.NonPublic | BindingFlags.Static);
			if (field == null)
				throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation.");
			field.SetValue(null, cfgman);

			return;
		}

		/// <summary>
		/// Creates a configuration through its non-public parameterless constructor and registers
		/// the provider services under providerInvariantName. It does the same for the factory when
		/// one was given, then installs the instance through the public static SetConfiguration.
		/// </summary>
		void SetDbConfiguration()
		{
			Type type = assembly.GetType(dbConfig, false);
			if (type == null)
				throw GetTypeNotFoundException(dbConfig);

			ConstructorInfo ci = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (ci == null)
				throw GetTypeNotFoundException(dbConfig);

			object instance = ci.Invoke(null);

			MethodInfo mi = type.GetMethod("SetProviderServices", BindingFlags.NonPublic | BindingFlags.Instance);
			if (mi == null)
				throw GetTypeNotFoundException(dbConfig);

			mi.Invoke(instance, new object[] { providerInvariantName, providerManifest });

			// A null factory skips this registration entirely instead of registering null.
			if (dbProviderFactory != null)
			{
				mi = type.GetMethod("SetProviderFactory", BindingFlags.NonPublic | BindingFlags.Instance);
				if (mi == null)
					throw GetTypeNotFoundException(dbConfig);

				mi.Invoke(instance, new object[] { providerInvariantName, dbProviderFactory });
			}

			mi = type.GetMethod("SetConfiguration", BindingFlags.Static | BindingFlags.Public);
			if (mi == null)
				throw GetTypeNotFoundException(dbConfig);

			mi.Invoke(null, new object[] { instance });
		}

		private void LoadSchemaCore(Stream ssdl, Stream csdl, Stream msl)
		{
			// Fragment conformance lets each reader accept input that does not have a single root
			// element.
			XmlReaderSettings xmlSettings = new XmlReaderSettings();
			xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
			XmlReader ssdlReader = XmlReader.Create(ssdl, xmlSettings);
			XmlReader mslReader = XmlReader.Create(msl, xmlSettings);
			XmlReader csdlReader = XmlReader.Create(csdl, xmlSettings);

			StoreItemCollectionFactory storeItemCollectionWrapper = new StoreItemCollectionFactory(assembly);

			object ssdlErrors;
			// The store and conceptual schemas are loaded independently, so both error lists are
			// set even when one of them fails.
			object storeItemCollection = storeItemCollectionWrapper.CreateStoreItemCollection(ssdlReader, out ssdlErrors);
			this.SetStoreErrors(typeList.ReadErrors(ssdlErrors));

			EdmItemCollectionFactory edmItemCollectionWrapper = new EdmItemCollectionFactory(assembly);

			object csdlErrors;
			object edmItemCollection = edmItemCollectionWrapper.CreateEdmItemCollection(csdlReader, out csdlErrors);
			this.SetEdmErrors(typeList.ReadErrors(csdlErrors));

			// Mapping needs both item collections, so it runs only when both schemas are clean.
			// Otherwise the mapping and runtime lists keep their earlier values, which are null on
			// a first call.
			if (this.GetStoreErrors().Count == 0
				&& this.GetEdmErrors().Count == 0)
			{
				MappingItemCollectionFactory storageMappingItemCollectionWrapper =
					new MappingItemCollectionFactory(assembly, typeList.GetErrorListType());

				object mslErrors;
				object storageMappingItemCollection = storageMappingItemCollectionWrapper.CreateMappingItemCollection(edmItemCollection, storeItemCollection, mslReader, out mslErrors);
				this.SetMappingErrors(typeList.ReadErrors(mslErrors));
				// Created with the same list type that GenerateViews was looked up with, so the
				// reflected call accepts it.
				object viewsErrors = typeList.CreateErrorList();

				try
				{
					// Views are generated only for a clean mapping; with mapping errors the
					// runtime list is still set, to the empty list read from the untouched
					// viewsErrors.
					if (this.GetMappingErrors().Count == 0)
					{
						storageMappingItemCollectionWrapper.GenerateViews(storageMappingItemCollection, viewsErrors);
					}
					this.SetRuntimeErrors(typeList.ReadErrors(viewsErrors));
				}
				catch (TargetInvocationException ex)
				{
					this.SetRuntimeErrors(new List<SchemaValidationError>());
					SchemaValidationError error = new SchemaValidationError(0, 0, ex.InnerException.Message, ValidationErrorSerevity.Error);
					this.GetRuntimeErrors().Add(error);
				}
			}
		}

		/// <summary>
		/// Shared by the loader and the nested factories, so every missing reflected member yields
		/// the same message naming the type.
		/// </summary>
		static Exception GetTypeNotFoundException(string typeName)
		{
			return new InvalidOperationException("Unexpected " + typeName + " implementation.");
		}

		List<SchemaValidationError> storeErrors;

		public List<SchemaValidationError> GetStoreErrors()
		{
			return storeErrors;
		}

		private void SetStoreErrors(List<SchemaValidationError> value)
		{
			storeErrors = value;
		}

		List<SchemaValidationError> edmErrors;

		public List<SchemaValidationError> GetEdmErrors()
		{
			return edmErrors;
		}

		private void SetEdmErrors(List<SchemaValidationError> value)
		{
			edmErrors = value;
		}

		List<SchemaValidationError> mappingErrors;

		public List<SchemaValidationError> GetMappingErrors()
		{
			return mappingErrors;
		}

		private void SetMappingErrors(List<SchemaValidationError> value)
		{
			mappingErrors = value;
		}

		List<SchemaValidationError> runtimeErrors;

		public List<SchemaValidationError> GetRuntimeErrors()
		{
			return runtimeErrors;
		}

		private void SetRuntimeErrors(List<SchemaValidationError> value)
		{
			runtimeErrors = value;
		}

		/// <summary>
		/// Resolves a type by name and its public static Create method once; subclasses pass
		/// argument arrays whose length and order must match that method's parameters.
		/// </summary>
		abstract class FactoryInvoker
		{
			MethodInfo mi;
			Type type;

			public FactoryInvoker(string typeName, Assembly assembly)
			{
				this.SetFactoryType(assembly.GetType(typeName, false));
				if (this.GetFactoryType() == null)
					throw EntityModelLoader.GetTypeNotFoundException(typeName);

				mi = this.GetFactoryType().GetMethod("Create", BindingFlags.Static | BindingFlags.Public);
				if (mi == null)
					throw EntityModelLoader.GetTypeNotFoundException(typeName);
			}

			/// <summary>
			/// Arguments travel as an array so that out values written by Create are copied back
			/// into it by MethodInfo.Invoke.
			/// </summary>
			protected object InvokeCreate(object[] arguments)
			{
				return mi.Invoke(null, arguments);
			}

			public Type GetFactoryType() { return type; }
			private void SetFactoryType(Type value) { type = value; }
		}

		class StoreItemCollectionFactory : FactoryInvoker
		{
			private const string typeName = "System.Data.Entity.Core.Metadata.Edm.StoreItemCollection";

			public StoreItemCollectionFactory(Assembly assembly)
				: base(typeName, assembly)
			{
			}

			public object CreateStoreItemCollection(XmlReader reader, out object errors)
			{
				// The last slot is the out parameter for errors; the other nulls are passed to
				// Create as they are.
				object[] arguments = new object[]
				{
					new XmlReader[] { reader },
					null,
					null,
					null, //errors
				};

				object storeItemCollection = this.InvokeCreate(arguments);
				// MethodInfo.Invoke writes out parameter values back into the arguments array, so
				// the errors are read from the last slot after the call.
				errors = arguments[arguments.Length - 1];
				return storeItemCollection;
			}
		}

		class EdmItemCollectionFactory : FactoryInvoker
		{
			private const string typeName = "System.Data.Entity.Core.Metadata.Edm.EdmItemCollection";

			public EdmItemCollectionFactory(Assembly assembly)
				: base(typeName, assembly)
			{
			}

			public object CreateEdmItemCollection(XmlReader reader, out object errors)
			{
				object[] arguments = new object[]
				{
					new XmlReader[] { reader },
					null,
					null, //errors
				};

				object edmItemCollection = this.InvokeCreate(arguments);
				errors = arguments[arguments.Length - 1];
				return edmItemCollection;
			}
		}

		class MappingItemCollectionFactory : FactoryInvoker
		{
			private const string typeName = "System.Data.Entity.Core.Mapping.StorageMappingItemCollection";
			private MethodInfo miGenerateViews;

			public MappingItemCollectionFactory(Assembly assembly, Type errorListType)
				: base(typeName, assembly)
			{
				// Looked up by exact parameter type, the generated List of the schema error type,
				// so the list passed to GenerateViews must be of that type.
				miGenerateViews = this.GetFactoryType().GetMethod("GenerateViews", new Type[] { errorListType });
				if (miGenerateViews == null)
					throw EntityModelLoader.GetTypeNotFoundException(typeName);
			}

			/// <summary>
			/// The conceptual collection, store collection and reader go first and the errors slot
			/// last, read back the same way as in the other factories.
			/// </summary>
			public object CreateMappingItemCollection(object edmItemCollection, object storeItemCollection, XmlReader reader, out object errors)
			{
				object[] arguments = new object[]
				{
					edmItemCollection,
					storeItemCollection,
					new XmlReader[] { reader },
					null,
					null, //errors
				};

				object mappingCollecton = this.InvokeCreate(arguments);
				errors = arguments[arguments.Length - 1];
				return mappingCollecton;
			}

			public void GenerateViews(object storageMappingItemCollection, object errors)
			{
				// The invoked method adds its errors to the passed list; exceptions it throws
				// arrive wrapped in TargetInvocationException.
				miGenerateViews.Invoke(storageMappingItemCollection, new object[] { errors });
			}
		}

		/// <summary>
		/// Converts lists of the assembly's schema error objects into SchemaValidationError values
		/// by reading four public properties through reflection.
		/// </summary>
		class ValidationErrorReader
		{
			private Type edmSchemaError;
			private Type errorList;
			private const string typeErrorList = "System.Data.Entity.Core.Metadata.Edm.EdmSchemaError";			

			public ValidationErrorReader(Assembly assembly)
			{
				this.edmSchemaError = assembly.GetType(typeErrorList, true);

				Type errorListType = typeof(List<>);
				// Builds List<T> with T as the reflected schema error type; CreateErrorList and
				// the GenerateViews lookup both use it.
				this.SetErrorListType(errorListType.MakeGenericType(new Type[] { edmSchemaError }));
			}

			public Type GetErrorListType() { return errorList; }
			private void SetErrorListType(Type value) { errorList = value; }

			public object CreateErrorList()
			{
				return Activator.CreateInstance(GetErrorListType());
			}

			/// <summary>
			/// Null counts as no errors; any other value must be an IList.
			/// </summary>
			public bool HasErrors(object value)
			{
				if (value == null)
					return false;

				System.Collections.IList errList = (System.Collections.IList)value;
				return errList.Count > 0;
			}

			/// <summary>
			/// Null input gives an empty list. So does a schema error type that lacks any of Line,
			/// ErrorCode, Message or Severity, in which case every error in the input is dropped.
			/// </summary>
			public List<SchemaValidationError> ReadErrors(object errorList)
			{
				List<SchemaValidationError> result = new List<SchemaValidationError>();

				if (errorList == null)
					return result;

				System.Collections.IList errors = (System.Collections.IList)errorList;

				PropertyInfo piLine = edmSchemaError.GetProperty("Line", BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo piErrorCode = edmSchemaError.GetProperty("ErrorCode", BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo piMessage = edmSchemaError.GetProperty("Message", BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo piSeverity = edmSchemaError.GetProperty("Severity", BindingFlags.Public | BindingFlags.Instance);

				if (piLine == null || piErrorCode == null || piMessage == null || piSeverity == null)
					return result;

				foreach (object item in errors)
				{
					int line = (int)piLine.GetValue(item, null);
					int errorCode = (int)piErrorCode.GetValue(item, null);
					string message = (string)piMessage.GetValue(item, null);
					// A severity value of 1 maps to Error and every other value to Warning, so 0
					// becomes Warning.
					ValidationErrorSerevity serevity = (int)piSeverity.GetValue(item, null) == 1 ?
						ValidationErrorSerevity.Error : ValidationErrorSerevity.Warning;

					SchemaValidationError error = new SchemaValidationError(line, errorCode, message, serevity);
					result.Add(error);
				}

				return result;
			}
		}
	}
}
