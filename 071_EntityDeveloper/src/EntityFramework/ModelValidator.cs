/*
 * Validates an Entity Framework model by serializing it to in-memory SSDL, CSDL and MSL streams
 * and loading them with the framework's own metadata loaders. Resulting schema errors are attached
 * to model objects by line number. PrepareModel must run first to build the streams. Validate
 * fills four error lists (store, conceptual, mapping and view), and BindErrors turns them into
 * results. Finish or Clear then closes the streams and drops the lists. Depending on the
 * configured version and which assemblies loaded, checks run by reflection through the design
 * assembly, through the version 6 loader, or end in a warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.Mapping;
using System.Data.Metadata.Edm;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using EntityDeveloper.EntityFramework.Serialization;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
  class ModelValidator : AsyncModelValidator
  {
    private EntityContextModel model;

    private Edmx edmx;

    /// <summary>
    /// These error lists are null until Validate runs. ResetErrors points all four at one empty
    /// list. The mapping and view lists are filled only when the store and conceptual lists are
    /// both empty.
    /// </summary>
    private IList<SchemaValidationError> storeErrors;

    private IList<SchemaValidationError> edmErrors;

    private IList<SchemaValidationError> mappingErrors;

    private IList<SchemaValidationError> viewErrors;

    /// <summary>
    /// Maps each framework version to the schema version passed to the design assembly loaders.
    /// Version5 and Version6 both map to 3.0.
    /// </summary>
    private Dictionary<EntityFrameworkVersion, Version> schemaVersions = new Dictionary<EntityFrameworkVersion, Version>(2);

    public ModelValidator(EntityContextModel model)
      : base(model)
    {
      this.model = model;
      schemaVersions.Add(EntityFrameworkVersion.Version1, new Version(1, 0, 0, 0));
      schemaVersions.Add(EntityFrameworkVersion.Version4, new Version(2, 0, 0, 0));
      schemaVersions.Add(EntityFrameworkVersion.Version5, new Version(3, 0, 0, 0));
      schemaVersions.Add(EntityFrameworkVersion.Version6, new Version(3, 0, 0, 0));
    }

    protected override void PrepareModel()
    {
      base.PrepareModel();
      // The serialized streams stay in edmx for Validate and BindErrors until ReleaseResources
      // closes them.
      edmx = Edmx.SaveXmlMappingToStreams(model);
    }

    protected override void ValidateModel()
    {
      Validate();
      // The synchronous path binds errors right after validating. AsyncValidateModel below only
      // validates.
      BindErrors();
    }

    protected override void AsyncValidateModel(object sender, DoWorkEventArgs e)
    {
      Validate();
    }

    private void Validate()
    {
      // These checks need only the model and not the edmx streams, so they run before the null
      // check.
      CheckModelDefinedFunctions();
      CheckWarnings();

      if (edmx == null)
        throw new ArgumentNullException("edmx");

      // Under Visual Studio, a Version5 model whose target framework is below .NET Framework 4.5
      // gets an error, but validation still continues.
      if (StartupInfo.IsUnderVs && edmx.Context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version5 && edmx.Context.Settings.TargetFramework < TargetFramework.NetFramework45)
        AddError(edmx.Context, "Entity Framework v5 model cannot be used in a project with Target framework set to .NET Framework 4. Please select another Entity Framework version or change Target framework in the project configuration.");

      // Versions below 6 use the design assembly. Version 6 uses its own assembly when that
      // assembly is loaded, and otherwise falls back as handled below.
      if (edmx.Context.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
      {
        ValidateWithDesignAssembly();
      }
      else if (EntityAssemblyLoader.Version6Assembly != null)
      {
        ValidateWithVersion6Assembly();
      }
      else
      {
        // Empty lists are set first, so a return after the warning leaves BindErrors with empty
        // lists rather than nulls.
        ResetErrors();

        bool designValidationSupported = false;
        if (EntityAssemblyLoader.DesignAssembly != null)
        {
          FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(EntityAssemblyLoader.DesignAssembly.Location);
          // The fallback is allowed only for a design assembly file version of 4.0.30319 with a
          // private part of at least 17929. For example, 4.0.30319.17929 passes, while 4.0.30319.1
          // and any 4.5 file version fail.
          designValidationSupported = versionInfo.FileMajorPart == 4 && versionInfo.FileMinorPart == 0 && versionInfo.FileBuildPart == 30319 && versionInfo.FilePrivatePart >= 17929;
        }

        if (!designValidationSupported)
        {
          AddWarning(edmx.Context, "Model validation for Entity Framework 6 is not supported: the 'EntityFramework.dll' assembly is not available or .NET Framework 4.5 is not installed.");
          return;
        }

        AddWarning(edmx.Context, "The 'EntityFramework.dll' assembly is not available, thus Entity Framework 5 validation is used instead of Entity Framework 6.");
        ValidateWithDesignAssembly();
      }

      // When exactly two view errors remain and their codes are 2088 and 2089, in either order,
      // both are dropped. Any other count or pair is kept.
      if (viewErrors != null && viewErrors.Count == 2)
      {
        if ((viewErrors[0].ErrorCode == 2088 && viewErrors[1].ErrorCode == 2089) || (viewErrors[0].ErrorCode == 2089 && viewErrors[1].ErrorCode == 2088))
          viewErrors.Clear();
      }
    }

    private void ValidateWithDesignAssembly()
    {
      // Throws KeyNotFoundException for a version missing from schemaVersions. Version6 reaches
      // this method only through the fallback above.
      Version schemaVersion = schemaVersions[edmx.Context.Settings.EntityFrameworkVersion];
      // The true argument makes GetType throw if the type is absent from the design assembly.
      Type factoryType = EntityAssemblyLoader.DesignAssembly.GetType("System.Data.Entity.Design.MetadataItemCollectionFactory", true);
      string providerName = ContextModel.GetProviderName();

      storeErrors = null;
      // The last parameter is a by-ref error list, so after Invoke the errors are read back from
      // arguments[2].
      MethodInfo method = factoryType.GetMethod("CreateStoreItemCollection", new Type[] { typeof(IEnumerable<XmlReader>), typeof(Version), typeof(IList<EdmSchemaError>).MakeByRefType() });
      if (method == null)
      {
        ResetErrors();
        AddWarning(edmx.Context, "Model validation is not available. Microsoft Entity Framework is corrupt. Please reinstall the Microsoft Entity Framework.");
        return;
      }

      object[] arguments = new object[] { CreateReaders(edmx.Ssdl.Stream), schemaVersion, null };
      StoreItemCollection storeItems;
      EdmItemCollection edmItems;
      StorageMappingItemCollection mappingItems;
      try
      {
        // Only the store load is guarded. A failure here empties every error list and reports a
        // warning naming the provider instead of schema errors.
        storeItems = (StoreItemCollection)method.Invoke(null, arguments);
        storeErrors = ConvertErrors((IList<EdmSchemaError>)arguments[2]);
      }
      catch (Exception ex)
      {
        string message = "";
        // Collects the messages of the whole InnerException chain, one per line, and skips the
        // generic reflection wrapper message.
        for (Exception inner = ex; inner != null; inner = inner.InnerException)
        {
          if (inner.Message != "Exception has been thrown by the target of an invocation.")
            message = message + inner.Message + Environment.NewLine;
        }
        ResetErrors();
        AddWarning(edmx.Context, string.Format("Model validation is not available for the {0} data provider. Error: {1}", ProvidersManager.GetProviderFullName(providerName), message));
        return;
      }

      edmErrors = null;
      method = factoryType.GetMethod("CreateEdmItemCollection", new Type[] { typeof(IEnumerable<XmlReader>), typeof(Version), typeof(IList<EdmSchemaError>).MakeByRefType() });
      arguments = new object[] { CreateReaders(edmx.Csdl.Stream), schemaVersion, null };
      edmItems = (EdmItemCollection)method.Invoke(null, arguments);
      edmErrors = ConvertErrors((IList<EdmSchemaError>)arguments[2]);

      mappingItems = null;
      mappingErrors = null;
      viewErrors = null;

      // Mapping and view checks use the store and conceptual collections, so they run only when
      // both lists are empty. Otherwise mappingErrors and viewErrors stay null.
      if (storeErrors.Count == 0 && edmErrors.Count == 0)
      {
        method = factoryType.GetMethod("CreateStorageMappingItemCollection", new Type[] { typeof(EdmItemCollection), typeof(StoreItemCollection), typeof(IEnumerable<XmlReader>), typeof(Version), typeof(IList<EdmSchemaError>).MakeByRefType() });
        arguments = new object[] { edmItems, storeItems, CreateReaders(edmx.Msl.Stream), schemaVersion, null };
        mappingItems = (StorageMappingItemCollection)method.Invoke(null, arguments);
        mappingErrors = ConvertErrors((IList<EdmSchemaError>)arguments[4]);

        method = EntityAssemblyLoader.DesignAssembly.GetType("System.Data.Entity.Design.EntityViewGenerator", true).GetMethod("Validate", new Type[] { typeof(StorageMappingItemCollection), typeof(Version) });
        try
        {
          viewErrors = ConvertErrors((IList<EdmSchemaError>)method.Invoke(null, new object[] { mappingItems, schemaVersion }));
        }
        catch (TargetInvocationException ex)
        {
          viewErrors = new List<SchemaValidationError>();
          SchemaValidationError error = new SchemaValidationError(0, 0, ex.InnerException.Message, ValidationErrorSerevity.Error);
          viewErrors.Add(error);
        }
      }
    }

    private void ValidateWithVersion6Assembly()
    {
      string providerName = ContextModel.GetProviderName();
      // Without a manifest provider or a provider name, the version 6 loader cannot be built. The
      // check then stops with a warning and empty lists.
      if (model.ManifestProvider == null || string.IsNullOrEmpty(providerName))
      {
        ResetErrors();
        AddWarning(edmx.Context, "Model validation for Entity Framework 6 is not available for unknown data provider.");
        return;
      }

      object providerServices = null;
      try
      {
        providerServices = model.ManifestProvider.GetDbProviderServices(edmx.Context.Settings.EntityFrameworkVersion);
      }
      catch (Exception ex)
      {
        ResetErrors();
        AddWarning(edmx.Context, "Model validation for Entity Framework 6 failed with message:" + Environment.NewLine + ex.Message);
        return;
      }

      if (providerServices == null)
      {
        ResetErrors();
        AddWarning(edmx.Context, string.Format("Model validation for Entity Framework 6 is not supported for the {0} data provider.", ProvidersManager.GetProviderFullName(providerName)));
        return;
      }

      // GetDbProviderServices can return an Exception object instead of the services. That case
      // becomes a warning carrying its message.
      Exception providerError = providerServices as Exception;
      if (providerError != null)
      {
        ResetErrors();
        AddWarning(edmx.Context, string.Format("Model validation for Entity Framework 6 is not available for the {0} data provider. {1}", ProvidersManager.GetProviderFullName(providerName), providerError.Message));
        return;
      }

      Vendor vendor = Services.GetVendor(model);
      // The vendor's provider factory is passed as null when no vendor is found.
      DbProviderFactory providerFactory = vendor != null ? vendor.ProviderFactory : null;

      EntityModelLoader loader = new EntityModelLoader(EntityAssemblyLoader.Version6Assembly, providerName, providerServices, providerFactory);
      loader.LoadModel(edmx.Ssdl.Stream, edmx.Csdl.Stream, edmx.Msl.Stream);

      storeErrors = loader.GetStoreErrors();
      edmErrors = loader.GetEdmErrors();
      mappingErrors = loader.GetMappingErrors();
      viewErrors = loader.GetRuntimeErrors();
    }

    private XmlReader[] CreateReaders(Stream stream)
    {
      // Rewinds to the start so the reader sees the whole document whatever was read from the
      // stream before.
      stream.Position = 0L;
      XmlTextReader reader = new XmlTextReader(stream);
      // With a null XmlResolver the reader does not resolve external resources.
      reader.XmlResolver = null;
      return new XmlReader[] { reader };
    }

    protected override List<IValidable> GetAllValidableObjects()
    {
      // Storage-side objects are added so errors can also be matched to columns, tables, relations
      // and functions. Each table's columns come before the table itself.
      List<IValidable> objects = base.GetAllValidableObjects();

      foreach (StorageEntity entity in model.StorageModel.Entities)
      {
        foreach (IValidable column in entity.Columns)
          objects.Add(column);
        objects.Add(entity);
      }

      foreach (IValidable relation in model.StorageModel.Relations)
        objects.Add(relation);

      foreach (IValidable function in model.StorageModel.Functions)
        objects.Add(function);

      return objects;
    }

    protected override void BindErrors()
    {
      LanguageSpecificChecks();

      if (edmx != null)
      {
        BindErrors(edmx.Ssdl.Stream, storeErrors, false);
        BindErrors(edmx.Csdl.Stream, edmErrors, false);

        // Mapping and view errors are bound only under the same condition that produced them.
        // Otherwise those lists can be null.
        if (storeErrors.Count == 0 && edmErrors.Count == 0)
        {
          BindErrors(edmx.Msl.Stream, mappingErrors, true);
          BindErrors(edmx.Msl.Stream, viewErrors, true);
        }
      }

      UpdateStatus();
      // Finish releases the streams, so binding must come before it.
      Finish();
    }

    private void BindErrors(MemoryStream stream, IList<SchemaValidationError> errors, bool isMapping)
    {
      // Each error goes into the overall result and into the result of every matched object.
      foreach (SchemaValidationError error in errors)
      {
        if (isMapping)
          ParseMappingFragmentLines(error);

        Result.Add(error);

        foreach (IValidable target in FindTargets(error, stream))
        {
          target.Validator.Result.Add(error);
          error.Targets.Add(target);
        }
      }
    }

    private void ParseMappingFragmentLines(SchemaValidationError error)
    {
      string prefix = "Problem in Mapping Fragments starting at lines ";
      string message = error.Message;

      if (message.StartsWith("Problem in Mapping Fragments starting at line") || message.StartsWith("Problem in Mapping Fragment starting at line"))
      {
        int index = message.IndexOf(": ");
        // At least two characters must follow ": " before the message is cut.
        if (index > 0 && index + 3 < message.Length)
        {
          error.Message = message.Substring(index + 2);

          if (message.StartsWith(prefix))
          {
            error.LineNumbers.Clear();

            string lines = message.Substring(prefix.Length, index - prefix.Length);
            if (!string.IsNullOrEmpty(lines))
            {
              foreach (string line in lines.Split(new char[] { ',' }))
              {
                int lineNumber;
                if (int.TryParse(line, out lineNumber))
                  error.LineNumbers.Add(lineNumber);
              }
            }
          }
        }
      }
    }

    private List<IValidable> FindTargets(SchemaValidationError error, Stream stream)
    {
      List<IValidable> targets = new List<IValidable>();

      // An error without line numbers gets no targets.
      if (error.LineNumbers.Count > 0)
      {
        foreach (IValidable validable in ValidableObjects)
        {
          // Every validable object's validator must be a StreamValidationCache, or this cast
          // throws. GetState creates the tracker for this stream on first use.
          ByteRangeTracker tracker = ((StreamValidationCache)validable.Validator).GetState(stream);
          foreach (int line in error.LineNumbers)
          {
            // An object is added once for every matching line, so two matching lines add it twice.
            if (tracker.ContainsOffset(line))
              targets.Add(validable);
          }
        }
      }

      return targets;
    }

    public override void Clear()
    {
      base.Clear();
      ReleaseResources();
    }

    public override void Finish()
    {
      base.Finish();
      ReleaseResources();
    }

    private void ReleaseResources()
    {
      // After this, edmx is null and Validate throws until PrepareModel runs again.
      if (edmx != null)
      {
        edmx.Csdl.Stream.Close();
        edmx.Ssdl.Stream.Close();
        edmx.Msl.Stream.Close();
      }

      edmx = null;
      storeErrors = null;
      edmErrors = null;
      mappingErrors = null;
      viewErrors = null;
    }

    protected override ValidationError CreateError()
    {
      return new SchemaValidationError();
    }

    private void CheckModelDefinedFunctions()
    {
      foreach (EntityMethod method in model.Methods)
      {
        if (method.MethodKind == EntityMethodKind.ModelDefinedFunction)
        {
          if (method.MethodType == MethodType.Void)
            AddError(method, string.Format("Model defined function '{0}' must have return type.", method.Name));
          else if (method.MethodType == MethodType.MultipleResults)
            AddError(method, string.Format("Model defined function '{0}' cannot have multiple return types.", method.Name));
        }
      }
    }

    /// <summary>
    /// A storage function counts as used when it is mapped directly. It also counts when it is any
    /// class's insert, update or delete function, or any association's insert or delete function.
    /// </summary>
    protected override void CheckWarnings()
    {
      base.CheckWarnings();

      foreach (StorageEntity entity in model.StorageModel.Entities)
      {
        if (model.GetStorageEntityMappedObjects(entity).Count == 0)
          AddWarning(entity, string.Format("The storage table '{0}' in the storage model is not mapped to any entity in the conceptual model.", entity.Name));
      }

      foreach (StorageFunction function in model.StorageModel.Functions)
      {
        if (model.GetStorageFunctionMappedObjects(function).Count == 0 &&
            !model.Classes.Any(cls => ((EntityClassMethodMapping)cls.InsertMethodMapping).Function == function ||
                                      ((EntityClassMethodMapping)cls.UpdateMethodMapping).Function == function ||
                                      ((EntityClassMethodMapping)cls.DeleteMethodMapping).Function == function) &&
            !model.Associations.Any(association => ((EntityAssociation)association).InsertFunctionMapping.Function == function ||
                                                   ((EntityAssociation)association).DeleteFunctionMapping.Function == function))
        {
          AddWarning(function, string.Format("The storage function '{0}' is not used by any object in the conceptual model.", function.Name));
        }
      }
    }

    private void ResetErrors()
    {
      // All four fields now refer to the same empty list instance.
      storeErrors = edmErrors = mappingErrors = viewErrors = new List<SchemaValidationError>();
    }

    private IList<SchemaValidationError> ConvertErrors(IList<EdmSchemaError> schemaErrors)
    {
      List<SchemaValidationError> errors = new List<SchemaValidationError>();
      // A null error list from a loader becomes an empty list, so callers can read Count.
      if (schemaErrors == null)
        return errors;

      foreach (EdmSchemaError schemaError in schemaErrors)
      {
        // Any severity other than Error maps to Warning.
        ValidationErrorSerevity severity = schemaError.Severity == EdmSchemaErrorSeverity.Error ? ValidationErrorSerevity.Error : ValidationErrorSerevity.Warning;
        SchemaValidationError error = new SchemaValidationError(schemaError.Line, schemaError.ErrorCode, schemaError.Message, severity);
        errors.Add(error);
      }

      return errors;
    }
  }
}
