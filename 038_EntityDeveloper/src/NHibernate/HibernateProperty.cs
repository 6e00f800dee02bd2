/*
 * Holds the NHibernate-specific settings of one model property in data-contract serialized fields
 * and exposes them to the property grid. Each plain setting's setter does nothing on an equal
 * value; otherwise it calls SendPropertyChanging before the store and SendPropertyChanged after
 * it. The Type and PrimaryKey setters enforce rules on complex-type keys and version types,
 * throwing EDApplicationException before anything changes. Kind classifies the property from the
 * parent class's key and version state and from whether its type is complex or an enum, and the
 * PropertyKind attributes name the kinds each setting belongs to. The column-mapping methods read
 * and write entries of PropertyMapping.SpecificSource keyed by PropertyMappingKey, recursing
 * through complex-type members with an extended key path.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using EntityDeveloper.Mapping;

using Devart.Common.Design;
using Devart.Shell.Interfaces;

namespace EntityDeveloper.NHibernate
{
  /// <summary>
  /// Represents the NHibernate entity model property.
  /// </summary>
  [DataContract(IsReference=true)]
  [TypeConverter(typeof(HibernatePropertyConverter))]
  [KnownType(typeof(HibernateColumn))]
  [KnownType(typeof(HibernatePropertyMapping))]
  public class HibernateProperty : MapableProperty
  {
    #region Fields

    /// <summary>
    /// Null means no access strategy is chosen, matching the property's DefaultValue(null); the
    /// Access setter turns Backfield into Property, so the setter never stores Backfield.
    /// </summary>
    [DataMember]
    private HibernateAccessMode? access;
    [DataMember]
    private MemberAccess getterModifier;
    [DataMember]
    private MemberAccess setterModifier;
    [DataMember]
    private bool insert;
    [DataMember]
    private bool update;
    [DataMember]
    private bool optimisticLock;
    [DataMember]
    private HibernatePropertyGenerated generated;
    [DataMember]
    private string unsavedValue;
    [DataMember]
    private bool lazy;
    /// <summary>
    /// Kept even when the parent class does not allow joins; the JoinTable getter then reports null
    /// while this field keeps its value.
    /// </summary>
    [DataMember]
    private HibernateJoinTable joinTable;
    [DataMember]
    private string prefix;
    [DataMember]
    private bool naturalId;
    /// <summary>
    /// Null means no storage mode is chosen, matching DefaultValue(null) on EnumStorageMode.
    /// </summary>
    [DataMember]
    private HibernateEnumStorageMode? enumStorageMode;
    /// <summary>
    /// Hidden by the UserConverterType getter for complex types, but still stored and copied.
    /// </summary>
    [DataMember]
    private string userConverterType;

    #endregion

    #region Constructors
    
    /// <summary>
    /// Sets the values the DefaultValue attributes declare (no inheritance modifier, public getter
    /// and setter, String type, insert, update and optimistic lock on); every other field keeps its
    /// CLR default of false or null.
    /// </summary>
    public HibernateProperty() : base()
    {
      inheritanceModifier = MemberInheritanceModifier.None;
      getterModifier = MemberAccess.Public;
      setterModifier = MemberAccess.Public;
      type = HibernateType.String;
      insert = true;
      update = true;
      optimisticLock = true;
    }
    #endregion

    #region Copy properties

    #region CopyProperty()
    /// <summary>
    /// Copies property values.
    /// </summary>
    protected override Property CopyProperty(Property destProperty)
    {
      // The base copies the shared property state first; this method then adds the NHibernate
      // fields, so both halves reach the same destination.
      base.CopyProperty(destProperty);
      // The destination must be a HibernateProperty, or this cast throws InvalidCastException
      // before any NHibernate field is copied.
      HibernateProperty dest = (HibernateProperty)destProperty;
      
      dest.access = this.access;
      dest.getterModifier = this.getterModifier;
      dest.setterModifier = this.setterModifier;
      dest.insert = this.insert;
      dest.update = this.update;
      dest.optimisticLock = this.optimisticLock;
      dest.generated = this.generated;
      dest.unsavedValue = this.unsavedValue;
      dest.lazy = this.lazy;
      dest.joinTable = this.joinTable;
      dest.prefix = this.prefix;
      dest.naturalId = this.naturalId;
      dest.userConverterType = this.userConverterType;
      dest.enumStorageMode = this.enumStorageMode;

      // Returns the same object it was given, now filled in.
      return dest;
    }
    #endregion

    #endregion

    #region Name Property

    /// <summary>
    /// Gets or sets a text that represents the name of a ModelObject
    /// </summary>
    /// <value>
    /// The name
    /// </value>
    public override string Name
    {
      get { return base.Name; }
      set { base.Name = value; }
    }

    #endregion

    #region InheritanceModifier Prpoerty

    /// <summary>
    /// Indicates the Inheritance level of the resident property.
    /// </summary>
    [DefaultValue(MemberInheritanceModifier.None)]
    public new MemberInheritanceModifier InheritanceModifier
    {
      // Pass-through to the base member; only the DefaultValue(None) attribute differs, and it
      // matches the constructor's initial value.
      get { return base.InheritanceModifier; }
      set { base.InheritanceModifier = value; }
    }
    #endregion

    #region GetterModifier
    [Browsable(true)]
    [Category("Code Generation")]
    [DisplayName("Getter Modifier")]
    [Description("Determines access for the property Getter.")]
    [DefaultValue(MemberAccess.Public)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public MemberAccess GetterModifier
    {
      get { return this.getterModifier; }
      set 
      {
        // The comparison makes an assignment of the current value a no-op, so no change
        // notifications are sent for it; the other setters in this class follow the same pattern.
        if (this.getterModifier != value)
        {
          this.SendPropertyChanging("GetterModifier");
          this.getterModifier = value;
          this.SendPropertyChanged("GetterModifier");
        }
      }
    }
    #endregion

    #region SetterModifier

    [Browsable(true)]
    [Category("Code Generation")]
    [DisplayName("Setter Modifier")]
    [Description("Determines access for the property Setter.")]
    [DefaultValue(MemberAccess.Public)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public MemberAccess SetterModifier
    {
      get { return this.setterModifier; }
      set 
      {
        if (this.setterModifier != value)
        {
          this.SendPropertyChanging("SetterModifier");
          this.setterModifier = value;
          this.SendPropertyChanged("SetterModifier");
        }
      }
    }

    #endregion

    #region Type Property
    /// <summary>
    /// The Hibernate data type
    /// </summary>
    [TypeConverter(typeof(System.ComponentModel.StringConverter))]
    [Editor(typeof(HibernatePropertyTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue(HibernateType.String)]    
    public override object Type
    {
      get 
      { 
        // Holds either a HibernateType value or another type object, such as the complex or enum
        // types tested in the setter.
        return base.Type; 
      }
      set 
      {
        HibernateType hType;
        bool mso;

        // Text typed into the grid, where the StringConverter is in use, becomes a HibernateType
        // when HibernateTypes.TryParse accepts it; the mso result is ignored, and a string that
        // does not parse goes on unchanged.
        if (value is string && HibernateTypes.TryParse((string)value, out hType, out mso))
        {
          value = hType;
        }

        // On object operands this compares references, so a newly boxed HibernateType equal to the
        // current one still counts as a change and goes through the checks below.
        if (value != base.Type)
        {
          // The checks run only when the parent is a HibernateClass; under any other parent the
          // value is stored unchecked.
          HibernateClass hClass = this.ParentClass as HibernateClass;
          if (hClass != null)
          {
            // A key property can take a complex type only if CheckPrimaryKey passes; when it
            // throws, the old type is kept.
            if (this.PrimaryKey && value is HibernateComplexType)
            {
              CheckPrimaryKey((HibernateComplexType)value);
            }

            // The version property may only switch to a type CheckVersionType accepts, for example
            // Int64, but not String.
            if (hClass.VersionProperty == this)
            {
              CheckVersionType(value);
            }
          }

          // Reached only after every check has passed, so a rejected type never becomes visible.
          base.Type = value;
        }
      }
    }
    #endregion

    #region UserConverterType

    [Category("General")]
    [DefaultValue(null)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("User Converter Type")]
    [Description("The assembly-qualified name of the custom converter for the property value. The converter class must implement the IUserType interface.")]
    [PropertyKind(HibernatePropertyKind.Id |
                      HibernatePropertyKind.Version |
                      HibernatePropertyKind.Property |
                      HibernatePropertyKind.KeyProperty |
                      HibernatePropertyKind.Enum)]
    public string UserConverterType
    {
      // Complex-typed properties report an empty string; the setter still writes the field and
      // compares against the field, not against this getter.
      get { return IsComplexType ? "" : this.userConverterType; }
      set
      {
        if (value != this.userConverterType)
        {
          this.SendPropertyChanging("UserConverterType");
          this.userConverterType = value;
          this.SendPropertyChanged("UserConverterType");
        }
      }
    }

    #endregion

    #region EnumStorageMode

    [Category("General")]
    [DefaultValue(null)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Enum Storage Mode")]
    [TypeConverter(typeof(EnumStorageModeConverter))]
    [Description("Determines how enum values are stored in the database - numeric or textual.")]
    [PropertyKind(HibernatePropertyKind.Enum)]
    public HibernateEnumStorageMode? EnumStorageMode
    {
      get { return enumStorageMode; }
      set
      {
        // Compares nullable values, so a change from null to a mode, or from a mode to null,
        // counts as a change.
        if (value != enumStorageMode)
        {
          this.SendPropertyChanging("EnumStorageMode");
          enumStorageMode = value;
          this.SendPropertyChanged("EnumStorageMode");

        }
      }
    }

    #endregion    

    #region Version

    [Category("General")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(ScalarKeyConverter))]
    [DefaultValue(false)]
    [MergableProperty(false)]
    [DisplayName("Version")]
    [Description("Specifies that this property holds the row version.")]
    public bool Version
    {
      get
      {
        // No field of its own: the answer comes from whether the parent HibernateClass points at
        // this instance as its VersionProperty.
        HibernateClass parentClass = ParentClass as HibernateClass;
        return parentClass != null && parentClass.VersionProperty == this;
      }
      set
      {
        // With no HibernateClass parent the assignment is ignored; true makes this the class's
        // single version property, replacing any other, and false sets that slot to null.
        HibernateClass parentClass = ParentClass as HibernateClass;
        if (parentClass != null)
        {
          if (value)
          {
            parentClass.VersionProperty = this;
          }
          else
          {
            parentClass.VersionProperty = null;
          }
        }
      }
    }

    #endregion

    #region NaturalId

    [Category("General")]
    [DefaultValue(false)]
    [DisplayName("Natural Id")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(NonPrimaryVersionConverter))]
    [Description("Specifies that this property is natural identifier of the class.")]
    public bool NaturalId
    {
      // Only stored here; unlike PrimaryKey and Type, nothing in this class checks the flag
      // against other properties.
      get { return this.naturalId; }
      set
      {
        if (value != this.naturalId)
        {
          this.SendPropertyChanging("NaturalId");
          this.naturalId = value;
          this.SendPropertyChanged("NaturalId");
        }
      }
    }

    #endregion

    #region Column Property
    [Category("Source")]
    [MergableProperty(false)]
    [DisplayName("Column")]
    [Description("The database column corresponding this property")]
    [Editor(typeof(HibernateColumnEditor), typeof(UITypeEditor))]
    [PropertyKind(HibernatePropertyKind.Id |
                  HibernatePropertyKind.Version |
                  HibernatePropertyKind.Property |
                  HibernatePropertyKind.KeyProperty |
                  HibernatePropertyKind.Enum)]
    public HibernateColumn Column
    {
      // Needs PropertyMapping.Source to be a HibernateColumn; any other source type makes this
      // cast throw.
      get { return (HibernateColumn)PropertyMapping.Source; }
    }
    #endregion

    #region Insert
    [Category("Updating")]
    [DefaultValue(true)]
    [DisplayName("Insert")]
    [Description("Specifies that the mapped columns should be included in SQL INSERT statement.")]
    [PropertyKind(HibernatePropertyKind.Property |
                      HibernatePropertyKind.Enum |
                      HibernatePropertyKind.Component)]
    public bool Insert
    {
      get { return this.insert; }
      set
      {
        if (value != this.insert)
        {
          this.SendPropertyChanging("Insert");
          this.insert = value;
          this.SendPropertyChanged("Insert");
        }
      }
    }
    #endregion

    #region Update

    [Category("Updating")]
    [DefaultValue(true)]
    [DisplayName("Update")]
    [Description("Specifies that the mapped columns should be included in SQL UPDATE statement.")]
    [PropertyKind(HibernatePropertyKind.Property |
                  HibernatePropertyKind.Enum |
                  HibernatePropertyKind.Component)]
    public bool Update
    {
      get { return this.update; }
      set
      {
        if (value != this.update)
        {
          this.SendPropertyChanging("Update");
          this.update = value;
          this.SendPropertyChanged("Update");
        }
      }
    }

    #endregion

    #region Formula
    [Category("Source")]
    [DisplayName("Formula")]
    [Description("SQL expression that defines the value for a computed property.")]
    [PropertyKind(HibernatePropertyKind.Property | HibernatePropertyKind.Enum)]
    public string Formula
    {
      // The formula is kept on the mapped column, not on this property, so it follows Column and
      // needs a column to exist.
      get { return this.Column.Formula; }
      set
      {
        this.Column.Formula = value;
      }
    }
    #endregion 

    #region Access
    
    [Category("General")]
    [DefaultValue(null)]
    [DisplayName("Access")]
    [Description("The strategy used for accessing the property value.")]
    [TypeConverter(typeof(NullableAccessModeConverter))]
    public HibernateAccessMode? Access
    {
      get { return access; }
      set
      {
        // Backfield is changed to Property before the comparison, so assigning Backfield while
        // Property is stored sends no notifications.
        if (value == HibernateAccessMode.Backfield)
          value = HibernateAccessMode.Property;

        // Compares nullable values, so clearing the strategy back to null also counts as a change.
        if (value != access)
        {
          SendPropertyChanging("Access");
          access = value;
          SendPropertyChanged("Access");
        }
      }
    }

    #endregion 

    #region Lazy

    [Category("General")]
    [Description("Specifies that a value of this property should be lazy loaded.")]
    [DefaultValue(false)]
    [DisplayName("Lazy")]
    public bool Lazy
    {
      get { return this.lazy; }
      set
      {
        if (value != this.lazy)
        {
          this.SendPropertyChanging("Lazy");
          this.lazy = value;
          this.SendPropertyChanged("Lazy");
        }
      }
    }
    #endregion

    #region OptimisticLock
    [Category("Updating")]
    [Description("Specifies that updates to this property do or do not require acquisition of the optimistic lock.")]
    [DefaultValue(true)]
    [DisplayName("OptimisticLock")]
    [PropertyKind(HibernatePropertyKind.Property |
                      HibernatePropertyKind.Enum |    
                      HibernatePropertyKind.Component)]
    public bool OptimisticLock
    {
      get { return this.optimisticLock; }
      set
      {
        if (value != this.optimisticLock)
        {
          this.SendPropertyChanging("OptimisticLock");
          this.optimisticLock = value;
          this.SendPropertyChanged("OptimisticLock");
        }
      }
    }
    #endregion

    #region Generated
    [Category("General")]
    [TypeConverter(typeof(PropertyGeneratedConverter))]
    [DefaultValue(HibernatePropertyGenerated.Never)]
    [DisplayName("Generated By Database")]
    [Description("Specifies that this property value is actually generated by the database.")]
    [PropertyKind(HibernatePropertyKind.Version |
                  HibernatePropertyKind.Property |     
                      HibernatePropertyKind.Enum)]
    public HibernatePropertyGenerated Generated
    {
      get { return this.generated; }
      set
      {
        if (value != this.generated)
        {
          this.SendPropertyChanging("Generated");
          this.generated = value;
          this.SendPropertyChanged("Generated");
        }
      }
    }
    #endregion

    #region PrimaryKey
    /// <summary>
    /// Specifies that this property is (part of) the primary key.
    /// </summary>
    [Category("General")]
    [MergableProperty(false)]
    [TypeConverter(typeof(VersionFreeKeyConverter))]
    [DisplayName("Primary Key")]
    [Description("Specifies that this property is (part of) the primary key.")]    
    public override bool PrimaryKey
    {
      get { return base.PrimaryKey; }
      set
      {
        // Compares with the base field directly; assigning the current value skips both the checks
        // and the notifications.
        if (primaryKey != value)
        {
          // Checks run only when the property becomes a key inside a class; clearing the key, or
          // setting it with no parent, is always allowed.
          if (value && ParentClass != null)
          {
            // A property for which IsComplexParent is true is refused as a key, and the message
            // names it by Name.
            if (IsComplexParent)
            {
              throw new EDApplicationException(
                String.Format(
                  "The '{0}' property cannot be entity key.",
                  Name));
            }

            // A complex-typed key goes through CheckPrimaryKey, which allows no other key
            // properties and no nested complex members.
            if (IsComplexType)
            {
              CheckPrimaryKey((HibernateComplexType)Type);
            }
            else if (ParentClass.Properties.Count(p => p != this && p.PrimaryKey && p.IsComplexType) > 0)
            {
              // A scalar property cannot join a key that is already of a complex type: with
              // Address as a complex key, marking Id as key throws here.
              throw new EDApplicationException(
                String.Format(
                  "Cannot create the primary key because the class already have complex type key.",
                  ""));
            }
          }

          // Reached only when the checks pass, so a thrown exception leaves the key flag and the
          // notifications untouched.
          this.SendPropertyChanging("PrimaryKey");
          primaryKey = value;
          this.SendPropertyChanged("PrimaryKey");
        }
      }
    }

    private void CheckPrimaryKey(HibernateComplexType complexType)
    {
      // A complex-type key must be the class's only key: one other key property, for example a
      // scalar Id, is enough to throw.
      if (ParentClass.Properties.Count(p => p != this && p.PrimaryKey ) > 0)
      {
        throw new EDApplicationException(
          String.Format(
            "Cannot create the complex type primary key because the class already have a primary key.",
            ""));
      }

      // Only the complex type's direct members are examined; any one of them that is itself
      // complex rules the type out as a key.
      if (complexType.Properties.Count(p => p.IsComplexType) > 0)
      {
        throw new EDApplicationException(
          String.Format(
            "Complex type that have a complex type property cannot be used for primary key.",
            ""));
      }
    }
    
    #endregion

    #region CheckVersionType

    public void CheckVersionType(object type)
    {
      // Stays false unless the type, after unwrapping an enum, is one of the seven accepted
      // HibernateType values.
      bool correct = false;

      // An enum is judged by its underlying data type, so an enum stored as Int32 passes and one
      // stored as String fails.
      if (type is HibernateEnumType)
      {
        type = ((HibernateEnumType)type).HibernateUnderlyingDataType;
      }

      // Complex types, other type objects and null all fail this test and so are rejected below.
      if (type is HibernateType)
      {
        switch ((HibernateType)type)
        {
          case HibernateType.Binary:
          case HibernateType.Int16:
          case HibernateType.Int32:
          case HibernateType.Int64:
          case HibernateType.Ticks:
          case HibernateType.TimeSpan:
          case HibernateType.Timestamp:
            correct = true;
            break;
        }
      }
      
      // Throws rather than returning a result; callers such as the Type setter depend on the
      // exception to stop the assignment.
      if (!correct)
        throw new EDApplicationException("Version property may be of type Int64, Int32, Int16, Ticks, Timestamp, TimeSpan, or Binary.");
    }

    #endregion

    #region IdGenerator
    [Category("Primary Key")]
    [Browsable(true)]
    [TypeConverter(typeof(IdGeneratorConverter))]
    [DisplayName("Generator")]
    [PropertyKind(HibernatePropertyKind.Id)]
    public override IdGenerator IdGenerator
    {
      get { return base.IdGenerator; }
      set { base.IdGenerator = value; }
    }
    #endregion

    #region UnsavedValue
    [Category("Primary Key")]
    [DisplayName("Unsaved Value")]
    [Description("A property value that indicates that an instance is newly instantiated (unsaved).")]
    [TypeConverter(typeof(UnsavedValueConverter))]
    [PropertyKind(HibernatePropertyKind.Id |
                      HibernatePropertyKind.Version)]
    public string UnsavedValue
    {
      get { return this.unsavedValue; }
      set
      {
        if (value != this.unsavedValue)
        {
          this.SendPropertyChanging("UnsavedValue");
          this.unsavedValue = value;
          this.SendPropertyChanged("UnsavedValue");
        }
      }
    }
    
    #endregion

    #region JoinTable
    [Category("Source")]
    [DefaultValue(null)]
    [DisplayName("Join Table")]
    [Description("A table this property belongs.")]
    [Editor(typeof(JoinTableSelectorEditor), typeof(UITypeEditor))]
    [PropertyKind(HibernatePropertyKind.Property |
                  HibernatePropertyKind.Enum |
                  HibernatePropertyKind.Component)]
    public HibernateJoinTable JoinTable
    {
      get 
      {
        // The join table is reported only when the parent is a HibernateClass whose AllowsJoin
        // returns true; otherwise the getter yields null, though the field is kept.
        HibernateClass hParent = ParentClass as HibernateClass;
        if (hParent != null && hParent.AllowsJoin())
          return joinTable;
        else
          return null;
      }
      set
      {
        if (value != joinTable)
        {
          this.SendPropertyChanging("JoinTable");
          joinTable = value;
          this.SendPropertyChanged("JoinTable");
        }
      }
    }
    #endregion

    #region Prefix Property
    /// <summary>
    /// Specifies the column name prefix for the property.
    /// </summary>
    [Category("Source")]
    [DisplayName("Prefix")]
    [Description("A prefix that is added to the column names.")]
    [PropertyKind(HibernatePropertyKind.CompositeId |
                  HibernatePropertyKind.Component)]
    public string Prefix
    {
      get { return prefix; }
      set
      {
        if (value != prefix)
        {
          this.SendPropertyChanging("Prefix");
          prefix = value;
          this.SendPropertyChanged("Prefix");
        }
      }
    }
    #endregion

    #region Kind/Extension Properties

    [Browsable(false)]
    public HibernatePropertyKind Kind
    {
      get
      {
        // Key and version kinds are worked out only under a HibernateClass parent; under any other
        // parent the property falls through to Component, Enum or Property.
        HibernateClass hParentClass = ParentClass as HibernateClass;
        if (hParentClass != null)
        {
          if (PrimaryKey)
          {
            if (IsComplexType)
              return HibernatePropertyKind.CompositeId;
            else
            {
              // Counts the other key properties: with none, this is the sole Id, and with one or
              // more, every key part is a KeyProperty; an enum key adds the Enum flag, for example
              // Id | Enum.
              if (hParentClass.Properties.Count(p => p != this && p.PrimaryKey) == 0) // Id
                return HibernatePropertyKind.Id | (IsEnumType ? HibernatePropertyKind.Enum : 0);
              else
                return HibernatePropertyKind.KeyProperty | (IsEnumType ? HibernatePropertyKind.Enum : 0);
            }
          }
          else
          {
            // The Version kind is reachable only for properties outside the key, since key
            // properties return above.
            if (hParentClass.VersionProperty == this)
              return HibernatePropertyKind.Version;
          }
        }

        // Properties that are neither key nor version are classified by type: complex types become
        // Component, enums become Enum, and the rest become Property.
        if (IsComplexType)
          return HibernatePropertyKind.Component;
        if (IsEnumType)
          return HibernatePropertyKind.Enum;          

        return HibernatePropertyKind.Property;
      }
    }

    /// <summary>
    /// This and the facet members below are pass-throughs whose Browsable(false) hides them from
    /// the property grid.
    /// </summary>
    [Browsable(false)]
    public new int MaxLength
    {
      get { return base.MaxLength; }
      set { base.MaxLength = value; }
    }

    [Browsable(false)]
    public new int Precision
    {
      get { return base.Precision; }
      set { base.Precision = value; }
    }

    [Browsable(false)]
    public new int Scale
    {
      get { return base.Scale; }
      set { base.Scale = value; }
    }

    [Browsable(false)]
    public new bool FixedLength
    {
      get { return base.FixedLength; }
      set { base.FixedLength = value; }
    }

    [Browsable(false)]
    public new bool Unicode
    {
      get { return base.Unicode; }
      set { base.Unicode = value; }
    }

    [Browsable(false)]
    public new string DefaultValue
    {
      get { return base.DefaultValue; }
      set { base.DefaultValue = value; }
    }

    #endregion

    #region CreatePropertyMapping

    protected override PropertyMappingBase CreatePropertyMapping()
    {
      return new HibernatePropertyMapping(this);
    }

    #endregion

    #region GetColumn
    /// <summary>
    /// Gets a column mapped to the key.
    /// </summary>
    public HibernateColumn GetColumn(PropertyMappingKey key)
    {
      // A null key is replaced by one constructed from null, so the lookups below always have a
      // key object.
      if (key == null)
      {
        key = new PropertyMappingKey(null);
      }

      // For a scalar reached through a path that starts at a HibernateProperty and ends at a
      // HibernateRelationProperty, the exact path is tried first and then a key made of only that
      // final relation property.
      if (!IsComplexType && key.PropertyPath.Count > 0 && key.PropertyPath[0] is HibernateProperty && key.PropertyPath.Last() is HibernateRelationProperty)
      {
        PropertyMappingValue propertyMapping = PropertyMapping.SpecificSource[key];
        if (propertyMapping != null)
        {
          return (HibernateColumn)propertyMapping.Column;
        }
      
        // For example, a full path of [Address, Owner] that has no entry here falls back to the
        // key [Owner].
        PropertyMappingKey mappingKey = new PropertyMappingKey(new Object[] { key.PropertyPath.Last() });

        propertyMapping = PropertyMapping.SpecificSource[mappingKey];
        if (propertyMapping != null)
        {
          return (HibernateColumn)propertyMapping.Column;
        }
      }

      // Used when the path does not qualify or neither specific lookup finds an entry.
      return (HibernateColumn)PropertyMapping.GetSource(key);
    }
    #endregion

    #region SetColumn

    /// <summary>
    /// Sets a column that is associated with the key.
    /// </summary>
    public void SetColumn(HibernateColumn column, PropertyMappingKey key, Class owner)
    {
      // Any entry already stored for the key is removed first, so adding the new mapping does not
      // leave two entries for one key.
      PropertyMapping.SpecificSource.Remove(key);

      PropertyMappingValue mapping = new PropertyMappingValue(key, owner, this, column);

      PropertyMapping.SpecificSource.Add(mapping);
    }

    #endregion

    #region GetColumns
    /// <summary>
    /// Gets columns this property is mapped to.
    /// </summary>
    public void GetColumns(PropertyMappingKey key, IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns, bool includeRelationProperties)
    {
      // A scalar property adds one pair for its key, and only when GetColumn returns a column; a
      // complex property adds nothing itself and delegates to its members.
      ComplexType complexType = Type as ComplexType;
      if (complexType == null)
      {
        HibernateColumn currentColumn = GetColumn(key);
        if (currentColumn != null)
        {
          columns.Add(new KeyValuePair<PropertyMappingKey, HibernateColumn>(key, currentColumn));
        }
      }
      else
      {
        // Extends the path with this property, so the member Street of complex property Address is
        // looked up under the path [Address].
        key = new PropertyMappingKey(key.PropertyPath, this);

        foreach (HibernateProperty hProperty in complexType.Properties)
        {
          hProperty.GetColumns(key, columns, includeRelationProperties);
        }

        // Relation properties of the complex type are added only on request, and only those with
        // Generate set that are not parents of a components collection.
        if (includeRelationProperties)
        {
          foreach (HibernateRelationProperty hRelationProperty in complexType.RelationProperties.Where(p => p.Generate && !((HibernateRelationProperty)p).IsParentOfComponentsCollection))
          {
            hRelationProperty.GetColumns(columns, key);
          }
        }
      }
    }

    #endregion

    #region SetColumns

    /// <summary>
    /// Sets columns this property is mapped to.
    /// </summary>
    public bool SetColumns(PropertyMappingKey key, Class owner, IList<HibernateColumn> columns, ref int index)
    {
      ComplexType complexType = Type as ComplexType;
      if (complexType == null)
      {
        // The list has run out: false tells the caller that not every scalar could get a column.
        if (index >= columns.Count)
        {
          return false;
        }

        // Takes the next column and advances the shared index, so members are assigned columns
        // left to right in declaration order.
        SetColumn(columns[index++], key, owner);
        return true;
      }
      else
      {
        // Builds the same extended key path as GetColumns, so the keys written here match the keys
        // read there.
        key = new PropertyMappingKey(key.PropertyPath, this);

        foreach (HibernateProperty hProperty in complexType.Properties)
        {
          // Stops at the first member that runs out; with members Street and City and one column,
          // Street gets it and index becomes 1, then City returns false, and Street's assignment
          // is kept.
          if (!hProperty.SetColumns(key, owner, columns, ref index))
          {
            return false;
          }
        }

        return true;
      }
    }

    #endregion

    #region GetDefaultColumnName

    public string GetDefaultColumnName()
    {
      // Uses the property's own name and key flag; an empty complex-type name is passed because
      // this path does not supply one.
      return ComposeColumnName(Name, PrimaryKey, "");
    }

    internal string ComposeColumnName(string propertyName, bool primaryKey, string complexTypeName)
    {
      // Without a model there are no naming settings, so the result is an empty string.
      if (Model == null)
        return string.Empty;

      string columnName = propertyName;

      // Key naming takes precedence: a key property that also has IsComplexParent set is named by
      // the primary-key rule, never by the complex-type rule.
      if (primaryKey)
      {
        columnName = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(propertyName, ParentClass.Name);
      }
      else if (IsComplexParent)
      {
        columnName = Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName(propertyName, ParentClass.Name, complexTypeName);
      }
      
      // Every composed name, including the plain property name, passes through the model's
      // database member naming rules before it is returned.
      return NamesValidator.GetValidName(columnName, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
    }
    #endregion

    #region Overridden Members

    /// <summary>
    /// Always false: these properties map scalar or complex values, not relations.
    /// </summary>
    public override bool IsAssociation
    {
      get { return false; }
    }

    protected override Validator CreateValidator()
    {
      return new NoOpValidator(this);
    }

    [Browsable(false)]
    public override bool ValidateValueCanBeEdit
    {
      get 
      {
        // Binary, BinaryBlob, Type and Serializable values cannot be edited; any other
        // HibernateType, and any non-HibernateType type such as an enum or complex type, is left
        // to the base.
        if (this.Type is HibernateType)
        {
          HibernateType hibType = (HibernateType)this.Type;
          if (hibType == HibernateType.Binary || 
              hibType == HibernateType.BinaryBlob || 
              hibType == HibernateType.Type || 
              hibType == HibernateType.Serializable)
          {
            return false;
          }
        }
        return base.ValidateValueCanBeEdit; 
      }
    }

    [Browsable(false)]
    public override bool ValidateLengthCanBeEdit
    {
      get
      {
        if (this.Type is HibernateType)
        {
          HibernateType hibType = (HibernateType)this.Type;
          // Length is editable only for AnsiString, String and StringClob; every other
          // HibernateType returns false, and non-HibernateType types are left to the base.
          if (hibType != HibernateType.AnsiString &&
              hibType != HibernateType.String &&
              hibType != HibernateType.StringClob)
          {
            return false;
          }
        }
        return base.ValidateLengthCanBeEdit;
      }
    }

    #endregion

  }
}
