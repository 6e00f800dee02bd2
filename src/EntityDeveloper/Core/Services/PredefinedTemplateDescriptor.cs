using System.Collections.Generic;

namespace EntityDeveloper
{
  // A code generation template that an ORM offers ready made, with the templates that adding it
  // brings along.
  public class PredefinedTemplateDescriptor
  {
    private readonly List<PredefinedTemplateDescriptor> subsidiaryTemplates = new List<PredefinedTemplateDescriptor>();

    public PredefinedTemplateDescriptor(string templateText)
    {
      TemplateText = templateText;
    }

    public string TemplateText { get; private set; }

    public string Name { get; set; }

    // The code language of the template's output.
    public ModelLanguage Language { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public string Category { get; set; }

    public TemplateDescriptorAction DefaultAction { get; set; }

    public List<PredefinedTemplateDescriptor> SubsidiaryTemlates
    {
      get { return subsidiaryTemplates; }
    }

    public string SubsidiaryTemlatesDescription { get; set; }

    public override string ToString()
    {
      return DisplayName ?? Name;
    }
  }
}
