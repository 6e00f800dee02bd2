/*
 * Validates store (SSDL), conceptual (CSDL) and mapping (MSL) metadata against an Entity Framework
 * assembly supplied at runtime, reaching every EF type and member through reflection on that
 * assembly. Validate first installs a fresh static configuration manager, then registers the given
 * provider services as the active DbConfiguration, and only then parses the three streams. Store
 * and conceptual collections are built independently. Mapping and view generation follow only when
 * both were created, and views only when mapping reported no errors. Each stage's EF error list is
 * converted into an EntityValidationError list held in one of four properties, and the
 * item-collection wrappers throw InvalidOperationException when an expected type or method is
 * absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace EntityDeveloper.EntityFramework {
  class Ef6EdmxValidator {

    /// <summary>
    /// Full name of the EF configuration class, used both for the lookup in
    /// RegisterProviderConfiguration and in its error messages.
    /// </summary>
    const string DbConfigurationClassName = "System.Data.Entity.DbConfiguration";

    /// <summary>
    /// Every EF type used here is resolved by name from this assembly.
    /// </summary>
    Assembly efAssembly;
    /// <summary>
    /// Shared by all stages: it supplies the List&lt;EdmSchemaError&gt; type needed to find and
    /// call GenerateViews, and it converts each stage's raw error list.
    /// </summary>
    EdmSchemaErrorCollection edmSchemaErrorCollection;

    /// <summary>
    /// Passed with providerServices, in that order, to SetProviderServices; providerServices stays
    /// typed as object so it can be handed to reflection unchanged.
    /// </summary>
    string providerInvariantName;
    object providerServices;

    public Ef6EdmxValidator(Assembly efAssembly, string providerInvariantName, object providerServices) {
      this.efAssembly = efAssembly;
      this.edmSchemaErrorCollection = new EdmSchemaErrorCollection(efAssembly);

      this.providerInvariantName = providerInvariantName;
      this.providerServices = providerServices;
    }

    /// <summary>
    /// SsdlErrors and CsdlErrors are replaced on every Validate call. MslErrors and
    /// ViewGenerationErrors are assigned only when both store and conceptual collections were
    /// created; otherwise they keep their earlier values, which are null before the first such run.
    /// </summary>
    public List<EntityValidationError> SsdlErrors { get; private set; }
    public List<EntityValidationError> CsdlErrors { get; private set; }
    public List<EntityValidationError> MslErrors { get; private set; }
    public List<EntityValidationError> ViewGenerationErrors { get; private set; }

    /// <summary>
    /// The order matters: the configuration manager is reset before a new configuration is
    /// registered, and metadata is parsed only after the provider services are registered. The
    /// streams are read from their current position and are not closed here.
    /// </summary>
    public void Validate(System.IO.Stream ssdlStream, System.IO.Stream csdlStream, System.IO.Stream mslStream) {
      ClearCurrentConfiguration();
      RegisterProviderConfiguration();
      ValidateMetadata(ssdlStream, csdlStream, mslStream);
    }

    /// <summary>
    /// Replaces the static DbConfigurationManager with a new instance built from a new loader and
    /// finder, so each run starts from a new manager rather than the one left by an earlier run.
    /// </summary>
    void ClearCurrentConfiguration() {

      // GetType with false returns null instead of throwing, and the checks below turn that into
      // InvalidOperationException.
      var dbConfigurationManagerType = efAssembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager", false);
      var dbConfigurationLoaderType = efAssembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader", false);
      var dbConfigurationFinderType = efAssembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder", false);

      if(dbConfigurationManagerType == null) {
        throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation.");
      }

      if(dbConfigurationLoaderType == null) {
        throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation.");
      }

      if(dbConfigurationFinderType == null) {
        throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation.");
      }

      // GetConstructor with a Type[] finds only public instance constructors; the manager's must
      // take exactly a loader and then a finder.
      var dbConfigurationManagerConstructorInfo = dbConfigurationManagerType.GetConstructor(new[] { dbConfigurationLoaderType, dbConfigurationFinderType });
      var dbConfigurationLoaderConstructorInfo = dbConfigurationLoaderType.GetConstructor(new Type[] { });
      var dbConfigurationFinderConstructorInfo = dbConfigurationFinderType.GetConstructor(new Type[] { });

      var dbConfigurationLoader = dbConfigurationLoaderConstructorInfo.Invoke(new object[] { });
      var dbConfigurationFinder = dbConfigurationFinderConstructorInfo.Invoke(new object[] { });

      var dbConfigurationManager = dbConfigurationManagerConstructorInfo.Invoke(new object[] { dbConfigurationLoader, dbConfigurationFinder });

      // _configManager is private and static, so overwriting it affects every EF use in this
      // AppDomain, not only this validator.
      var dbConfigurationManagerField = dbConfigurationManagerType.GetField("_configManager", BindingFlags.Static | BindingFlags.NonPublic);

      if(dbConfigurationManagerField == null) {
        throw new InvalidOperationException("Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation.");
      }

      // The target is null because the field is static.
      dbConfigurationManagerField.SetValue(null, dbConfigurationManager);

    }

    void RegisterProviderConfiguration() {
      var dbConfigurationClassType = efAssembly.GetType(DbConfigurationClassName, false);
      if(dbConfigurationClassType == null) {
        throw UnexpectedClassImplementation(DbConfigurationClassName);
      }

      // Only a non-public constructor is searched for; EmptyTypes selects the one with no
      // parameters.
      var dbConfigurationConstructorInfo = dbConfigurationClassType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
        System.Type.EmptyTypes, null);


      if(dbConfigurationConstructorInfo == null) {
        throw UnexpectedClassImplementation(DbConfigurationClassName);
      }

      var dbConfiguration = dbConfigurationConstructorInfo.Invoke(null);

      var setProviderServicesMethod = dbConfigurationClassType.GetMethod("SetProviderServices",
        BindingFlags.NonPublic | BindingFlags.Instance);
      if(setProviderServicesMethod == null) {
        throw UnexpectedClassImplementation(DbConfigurationClassName);
      }

      // Looked up as a non-public instance method, it registers providerServices under
      // providerInvariantName on this configuration before the configuration is installed.
      setProviderServicesMethod.Invoke(dbConfiguration, new[] { providerInvariantName, providerServices });

      var setConfigurationMethod = dbConfigurationClassType.GetMethod("SetConfiguration",
        BindingFlags.Public | BindingFlags.Static);
      if(setConfigurationMethod == null) {
        throw UnexpectedClassImplementation(DbConfigurationClassName);
      }

      // The static SetConfiguration makes this object the active configuration on the manager that
      // ClearCurrentConfiguration just installed.
      setConfigurationMethod.Invoke(null, new[] { dbConfiguration });

    }
    private void ValidateMetadata(Stream ssdlStream, Stream csdlStream, Stream mslStream) {

      // Fragment conformance lets each reader accept content that is not a single well-formed
      // document, such as several top-level elements.
      XmlReaderSettings xmlReaderSettings = new XmlReaderSettings {
        ConformanceLevel = ConformanceLevel.Fragment
      };

      XmlReader ssdlReader = XmlReader.Create(ssdlStream, xmlReaderSettings);
      XmlReader csdlReader = XmlReader.Create(csdlStream, xmlReaderSettings);
      XmlReader mslReader = XmlReader.Create(mslStream, xmlReaderSettings);

      // Reused as the out slot for every stage and later as the list handed to GenerateViews.
      object errors;

      // A null collection here stops the mapping stage below; its errors are converted either way.
      var storeItems = new StoreItemCollection(efAssembly);
      var storeItemCollection = storeItems.Create(ssdlReader, out errors);
      SsdlErrors = this.edmSchemaErrorCollection.Convert(errors);

      var edmItems = new EdmItemCollection(efAssembly);
      var conceptualItemCollection = edmItems.Create(csdlReader, out errors);
      CsdlErrors = this.edmSchemaErrorCollection.Convert(errors);

      // Mapping needs both collections; if either is null, MslErrors and ViewGenerationErrors are
      // left untouched.
      if(storeItemCollection != null && conceptualItemCollection != null) {
        // Passing the List<EdmSchemaError> type lets the wrapper resolve the GenerateViews
        // overload that takes exactly that list.
        var storageMappingItems =
          new StorageMappingItemCollection(efAssembly, this.edmSchemaErrorCollection.ClrType);
        var storageMappingItemCollection = storageMappingItems.Create(conceptualItemCollection,
          storeItemCollection, mslReader, out errors);
        MslErrors = this.edmSchemaErrorCollection.Convert(errors);

        
        // GenerateViews fills a list that is passed in rather than returning one, so an empty
        // List<EdmSchemaError> is created first.
        errors = this.edmSchemaErrorCollection.CreateInstance();
        try {
          // When mapping reported errors, views are skipped and ViewGenerationErrors becomes an
          // empty list converted from this untouched instance.
          if(MslErrors.Count == 0) {
            storageMappingItems.GenerateViews(storageMappingItemCollection, errors);
          }

          ViewGenerationErrors = this.edmSchemaErrorCollection.Convert(errors);

        } catch(TargetInvocationException exc) {
          ViewGenerationErrors = new List<EntityValidationError>();
          var error = new EntityValidationError(0, 0, exc.InnerException.Message, ValidationErrorSerevity.Error);

          ViewGenerationErrors.Add(error);
        }

      }

    }

    /// <summary>
    /// Returns the exception instead of throwing it, so each caller writes throw itself.
    /// </summary>
    static Exception UnexpectedClassImplementation(string fullClassName) {
      return new InvalidOperationException("Unexpected " + fullClassName + " implementation.");
    }

    /// <summary>
    /// Resolves an EF metadata class by full name and caches its public static Create method; a
    /// missing class or method throws InvalidOperationException. Subclasses build their own
    /// argument arrays and pass them through Create.
    /// </summary>
    abstract class MappingItemCollection {
      MethodInfo createMethod;
      public MappingItemCollection(string className, Assembly efAssembly) {
        ClrType = efAssembly.GetType(className, false);
        if(ClrType == null) {
          throw UnexpectedClassImplementation(className);
        }

        createMethod = ClrType.GetMethod("Create", BindingFlags.Public | BindingFlags.Static);
        if(createMethod == null) {
          throw UnexpectedClassImplementation(className);
        }
      }

      /// <summary>
      /// Invoke writes out-parameter values back into the parameters array, which is how subclasses
      /// read the error list after the call.
      /// </summary>
      protected object Create(object[] parameters) {
        return createMethod.Invoke(null, parameters);
      }

      public Type ClrType { get; private set; }
    }

    class StoreItemCollection : MappingItemCollection {
      const string ClassName = "System.Data.Entity.Core.Metadata.Edm.StoreItemCollection";
      public StoreItemCollection(Assembly efAssembly) : base(ClassName, efAssembly) {
      }

      /// <summary>
      /// The reader goes in as a one-element XmlReader[]; after the call, index 3 holds the out
      /// error list.
      /// </summary>
      public object Create(XmlReader ssdlReader, out object errors) {
        object[] args;
        object result;

        args = new object[] { new[] { ssdlReader }, null, null, null };
        result = Create(args);
        errors = args[3];

        return result;
      }
    }

    class EdmItemCollection : MappingItemCollection {
      const string ClassName = "System.Data.Entity.Core.Metadata.Edm.EdmItemCollection";
      public EdmItemCollection(Assembly efAssembly) : base(ClassName, efAssembly) {
      }

      public object Create(XmlReader csdlReader, out object errors) {
        object[] args;
        object result;

        // Same pattern with three arguments; the out error list arrives in index 2.
        args = new object[] { new[] { csdlReader }, null, null };
        result = Create(args);
        errors = args[2];

        return result;
      }
    }

    class StorageMappingItemCollection : MappingItemCollection {
      const string ClassName = "System.Data.Entity.Core.Mapping.StorageMappingItemCollection";
      MethodInfo generateViewsMethod;
      /// <summary>
      /// GenerateViews is found by its exact parameter type, so edmSchemaErrorCollectionType must
      /// be the List&lt;EdmSchemaError&gt; built from the same assembly.
      /// </summary>
      public StorageMappingItemCollection(Assembly efAssembly, Type edmSchemaErrorCollectionType) : base(ClassName, efAssembly) {
        generateViewsMethod = ClrType.GetMethod("GenerateViews", new [] { edmSchemaErrorCollectionType});
        if(generateViewsMethod == null) {
          throw UnexpectedClassImplementation(ClassName);
        }
      }
      public object Create(object conceptualItems, object storeItems, XmlReader mslReader,
        out object errors) {
        object[] args;
        object result;

        // Conceptual and store collections come first, then the MSL reader array; index 4 receives
        // the out error list.
        args = new object[] { conceptualItems, storeItems, new[] { mslReader }, null, null };
        result = Create(args);
        errors = args[4];

        return result;
      }

      /// <summary>
      /// Invoked as an instance method on the mapping collection returned by Create; errors is
      /// filled in place.
      /// </summary>
      public void GenerateViews(object mappingItems, object errors) {
        generateViewsMethod.Invoke(mappingItems, new[] {errors});
      }

    }

    /// <summary>
    /// Exposes List&lt;EdmSchemaError&gt; as a runtime type and converts such lists to
    /// EntityValidationError. Unlike the other lookups, GetType here throws if the type is missing.
    /// </summary>
    class EdmSchemaErrorCollection {
      const string ClassName = "System.Data.Entity.Core.Metadata.Edm.EdmSchemaError";
      Type edmSchemaClrType;
      public EdmSchemaErrorCollection(Assembly efAssembly) {
        edmSchemaClrType = efAssembly.GetType(ClassName, true);
        var genericListClrType = typeof(List<>);
        ClrType = genericListClrType.MakeGenericType(new[] { edmSchemaClrType });
      }

      public Type ClrType { get; private set; }

      public object CreateInstance() {
        return Activator.CreateInstance(ClrType);
      }

      /// <summary>
      /// A null collection counts as empty; any other object must be an IList.
      /// </summary>
      public bool IsNotEmpty(object collection) {
        if(collection == null) {
          return false;
        }

        var list = (IList)collection;

        return list.Count > 0;
      }

      /// <summary>
      /// A null collection, or an error type lacking any of Line, ErrorCode, Message or Severity,
      /// yields an empty list instead of an exception. Severity 1 maps to Error and any other value
      /// to Warning; for example, a raw severity of 0 becomes Warning.
      /// </summary>
      public List<EntityValidationError> Convert(object errorCollection) {
        List<EntityValidationError> result = new List<EntityValidationError>();
        if(errorCollection == null) {
          return result;
        }

        IList errorList = (IList)errorCollection;

        PropertyInfo pLine = edmSchemaClrType.GetProperty("Line", BindingFlags.Instance | BindingFlags.Public);
        PropertyInfo pErrorCode = edmSchemaClrType.GetProperty("ErrorCode", BindingFlags.Instance | BindingFlags.Public);
        PropertyInfo pMessage = edmSchemaClrType.GetProperty("Message", BindingFlags.Instance | BindingFlags.Public);
        PropertyInfo pSeverity = edmSchemaClrType.GetProperty("Severity", BindingFlags.Instance | BindingFlags.Public);

        if(pLine == null || pErrorCode == null || pMessage == null || pSeverity == null) {
          return result;
        }

        foreach(var edmSchemaError in errorList) {
          int line = (int)pLine.GetValue(edmSchemaError, null);
          int errorCode = (int)pErrorCode.GetValue(edmSchemaError, null);
          string message = (string)pMessage.GetValue(edmSchemaError, null);
          int serevity = (int)pSeverity.GetValue(edmSchemaError, null);

          var severity = serevity == 1
                         ? ValidationErrorSerevity.Error
                         : ValidationErrorSerevity.Warning;

          var entityValidationError = new EntityValidationError(line, errorCode, message, severity);

          result.Add(entityValidationError);
        }

        return result;
      }
    }
  }
}
