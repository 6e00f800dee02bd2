using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
  // A code generation template used by a model: predefined (text held in memory) or a file, with
  // the values the model gives to the template's properties.
  [DataContract(IsReference = true)]
  public class ModelTemplate : NotifiedPropertyObjectBase
  {
    [DataMember] private string name = string.Empty;
    [DataMember] private string fileName = string.Empty;
    [DataMember] private TemplateType type;
    [DataMember] private bool isUsed = true;
    [DataMember] private readonly List<ObjectPropertyValue> properties = new List<ObjectPropertyValue>();
    protected string templateText;
    protected Template template;
    private ContextModel model;

    public ModelTemplate(ContextModel model)
    {
      this.model = model;
    }

    public ModelTemplate(string name, TemplateType type, ContextModel model)
      : this(model)
    {
      Name = name;
      this.type = type;
    }

    // A predefined template, by its descriptor's display name and name.
    public ModelTemplate(string displayName, string predefinedTemplateName, ContextModel model)
      : this(predefinedTemplateName, TemplateType.Predefined, model)
    {
      DisplayName = displayName;
      PredefinedTemplateDescriptor predefined = model.GetModelDescriptor().GetPredefinedTemplates().Find(t => t.Name == predefinedTemplateName);
      if (predefined != null)
        templateText = predefined.TemplateText;
    }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public ContextModel Model
    {
      get { return model; }
      set { model = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value ?? string.Empty; }
    }

    // The predefined template (its descriptor's name) this one runs; empty for a template file.
    public string PredefinedTemplateName
    {
      get { return type == TemplateType.Predefined ? name : string.Empty; }
    }

    public TemplateType Type
    {
      get { return type; }
      set { type = value; }
    }

    public string FileName
    {
      get { return fileName; }
      set { fileName = value ?? string.Empty; }
    }

    // The template file path; a relative one is taken from the model file's folder.
    public string FullFileName
    {
      get
      {
        if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName) || model == null || string.IsNullOrEmpty(model.FullFileName))
          return fileName;
        return Path.Combine(Path.GetDirectoryName(model.FullFileName), fileName);
      }
    }

    public string TemplateText
    {
      get
      {
        if (templateText == null && type != TemplateType.Predefined && File.Exists(FullFileName))
          templateText = File.ReadAllText(FullFileName);
        return templateText ?? string.Empty;
      }
      set { templateText = value; }
    }

    public bool IsUsed
    {
      get { return isUsed; }
      set
      {
        if (isUsed != value)
        {
          SendPropertyChanging("IsUsed");
          isUsed = value;
          SendPropertyChanged("IsUsed");
        }
      }
    }

    // Whether the template runs on generation (the same switch as IsUsed).
    public bool Enabled
    {
      get { return IsUsed; }
      set { IsUsed = value; }
    }

    public List<ObjectPropertyValue> Properties
    {
      get { return properties; }
    }

    // The parsed template: parsed from TemplateText on first read (includes are taken from the
    // template file's folder) and kept; null while the template text could not be parsed.
    public Template TemplateObject
    {
      get
      {
        if (template == null)
        {
          TemplateTranslator.Instance.TemplateTextResolve += Instance_TemplateTextResolve;
          try
          {
            template = TemplateTranslator.Instance.Parse(TemplateText, string.IsNullOrEmpty(FullFileName) ? null : Path.GetDirectoryName(FullFileName));
          }
          catch (TemplateParsingException)
          {
          }
          finally
          {
            TemplateTranslator.Instance.TemplateTextResolve -= Instance_TemplateTextResolve;
          }
        }
        return template;
      }
      set { template = value; }
    }

    // The text of an include that is one of the model's predefined include templates (matched
    // by name, without extension); null for the others, which are read from their files.
    protected string Instance_TemplateTextResolve(object sender, TemplateTextResolveEventArgs args)
    {
      if (model == null)
        return null;
      string name = Path.GetFileNameWithoutExtension(args.FileName);
      PredefinedTemplateDescriptor include = model.PredefinedIncludeTemplates.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
      return include != null ? include.TemplateText : null;
    }

    public bool IsValid
    {
      get { return TemplateObject != null; }
    }

    public override string ToString()
    {
      return name;
    }
  }
}
