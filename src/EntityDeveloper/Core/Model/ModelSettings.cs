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

    // The same setting under the spelling of its file attribute (its C is Cyrillic), which the
    // EntityDAC plug-in uses.
    [Browsable(false)]
    public bool UseDatabaseСomments
    {
      get { return UseDatabaseComments; }
      set { UseDatabaseComments = value; }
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
      set { databaseFirstSettings = value; }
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

    public void AddTemplate(ModelTemplate template)
    {
      templates.Add(template);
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

    // The generator that identity properties without their own generator use.
    [DataMember] private IdGenerator defaultIdentityGenerator;

    public IdGenerator DefaultIdentityGenerator
    {
      get { return defaultIdentityGenerator; }
      set { Change(ref defaultIdentityGenerator, value, "DefaultIdentityGenerator"); }
    }

    [DataMember] private TargetFramework targetFramework = TargetFramework.Net45;
    [DataMember] private bool preserveSchemaName = true;
    [DataMember] private bool detectManyToManyAssociations = true;
    [DataMember] private bool connectionStringInAppConfig = true;
    [DataMember] private string appConnectionStringName;
    [DataMember] private bool regenareteConnectionStringInAppConfig = true;
    [DataMember] private bool validateOnBuild = true;
    [DataMember] private bool executeProcedures;
    [DataMember] private bool addComplexTypesToDiagram;
    [DataMember] private bool? useNullParameterValues;
    [DataMember] private bool saveConnection = true;
    [DataMember] private ConnectionStorage connectionStorage = ConnectionStorage.Model;
    [DataMember] private bool defaultUnicode;
    [DataMember] private int? defaultLength;
    [DataMember] private int? defaultPrecision;
    [DataMember] private int? defaultScale;
    [DataMember] private bool defaultConcurrencyCheck;

    // The framework the generated code is built for.
    public TargetFramework TargetFramework
    {
      get { return targetFramework; }
      set { Change(ref targetFramework, value, "TargetFramework"); }
    }

    // Classes made from tables keep the table's schema name.
    public bool PreserveSchemaName
    {
      get { return preserveSchemaName; }
      set { Change(ref preserveSchemaName, value, "PreserveSchemaName"); }
    }

    // Link tables holding only the keys of two tables become many-to-many associations.
    public bool DetectManyToManyAssociations
    {
      get { return detectManyToManyAssociations; }
      set { Change(ref detectManyToManyAssociations, value, "DetectManyToManyAssociations"); }
    }

    // The connection string is written to the project's config file under AppConnectionStringName.
    public bool ConnectionStringInAppConfig
    {
      get { return connectionStringInAppConfig; }
      set { Change(ref connectionStringInAppConfig, value, "ConnectionStringInAppConfig"); }
    }

    public string AppConnectionStringName
    {
      get { return appConnectionStringName; }
      set { Change(ref appConnectionStringName, value, "AppConnectionStringName"); }
    }

    // The config file's connection string is written again on each generation.
    public bool RegenareteConnectionStringInAppConfig
    {
      get { return regenareteConnectionStringInAppConfig; }
      set { Change(ref regenareteConnectionStringInAppConfig, value, "RegenareteConnectionStringInAppConfig"); }
    }

    // The model is validated before its code is generated.
    public bool ValidateOnBuild
    {
      get { return validateOnBuild; }
      set { Change(ref validateOnBuild, value, "ValidateOnBuild"); }
    }

    // Procedures are run when the model is made from the database, to learn their result sets.
    public bool ExecuteProcedures
    {
      get { return executeProcedures; }
      set { Change(ref executeProcedures, value, "ExecuteProcedures"); }
    }

    public bool AddComplexTypesToDiagram
    {
      get { return addComplexTypesToDiagram; }
      set { Change(ref addComplexTypesToDiagram, value, "AddComplexTypesToDiagram"); }
    }

    // Null: not decided (the caller's default applies).
    public bool? UseNullParameterValues
    {
      get { return useNullParameterValues; }
      set { Change(ref useNullParameterValues, value, "UseNullParameterValues"); }
    }

    // The model's connection is kept, in the place ConnectionStorage names.
    public bool SaveConnection
    {
      get { return saveConnection; }
      set { Change(ref saveConnection, value, "SaveConnection"); }
    }

    public ConnectionStorage ConnectionStorage
    {
      get { return connectionStorage; }
      set { Change(ref connectionStorage, value, "ConnectionStorage"); }
    }

    // New properties take part in the concurrency check (optimistic locking).
    public bool DefaultConcurrencyCheck
    {
      get { return defaultConcurrencyCheck; }
      set { Change(ref defaultConcurrencyCheck, value, "DefaultConcurrencyCheck"); }
    }

    // Defaults for generated database columns (model first).
    public bool DefaultUnicode
    {
      get { return defaultUnicode; }
      set { Change(ref defaultUnicode, value, "DefaultUnicode"); }
    }

    public int? DefaultLength
    {
      get { return defaultLength; }
      set { Change(ref defaultLength, value, "DefaultLength"); }
    }

    public int? DefaultPrecision
    {
      get { return defaultPrecision; }
      set { Change(ref defaultPrecision, value, "DefaultPrecision"); }
    }

    public int? DefaultScale
    {
      get { return defaultScale; }
      set { Change(ref defaultScale, value, "DefaultScale"); }
    }

    // The version of the program that wrote the model file; null when the file does not say.
    [Browsable(false)]
    public System.Version EntityDeveloperVersion { get; set; }

    // The connection string name offered for a model that has none yet.
    public static string GetDefaultAppConnectionStringName(string modelName)
    {
      return (modelName ?? string.Empty) + "ConnectionString";
    }

    // Set when the model file was written by a version older than 3.50, whose files the
    // serializers read with the old rules.
    [Browsable(false)]
    public bool ModelSerializedEDLessThen350 { get; set; }
  }
}
