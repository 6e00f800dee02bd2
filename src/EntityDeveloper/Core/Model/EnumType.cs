using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // An enumeration declared in the model, with its members and underlying integral type.
  [DataContract(IsReference = true)]
  public abstract class EnumType : AttributedModelObject, IDiagramShapeRepresentation, ICodeElement
  {
    /// <summary>
    /// Access, IsFlag and IsExternal start at Public, false and false, the same values their
    /// DefaultValue attributes name.
    /// </summary>
    [DataMember] private ClassAccess access = ClassAccess.Public;
    [DataMember] private bool isFlag;
    [DataMember] private bool isExternal;
    /// <summary>
    /// The type is kept as its full name so it serializes as text; UnderlyingType turns it back
    /// into a Type.
    /// </summary>
    [DataMember] private string underlyingTypeName = typeof(int).FullName;
    [DataMember] private string nameSpace = string.Empty;
    [DataMember] private Color shapeColor = Color.Empty;
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<EnumTypeMember> members = new Devart.ObjectModel.ObservableCollection<EnumTypeMember>();

    /// <summary>
    /// Notifies only on a real change, compared with Equals. Setting the value already held sends
    /// neither PropertyChanging nor PropertyChanged.
    /// </summary>
    private void Change<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }

    [Category("Code Generation")]
    [DefaultValue(ClassAccess.Public)]
    public ClassAccess Access
    {
      get { return access; }
      set { Change(ref access, value, "Access"); }
    }

    [Category("Code Generation")]
    [DisplayName("Flags")]
    [DefaultValue(false)]
    public bool IsFlag
    {
      get { return isFlag; }
      set { Change(ref isFlag, value, "IsFlag"); }
    }

    [Category("Code Generation")]
    [DisplayName("External")]
    [DefaultValue(false)]
    public bool IsExternal
    {
      get { return isExternal; }
      set { Change(ref isExternal, value, "IsExternal"); }
    }

    [Category("Code Generation")]
    [DisplayName("Underlying Type")]
    public Type UnderlyingType
    {
      // A name that Type.GetType can't resolve falls back to int, so this never returns null.
      get { return Type.GetType(underlyingTypeName) ?? typeof(int); }
      set
      {
        // Null is stored as int, the same default the getter falls back to.
        string typeName = value != null ? value.FullName : typeof(int).FullName;
        Change(ref underlyingTypeName, typeName, "UnderlyingType");
      }
    }

    [Category("Code Generation")]
    [DefaultValue("")]
    public virtual string Namespace
    {
      // A null given to the setter reads back as an empty string.
      get { return nameSpace ?? string.Empty; }
      set { Change(ref nameSpace, value, "Namespace"); }
    }

    [Browsable(false)]
    public virtual string NamespaceUsed
    {
      // An explicit namespace wins. Without one, the model's default is used, or the empty
      // namespace when the enum has no model.
      get { return !string.IsNullOrEmpty(Namespace) || Model == null ? Namespace : Model.GetDefaultNamespace(); }
    }

    [Browsable(false)]
    public virtual string FullName
    {
      // Example: namespace "Sales" and name "Status" give "Sales.Status"; with no namespace the
      // result is just "Status".
      get { return string.IsNullOrEmpty(NamespaceUsed) ? Name : NamespaceUsed + "." + Name; }
    }

    [Category("Appearance")]
    [DisplayName("Shape Color")]
    public Color ShapeColor
    {
      // Color.Empty means no color was chosen, so the default is shown. Setting Color.Empty
      // returns to the default.
      get { return shapeColor.IsEmpty ? DefaultShapeColor : shapeColor; }
      set { Change(ref shapeColor, value, "ShapeColor"); }
    }

    [Browsable(false)]
    public Color DefaultShapeColor
    {
      get { return Color.FromArgb(248, 236, 216); }
    }

    [Browsable(false)]
    public Collection<EnumTypeMember> Members
    {
      get { return members; }
    }

    // The enum's errors: its member names must be identifiers, each used once.
    public virtual System.Collections.Generic.List<string> CheckEnumType()
    {
      System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
      // Names compare case-sensitively, so "A" and "a" are distinct members.
      System.Collections.Generic.HashSet<string> names = new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal);
      foreach (EnumTypeMember member in Members)
      {
        // An invalid name is reported once and never counted as a duplicate.
        if (!NamesValidator.IsValidIdentifier(member.Name))
          result.Add(string.Format("Enum type '{0}' member name '{1}' is not a valid identifier.", Name, member.Name));
        else if (!names.Add(member.Name))
          result.Add(string.Format("Enum type '{0}' has more than one member named '{1}'.", Name, member.Name));
      }
      return result;
    }

    /// <summary>
    /// The back reference is set before the add, so collection listeners already see the member
    /// attached to this enum.
    /// </summary>
    public void AddMember(EnumTypeMember member)
    {
      member.ParentEnum = this;
      members.Add(member);
    }

    public virtual object GetEquivalentOrmType()
    {
      return UnderlyingType;
    }
  }
}
