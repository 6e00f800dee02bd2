/*
 * Complex type for the Entity Framework Core model. It adds an external-type flag and a stored raw
 * SQL query, both kept as DataContract members and both raising change notifications. Assigning
 * Name splits a qualified value into name and namespace. Without its own namespace, the type uses
 * the model's default namespace, and FullName is built from that. Validation uses an
 * EmptyValidator.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
  [DataContract(IsReference = true)]
  public class EntityComplexType : ComplexType, IRawSQLQuery
  {
    #region Fields

    /// <summary>
    /// IsReference on the contract keeps shared references to this type as one object when
    /// serialized.
    /// </summary>
    [DataMember]
    private bool isExternal;
    [DataMember]
    private string rawSQLQuery;    

    #endregion

    #region Constructors

    public EntityComplexType() : base()
    {
      this.isExternal = false;
      this.rawSQLQuery = "";
    }

    #endregion

    #region Properties

    public override string Name
    {
      get { return base.Name; }
      set
      {
        // ParseClassName splits the value into name, namespace and kind. Only the name goes to
        // base.Name, the namespace replaces the current one only when it is non-empty, and the
        // kind is discarded. Assigning the current Name does nothing.
        if (value != this.Name)
        {
          string className, classNamespace, classKind;
          ParseClassName(value, out className, out classNamespace, out classKind);
          base.Name = className;
          if (!string.IsNullOrEmpty(classNamespace))
            base.Namespace = classNamespace;
        }
      }
    }

    #region Base policy properties

    /// <summary>
    /// Modifier is the grid-visible alias for Access. Access is redeclared with new and hidden, so
    /// the grid lists the value only once.
    /// </summary>
    [DisplayName("Modifier")]
    [DefaultValue(ClassAccess.Public)]
    [Category("Code Generation"), Description("Specifies the visibility level of the type.")]
    public ClassAccess Modifier
    {
      get { return this.Access; }
      set { this.Access = value; }
    }

    [Browsable(false)]
    public new ClassAccess Access
    {
      get { return base.Access; }
      set { base.Access = value; }
    }

    #endregion

    #region General

    [Description("Indicates that the complex type is a reference to an external type. " +
"If the value is set to 'True', code generation is disabled for this complex type.")]
    [Category("General")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Is External")]
    [Browsable(true)]
    public bool IsExternal
    {
      get { return this.isExternal; }
      set
      {
        // Notifications fire only on a real change: Changing before the assignment and Changed
        // after it.
        if (this.isExternal != value)
        {
          this.SendPropertyChanging("IsExternal");
          this.isExternal = value;
          this.SendPropertyChanged("IsExternal");
        }
      }
    }

    #endregion

    #region IRawSQLQuery Members

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignOnly(true)]
    public string RawSQLQuery
    {
      get { return this.rawSQLQuery; }
      set
      {
        // Null is stored as an empty string, so the getter never returns null. Assigning null when
        // the value is already empty raises no events.
        if (value == null)
          value = "";
        if (this.rawSQLQuery != value)
        {
          this.SendPropertyChanging("RawSQLQuery");
          this.rawSQLQuery = value;
          this.SendPropertyChanged("RawSQLQuery");
        }
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanEditRawSQLQuery()
    {
      return true;
    }

    #endregion

    [Browsable(false)]
    public override string NamespaceUsed
    {
      get
      {
        // An empty namespace falls back to the model's DefaultNamespace, which requires the model
        // to be an EntityContextModel. Without a model, the type's own value is returned as is.
        if (string.IsNullOrEmpty(this.Namespace) && this.Model != null)
          return ((EntityContextModel)this.Model).DefaultNamespace;
        return this.Namespace;
      }
    }

    [Browsable(false)]
    public override string FullName
    {
      // Uses base.Name with NamespaceUsed, so a type with no namespace of its own gets the model
      // default in its full name.
      get { return GetFullName(base.Name, this.NamespaceUsed); }
    }

    protected override Validator CreateValidator()
    {
      return new EmptyValidator(this);
    }

    #endregion
  }
}
