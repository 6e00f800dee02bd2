using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  // What classes and complex types share: a list of properties, a namespace and a shape color.
  [DataContract(IsReference = true)]
  public abstract class BaseClass : AttributedModelObject, IDiagramShapeRepresentation, ICodeElement
  {
    /// <summary>
    /// DataContractSerializer skips constructors, so after loading this collection holds whatever
    /// the stored data supplies.
    /// </summary>
    [DataMember]
    protected Devart.ObjectModel.ObservableCollection<Property> properties;
    [DataMember]
    private ClassAccess access = ClassAccess.Public;
    [DataMember]
    private string nameSpace = string.Empty;
    [DataMember]
    private Color shapeColor = Color.Empty;

    protected BaseClass()
    {
      properties = new Devart.ObjectModel.ObservableCollection<Property>();
    }

    [Category("Code Generation")]
    [DisplayName("Access")]
    [Description("Specifies the access level of the type.")]
    [DefaultValue(ClassAccess.Public)]
    public ClassAccess Access
    {
      get { return access; }
      set
      {
        if (access != value)
        {
          SendPropertyChanging("Access");
          access = value;
          SendPropertyChanged("Access");
        }
      }
    }

    [Category("Code Generation")]
    [DisplayName("Namespace")]
    [Description("The namespace of the type; empty means the model's namespace.")]
    [DefaultValue("")]
    public virtual string Namespace
    {
      // A stored null reads as empty.
      get { return nameSpace ?? string.Empty; }
      set
      {
        // The comparison goes through the getter, so setting "" over a null namespace sends no
        // change events.
        if (Namespace != value)
        {
          SendPropertyChanging("Namespace");
          nameSpace = value;
          SendPropertyChanged("Namespace");
        }
      }
    }

    // True when a method of the model returns this type, alone or among its result types.
    [Browsable(false)]
    public bool IsMethodReturnType
    {
      get
      {
        if (Model == null)
          return false;
        foreach (Method method in Model.Methods)
          if (method.ReturnType == this || (method.ReturnType is System.Collections.IList && ((System.Collections.IList)method.ReturnType).Contains(this)))
            return true;
        return false;
      }
    }

    [Browsable(false)]
    public virtual string NamespaceUsed
    {
      get
      {
        // With no model an empty namespace stays empty, and Namespace never returns null.
        if (!string.IsNullOrEmpty(Namespace) || Model == null)
          return Namespace;
        return Model.GetDefaultNamespace();
      }
    }

    [Browsable(false)]
    // The name qualified with its namespace, or with defaultNamespace when the namespace is empty.
    public static string GetFullName(string name, string ns, string defaultNamespace = null)
    {
      // GetFullName("Order", "", "Shop") gives "Shop.Order". If both namespaces are empty it gives
      // just "Order".
      if (string.IsNullOrEmpty(ns))
        ns = defaultNamespace;
      return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
    }

    public virtual string FullName
    {
      get
      {
        string ns = NamespaceUsed;
        return string.IsNullOrEmpty(ns) ? Name : ns + "." + Name;
      }
    }

    [Category("Appearance")]
    [DisplayName("Shape Color")]
    [Description("The fill color of the shape on diagrams.")]
    public Color ShapeColor
    {
      // An empty stored color means the default, so an override of GetDefaultShapeColor changes
      // every unset shape. The setter compares through this getter, so assigning the current
      // default to an unset color stores nothing.
      get { return shapeColor.IsEmpty ? GetDefaultShapeColor() : shapeColor; }
      set
      {
        if (ShapeColor != value)
        {
          SendPropertyChanging("ShapeColor");
          shapeColor = value;
          SendPropertyChanged("ShapeColor");
        }
      }
    }

    [Browsable(false)]
    public Color DefaultShapeColor
    {
      get { return GetDefaultShapeColor(); }
    }

    protected virtual Color GetDefaultShapeColor()
    {
      return Color.FromArgb(216, 228, 248);
    }

    [Browsable(false)]
    public Collection<Property> Properties
    {
      get { return properties; }
    }

    [Browsable(false)]
    public Collection<RelationProperty> RelationProperties
    {
      get
      {
        // A new collection is built on every get, so adding to it leaves the model unchanged. An
        // association with this class at both ends adds both ends.
        Devart.ObjectModel.ObservableCollection<RelationProperty> result = new Devart.ObjectModel.ObservableCollection<RelationProperty>();
        if (Model != null)
          foreach (Association association in Model.Associations)
          {
            if (association.Child.RelationClass == this)
              result.Add(association.Parent);
            if (association.Parent.RelationClass == this)
              result.Add(association.Child);
          }
        return result;
      }
    }

    public void InitializeModel(ContextModel model)
    {
      IntitializeModel(model);
    }

    public virtual void AddProperty(Property property)
    {
      // ParentClass is set before the add, so collection-change listeners already see it.
      property.ParentClass = this;
      properties.Add(property);
    }

    public virtual void InsertProperty(int index, Property property)
    {
      property.ParentClass = this;
      properties.Insert(index, property);
    }

    public virtual bool RemoveProperty(Property property)
    {
      // ParentClass is not reset on removal.
      return properties.Remove(property);
    }

    internal virtual Property AddNewProperty()
    {
      Property prop = contextModel.CreateNewProperty();
      AddProperty(prop);
      return prop;
    }

    // Splits "schema.prefix_name" style class names: the schema is the part before the last dot.
    public static void ParseClassName(string value, out string name, out string schema, out string trimPrefix)
    {
      // "dbo.Orders" gives schema "dbo" and name "Orders", while "a.b.C" gives schema "a.b". A
      // null value gives an empty name, and trimPrefix is always empty.
      name = value ?? string.Empty;
      schema = string.Empty;
      trimPrefix = string.Empty;
      int dot = name.LastIndexOf('.');
      if (dot >= 0)
      {
        schema = name.Substring(0, dot);
        name = name.Substring(dot + 1);
      }
    }
  }
}
