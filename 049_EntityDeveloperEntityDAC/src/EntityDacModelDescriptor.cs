/*
 * Describes the EntityDAC model kind to the designer: it creates the context model and the
 * services that work on it, such as serializer, builder, mapper, search, dialogs and actions. It
 * also reports which designer features apply, using the .enml file type and a fixed database
 * provider list. It declares predefined code-generation templates read from resources of the
 * assembly that holds EntityContextModel. Capability flags pair with factory methods:
 * IsQueryExecutionSupported is false and the query executor factory throws. The default template
 * is picked from initialView and matches one of the four main templates by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Devart.Common;
using EntityDeveloper.Serialization;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Mapping;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.EntityDAC.Serialization;
using EntityDeveloper.EntityDAC.UpdatingServices;

namespace EntityDeveloper.EntityDAC
{
  public sealed class EntityDacModelDescriptor : ModelDescriptor
  {
    /// <summary>
    /// Read by GetDefaultTemplateName; any value other than the four view names, including this
    /// empty start value, gives the CodeMappedEntity template.
    /// </summary>
    string initialView = string.Empty;

    public EntityDacModelDescriptor()
    {
    }

    #region ModelDescriptor Implementation

    protected override ContextModel CreateContextModelInstance()
    {
      return new EntityContextModel();
    }

    public override bool IsQueryExecutionSupported
    {
      get
      {
        return false;
      }
    }

    public override bool IsAttributesSupport
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Query execution is unsupported, so callers must check IsQueryExecutionSupported before
    /// asking for this service.
    /// </summary>
    protected override ModelQueryExecutorService CreateQueryExecutorService()
    {
      throw new NotSupportedException();
    }

    protected override ModelActionProvider CreateActionProvider()
    {
      return new EntityDacActionProvider();
    }

    protected override ModelDialogProvider CreateDialogProvider()
    {
      return new EntityDacDialogProvider();
    }

    protected override ISearchService CreateSearchService()
    {
      return new EntityDacSearchService();
    }

    protected override ModelSerializer CreateModelSerializer()
    {
      return new EntityDacModelSerializer();
    }

    protected override ModelBuilder CreateModelBuilder(ContextModel contextModel)
    {
      return new EntityDacModelBuilder(contextModel);
    }

    protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
    {
      return new EntityDacSchemaModelServices(contextModel);
    }

    /// <summary>
    /// The context model must be an EntityContextModel, the type CreateContextModelInstance
    /// produces; any other type throws InvalidCastException.
    /// </summary>
    public override ModelMapper CreateModelMapper(ContextModel contextModel)
    {
      return new EntityDacModelMapper((EntityContextModel)contextModel);
    }

    public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
    {
      return new EntityDacModelToDbObjectConverter(model);
    }

    public override DifferenciesRejector CreateDifferenciesRejector()
    {
      return new EntityDacDifferenciesRejector();
    }

    public override ModelClassesSorter CreateModelClassesSorter(ContextModel model)
    {
      return new EntityDacModelClassesSorter(model);
    }

    public override string[] FileExtensions
    {
      get { return new string[] { ".enml" }; }
    }

    /// <summary>
    /// Uses the Windows Forms file dialog filter form "description|pattern".
    /// </summary>
    public override string[] FileFilters
    {
      get { return new string[] { "EntityDAC (*.enml)|*.enml" }; }
    }

    public override string GetProviderFromStream(Stream stream)
    {
      return EntityDacModelSerializer.GetProviderFromStream(stream);
    }

    public override Type ContextType
    {
      get
      {
        return typeof(EntityContextModel);
      }
    }

    public override string OrmDescription
    {
      get
      {
        return "EntityDAC";
      }
    }

    public override bool IsClassMappingDetailsSupported
    {
      get { return true; }
    }

    public override bool IsComplexTypeSupported
    {
      get { return true; }
    }

    public override bool IsMultiLanguagesTemplatesSupport
    {
      get { return false; }
    }

    /// <summary>
    /// The language argument is ignored; only initialView decides. For example "XMLMappedEntities"
    /// maps to "XmlMappedEntity", and an unknown or empty view falls through to "CodeMappedEntity".
    /// </summary>
    public override string GetDefaultTemplateName(ModelLanguage language)
    {
      switch (this.initialView)
      {
        case "CodeMappedEntities":
          return "CodeMappedEntity";
        case "AttributeMappedEntities":
          return "AttributeMappedEntity";
        case "XMLMappedEntities":
          return "XmlMappedEntity";
        case "AttributeMappedObjects":
          return "AttributeMappedObject";
      }
        
      return "CodeMappedEntity";
    }

    /// <summary>
    /// Returns a new list of four main templates on every call; each Name equals a value
    /// GetDefaultTemplateName can return, so the default always names one of these. The three
    /// entity templates share the "Entity Layer" category and the object template uses "Object
    /// Layer".
    /// </summary>
    public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
    {
      List<PredefinedTemplateDescriptor> predefinedTemplates = new List<PredefinedTemplateDescriptor>();

      // Template text comes from an embedded resource of the assembly containing
      // EntityContextModel; the braces that follow only group the descriptor's settings.
      PredefinedTemplateDescriptor cMEtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CodeMappedEntity.tmpl"));
      {
        cMEtmpl.Name = "CodeMappedEntity";
        cMEtmpl.DisplayName = "Code-mapped Entity Classes";
        cMEtmpl.Description = "Use this template to generate code-mapped classes which are TEntity descendants and fully managed by a data context. Mapping for these classes is defined using specially generated metadata classes.";
        cMEtmpl.DefaultAction = TemplateDescriptorAction.Generate;
        cMEtmpl.Category = "Entity Layer";
      }
      predefinedTemplates.Add(cMEtmpl);

      PredefinedTemplateDescriptor aMEtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.AttributeMappedEntity.tmpl"));
      {
        aMEtmpl.Name = "AttributeMappedEntity";
        aMEtmpl.DisplayName = "Attribute-mapped Entity Classes";
        aMEtmpl.Description = "Use this template to generate attribute-mapped classes which are TEntity descendants and fully managed by a data context.";
        aMEtmpl.DefaultAction = TemplateDescriptorAction.Generate;
        aMEtmpl.Category = "Entity Layer";
      }
      predefinedTemplates.Add(aMEtmpl);

      PredefinedTemplateDescriptor xMEtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.XmlMappedEntity.tmpl"));
      {
        xMEtmpl.Name = "XmlMappedEntity";
        xMEtmpl.DisplayName = "XML-mapped Entity Classes";
        xMEtmpl.Description = "Use this template to generate classes which are TEntity descendants and fully managed by a data context. Mapping for these classes can be defined using an external XML-file.";
        xMEtmpl.DefaultAction = TemplateDescriptorAction.Generate;
        xMEtmpl.Category = "Entity Layer";
      }
      predefinedTemplates.Add(xMEtmpl);

      PredefinedTemplateDescriptor aMOtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.AttributeMappedObject.tmpl"));
      {
        aMOtmpl.Name = "AttributeMappedObject";
        aMOtmpl.DisplayName = "Attribute-mapped Objects";
        aMOtmpl.Description = "Use this template to generate classes which are TObject descendants. Mapping for these classes is defined directly in the class declaration using special attributes.";
        aMOtmpl.DefaultAction = TemplateDescriptorAction.Generate;
        aMOtmpl.Category = "Object Layer";
      }
      predefinedTemplates.Add(aMOtmpl);

      return predefinedTemplates;
    }

    /// <summary>
    /// Returns six supporting templates. Only the metadata and LINQ ones get descriptions, and none
    /// gets a display name, category or default action, unlike the main templates.
    /// </summary>
    public override List<PredefinedTemplateDescriptor> GetPrepefinedIncludeTemplates()
    {
      List<PredefinedTemplateDescriptor> predefinedTemplates = new List<PredefinedTemplateDescriptor>();

      PredefinedTemplateDescriptor cMEMDtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CodeMappedEntityMetaData.tmpl"));
      {
        cMEMDtmpl.Name = "CodeMappedEntityMetaData";
        cMEMDtmpl.Description = "Use this template to generate metadata classes which define entity classes mapping, describes their properties and defines relations between them.";
      }
      predefinedTemplates.Add(cMEMDtmpl);

      PredefinedTemplateDescriptor cMELLtmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CodeMappedEntityLinq.tmpl"));
      {
        cMELLtmpl.Name = "CodeMappedEntityLinq";
        cMELLtmpl.Description = "Use this template to generate utility classes which allows to write queries in Delphi code using the .NET IQueryable extension methods style.";
      }
      predefinedTemplates.Add(cMELLtmpl);

      PredefinedTemplateDescriptor packageTmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.Package.tmpl"));
      {
        packageTmpl.Name = "Package";
      }
      predefinedTemplates.Add(packageTmpl);

      PredefinedTemplateDescriptor contextTmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.Context.tmpl"));
      {
        contextTmpl.Name = "Context";
      }
      predefinedTemplates.Add(contextTmpl);

      PredefinedTemplateDescriptor aMLLTmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.AttributeMappedLinq.tmpl"));
      {
        aMLLTmpl.Name = "AttributeMappedLinq";
      }
      predefinedTemplates.Add(aMLLTmpl);

      PredefinedTemplateDescriptor TemplateUtilsTmpl = new PredefinedTemplateDescriptor(this.GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.TemplateUtils.tmpl"));
      {
        TemplateUtilsTmpl.Name = "TemplateUtils";
      }
      predefinedTemplates.Add(TemplateUtilsTmpl);

      return predefinedTemplates;
    }

    /// <summary>
    /// No usage or evaluation information is provided for this model kind.
    /// </summary>
    public sealed override IOrmUsageInfo OrmEvalInfo
    {
      get { return null; }
    }

    public override bool IsStorageModelSupported
    {
      get
      {
        return false;
      }
    }

    public override bool GetEnumSupported(ContextModel model)
    {
      return true;
    }

    public override bool IsTphDescriminatorAdvancedNamingSupported
    {
      get { return false; }
    }

    public override bool IsTpcSupported(ContextModel model)
    {
      return false;
    }

    public override bool IsTpcDifferentColumnMappingsSupported
    {
      get { return false; }
    }

    public override bool GetMethodColumnWithParameters
    {
      get { return true; }
    }

    /// <summary>
    /// The provider list comes from ProvidersManager each time it is asked for.
    /// </summary>
    public override List<string> GetDatabaseProviders()
    {
      return ProvidersManager.GetAllProviders();
    }

    public override bool SupportOutProviders
    {
      get { return true; }
    }

    /// <summary>
    /// The nullable flag, naming behaviour and code provider are ignored, so a type's name is the
    /// same whether nullable or not; a null target type gives an empty string.
    /// </summary>
    public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, ModelCodeProvider modelCodeProvider)
    { 
      if (targetType == null)
        return string.Empty;

      return targetType.ToString();
    }
    #endregion ModelDescriptor Members
  }
}
