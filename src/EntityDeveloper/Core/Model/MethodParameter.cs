using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  [DataContract(IsReference = true)]
  public abstract class MethodParameter : AttributedModelObject
  {
    [DataMember] private Method method;
    /// <summary>
    /// Holds either a type name string or a model type such as an EnumType. It starts as the name
    /// "String".
    /// </summary>
    [DataMember] private object type = "String";
    [DataMember] protected ParameterDirection direction = ParameterDirection.Input;
    /// <summary>
    /// -1 for MaxLength, Precision and Scale means no value is set, matching their DefaultValue
    /// attributes.
    /// </summary>
    [DataMember] private int maxLength = -1;
    [DataMember] private int precision = -1;
    [DataMember] private int scale = -1;
    [DataMember] private bool unicode;
    [DataMember] private bool fixedLength;

    /// <summary>
    /// Notifies only on a real change, compared with Equals.
    /// </summary>
    private void Change<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }

    protected MethodParameter()
    {
    }

    protected MethodParameter(string name)
    {
      Name = name;
    }

    [Browsable(false)]
    public bool IsEnumType
    {
      // True only when Type holds a model enum, not a type name.
      get { return type is EnumType; }
    }

    // The method the parameter belongs to (the same as Method).
    [Browsable(false)]
    public Method ParentMethod
    {
      get { return Method; }
      set { Method = value; }
    }

    [Browsable(false)]
    public Method Method
    {
      get { return method; }
      // Unlike the other properties, this setter sends no change notification.
      set { method = value; }
    }

    [Browsable(false)]
    public override ContextModel Model
    {
      // An attached parameter uses its method's model. Its own model is used only while it is
      // detached.
      get { return method != null ? method.Model : base.Model; }
      set { base.Model = value; }
    }

    [Category("General")]
    public virtual object Type
    {
      get { return type; }
      set { Change(ref type, value, "Type"); }
    }

    [Category("General")]
    [DefaultValue(ParameterDirection.Input)]
    public virtual ParameterDirection Direction
    {
      get { return direction; }
      set { Change(ref direction, value, "Direction"); }
    }

    [Category("Model First")]
    [DefaultValue(-1)]
    public int MaxLength { get { return maxLength; } set { Change(ref maxLength, value, "MaxLength"); } }

    [Category("Model First")]
    [DefaultValue(-1)]
    public int Precision { get { return precision; } set { Change(ref precision, value, "Precision"); } }

    [Category("Model First")]
    [DefaultValue(-1)]
    public int Scale { get { return scale; } set { Change(ref scale, value, "Scale"); } }

    [Category("Model First")]
    [DefaultValue(false)]
    public bool Unicode { get { return unicode; } set { Change(ref unicode, value, "Unicode"); } }

    [Category("Model First")]
    [DefaultValue(false)]
    public bool FixedLength { get { return fixedLength; } set { Change(ref fixedLength, value, "FixedLength"); } }
  }
}
