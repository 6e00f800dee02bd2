/*
 * Describes the EF Core model kind to the host. Factory overrides create the context model and the
 * dialog, action, search, query, serialization, mapping and synchronization objects it uses. Flag
 * overrides tell the host which features exist. Several feature checks read the EF Core version
 * from the given model's settings, so that model must be an EntityContextModel.
 * GetPredefinedTemplates extends the base list with C# and VB templates loaded from embedded
 * resources and links them through subsidiary lists. The type helpers turn EntityDataType values
 * into .NET types before deferring to the code provider or the base formatter.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.EntityFrameworkCore.UpdatingServices;
using EntityDeveloper.EntityFrameworkCore.Serialization;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Serialization;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.EntityFrameworkCore.Dialogs;

namespace EntityDeveloper.EntityFrameworkCore
{
  public class EntityModelDescriptor : ModelDescriptor
  {
    public EntityModelDescriptor()
    {
      NativeInterop.InvokeGuidMethod();
    }

    /// <summary>
    /// Each Create override returns a new instance per call; the ones taking a ContextModel pass it
    /// to the new object's constructor.
    /// </summary>
    protected override ContextModel CreateContextModelInstance() { return new EntityContextModel(); }

    protected override ModelActionProvider CreateActionProvider() { return new EntityActionProvider(); }

    protected override ModelDialogProvider CreateDialogProvider() { return new EntityDialogProvider(); }

    protected override ModelServices.ModelQueryExecutorService CreateQueryExecutorService() { return new EntityModelExecutorService(); }

    protected override ModelServices.ISearchService CreateSearchService() { return new EntitySearchService(); }

    protected override ModelSerializer CreateModelSerializer() { return new EntityModelSerializer(); }

    protected override SchemaModelServices CreateModelServices(ContextModel contextModel) { return new ContextModelServices(contextModel); }

    protected override ModelBuilder CreateModelBuilder(ContextModel contextModel) { return new EfCoreModelBuilder(contextModel); }

    public override ModelMapper CreateModelMapper(ContextModel contextModel) { return new EntityModelMapper(contextModel); }

    public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model) { return new EntityModelToDbObjectConverter(model); }

    public override DifferenciesRejector CreateDifferenciesRejector() { return new EntityDifferenciesRejector(); }

    public override ModelClassesSorter CreateModelClassesSorter(ContextModel model) { return new EntityModelClassesSorter(model); }

    public override ModelSynchronizator CreateModelSynchronizator(ContextModel contextModel) { return new EntityModelSynchronizator(contextModel); }

    public override string GetDefaultTemplateName(ModelLanguage language)
    {
      // Any language other than VB falls back to the C# name; both names must match the Name
      // values assigned in GetPredefinedTemplates.
      if (language == ModelLanguage.VB)
        return "EF Core Visual Basic";

      return "EF Core C#";
    }

    public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
    {
      // The list returned by the base is extended in place and returned, so the base templates
      // keep their positions ahead of the ones added here.
      List<PredefinedTemplateDescriptor> predefinedTemplates = base.GetPredefinedTemplates();

      PredefinedTemplateDescriptor MVCControllerDescriptorCS = null;
      PredefinedTemplateDescriptor MVCControllerDescriptorVB = null;
      // MVC Controller templates are found by exact Name. If two share a name, the last one wins.
      // If none is present, the links made to them later are skipped.
      foreach (PredefinedTemplateDescriptor desc in predefinedTemplates)
      {
        if (desc.Name == "MVC Controller C#")
          MVCControllerDescriptorCS = desc;
        else if (desc.Name == "MVC Controller VB")
          MVCControllerDescriptorVB = desc;
      }

      // Template text comes from resources in the assembly that defines EntityContextModel, so
      // these resource names must match that assembly's embedded resources.
      PredefinedTemplateDescriptor templateDescriptorCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.DbContext.tmpl"));
      templateDescriptorCS.Name = "EF Core C#";
      templateDescriptorCS.DisplayName = "EF Core";
      templateDescriptorCS.Description = "Use this template to generate classes for an Entity Framework Core model.";
      templateDescriptorCS.DefaultAction = TemplateDescriptorAction.Add;
      templateDescriptorCS.Category = "Data Access Layer";
      predefinedTemplates.Add(templateDescriptorCS);

      PredefinedTemplateDescriptor repositoryTemplateDescriptorCS = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.CS.RepositoryAndUnitOfWork.tmpl"));
      repositoryTemplateDescriptorCS.Name = "Repository And Unit of Work C#";
      repositoryTemplateDescriptorCS.DisplayName = "Repository And Unit of Work";
      repositoryTemplateDescriptorCS.Description = "Use this template to generate Repositories and a Unit of Work for an Entity Framework Core model.";
      repositoryTemplateDescriptorCS.DefaultAction = TemplateDescriptorAction.Add;
      // Listing the EF Core template as a subsidiary ties it to the repository template, so
      // choosing the repository template brings the EF Core template along.
      repositoryTemplateDescriptorCS.SubsidiaryTemlates.Add(templateDescriptorCS);
      repositoryTemplateDescriptorCS.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined EF Core template will be added automatically, " +
        "because the Repository And Unit of Work template is only an addition template. " +
        "Code of the entity classes is still generated by the EF Core template.";
      repositoryTemplateDescriptorCS.Category = "Data Access Layer";
      predefinedTemplates.Add(repositoryTemplateDescriptorCS);

      // Linking the repository template under the MVC Controller template forms a chain of
      // subsidiaries: MVC Controller, then Repository And Unit of Work, then EF Core.
      if (MVCControllerDescriptorCS != null)
        MVCControllerDescriptorCS.SubsidiaryTemlates.Add(repositoryTemplateDescriptorCS);


      // The VB set mirrors the C# set with its own resource names. Its Name matches the value
      // GetDefaultTemplateName returns for VB.
      PredefinedTemplateDescriptor templateDescriptorVB = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.DbContext.tmpl"));
      templateDescriptorVB.Name = "EF Core Visual Basic";
      templateDescriptorVB.DisplayName = "EF Core";
      templateDescriptorVB.Description = "Use this template to generate classes for an Entity Framework Core model.";
      templateDescriptorVB.DefaultAction = TemplateDescriptorAction.Add;
      templateDescriptorVB.Category = "Data Access Layer";
      predefinedTemplates.Add(templateDescriptorVB);

      PredefinedTemplateDescriptor repositoryTemplateDescriptorVB = new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(EntityContextModel).Assembly, "EntityDeveloper.Templates.VB.RepositoryAndUnitOfWork.tmpl"));
      repositoryTemplateDescriptorVB.Name = "Repository And Unit of Work Visual Basic";
      repositoryTemplateDescriptorVB.DisplayName = "Repository And Unit of Work";
      repositoryTemplateDescriptorVB.Description = "Use this template to generate Repositories and a Unit of Work for an Entity Framework Core model.";
      repositoryTemplateDescriptorVB.DefaultAction = TemplateDescriptorAction.Add;
      repositoryTemplateDescriptorVB.SubsidiaryTemlates.Add(templateDescriptorVB);
      repositoryTemplateDescriptorVB.SubsidiaryTemlatesDescription = "When adding this template to the model, the predefined EF Core template will be added automatically, " +
        "because the Repository And Unit of Work template is only an addition template. " +
        "Code of the entity classes is still generated by the EF Core template.";
      repositoryTemplateDescriptorVB.Category = "Data Access Layer";
      predefinedTemplates.Add(repositoryTemplateDescriptorVB);

      if (MVCControllerDescriptorVB != null)
        MVCControllerDescriptorVB.SubsidiaryTemlates.Add(repositoryTemplateDescriptorVB);


      return predefinedTemplates;
    }

    public override string GetNullableType(bool nullable, object targetType, TypeNameBehavior behavior, ModelCodeProvider modelCodeProvider)
    {
      string targetTypeValue;
      // An EntityDataType is first mapped to its .NET type name; any other value uses its ToString
      // text, and a null value throws there.
      if (targetType is EntityDataType)
        targetTypeValue = EntityDataTypeUtils.ToNetType((EntityDataType)targetType).ToString();
      else
      {
        targetTypeValue = targetType.ToString();
        // Everything from the first comma on is dropped, so "System.Int32, mscorlib" becomes
        // "System.Int32" before the code provider applies nullability.
        int commaIndex = targetTypeValue.IndexOf(',');
        if (commaIndex >= 0)
          targetTypeValue = targetTypeValue.Substring(0, commaIndex).TrimEnd();
      }

      return modelCodeProvider.GetNullableType(nullable, targetTypeValue, behavior);
    }

    public override string FormatPropertyValue(object targetType, object value, ModelCodeProvider modelCodeProvider, DefaultValueBehavior behavior)
    {
      // Values are formatted against the .NET type an EntityDataType maps to, so the base
      // formatter receives a .NET type in place of the model's own type.
      if (targetType is EntityDataType)
        return base.FormatPropertyValue(EntityDataTypeUtils.ToNetType((EntityDataType)targetType), value, modelCodeProvider, behavior);

      return base.FormatPropertyValue(targetType, value, modelCodeProvider, behavior);
    }

    public override bool IsSynchronizationMappingSupported { get { return false; } }

    public override bool IsStorageModelSupported { get { return false; } }

    public override bool IsComplexTypeSupported { get { return true; } }

    /// <summary>
    /// TPT is reported as supported only from EF Core 5 on, by ordering of the version enum; a
    /// model that is not an EntityContextModel throws at the cast.
    /// </summary>
    public override bool IsTptSupported(ContextModel model)
    {
      return ((EntityContextModel)model).Settings.EntityFrameworkCoreVersion >= EntityFrameworkCoreVersion.Version5;
    }

    public override bool IsTpcSupported(ContextModel model)
    {
      // TPC is reported as supported only from EF Core 7 on, by the same enum comparison.
      return ((EntityContextModel)model).Settings.EntityFrameworkCoreVersion >= EntityFrameworkCoreVersion.Version7;
    }

    public override bool IsManyToManySupported(ContextModel model)
    {
      // Many-to-many shares the EF Core 5 threshold used by TPT.
      return ((EntityContextModel)model).Settings.EntityFrameworkCoreVersion >= EntityFrameworkCoreVersion.Version5;
    }

    public override bool IsForeignKeyColumnNamingSupported { get { return false; } }

    public override bool IsClassTransformationSupported { get { return true; } }

    public override bool GetEnumSupported(ContextModel model)
    {
      return true;
    }

    public override bool IsClassEntitySetSupported { get { return true; } }

    public override bool IsDerivedClassHasOwnEntitySet { get { return true; } }

    public override bool IsQueryExecutionSupported { get { return true; } }

    public override bool IsTextQuerySupported { get { return false; } }

    public override bool IsMethodSupported { get { return true; } }

    public override bool GetMethodResultTypeMappingDetailsSupported(ContextModel model)
    {
      return true;
    }

    public override bool IsCRUDSupported { get { return false; } }

    public override bool IsPropertyFacetsSupported { get { return false; } }

    public override bool IsTableSplittingSupported { get { return true; } }

    public override bool IsTriggersSupported { get { return true; } }

    /// <summary>
    /// FileFilters pairs this extension with a filter string in the description|pattern form used
    /// by file dialogs.
    /// </summary>
    public override string[] FileExtensions { get { return new string[] { ".efml" }; } }

    public override string[] FileFilters { get { return new string[] { "Devart EF Core (*.efml)|*.efml" }; } }

    public override string OrmDescription { get { return "EF Core"; } }

    public override Type ContextType { get { throw new NotImplementedException(); } }

    public override string GetProviderFromStream(System.IO.Stream stream)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Being sealed, this property cannot be overridden further and stays fixed to the shared
    /// EntityFrameworkCoreProvider instance.
    /// </summary>
    public sealed override IOrmUsageInfo OrmEvalInfo
    {
      get
      {
        return EntityFrameworkCoreProvider.Instance;
      }
    }
    /// <summary>
    /// Database providers are read from shared configuration under this descriptor's
    /// ConfigurationSectionName.
    /// </summary>
    public override List<string> GetDatabaseProviders()
    {
      return EdGenericConfiguration.Instance.GetDatabaseProviders(ConfigurationSectionName);
    }

    public override bool SupportOutProviders
    {
      get
      {
        return true;
      }
    }
  }
}
