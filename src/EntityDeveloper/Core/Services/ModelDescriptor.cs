using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using EntityDeveloper.ModelServices;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
  // Describes one ORM: which features its models support, and the factories of the model and of
  // the per-model services.
  public abstract class ModelDescriptor
  {
    protected abstract ContextModel CreateContextModelInstance();
    protected abstract ModelActionProvider CreateActionProvider();
    protected abstract ModelDialogProvider CreateDialogProvider();
    protected abstract Serialization.ModelSerializer CreateModelSerializer();

    protected virtual ISearchService CreateSearchService() { return null; }
    protected virtual ModelQueryExecutorService CreateQueryExecutorService() { return null; }
    protected virtual ModelBuilder CreateModelBuilder(ContextModel contextModel) { return null; }
    // The object-model services (walker, Oids, delete action) of a model of this ORM.
    protected virtual SchemaModelServices CreateModelServices(ContextModel contextModel) { return new SchemaModelServices(contextModel); }
    public SchemaModelServices GetModelServices(ContextModel contextModel) { return CreateModelServices(contextModel); }

    public abstract ModelMapper CreateModelMapper(ContextModel contextModel);
    public abstract ModelClassesSorter CreateModelClassesSorter(ContextModel model);
    public abstract DifferenciesRejector CreateDifferenciesRejector();
    public abstract ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model);

    public virtual ModelSynchronizator CreateModelSynchronizator(ContextModel contextModel)
    {
      return new ModelSynchronizator(contextModel);
    }

    public abstract string[] FileExtensions { get; }
    public abstract string[] FileFilters { get; }
    public abstract string OrmDescription { get; }

    // The licence state of the ORM; none known means not licensed.
    public virtual IOrmUsageInfo OrmEvalInfo { get { return null; } }

    public virtual Type ContextType { get { return null; } }
    public virtual string QueryLanguageName { get { return null; } }

    public virtual bool IsComplexTypeSupported { get { return false; } }
    public virtual bool IsComplexTypeKeySupported { get { return false; } }
    public virtual bool IsComplexTypeRelationPropertiesSupported { get { return false; } }
    public virtual bool IsTpcDifferentColumnMappingsSupported { get { return false; } }
    public virtual bool IsTphDescriminatorAdvancedNamingSupported { get { return false; } }
    public virtual bool IsPropertyFacetsSupported { get { return false; } }
    public virtual bool IsStorageModelSupported { get { return false; } }
    // Model first: the ORM's mapper keeps the storage names and types in step with the model (the
    // ORMs without one say so).
    public virtual bool IsSynchronizationMappingSupported { get { return true; } }
    public virtual bool IsClassMappingDetailsSupported { get { return false; } }
    public virtual bool IsAssociationMappingDetailsSupported { get { return false; } }
    public virtual bool IsClassEntitySetSupported { get { return false; } }
    public virtual bool IsDerivedClassHasOwnEntitySet { get { return false; } }
    public virtual bool IsNeedClassesForInheritance { get { return false; } }
    public virtual bool IsClassTransformationSupported { get { return true; } }
    public virtual bool IsMethodSupported { get { return true; } }
    public virtual bool IsCRUDSupported { get { return true; } }
    public virtual bool IsTriggersSupported { get { return false; } }
    public virtual bool IsTableSplittingSupported { get { return false; } }
    public virtual bool IsForeignKeyColumnNamingSupported { get { return false; } }
    public virtual bool IsAttributesSupport { get { return true; } }
    public virtual bool IsMultiLanguagesTemplatesSupport { get { return false; } }
    public virtual bool IsCreateWizardImportSupported { get { return false; } }
    public virtual bool IsTextQuerySupported { get { return false; } }
    public virtual bool IsQueryExecutionSupported { get { return true; } }
    public virtual bool GetMethodColumnWithParameters { get { return false; } }
    public virtual bool SupportOutProviders { get { return false; } }
    // The configuration section listing the database providers of this ORM (set by the configuration).
    public string ConfigurationSectionName { get; internal set; }
    public virtual bool ConnectionStringInAppConfig { get { return false; } }

    public virtual bool IsTptSupported(ContextModel model) { return false; }
    public virtual bool IsTpcSupported(ContextModel model) { return false; }
    public virtual bool IsManyToManySupported(ContextModel model) { return true; }
    public virtual bool GetEnumSupported(ContextModel model) { return false; }
    public virtual bool GetMethodResultTypeMappingDetailsSupported(ContextModel model) { return false; }
    public virtual bool CanGenerateDatabaseScript(ContextModel model) { return IsStorageModelSupported; }

    public virtual string GetDefaultTemplateName(ModelLanguage language) { return null; }
    public virtual string GetWindowsPhoneTemplateName(ModelLanguage language) { return null; }

    // The type name a property of the type gets in generated code, nullable when asked for.
    public virtual string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, TemplateEngine.ModelCodeProvider modelCodeProvider)
    {
      return modelCodeProvider.GetNullableType(nullable, targetType as string ?? ((Type)targetType).FullName, behavior);
    }

    // A property's default value written as code of the type; none when defaults aren't written.
    public virtual string FormatPropertyValue(object targetType, object value, TemplateEngine.ModelCodeProvider modelCodeProvider, DefaultValueBehavior behavior)
    {
      return behavior == DefaultValueBehavior.None ? null : modelCodeProvider.FormatValue(targetType as string ?? ((Type)targetType).FullName, value);
    }

    // The model's provider as its file records it; none when the file doesn't say.
    public virtual string GetProviderFromStream(Stream stream) { return null; }

    // The invariant names of the data providers installed on this machine.
    public virtual List<string> GetDatabaseProviders()
    {
      return DbProviderFactories.GetFactoryClasses().Rows.Cast<DataRow>().Select(r => (string)r["InvariantName"]).ToList();
    }

    // The templates every ORM offers (the MVC controllers); the ORMs add their own.
    public virtual List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
    {
      List<PredefinedTemplateDescriptor> templates = new List<PredefinedTemplateDescriptor>();
      AddTemplate(templates, "EntityDeveloper.Templates.CS.MvcController.tmpl", "MVC Controller C#");
      AddTemplate(templates, "EntityDeveloper.Templates.VB.MvcController.tmpl", "MVC Controller VB");
      return templates;
    }

    public virtual List<PredefinedTemplateDescriptor> GetPrepefinedIncludeTemplates()
    {
      return new List<PredefinedTemplateDescriptor>();
    }

    private void AddTemplate(List<PredefinedTemplateDescriptor> templates, string resourceName, string name)
    {
      string text = GetAssemblyResourceText(typeof(ModelDescriptor).Assembly, resourceName);
      if (text != null)
        templates.Add(new PredefinedTemplateDescriptor(text) { Name = name, DisplayName = "MVC Controller", Category = "ASP.NET MVC" });
    }

    // The text of an embedded resource; null when the assembly has none of that name.
    protected string GetAssemblyResourceText(Assembly assembly, string resourceName)
    {
      using (Stream stream = assembly.GetManifestResourceStream(resourceName))
      {
        if (stream == null)
          return null;
        using (StreamReader reader = new StreamReader(stream))
          return reader.ReadToEnd();
      }
    }

    // Makes a new model of this ORM and registers its services.
    public ContextModel CreateContextModel()
    {
      ContextModel model = CreateContextModelInstance();
      Services.Register(model, this);
      return model;
    }

    // Makes the service of the given kind for a model; null when this ORM has none.
    protected internal virtual object CreateService(Type serviceType, ContextModel model)
    {
      if (serviceType == typeof(ModelActionProvider)) return CreateActionProvider();
      if (serviceType == typeof(ModelDialogProvider)) return CreateDialogProvider();
      if (serviceType == typeof(Serialization.ModelSerializer)) return CreateModelSerializer();
      if (serviceType == typeof(ISearchService)) return CreateSearchService();
      if (serviceType == typeof(ModelQueryExecutorService)) return CreateQueryExecutorService();
      if (serviceType == typeof(UndoHelper)) return new UndoHelper();
      if (serviceType == typeof(SelectionService)) return new SelectionService();
      if (serviceType == typeof(NotificationService)) return new NotificationService();
      if (serviceType == typeof(ModelBuilder)) return CreateModelBuilder(model);
      if (serviceType == typeof(ModelSynchronizator)) return CreateModelSynchronizator(model);
      if (serviceType == typeof(ModelMappingSyncService))
      {
        ModelMapper mapper = CreateModelMapper(model);
        return mapper == null ? null : new ModelMappingSyncService(mapper);
      }
      return null;
    }
  }
}
