using System.Collections.Generic;
using EntityDeveloper.Linq.Serialization;
using EntityDeveloper.Linq.UpdatingServices;
using EntityDeveloper.ModelServices;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.Linq
{
  // The LinqConnect ORM (.lqml): the LINQ base with the LinqConnect model, its serializer,
  // dialogs, database-first builder, model-first mapper and converter (TPT, many-to-many link
  // tables) and query execution.
  public class LinqConnectModelDescriptor : LinqModelDescriptor
  {
    public override string OrmDescription
    {
      get { return "Devart LinqConnect"; }
    }

    public override IOrmUsageInfo OrmEvalInfo
    {
      get { return LinqConnectProvider.Instance; }
    }

    protected override ContextModel CreateContextModelInstance()
    {
      return new LinqConnectContextModel();
    }

    protected override ModelDialogProvider CreateDialogProvider()
    {
      return new DialogProvider();
    }

    protected override EntityDeveloper.Serialization.ModelSerializer CreateModelSerializer()
    {
      return new LinqConnectModelSerializer();
    }

    protected override ModelBuilder CreateModelBuilder(ContextModel contextModel)
    {
      return new LinqConnectModelBuilder(contextModel);
    }

    protected override SchemaModelServices CreateModelServices(ContextModel contextModel)
    {
      return new LinqConnectModelServices(contextModel);
    }

    protected override ModelQueryExecutorService CreateQueryExecutorService()
    {
      return new LinqModelQueryExecutorService();
    }

    public override ModelMapper CreateModelMapper(ContextModel contextModel)
    {
      return new LinqConnectModelMapper((LinqConnectContextModel)contextModel);
    }

    public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model)
    {
      return new LinqConnectModelToDbObjectConverter(model);
    }

    // The model's mapper (table and column names, server types) follows the model's edits.
    public override bool IsSynchronizationMappingSupported
    {
      get { return true; }
    }

    // The C# template is the only one shipped; it serves every language asked for.
    public override string GetDefaultTemplateName(ModelLanguage language)
    {
      return "LinqConnect C#";
    }

    // The LINQ C# template of the LINQ base assembly, for this ORM's runtime.
    public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
    {
      List<PredefinedTemplateDescriptor> templates = base.GetPredefinedTemplates();
      templates.Add(new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(LinqContextModel).Assembly, "EntityDeveloper.Templates.CS.Linq.tmpl"))
      {
        Name = "LinqConnect C#",
        DisplayName = "LinqConnect",
        Description = "Use this template to generate the data context and entity classes of a LinqConnect model.",
        DefaultAction = TemplateDescriptorAction.Add,
        Category = "Data Access Layer"
      });
      return templates;
    }

    public override bool IsTptSupported(ContextModel model)
    {
      return true;
    }
  }
}
