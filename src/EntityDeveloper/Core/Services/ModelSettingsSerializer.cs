using System.IO;
using System.Text;
using System.Xml;

namespace EntityDeveloper.Serialization
{
  // Reads and writes the settings file that goes with a model file: the model settings as
  // attributes of the root element, then the configuration, the connection and the generation
  // options as child elements.
  public abstract class ModelSettingsSerializer
  {
    private const string RootElement = "ModelSettings";
    private const string ConnectionElement = "Connection";
    private const string TemplatesElement = "Templates";

    private readonly ContextModel model;
    protected readonly bool isConsole = StartupInfo.IsConsole;

    protected ModelSettingsSerializer(ContextModel model)
    {
      this.model = model;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    // "C:\m\a.edml" keeps its settings in "C:\m\a.edps".
    public static string GetModelSettingsFileName(string modelFileName)
    {
      return Path.ChangeExtension(modelFileName, ".edps");
    }

    public void WriteModelSettings(string fileName)
    {
      using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
      {
        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        writer.WriteStartElement(RootElement);
        WriteModelSettingsOptions(writer);
        WriteConfiguration(writer);
        WriteConnectionString(writer);
        WriteAdditionalGenerationOptions(writer);
        WriteTemplates(writer);
        WriteDiagrams(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    public void ReadModelSettings(string fileName)
    {
      if (!File.Exists(fileName))
        return;
      using (XmlTextReader reader = new XmlTextReader(fileName))
      {
        reader.WhitespaceHandling = WhitespaceHandling.None;
        if (reader.MoveToContent() != XmlNodeType.Element || reader.Name != RootElement)
          return;
        ReadModelSettingsOptions(reader);
        if (reader.IsEmptyElement)
          return;
        int rootDepth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > rootDepth)
        {
          if (reader.NodeType != XmlNodeType.Element)
          {
            reader.Read();
            continue;
          }
          int depth = reader.Depth;
          string name = reader.Name;
          if (name == ConnectionElement)
            ReadConnectionString(reader);
          else if (name == TemplatesElement)
            ReadTemplates(reader);
          else if (name == ModelSettingsTag.Diagrams)
            ReadDiagrams(reader);
          else
          {
            ReadConfiguration(reader);
            ReadAdditionalGenerationOptions(reader);
          }
          // Moves past the element, whatever part of it the readers took.
          if (reader.NodeType == XmlNodeType.Element && reader.Depth == depth && reader.Name == name)
            reader.Skip();
          else
          {
            while (!reader.EOF && reader.Depth > depth)
              reader.Read();
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
              reader.Read();
          }
        }
      }
    }

    protected virtual void WriteModelSettingsOptions(XmlTextWriter writer)
    {
      ModelSettings settings = model.Settings;
      if (!string.IsNullOrEmpty(settings.DefaultNamespace))
        writer.WriteAttributeString("DefaultNamespace", settings.DefaultNamespace);
      if (!string.IsNullOrEmpty(settings.ContextNamespace))
        writer.WriteAttributeString("ContextNamespace", settings.ContextNamespace);
      writer.WriteAttributeString("DetectTPTInheritance", settings.DetectTPTInheritance.ToString());
      if (settings.MigrateDatabaseServer)
        writer.WriteAttributeString("MigrateDatabaseServer", bool.TrueString);
      if (settings.UseDatabaseComments)
        writer.WriteAttributeString("UseDatabaseComments", bool.TrueString);
      // Off for SQLite, whose tables all stand in "main" (the wizard's model page turns it off).
      if (!settings.PreserveSchemaName)
        writer.WriteAttributeString("PreserveSchemaName", bool.FalseString);
    }

    protected virtual void ReadModelSettingsOptions(XmlTextReader reader)
    {
      ModelSettings settings = model.Settings;
      string value = reader.GetAttribute("DefaultNamespace");
      if (value != null)
        settings.DefaultNamespace = value;
      value = reader.GetAttribute("ContextNamespace");
      if (value != null)
        settings.ContextNamespace = value;
      value = reader.GetAttribute("DetectTPTInheritance");
      if (value != null)
        settings.DetectTPTInheritance = bool.Parse(value);
      value = reader.GetAttribute("MigrateDatabaseServer");
      if (value != null)
        settings.MigrateDatabaseServer = bool.Parse(value);
      value = reader.GetAttribute("UseDatabaseComments");
      if (value != null)
        settings.UseDatabaseComments = bool.Parse(value);
      value = reader.GetAttribute("PreserveSchemaName");
      if (value != null)
        settings.PreserveSchemaName = bool.Parse(value);
    }

    protected virtual void WriteConfiguration(XmlTextWriter writer)
    {
    }

    protected virtual void ReadConfiguration(XmlTextReader reader)
    {
    }

    protected virtual void WriteConnectionString(XmlTextWriter writer)
    {
      writer.WriteStartElement(ConnectionElement);
      writer.WriteAttributeString("Provider", model.Connection.ProviderName ?? string.Empty);
      writer.WriteAttributeString("ConnectionString", model.Connection.ConnectionString ?? string.Empty);
      writer.WriteEndElement();
    }

    protected virtual void ReadConnectionString(XmlTextReader reader)
    {
      string provider = reader.GetAttribute("Provider");
      if (!string.IsNullOrEmpty(provider))
        model.Connection.ProviderName = provider;
      string connectionString = reader.GetAttribute("ConnectionString");
      if (connectionString != null)
        model.Connection.ConnectionString = connectionString;
    }

    // The model's templates: by name, kind, file (a template file) and whether they run on generation; a
    // predefined template's text comes from the model's descriptor.
    private void WriteTemplates(XmlTextWriter writer)
    {
      if (model.Settings.Templates.Count == 0)
        return;
      writer.WriteStartElement(TemplatesElement);
      foreach (ModelTemplate template in model.Settings.Templates)
      {
        writer.WriteStartElement("Template");
        writer.WriteAttributeString("Name", template.Name);
        writer.WriteAttributeString("Type", template.Type.ToString());
        if (!string.IsNullOrEmpty(template.FileName))
          writer.WriteAttributeString("FileName", template.FileName);
        writer.WriteAttributeString("IsUsed", template.IsUsed.ToString());
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    private void ReadTemplates(XmlTextReader reader)
    {
      XmlDocument document = new XmlDocument();
      document.Load(reader.ReadSubtree());
      model.Settings.Templates.Clear();
      foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Template"))
      {
        TemplateType type = (TemplateType)System.Enum.Parse(typeof(TemplateType), element.GetAttribute("Type"));
        ModelTemplate template = new ModelTemplate(element.GetAttribute("Name"), type, model) { FileName = element.GetAttribute("FileName") };
        template.IsUsed = !element.HasAttribute("IsUsed") || bool.Parse(element.GetAttribute("IsUsed"));
        if (type == TemplateType.Predefined)
        {
          PredefinedTemplateDescriptor predefined = model.GetModelDescriptor().GetPredefinedTemplates().Find(t => t.Name == template.Name);
          if (predefined != null)
            template.TemplateText = predefined.TemplateText;
        }
        model.Settings.Templates.Add(template);
      }
    }

    // The model's diagrams, by name (their layouts are in view files named after them), and which
    // one opens with the model.
    private void WriteDiagrams(XmlTextWriter writer)
    {
      if (model.Settings.Diagrams.Count == 0)
        return;
      writer.WriteStartElement(ModelSettingsTag.Diagrams);
      foreach (ModelDiagram diagram in model.Settings.Diagrams)
      {
        writer.WriteStartElement(ModelSettingsTag.Diagram);
        writer.WriteAttributeString(ModelSettingsAttribute.Name, diagram.Name);
        if (diagram.DefaultDiagram)
          writer.WriteAttributeString(ModelSettingsAttribute.DefaultDiagram, bool.TrueString);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    private void ReadDiagrams(XmlTextReader reader)
    {
      XmlDocument document = new XmlDocument();
      document.Load(reader.ReadSubtree());
      model.Settings.Diagrams.Clear();
      foreach (XmlElement element in document.DocumentElement.GetElementsByTagName(ModelSettingsTag.Diagram))
        model.Settings.AddDiagram(new ModelDiagram(element.GetAttribute(ModelSettingsAttribute.Name), model) { DefaultDiagram = element.HasAttribute(ModelSettingsAttribute.DefaultDiagram) });
    }

    protected virtual void WriteAdditionalGenerationOptions(XmlTextWriter writer)
    {
    }

    protected virtual void ReadAdditionalGenerationOptions(XmlTextReader reader)
    {
    }
  }
}
