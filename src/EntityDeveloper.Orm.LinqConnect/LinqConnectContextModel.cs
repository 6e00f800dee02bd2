using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  // The model of a LinqConnect data context: it makes the LinqConnect kinds of properties,
  // associations, inheritances and methods.
  [DataContract(IsReference = true)]
  public class LinqConnectContextModel : LinqContextModel
  {
    // The types a property or a method result may have: shown name -> CLR type name.
    private static readonly Dictionary<string, string> dataTypes = new Dictionary<string, string>
    {
      { "Boolean", "System.Boolean" },
      { "Byte", "System.Byte" },
      { "Byte[]", "System.Byte[]" },
      { "Char", "System.Char" },
      { "DateTime", "System.DateTime" },
      { "DateTimeOffset", "System.DateTimeOffset" },
      { "Decimal", "System.Decimal" },
      { "Double", "System.Double" },
      { "Guid", "System.Guid" },
      { "Int16", "System.Int16" },
      { "Int32", "System.Int32" },
      { "Int64", "System.Int64" },
      { "Object", "System.Object" },
      { "SByte", "System.SByte" },
      { "Single", "System.Single" },
      { "String", "System.String" },
      { "TimeSpan", "System.TimeSpan" },
      { "UInt16", "System.UInt16" },
      { "UInt32", "System.UInt32" },
      { "UInt64", "System.UInt64" },
      { "XElement", "System.Xml.Linq.XElement" }
    };

    // The model's validator (the context model's validator runs in the background).
    public new AsyncModelValidator Validator
    {
      // The cast assumes the base validator is an AsyncModelValidator; any other kind throws
      // InvalidCastException here.
      get { return (AsyncModelValidator)base.Validator; }
    }

    // The code templates the model's descriptor offers.
    public List<PredefinedTemplateDescriptor> PredefinedModelGeneratedTemplates
    {
      // Asked of the model descriptor on every read; the list is not kept.
      get { return Services.GetModelDescriptor(this).GetPredefinedTemplates(); }
    }

    public override string RuntimeProviderName
    {
      get { return "Devart.Data.Linq"; }
    }

    /// <summary>
    /// The same text as RuntimeProviderName.
    /// </summary>
    public override string RuntimeProviderAssemblyName
    {
      get { return "Devart.Data.Linq"; }
    }

    public override Dictionary<string, string> DataTypes
    {
      // One static dictionary is shared by every model, so a change made through DataTypes shows
      // in all of them.
      get { return dataTypes; }
    }

    public override Property CreateNewProperty()
    {
      LinqConnectProperty property = new LinqConnectProperty();
      InitPropertyDefaultFacetsValues(property);
      // A new property's concurrency check follows the DefaultConcurrencyCheck setting: Always
      // when it is on, Never when it is off.
      property.UpdateCheck = Settings.DefaultConcurrencyCheck ? LinqUpdateCheck.Always : LinqUpdateCheck.Never;
      return property;
    }

    public override Association CreateNewAssociation()
    {
      LinqConnectAssociation association = new LinqConnectAssociation();
      // The association is tied to this model before it is handed out.
      association.IntitializeModel(this);
      return association;
    }

    public override Inheritance CreateNewInheritance()
    {
      LinqConnectInheritance inheritance = new LinqConnectInheritance();
      inheritance.IntitializeModel(this);
      return inheritance;
    }

    public override Method CreateNewMethod()
    {
      LinqConnectMethod method = new LinqConnectMethod();
      method.ContextModel = this;
      return method;
    }
  }
}
