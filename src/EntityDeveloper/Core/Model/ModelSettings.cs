using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
  // Settings of one model kept beside it (the .edps file): naming rules, model-first settings,
  // templates, attribute assemblies and the files the last generation wrote.
  [DataContract(IsReference = true)]
  public class ModelSettings : NotifiedPropertyObjectBase
  {
    [DataMember] protected bool detectTPTInheritance = true;
    [DataMember] private bool migrateDatabaseServer;
    [DataMember] private bool useDatabaseComments;
    [DataMember] private string defaultNamespace = string.Empty;
    [DataMember] private string contextNamespace = string.Empty;
    [DataMember] private DatabaseFirstSettings databaseFirstSettings = new DatabaseFirstSettings();
    [DataMember] private ModelFirstSettings modelFirstSettings;
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<ModelTemplate> templates = new Devart.ObjectModel.ObservableCollection<ModelTemplate>();
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<AttributeAssembly> attributeAssemblies = new Devart.ObjectModel.ObservableCollection<AttributeAssembly>();
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<Property> newClassProperties = new Devart.ObjectModel.ObservableCollection<Property>();
    [DataMember] private readonly List<GeneratedFile> generatedFiles = new List<GeneratedFile>();
    private Devart.ObjectModel.ObservableCollection<ModelDiagram> diagrams;

    private void Change<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }

    protected virtual ModelFirstSettings CreateModelFirstSettings()
    {
      return new ModelFirstSettings();
    }

    public bool DetectTPTInheritance
    {
      get { return detectTPTInheritance; }
      set { Change(ref detectTPTInheritance, value, "DetectTPTInheritance"); }
    }

    // On regenerating the storage, the model is carried over from its previous target server.
    public bool MigrateDatabaseServer
    {
      get { return migrateDatabaseServer; }
      set { Change(ref migrateDatabaseServer, value, "MigrateDatabaseServer"); }
    }

    // The model takes its documentation from the database comments, so comment changes count as
    // differences when the model and the database are compared.
    public bool UseDatabaseComments
    {
      get { return useDatabaseComments; }
      set { Change(ref useDatabaseComments, value, "UseDatabaseComments"); }
    }

    public string DefaultNamespace
    {
      get { return defaultNamespace ?? string.Empty; }
      set { Change(ref defaultNamespace, value, "DefaultNamespace"); }
    }

    public string ContextNamespace
    {
      get { return contextNamespace ?? string.Empty; }
      set { Change(ref contextNamespace, value, "ContextNamespace"); }
    }

    public DatabaseFirstSettings DatabaseFirstSettings
    {
      get { return databaseFirstSettings; }
    }

    public ModelFirstSettings ModelFirstSettings
    {
      get
      {
        if (modelFirstSettings == null)
          modelFirstSettings = CreateModelFirstSettings();
        return modelFirstSettings;
      }
    }

    public Devart.ObjectModel.ObservableCollection<ModelTemplate> Templates
    {
      get { return templates; }
    }

    public Devart.ObjectModel.ObservableCollection<AttributeAssembly> AttributeAssemblies
    {
      get { return attributeAssemblies; }
    }

    // Properties that every new class gets.
    public Devart.ObjectModel.ObservableCollection<Property> NewClassProperties
    {
      get { return newClassProperties; }
    }

    // The diagrams of the model (their layouts live in view files beside the model).
    public Devart.ObjectModel.ObservableCollection<ModelDiagram> Diagrams
    {
      get { return diagrams ?? (diagrams = new Devart.ObjectModel.ObservableCollection<ModelDiagram>()); }
    }

    public void AddDiagram(ModelDiagram diagram)
    {
      Diagrams.Add(diagram);
    }

    public List<GeneratedFile> GeneratedFiles
    {
      get { return generatedFiles; }
    }

    // Set when the model file was written by a version older than 3.50, whose files the
    // serializers read with the old rules.
    [Browsable(false)]
    public bool ModelSerializedEDLessThen350 { get; set; }
  }
}
