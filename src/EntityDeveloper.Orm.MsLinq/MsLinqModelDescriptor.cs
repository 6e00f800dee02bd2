using System.Collections.Generic;
namespace EntityDeveloper.Linq
{
  // The LINQ to SQL ORM (.dbml, .lqml): the LINQ base with the LINQ to SQL model.
  public class MsLinqModelDescriptor : LinqModelDescriptor
  {
    public override string OrmDescription
    {
      get { return "LINQ to SQL"; }
    }

    public override IOrmUsageInfo OrmEvalInfo
    {
      get { return MsLinqProviderInfo.Instance; }
    }

    // The model's mapper (table and column names, server types) follows the model's edits.
    public override bool IsSynchronizationMappingSupported
    {
      get { return true; }
    }

    // The C# template is the only one shipped; it serves every language asked for.
    public override string GetDefaultTemplateName(ModelLanguage language)
    {
      return "LINQ to SQL C#";
    }

    // The LINQ C# template of the LINQ base assembly, for this ORM's runtime.
    public override List<PredefinedTemplateDescriptor> GetPredefinedTemplates()
    {
      List<PredefinedTemplateDescriptor> templates = base.GetPredefinedTemplates();
      templates.Add(new PredefinedTemplateDescriptor(GetAssemblyResourceText(typeof(LinqContextModel).Assembly, "EntityDeveloper.Templates.CS.Linq.tmpl"))
      {
        Name = "LINQ to SQL C#",
        DisplayName = "LINQ to SQL",
        Description = "Use this template to generate the data context and entity classes of a LINQ to SQL model.",
        DefaultAction = TemplateDescriptorAction.Add,
        Category = "Data Access Layer"
      });
      return templates;
    }

    protected override ContextModel CreateContextModelInstance()
    {
      return new MsLinqContextModel();
    }
  }
}
