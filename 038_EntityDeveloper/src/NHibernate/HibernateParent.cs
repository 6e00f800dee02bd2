/*
 * Describes a parent property for an NHibernate model element: its name, whether it is generated,
 * getter and setter access, access strategy and documentation. Each setter raises changing and
 * changed notifications only when the stored value changes. HibernateParentConverter lets the
 * property grid show the object as one expandable line whose text is the name.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.Design;

namespace EntityDeveloper.NHibernate
{
   [TypeConverter(typeof(HibernateParentConverter))]
[DataContract]
  public class HibernateParent : NotifiedPropertyObjectBase
  {
    /// <summary>
    /// Defaults are name "Parent", not generated, a public getter, a private setter, no access
    /// strategy, and a Documentation object tied to this instance.
    /// </summary>
    public HibernateParent()
    {
      this.name = "Parent";

      this.generate = false;
      this.documentation = new Documentation(this);

      this.getterModifier = MemberAccess.Public;
      this.setterModifier = MemberAccess.Private;
    }

    [Description("Name of the parent property.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Name"), Category("General"), MergableProperty(false)]
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        if (name != value)
        {
          // Validation runs before any notification, so an invalid name throws and leaves both the
          // name and any listeners untouched.
          this.CheckIdentifierValue(value);
          SendPropertyChanging("Name");
          name = value;
          SendPropertyChanged("Name");
        }
      }
    }

    private void CheckIdentifierValue(string value)
    {
      // Rejects names that NamesValidator does not accept as identifiers, and names longer than
      // 140 characters. A null or empty name gets its own message.
      if (!NamesValidator.IsValidIdentifier(value) || value.Length > 140)
      {
        if (string.IsNullOrEmpty(value))
        {
          throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
        }
        else
        {
          throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
        }
      }
    }

    [Description("Determines access for the property Getter.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(MemberAccess.Public)]
    [DisplayName("Getter Modifier"), Category("Code Generation"), Browsable(true)]
    public MemberAccess GetterModifier
    {
      get
      {
        return getterModifier;
      }
      set
      {
        if (getterModifier != value)
        {
          SendPropertyChanging("GetterModifier");
          getterModifier = value;
          SendPropertyChanged("GetterModifier");
        }
      }
    }

    [Description("Determines access for the property Setter."), Category("Code Generation")]
    [DefaultValue(MemberAccess.Private), RefreshProperties(RefreshProperties.Repaint)]
    [Browsable(true)]
    [DisplayName("Setter Modifier")]
    public MemberAccess SetterModifier
    {
      get
      {
        return setterModifier;
      }
      set
      {
        if (setterModifier != value)
        {
          SendPropertyChanging("SetterModifier");
          setterModifier = value;
          SendPropertyChanged("SetterModifier");
        }
      }
    }

    [DataMember]
    private MemberAccess getterModifier;

    [DataMember]
    private MemberAccess setterModifier;

    [DataMember]
    private HibernateAccessMode? access;

    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Documentation"), Category("Code Generation"), Description("")]
    public Documentation Documentation
    {
      // Read-only; edits go through the Documentation object created in the constructor.
      get { return documentation; }
    }

    [TypeConverter(typeof(NullableAccessModeConverter))]
    [Description("The strategy used for accessing the property value.")]
    [DisplayName("Access")]
    [DefaultValue(null), Category("General")]
    public HibernateAccessMode? Access
    {
      get { return access; }
      set
      {
        // Backfield is stored as Property, so assigning Backfield when Property is already stored
        // raises no notifications.
        if (value == HibernateAccessMode.Backfield)
        {
          value = HibernateAccessMode.Property;
        }
        if (access != value)
        {
          SendPropertyChanging("Access");
          access = value;
          SendPropertyChanged("Access");
        }
      }
    }

    [DefaultValue(false), RefreshProperties(RefreshProperties.Repaint)]
    [Browsable(true)]
    [DisplayName("Generate"), Category("General")]
    [Description("Determines whether the property should be created in the class.")]
    public bool Generate
    {
      get
      {
        return this.generate;
      }
      set
      {
        if (this.generate != value)
        {
          SendPropertyChanging("Generate");
          this.generate = value;
          SendPropertyChanged("Generate");
        }
      }
    }

    [DataMember]
    private string name;

    [DataMember]
    protected bool generate;

    [DataMember]
    protected Documentation documentation;

    public override string ToString()
    {
      return Name;
    }
  }

  class HibernateParentConverter : ExpandableObjectConverter
  {
    public HibernateParentConverter()
    {
    }

    /// <summary>
    /// Always reports conversion to string as supported; other target types go to
    /// ExpandableObjectConverter.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        // Any value that is not a HibernateParent, null included, is shown as an empty string. A
        // parent is shown as its Name.
        return (value is HibernateParent) ? value.ToString() : "";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
