/*
 * Holds the settings of one model property (type, key flag, nullability, Model First facets,
 * display name, id generator and validation rules) as serialized fields behind notifying setters.
 * Each setter goes through Change, which raises the changing and changed notifications only when
 * the value differs. Several getters derive their result from other state: Nullable and
 * IdGenerator depend on PrimaryKey, Model falls back to the parent's model, and the CanBeEdit
 * flags depend on whether Type is a ComplexType or an EnumType. Clone asks the model for a new
 * property, joins it to the model and fills it through CopyProperty.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A property of a class or complex type. Its Type is a CLR type name (string), a ComplexType or
  // an EnumType of the same model.
  [DataContract(IsReference = true)]
  public abstract class Property : AttributedModelObject
  {
    /// <summary>
    /// Null while the property has no owner; Model then reads the stored model instead.
    /// </summary>
    [DataMember] private BaseClass parentClass;
    /// <summary>
    /// Declared object so it can hold either a type name or a model type object. A new property
    /// starts as the name "String".
    /// </summary>
    [DataMember] protected object type = "String";
    [DataMember] protected bool primaryKey;
    [DataMember] protected MemberInheritanceModifier inheritanceModifier;
    /// <summary>
    /// Stored flag only; the Nullable getter reports false for key properties whatever this holds.
    /// </summary>
    [DataMember] protected bool nullable = true;
    /// <summary>
    /// -1 marks maxLength, precision and scale as unset, matching their DefaultValue attributes.
    /// </summary>
    [DataMember] private int maxLength = -1;
    [DataMember] private int precision = -1;
    [DataMember] private int scale = -1;
    [DataMember] private bool unicode;
    [DataMember] private bool fixedLength;
    /// <summary>
    /// Starts empty rather than null, and the getters also turn a null into empty.
    /// </summary>
    [DataMember] private string defaultValue = string.Empty;
    [DataMember] private string displayName = string.Empty;
    [DataMember] private IdGenerator idGenerator;
    [DataMember] protected bool validateRequired;
    [DataMember] private int? validateMinLength;
    [DataMember] private int? validateMaxLength;
    /// <summary>
    /// Kept as strings, so bounds for any value type fit; nothing here parses them.
    /// </summary>
    [DataMember] private string validateMinValue;
    [DataMember] private string validateMaxValue;
    [DataMember] private ValidationFormat validateFormat;
    [DataMember] private string validateExpression;

    /// <summary>
    /// object.Equals decides whether anything happens. Setting MaxLength from -1 to -1 raises
    /// nothing, while -1 to 50 raises "MaxLength" changing before the write and changed after it.
    /// </summary>
    protected void Change<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }

    [Browsable(false)]
    public BaseClass ParentClass
    {
      get { return parentClass; }
      // Notified, so undoing a move between classes gives the property its class back.
      set { Change(ref parentClass, value, "ParentClass"); }
    }

    [Browsable(false)]
    public override ContextModel Model
    {
      // Once the property is attached, the parent's model wins over the stored one.
      get { return parentClass != null ? parentClass.Model : base.Model; }
      // Writes only the stored model, which the getter ignores while parentClass is set.
      set { base.Model = value; }
    }

    [Category("General")]
    [Description("The type of the property.")]
    public virtual object Type
    {
      get { return type; }
      set { Change(ref type, value, "Type"); }
    }

    /// <summary>
    /// Tested on the runtime type of Type, so a string type name is neither complex nor enum.
    /// </summary>
    [Browsable(false)]
    public bool IsComplexType { get { return Type is ComplexType; } }

    [Browsable(false)]
    public bool IsEnumType { get { return Type is EnumType; } }

    /// <summary>
    /// Looks at the owner, not the type: true for a property declared inside a complex type.
    /// </summary>
    [Browsable(false)]
    public bool IsComplexParent { get { return parentClass is ComplexType; } }

    [Browsable(false)]
    public virtual bool IsAssociation { get { return false; } }

    [Browsable(false)]
    public virtual bool CanRemoveFromClass { get { return !PrimaryKey; } }

    [Category("General")]
    [DisplayName("Entity Key")]
    [DefaultValue(false)]
    public virtual bool PrimaryKey
    {
      get { return primaryKey; }
      set { Change(ref primaryKey, value, "PrimaryKey"); }
    }

    // How the generated property overrides or hides the one of the base class.
    [Category("Code Generation")]
    [DisplayName("Inheritance Modifier")]
    [DefaultValue(MemberInheritanceModifier.None)]
    public virtual MemberInheritanceModifier InheritanceModifier
    {
      get { return inheritanceModifier; }
      set { Change(ref inheritanceModifier, value, "InheritanceModifier"); }
    }

    [Category("General")]
    [DefaultValue(true)]
    public virtual bool Nullable
    {
      // Example: nullable true and primaryKey true read as false; clearing primaryKey makes it
      // read true again.
      get { return !PrimaryKey && nullable; }
      // Compares against the stored field, not the reported value, so this can raise events on a
      // key property even though Nullable keeps reading false.
      set { Change(ref nullable, value, "Nullable"); }
    }

    [Category("Model First")]
    [DisplayName("Max Length")]
    [DefaultValue(-1)]
    public virtual int MaxLength
    {
      get { return maxLength; }
      set { Change(ref maxLength, value, "MaxLength"); }
    }

    [Category("Model First")]
    [DefaultValue(-1)]
    public virtual int Precision
    {
      get { return precision; }
      set { Change(ref precision, value, "Precision"); }
    }

    [Category("Model First")]
    [DefaultValue(-1)]
    public virtual int Scale
    {
      get { return scale; }
      set { Change(ref scale, value, "Scale"); }
    }

    [Category("Model First")]
    [DefaultValue(false)]
    public virtual bool Unicode
    {
      get { return unicode; }
      set { Change(ref unicode, value, "Unicode"); }
    }

    [Category("Model First")]
    [DisplayName("Fixed Length")]
    [DefaultValue(false)]
    public virtual bool FixedLength
    {
      get { return fixedLength; }
      set { Change(ref fixedLength, value, "FixedLength"); }
    }

    [Category("Model First")]
    [DisplayName("Default Value")]
    [DefaultValue("")]
    public virtual string DefaultValue
    {
      get { return defaultValue ?? string.Empty; }
      set { Change(ref defaultValue, value, "DefaultValue"); }
    }

    [Category("General")]
    [DisplayName("Display Name")]
    [DefaultValue("")]
    public virtual string DisplayName
    {
      get { return displayName ?? string.Empty; }
      set { Change(ref displayName, value, "DisplayName"); }
    }

    // A key property without a generator of its own takes its class's (database-first builders
    // and the Data Access serializer keep it on the class).
    [Browsable(false)]
    public virtual IdGenerator IdGenerator
    {
      // Example: no own generator, PrimaryKey true and a Class parent with generator G gives G. A
      // ComplexType parent, or PrimaryKey false, gives null.
      get { return idGenerator ?? (PrimaryKey && ParentClass is Class ? ((Class)ParentClass).IdGenerator : null); }
      // Setting null clears only the own generator, so the getter may still return the class's.
      set { Change(ref idGenerator, value, "IdGenerator"); }
    }

    /// <summary>
    /// Only key properties may use a generator under this base rule.
    /// </summary>
    public virtual bool CanUseGenerator()
    {
      return PrimaryKey;
    }

    /// <summary>
    /// These flags only gate editing; switching Type to a complex or enum type leaves the stored
    /// facet values as they were.
    /// </summary>
    public virtual bool MaxLengthCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool PrecisionCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool ScaleCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool UnicodeCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool FixedLengthCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    /// <summary>
    /// Unlike the facets above, a default value stays editable for enum types.
    /// </summary>
    public virtual bool DefaultValueCanBeEdit { get { return !IsComplexType; } }
    public virtual bool PrimaryKeyCanBeEdit { get { return !IsComplexType && !IsComplexParent; } }
    /// <summary>
    /// A key property's nullability is fixed by the Nullable getter, so editing it is blocked.
    /// </summary>
    public virtual bool NullableCanBeEdit { get { return !IsComplexType && !PrimaryKey; } }
    // Whether the property, with its present type, may be part of the key.
    public virtual bool CanBePrimaryKey { get { return PrimaryKeyCanBeEdit; } }

    // The value of an extended property of this name, else of the ordinary property of this name.
    public object GetProperty(string name)
    {
      // Extended properties are checked first, so one named like an ordinary property shadows it
      // here and in SetExtendedProperty.
      ExtendedObjectProperty extended = FindExtendedProperty(name);
      if (extended != null)
        return extended.GetValue(this);
      PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[name];
      // An unknown name returns null rather than throwing.
      return descriptor != null ? descriptor.GetValue(this) : null;
    }

    // Sets the extended property of this name, else the ordinary property of this name.
    public void SetExtendedProperty(string name, object value)
    {
      ExtendedObjectProperty extended = FindExtendedProperty(name);
      if (extended != null)
      {
        // Extended values bypass Change, so notifications are raised here every time, even for an
        // unchanged value.
        SendPropertyChanging(name);
        extended.SetValue(this, value);
        SendPropertyChanged(name);
        return;
      }
      PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[name];
      // Unknown or read-only names throw. Ordinary setters raise their own notifications through
      // Change.
      if (descriptor == null || descriptor.IsReadOnly)
        throw new EDApplicationException(string.Format(InvalidPropertyValueException, name));
      descriptor.SetValue(this, value);
    }

    private ExtendedObjectProperty FindExtendedProperty(string name)
    {
      ExtendedObjectProperties properties = GetExtendedProperties();
      // Without an extended property collection the lookup yields null, and callers fall back to
      // ordinary properties.
      return properties != null ? properties.FindProperty(name) : null;
    }
    /// <summary>
    /// Of the validation settings, only Required stays editable for enum types.
    /// </summary>
    public virtual bool ValidateRequiredCanBeEdit { get { return !IsComplexType; } }
    public virtual bool ValidateLengthCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool ValidateValueCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool ValidateFormatCanBeEdit { get { return !IsComplexType && !IsEnumType; } }
    public virtual bool ValidateExpressionCanBeEdit { get { return !IsComplexType && !IsEnumType; } }

    [Category("Validation")]
    [DefaultValue(false)]
    public bool ValidateRequired
    {
      get { return validateRequired; }
      set { Change(ref validateRequired, value, "ValidateRequired"); }
    }

    [Category("Validation")]
    public int? ValidateMinLength
    {
      get { return validateMinLength; }
      set { Change(ref validateMinLength, value, "ValidateMinLength"); }
    }

    [Category("Validation")]
    public int? ValidateMaxLength
    {
      get { return validateMaxLength; }
      set { Change(ref validateMaxLength, value, "ValidateMaxLength"); }
    }

    [Category("Validation")]
    public string ValidateMinValue
    {
      get { return validateMinValue; }
      set { Change(ref validateMinValue, value, "ValidateMinValue"); }
    }

    [Category("Validation")]
    public string ValidateMaxValue
    {
      get { return validateMaxValue; }
      set { Change(ref validateMaxValue, value, "ValidateMaxValue"); }
    }

    [Category("Validation")]
    [DefaultValue(ValidationFormat.None)]
    public ValidationFormat ValidateFormat
    {
      get { return validateFormat; }
      set { Change(ref validateFormat, value, "ValidateFormat"); }
    }

    [Category("Validation")]
    public string ValidateExpression
    {
      get { return validateExpression; }
      set { Change(ref validateExpression, value, "ValidateExpression"); }
    }

    // Copies this property's settings into destProperty (a new one when null) and returns it.
    protected virtual Property CopyProperty(Property destProperty)
    {
      // The new property comes from this property's Model, so Model must not be null here.
      if (destProperty == null)
        destProperty = Model.CreateNewProperty();
      destProperty.Name = Name;
      // Fields are written directly, so the copy raises no notifications and bypasses the Nullable
      // and IdGenerator getter rules. The same ComplexType or EnumType object ends up shared by
      // both.
      destProperty.type = type;
      destProperty.primaryKey = primaryKey;
      destProperty.nullable = nullable;
      destProperty.maxLength = maxLength;
      destProperty.precision = precision;
      destProperty.scale = scale;
      destProperty.unicode = unicode;
      destProperty.fixedLength = fixedLength;
      destProperty.defaultValue = defaultValue;
      destProperty.displayName = displayName;
      destProperty.validateRequired = validateRequired;
      destProperty.validateMinLength = validateMinLength;
      destProperty.validateMaxLength = validateMaxLength;
      destProperty.validateMinValue = validateMinValue;
      destProperty.validateMaxValue = validateMaxValue;
      destProperty.validateFormat = validateFormat;
      destProperty.validateExpression = validateExpression;
      // Documentation is copied text by text into the destination's own Documentation object.
      // parentClass, inheritanceModifier and idGenerator are not copied by this method.
      destProperty.Documentation.Summary = Documentation.Summary;
      destProperty.Documentation.LongDescription = Documentation.LongDescription;
      return destProperty;
    }

    // The ORMs copy into the new property of their kind that is passed in, joined to this
    // property's model (the model makes it without one) so settings that need the model copy.
    public Property Clone()
    {
      // The clone has no parent class until a caller assigns one.
      Property property = Model.CreateNewProperty();
      property.IntitializeModel(Model);
      return CopyProperty(property);
    }
  }
}
