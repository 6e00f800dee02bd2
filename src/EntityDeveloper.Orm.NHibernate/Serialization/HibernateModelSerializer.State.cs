using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using EntityDeveloper.Serialization;
using EntityDeveloper.TypeResovler;

namespace EntityDeveloper.NHibernate.Serialization
{
  // The state the reading and writing parts of the serializer share.
  public partial class HibernateModelSerializer
  {
    // What is being read or written: the model file, an hbm.xml mapping or the configuration.
    private HibernateSerializerMode serializerMode;

    // The hibernate-mapping defaults of the file being read.
    private MappingDefaults mappingDefaults = new MappingDefaults();

    // The element path being read, innermost on top: errors are logged under it.
    private Stack<ErrorObject> errorStack = new Stack<ErrorObject>();

    private ErrorLog errorLog = new ErrorLog(null, null);

    // Relations, inheritances, joins and filter references read before the objects they name; resolved after the whole input is read.
    private readonly List<PendingComponent> pendingComponents = new List<PendingComponent>();
    private readonly List<InheritanceInfo> inheritanceInfos = new List<InheritanceInfo>();
    private readonly List<JoinKeyHolder> joinTableInfos = new List<JoinKeyHolder>();
    private List<KeyValuePair<FilterKey, ModelObjectBase>> pendingFilters;

    public new HibernateContextModel Model
    {
      get { return (HibernateContextModel)base.Model; }
    }

    // With the log on, a faulty element is logged and skipped; with it off, the first fault throws.
    public bool ErrorLogEnabled { get; set; }

    public ErrorLog ErrorLog
    {
      get { return errorLog; }
    }

    // The assembly that written mappings name instead of the classes' own (the query assembly compiled from the model).
    public string ReplaceAssembly { get; set; }

    // Finds the types of properties a mapping leaves untyped, from the imported assemblies and sources.
    public TypeResolverManager TypeResolverManager { get; set; }

    // The reader of the root element's attributes and children, on the model being read.
    private sealed partial class ReaderContext
    {
      public XmlReader Reader;
      public ModelContext Context;
    }

    // An attribute of a component's parent element: sets the parent reference's property of that name.
    private void ReadExtendedAttribute(XmlReader reader, HibernateParent parent)
    {
      SetCustomAttribute(parent, reader.LocalName, reader.Value);
    }

    // Sets an attribute the reader has no own case for: on the object's property of that name
    // ("not-null" sets NotNull), else it is kept as a custom attribute of a model object.
    private void SetCustomAttribute(object target, string name, string value)
    {
      string prefix = name.Contains(":") ? name.Substring(0, name.IndexOf(':')) : "";
      string localName = name.Substring(name.IndexOf(':') + 1);
      string propertyName = string.Concat(localName.Split('-').Where(s => s.Length > 0).Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1)));
      PropertyDescriptor property = TypeDescriptor.GetProperties(target).Find(propertyName, true);
      if (property != null && !property.IsReadOnly && property.Converter.CanConvertFrom(typeof(string)))
      {
        property.SetValue(target, property.Converter.ConvertFromInvariantString(value));
        return;
      }
      ModelObjectBase modelObject = target as ModelObjectBase;
      if (modelObject != null && prefix != "xmlns" && name != "xmlns")
        modelObject.CustomAttributes.Add(new CustomAttribute { Name = localName, Value = value, NamespacePrefix = prefix });
    }
  }
}
