/*
 * Adapts a generic model query executor to Entity Framework models. Before a query assembly is
 * compiled it clears cached metadata, writes the model's conceptual, storage and mapping files to
 * temporary paths and embeds them. It then builds a LINQ or Entity SQL invoker whose connection
 * string points at those paths, and deletes the files afterwards. Model names carry the
 * ExecutionCount suffix during a run, are restored after it, and have the suffix stripped from
 * error text. Types from Entity Framework 6 and later are reached by reflection, and so are the
 * dotConnect spatial settings, which are switched when the provider changes between runs.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Microsoft.CSharp;
using EntityDeveloper;
using EntityDeveloper.Orm.Design;
using EntityDeveloper.Common;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.EntityFramework.Serialization;
using EntityDeveloper.EntityFramework.Serialization.ConceptualSchema;

namespace EntityDeveloper.EntityFramework
{
  /// <summary>
  /// Keeps per-run state in instance fields (temporary file names, saved names, last provider)
  /// between the prepare, invoke and unprepare overrides.
  /// </summary>
  internal class EntityModelQueryExecutor : ModelQueryExecutor
  {
    /// <summary>
    /// Paths set in PrepareAssembly. They are embedded as resources, named in the metadata part of
    /// the entity connection string, and deleted by UnPrepare.
    /// </summary>
    string csdlFileName;
    string ssdlFileName;
    string mslFileName;
    /// <summary>
    /// Internal names saved by PrepareNamespace before suffixing and restored by
    /// UnPrepareNamespace. orignalNamespace is also used to rewrite ESQL query text.
    /// </summary>
    string orignalNamespace;
    string orignalEntityContainerName;
    string orignalStorageEntityContainer;
    /// <summary>
    /// Provider recorded by FixAdoNetProvider once it gets past its early checks. It is used to
    /// detect a provider change and to know whose spatial services to switch off.
    /// </summary>
    string lastAdoNetProviderName;

    /// <summary>
    /// Static, so every executor shares it. AddProviderReferences clears and refills it, and the
    /// same list object is handed to each invoker created.
    /// </summary>
    static List<string> knownAdoNetProviderNames = new List<string>();

    public EntityModelQueryExecutor(ContextModel model): base(model)
    {
    }
    protected override void PrepareAssembly(CompilerParameters options, QueryType queryType)
    {
        // Before EF6 the built-in MetadataWorkspace cache is cleared directly. For EF6 the type
        // lives in a separately loaded assembly, so ClearCache is found and invoked by reflection.
        // If that assembly is not loaded, no cache is cleared.
        if (EntityModel.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
          MetadataWorkspace.ClearCache();
        else if (EntityAssemblyLoader.Version6Assembly != null)
        {
          Type metadataWorkspaceType = EntityAssemblyLoader.Version6Assembly.GetType("System.Data.Entity.Core.Metadata.Edm.MetadataWorkspace");
          if (metadataWorkspaceType == null)
            throw new InvalidOperationException("Unexpected MetadataWorkspace implementation.");
          MethodInfo clearCache = metadataWorkspaceType.GetMethod("ClearCache", BindingFlags.Public | BindingFlags.Static);
          if (clearCache == null)
            throw new InvalidOperationException("Unexpected MetadataWorkspace implementation.");
          clearCache.Invoke(null, null);
        }

        // Files go into the temp directory, with the trailing backslash trimmed, under a base name
        // taken from a fresh temp file name.
        Edmx edmFile = Edmx.SaveXmlMappingToFiles(EntityModel, Path.GetTempPath().TrimEnd('\\'), Path.GetFileNameWithoutExtension(Path.GetTempFileName()));
        csdlFileName = edmFile.Csdl.FileName;
        ssdlFileName = edmFile.Ssdl.FileName;
        mslFileName = edmFile.Msl.FileName;

        // GetConnectionString names these same three paths in its metadata section.
        options.EmbeddedResources.Add(csdlFileName);
        options.EmbeddedResources.Add(ssdlFileName);
        options.EmbeddedResources.Add(mslFileName);
    }
    /// <summary>
    /// A file is deleted only if a name was recorded and the file still exists, so calling this
    /// before PrepareAssembly, or twice, does nothing.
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
    /// LINQ gets the Oracle-specific invoker when the Oracle fluent-mapping template applies, and
    /// the generic one otherwise. ESQL accepts only AlreadyOpenRawTypesOnly. Any other query type
    /// yields null.
    /// </summary>
    protected override QueryInvoker CreateQueryInvokerCoder(string query, QueryType queryType, ModelExecutionBehaviour executionBehavior)
    {
      // Runs first, so the provider's spatial settings are switched before any invoker is created.
      FixAdoNetProvider();

      if (queryType == QueryType.Linq)
      {
        string connectionString = GetConnectionString(false);
        // Falls back to Namespace when no container namespace is set. For example, an empty
        // EntityContainerNamespace with Namespace "Model" gives "Model".
        string entityContainerNamespace = string.IsNullOrEmpty(EntityModel.EntityContainerNamespace) ? EntityModel.Namespace : EntityModel.EntityContainerNamespace;

        if (HasEnabledCsdlTemplates(EntityModel))
          return new OracleLinqQueryInvoker(query, executionBehavior, entityContainerNamespace,
            EntityModel.EntityContainerName, "\"" + connectionString + "\"", EntityModel.Settings.EntityFrameworkVersion, knownAdoNetProviderNames);

        return new EntityLinqQueryInvoker(query, executionBehavior, entityContainerNamespace,
          EntityModel.EntityContainerName, "\"" + connectionString + "\"", EntityModel.Settings.EntityFrameworkVersion, knownAdoNetProviderNames);
      }

      if (queryType == QueryType.Sql)
      {
        string connectionString = GetConnectionString(true);

        if (executionBehavior != ModelExecutionBehaviour.AlreadyOpenRawTypesOnly)
          throw new NotSupportedException("Unsupported ModelExecutionBehaviour for ESQL.");

        // Rewrites every occurrence of the saved name to the suffixed internal one. For example,
        // with a saved name "Model" and ExecutionCount 3, "Model.Orders" becomes "Model3.Orders".
        if (!string.IsNullOrEmpty(orignalNamespace))
          query = query.Replace(orignalNamespace, EntityModel.NamespaceInternal);

        return new QueryInvokerCodeGenerator(query, EntityModel, connectionString, knownAdoNetProviderNames);
      }

      return null;
    }
    /// <summary>
    /// For LINQ, the quoted provider string is returned as is when mapping files are not generated
    /// or a template's FluentMapping is true. Otherwise, and always for ESQL, an entity connection
    /// string is built from the three file paths, the provider name and the provider string.
    /// </summary>
    private string GetConnectionString(bool esql)
    {
      string connectionString = ModelUtils.GetQuotedString(EntityModel.Connection.ConnectionString);

      if (!esql)
      {
        if (EntityModel.MetadataArtifactProcessing == MetadataArtifactProcessing.DoNotGenerateMappingFiles)
          return connectionString;

        // Only the first enabled template with a bool FluentMapping property is checked. The First
        // call below cannot fail because that template is known to have a property of that name.
        var template = EntityModel.Settings.Templates.FirstOrDefault(t => t.Enabled && t.Properties.Any(p => p.Property.Name == "FluentMapping" && p.Property.PropertyType == typeof(bool)));
        if (template != null)
          if ((bool)template.Properties.First(p => p.Property.Name == "FluentMapping").Value)
            return connectionString;
      }

      connectionString = '"' + connectionString + '"';

      connectionString = ModelUtils.GetQuotedString(connectionString);

      // Here the provider string has been wrapped in double quotes and passed through
      // GetQuotedString a second time.
      return string.Format("metadata={0}|{1}|{2};provider={3};provider connection string={4}",
        csdlFileName, ssdlFileName, mslFileName, EntityModel.Connection.ProviderName, connectionString);
    }
    /// <summary>
    /// For EF6 the query type is matched by name and ToTraceString is invoked by reflection. A
    /// built-in ObjectQuery gives its trace string directly, and any other object falls back to
    /// ToString.
    /// </summary>
    protected override string GetExecutesSQL(object queryObject)
    {
      if (EntityModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
      {
        Type type = queryObject.GetType();
        if (type.IsSubclassOf("System.Data.Entity.Core.Objects.ObjectQuery"))
        {
          MethodInfo toTraceString = type.GetMethod("ToTraceString");
          if (toTraceString == null)
            throw new InvalidOperationException("Unexpected ObjectQuery implementation.");
          return (string)toTraceString.Invoke(queryObject, null);
        }
      }

      return queryObject is ObjectQuery ? ((ObjectQuery)queryObject).ToTraceString() : queryObject.ToString();
    }
    /// <summary>
    /// A built-in ObjectContext is saved directly. Any other context must derive, by name, from the
    /// EF6 ObjectContext and expose a parameterless SaveChanges; otherwise
    /// InvalidOperationException is thrown.
    /// </summary>
    public override void SaveChanges(IList<object> addedObjects, IList<object> deletedObjects)
    {
      if (CurrentContext is ObjectContext)
        ((ObjectContext)CurrentContext).SaveChanges();
      else
      {
        Type contextType = CurrentContext.GetType();
        if (!contextType.IsSubclassOf("System.Data.Entity.Core.Objects.ObjectContext"))
          throw new InvalidOperationException("Unexpected context type.");
        MethodInfo saveChanges = contextType.GetMethod("SaveChanges", new Type[0]);
        if (saveChanges == null)
          throw new InvalidOperationException("Unexpected ObjectContext implementation.");
        saveChanges.Invoke(CurrentContext, null);
      }
    }
    public override bool IsModifiedContext
    {
      get
      {
        // A context from Entity Framework 6 or later does not derive from this ObjectContext, so its
        // state manager is reached through reflection.
        if (CurrentContext is ObjectContext)
          return ((ObjectContext)CurrentContext)
            .ObjectStateManager
            .GetObjectStateEntries(EntityState.Added | EntityState.Deleted | EntityState.Modified).ToList().Count > 0;
        PropertyInfo stateManager = CurrentContext.GetType().GetProperty("ObjectStateManager");
        if (stateManager == null)
          throw new InvalidOperationException("Unexpected ObjectContext implementation.");
        object manager = stateManager.GetValue(CurrentContext, null);
        // The first GetObjectStateEntries overload taking a single enum parameter is used, because
        // the EF6 state enum is not this one.
        MethodInfo getEntries = manager == null ? null : manager.GetType().GetMethods()
          .FirstOrDefault(m => m.Name == "GetObjectStateEntries" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsEnum);
        if (getEntries == null)
          throw new InvalidOperationException("Unexpected ObjectContext implementation.");
        // The combined Added, Deleted and Modified flags are converted to the EF6 enum by their
        // numeric value.
        object state = Enum.ToObject(getEntries.GetParameters()[0].ParameterType, (int)(EntityState.Added | EntityState.Deleted | EntityState.Modified));
        IEnumerable entries = (IEnumerable)getEntries.Invoke(manager, new object[] { state });
        // Only one entry needs to be found: any entry means the context is modified, and a null
        // result counts as unmodified.
        return entries != null && entries.GetEnumerator().MoveNext();
      }
    }

    /// <summary>
    /// Saves the three internal names, then sets each to its public name plus ExecutionCount. For
    /// example, Namespace "Model" with count 2 becomes "Model2". UnPrepareNamespace restores the
    /// saved values.
    /// </summary>
    protected override void PrepareNamespace(ContextModel model)
    {
      orignalNamespace = EntityModel.NamespaceInternal;
      orignalEntityContainerName = EntityModel.EntityContainerNameInternal;
      orignalStorageEntityContainer = EntityModel.StorageModel.EntityContainerInternal;

      EntityModel.NamespaceInternal = EntityModel.Namespace + ExecutionCount;
      EntityModel.EntityContainerNameInternal = EntityModel.EntityContainerName + ExecutionCount;
      EntityModel.StorageModel.EntityContainerInternal = EntityModel.StorageModel.EntityContainer + ExecutionCount;
    }
    protected override void UnPrepareNamespace(ContextModel model)
    {
      EntityModel.NamespaceInternal = orignalNamespace;
      EntityModel.EntityContainerNameInternal = orignalEntityContainerName;
      EntityModel.StorageModel.EntityContainerInternal = orignalStorageEntityContainer;
    }
    /// <summary>
    /// Maps suffixed names in a message back to the model's own names. For example, with count 2,
    /// "Model2" becomes "Model".
    /// </summary>
    protected override string ValidateError(string error)
    {
      return error.Replace(EntityModel.Namespace + ExecutionCount, EntityModel.Namespace)
        .Replace(EntityModel.EntityContainerName + ExecutionCount, EntityModel.EntityContainerName)
        .Replace(EntityModel.StorageModel.EntityContainer + ExecutionCount, EntityModel.StorageModel.EntityContainer);
    }
    /// <summary>
    /// Forces EmbedInOutputAssembly only while the base preparation runs. The finally block
    /// restores the previous setting even if the base call throws.
    /// </summary>
    protected override List<OutputFile> InternalPrepare(ContextModel model)
    {
      MetadataArtifactProcessing outputContextProcessing = EntityModel.MetadataArtifactProcessing;
      EntityModel.SetMetadataArtifactProcessing(MetadataArtifactProcessing.EmbedInOutputAssembly);

      try
      {
        return base.InternalPrepare(EntityModel);
      }
      finally
      {
        EntityModel.SetMetadataArtifactProcessing(outputContextProcessing);
      }
    }

    /// <summary>
    /// Loads into the reflection-only context every assembly already in the domain whose name
    /// starts with "EntityDeveloper." or is Devart.Ole.UndoManager. Locations with no file on disk
    /// are skipped.
    /// </summary>
    protected override void PreloadRequiredAssemblies()
    {
      var files = AppDomain.CurrentDomain.GetAssemblies().Where((a) =>
        {
          string name = new AssemblyName(a.FullName).Name;
          return name.StartsWith("EntityDeveloper.") || name == "Devart.Ole.UndoManager";
        }).Select((a) => a.Location);
      foreach (string file in files)
        if (File.Exists(file))
          Assembly.ReflectionOnlyLoadFrom(file);
    }
    /// <summary>
    /// Below EF6 the references are System.Data.Entity.dll plus the code-first assembly, if it is
    /// loaded. From EF6 on, the EF6 assembly is required, and its absence throws. Provider
    /// references are appended last.
    /// </summary>
    protected override List<string> PrepareReferences()
    {
      List<string> references = base.PrepareReferences();

      Assembly entityFramework = null;

      if (EntityModel.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
      {
        references.Add("System.Data.Entity.dll");
        entityFramework = EntityAssemblyLoader.CodeFirstOnlyAssembly;
      }
      else
        entityFramework = EntityAssemblyLoader.Version6Assembly;

      if (entityFramework != null)
        references.Add(entityFramework.Location);

      if (EntityModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6 && entityFramework == null)
        throw new InvalidOperationException("Could not load file or assembly 'EntityFramework' version 6.0.0.0 or higher. The system cannot find the file specified.");

      AddProviderReferences(EntityModel, references);

      return references;
    }

    /// <summary>
    /// Adds the Oracle provider assembly when the Oracle fluent-mapping template applies, then
    /// rebuilds the shared provider-name list. Below EF6 the list is left empty.
    /// </summary>
    private static void AddProviderReferences(EntityContextModel model, List<string> references)
    {
      string templatesOracleReferenceFile = null;
      if (HasOracleTemplates(model, out templatesOracleReferenceFile))
        references.Add(templatesOracleReferenceFile);

      // After this, the list reflects only the model prepared most recently.
      knownAdoNetProviderNames.Clear();

      if (model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
      {
        string adoNetProvider = model.Connection.ProviderName;
        // A non-Devart provider adds its standard assembly, and its name is recorded unless it is
        // SQL Server. A Devart provider instead adds every Devart provider assembly that can be
        // located.
        if (!ProvidersManager.IsDevartProvider(adoNetProvider))
        {
          //support for third-party AdoNet provider
          var providerAssembly = ProviderAssemblyLocator.GetStandardProviderAssembly(adoNetProvider, model.Settings.EntityFrameworkVersion, false);
          if (providerAssembly != null)
          {
            references.Add(providerAssembly.Location);
            if (!ProvidersManager.IsSqlServer(adoNetProvider))
              knownAdoNetProviderNames.Add(adoNetProvider);
          }
        }
        else
        {
          foreach (string dotConnectProvider in ProvidersManager.DevartProviders)
          {
            var dotConnectProviderAssembly = ProviderAssemblyLocator.GetDevartProviderAssembly(dotConnectProvider, model.Settings.EntityFrameworkVersion, false);
            if (dotConnectProviderAssembly != null)
            {
              string location = dotConnectProviderAssembly.Location;
              // This check keeps the Oracle assembly, which may already have been added above,
              // from being listed twice.
              if (!references.Contains(location))
                references.Add(location);
              if (!knownAdoNetProviderNames.Contains(dotConnectProvider))
                knownAdoNetProviderNames.Add(dotConnectProvider);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true only for Devart.Data.Oracle with an enabled template whose bool FluentMapping
    /// is true and whose provider assembly can be located. In that case locationFile holds that
    /// assembly's path; otherwise it is null.
    /// </summary>
    private static bool HasOracleTemplates(EntityContextModel model, out string locationFile)
    {
      locationFile = null;

      if (model.Connection.ProviderName != "Devart.Data.Oracle")
        return false;

      var template = model.Settings.Templates.FirstOrDefault(t => t.Enabled && t.Properties.Any(p => p.Property.Name == "FluentMapping" && p.Property.PropertyType == typeof(bool)));
      if (template == null)
        return false;

      if ((bool)template.Properties.First(p => p.Property.Name == "FluentMapping").Value)
      {
        var providerAssembly = ProviderAssemblyLocator.GetDevartProviderAssembly("Devart.Data.Oracle", model.Settings.EntityFrameworkVersion, false);
        if (providerAssembly == null)
          return false;
        locationFile = providerAssembly.Location;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Uses the same test as HasOracleTemplates and discards the path.
    /// </summary>
    private static bool HasEnabledCsdlTemplates(EntityContextModel model)
    {
      string tmp;
      return HasOracleTemplates(model, out tmp);
    }

    /// <summary>
    /// Does nothing when there is no provider name, below EF5, for providers outside the four
    /// listed, or when the provider is unchanged. It also does nothing when no class or complex
    /// type property is spatial. A first-seen SqlClient is only recorded.
    /// </summary>
    private void FixAdoNetProvider()
    {
      if (EntityModel.Connection == null || string.IsNullOrEmpty(EntityModel.Connection.ProviderName))
        return;

      if (EntityModel.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version5)
          return;

      if (EntityModel.Connection.ProviderName != "Devart.Data.Oracle"
        && EntityModel.Connection.ProviderName != "Devart.Data.MySql"
        && EntityModel.Connection.ProviderName != "Devart.Data.PostgreSql"
        && EntityModel.Connection.ProviderName != "System.Data.SqlClient")
        return;
      if (lastAdoNetProviderName == EntityModel.Connection.ProviderName)
        return;
      if ((EntityModel.Connection.ProviderName == "System.Data.SqlClient") && (string.IsNullOrEmpty(lastAdoNetProviderName)))
      {
        lastAdoNetProviderName = EntityModel.Connection.ProviderName;
        return;
      }

      bool hasAnySpatialProperty = EntityModel.Classes
        .SelectMany(c => c.Properties)
        .Union(EntityModel.ComplexTypes.SelectMany(c => c.Properties))
        .Any((p) => p.Type is EntityDataType && ((EntityDataType)p.Type).IsSpatial());
      if (!hasAnySpatialProperty)
        return;

      switch (EntityModel.Connection.ProviderName)
      {
        case "Devart.Data.Oracle": break;
        case "Devart.Data.MySql": break;
        case "Devart.Data.PostgreSql": break;
        // lastAdoNetProviderName is non-empty and not SqlClient here, so it is one of the three
        // Devart names and ChangeSpatialServices accepts it.
        case "System.Data.SqlClient":
          {
            ChangeSpatialServices(false, lastAdoNetProviderName);
            lastAdoNetProviderName = EntityModel.Connection.ProviderName;
            return;
          }
        default:
          // Not reached, since the filter above admits only the four names handled.
          throw new InvalidOperationException();
      }

      // The previous Devart provider is switched off, then the current one switched on. For
      // example, MySql followed by Oracle disables MySql's services and enables Oracle's. After
      // SqlClient or on a first run, only enabling happens.
      if (!string.IsNullOrEmpty(lastAdoNetProviderName) && lastAdoNetProviderName != "System.Data.SqlClient")
        ChangeSpatialServices(false, lastAdoNetProviderName);
      ChangeSpatialServices(true, EntityModel.Connection.ProviderName);
      lastAdoNetProviderName = EntityModel.Connection.ProviderName;
    }
    /// <summary>
    /// Maps the invariant name to the parts of the configuration type name. For example,
    /// Devart.Data.PostgreSql gives
    /// Devart.Data.PostgreSql.Entity.Configuration.PgSqlEntityProviderConfig. It then walks
    /// Instance, SpatialOptions and SpatialServiceType. A missing provider assembly just returns;
    /// any other missing piece throws.
    /// </summary>
    private void ChangeSpatialServices(bool value, string adoNetInvariant)
    {
      string dotConnectProvider;
      string providerPrefix;
      string configurationPrefix;

      switch (adoNetInvariant)
      {
        case "Devart.Data.Oracle":
          {
            string oracle = "Oracle";
            configurationPrefix = oracle;
            providerPrefix = oracle;
            dotConnectProvider = oracle;
            break;
          }
        case "Devart.Data.MySql":
          {
            dotConnectProvider = "MySQL";
            providerPrefix = "MySql";
            configurationPrefix = "MySql";
            break;
          }
        case "Devart.Data.PostgreSql":
          {
            dotConnectProvider = "PostgreSQL";
            providerPrefix = "PostgreSql";
            configurationPrefix = "PgSql";
            break;
          }
        case "System.Data.SqlClient": throw new InvalidOperationException("Unexpected SqlClient invariant name.");
        default: throw new InvalidOperationException(string.Format("Unexpected invariant name '{0}'.", adoNetInvariant));
      }

      Assembly providerAssembly = ProviderAssemblyLocator.GetDevartProviderAssembly(adoNetInvariant, EntityModel.Settings.EntityFrameworkVersion, false);
      if (providerAssembly == null)
        return;

      string configurationTypeName = string.Concat("Devart.Data.", providerPrefix, ".Entity.Configuration.", configurationPrefix, "EntityProviderConfig");
      Type configurationType = providerAssembly.GetType(configurationTypeName);
      if (configurationType == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);

      PropertyInfo instance = configurationType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
      if (instance == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);
      object instanceValue = instance.GetValue(null, null);
      if (instanceValue == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);

      PropertyInfo spatialOptions = configurationType.GetProperty("SpatialOptions");//public property
      if (spatialOptions == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);
      object spatialOptionsValue = spatialOptions.GetValue(instanceValue, null);
      if (spatialOptionsValue == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);

      PropertyInfo spatialServicesType = spatialOptionsValue.GetType().GetProperty("SpatialServiceType");
      if (spatialServicesType == null)
        throw MakeUnexpectedProviderImplementation(dotConnectProvider);

      // Writes 4 when value is true and 1 when it is false.
      spatialServicesType.SetValue(spatialOptionsValue, value ? 4 : 1, null);
    }
    /// <summary>
    /// Receives the display name chosen in ChangeSpatialServices, such as "PostgreSQL", not the
    /// invariant name.
    /// </summary>
    private Exception MakeUnexpectedProviderImplementation(string adoNetInvariant)
    {
      return new InvalidOperationException("Unexpected Devart dotConnect for " + adoNetInvariant + " spatial services implementation.");
    }

    /// <summary>
    /// Casts the base model. A model that is not an EntityContextModel fails here with
    /// InvalidCastException.
    /// </summary>
    public EntityContextModel EntityModel
    {
      get { return (EntityContextModel)base.Model; }
    }
    /// <summary>
    /// Exposes the base context, which is either a built-in ObjectContext or an EF6 context reached
    /// by reflection.
    /// </summary>
    public object CurrentContext
    {
      get { return context; }
    }
  }
}
