/*
 * Models one scalar or complex-type property of an entity class in the designer, storing its
 * settings as serialized fields and raising change notifications around each real change. The key
 * setters check complex-type rules against the parent class's other properties and throw
 * EDApplicationException when a rule is broken. Several getters return an effective value rather
 * than the stored one: alternate key, constructor parameter, join table and the derived Kind all
 * depend on the property's type, key status or parent class. The mapping methods read and assign
 * database columns through PropertyMappingKey paths, recursing through complex types in the same
 * depth-first order. Model-first helpers build default column names from the model settings, and
 * the validation overrides turn off value or length editing for some data types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.Common;
using Devart.Common;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// The data contract preserves object references, so a join table or column shared by several
  /// properties is serialized once and referenced from the rest.
  /// </summary>
  [TypeConverter(typeof(EntityPropertyConverter))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(EntityPropertyMapping))]
  [KnownType(typeof(EntityColumn))]
  public class EntityProperty : MapableProperty
  {
    [DataMember]
    MemberAccess getterModifier;

    [DataMember]
    MemberAccess setterModifier;

    [DataMember]
    EntityJoinTable joinTable;

    [DataMember]
    string prefix;

    [DataMember]
    bool shadow;

    [DataMember]
    EntityValueGenerated valueGenerated;

    [DataMember]
    bool constructorParameter;

    /// <summary>
    /// A value of -1, set by the constructor, means no key position has been assigned; only
    /// PrimaryKeyIndex changes it, with no range check.
    /// </summary>
    [DataMember]
    int primaryKeyIndex;

    [DataMember]
    bool alternateKey;

    [DataMember]
    string alternateKeyName;

    /// <summary>
    /// This field has no DataMember attribute, so it is not serialized, and CopyProperty does not
    /// copy it; it is reached only through the internal FieldName.
    /// </summary>
    string applicationFieldName;

    public EntityProperty()
    {
      // These defaults match the DefaultValue attributes on the matching properties (Public,
      // String, Never, ""), so a new property shows as unmodified in the property grid.
      this.inheritanceModifier = MemberInheritanceModifier.None;
      this.getterModifier = MemberAccess.Public;
      this.setterModifier = MemberAccess.Public;
      this.type = EntityDataType.String;
      this.shadow = false;
      this.valueGenerated = EntityValueGenerated.Never;
      this.constructorParameter = false;
      this.primaryKeyIndex = -1;
      this.alternateKeyName = "";
    }

    #region ICloneable Members

    /// <summary>
    /// The getter and setter access, join table, prefix, shadow flag, value generation, constructor
    /// parameter, key index and alternate key settings are copied here.
    /// </summary>
    protected override Property CopyProperty(Property destProperty)
    {
      // The base copy runs first for the inherited state. The cast throws InvalidCastException if
      // the destination is not an EntityProperty, and joinTable is copied as a reference, so the
      // copy shares the same join table object.
      base.CopyProperty(destProperty);
      EntityProperty destProp = (EntityProperty)destProperty;

      destProp.getterModifier = getterModifier;
      destProp.setterModifier = setterModifier;
      destProp.joinTable = joinTable;
      destProp.prefix = prefix;
      destProp.shadow = shadow;
      destProp.valueGenerated = valueGenerated;
      destProp.constructorParameter = constructorParameter;
      destProp.primaryKeyIndex = primaryKeyIndex;
      destProp.alternateKey = alternateKey;
      destProp.alternateKeyName = alternateKeyName;

      return destProp;
    }

    #endregion

    public override string Name
    {
      get { return base.Name; }
      set { base.Name = value; }
    }

    [DisplayName("Getter Modifier")]
    [Category("Code Generation")]
    [Description("Determines access for the property Getter.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(MemberAccess.Public)]
    public MemberAccess GetterModifier
    {
      get
      {
        return this.getterModifier;
      }
      set
      {
        // Notifications are raised only when the value actually changes, with Changing before the
        // field is written and Changed after; every setter in this class that raises notifications
        // follows this pattern.
        if (this.getterModifier != value)
        {
          SendPropertyChanging("GetterModifier");

          this.getterModifier = value;

          SendPropertyChanged("GetterModifier");
        }
      }
    }

    [DisplayName("Setter Modifier")]
    [Category("Code Generation")]
    [Description("Determines access for the property Setter.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(MemberAccess.Public)]
    public MemberAccess SetterModifier
    {
      get
      {
        return this.setterModifier;
      }
      set
      {
        if (this.setterModifier != value)
        {
          SendPropertyChanging("SetterModifier");

          this.setterModifier = value;

          SendPropertyChanged("SetterModifier");
        }
      }
    }

    [DefaultValue(EntityDataType.String)]
    [Editor(typeof(EntityPropertyTypeEditor), typeof(UITypeEditor))]
    public override object Type
    {
      get { return base.Type; }
      set
      {
        EntityDataType dataType;
        // A string that parses as an EntityDataType is stored as that enum value, while a string
        // that does not parse is passed on unchanged.
        if (value is string && EntityDataTypeUtils.TryParse((string)value, out dataType))
        {
          value = dataType;
        }

        if (value != this.Type)
        {
          // When a primary-key property of an EntityClass gets a complex type, the class checks
          // run before base.Type is assigned, so a failing check throws and the old type is kept.
          if (this.ParentClass is EntityClass && this.PrimaryKey)
          {
            if (value is EntityComplexType)
            {
              CheckPrimaryKeyComplexTypes((EntityComplexType)value);
            }
          }

          base.Type = value;
        }
      }
    }

    [DisplayName("Column")]
    [PropertyKind(EntityPropertyKind.Id | EntityPropertyKind.KeyProperty | EntityPropertyKind.Version | EntityPropertyKind.Property | EntityPropertyKind.Enum)]
    [Description("The database column corresponding this property")]
    [Category("Source")]
    [Editor(typeof(ColumnEditor), typeof(UITypeEditor))]
    [MergableProperty(false)]
    public EntityColumn Column
    {
      // Read-only view of the mapping source. The cast assumes the source is an EntityColumn.
      get { return (EntityColumn)this.PropertyMapping.Source; }
    }

    [TypeConverter(typeof(NonConcurrentKeyConverter))]
    [Category("General")]
    [Description("Specifies that this property is (part of) the primary key.")]
    [DisplayName("Primary Key")]
    public override bool PrimaryKey
    {
      get
      {
        return base.PrimaryKey;
      }
      set
      {
        // Only setting the flag to true on a property that has a parent class is validated;
        // clearing it always succeeds. The comparison uses the inherited field, not the overridden
        // getter.
        if (this.primaryKey != value)
        {
          if (value && this.ParentClass != null)
          {
            // A property inside a complex type can never become a key.
            if (this.IsComplexParent)
            {
              throw new EDApplicationException(String.Format("The '{0}' property cannot be entity key.", this.Name));
            }

            // A complex-type key must be the class's only key, and a scalar key cannot join a
            // class that already has a complex-type key. For example, making a scalar Id a key
            // fails if the class's Address complex property is already a key.
            if (this.IsComplexType)
            {
                CheckPrimaryKeyComplexTypes((EntityComplexType)this.Type);
            }
            else if (this.ParentClass.Properties.Count(e => e != this && e.PrimaryKey && e.IsComplexType) > 0)
            {
                throw new EDApplicationException(String.Format("Cannot create the primary key because the class already have complex type key."));
            }
          }

          SendPropertyChanging("PrimaryKey");

          this.primaryKey = value;

          SendPropertyChanged("PrimaryKey");
        }
      }
    }

    /// <summary>
    /// Unlike most setters here, this setter raises no change notifications.
    /// </summary>
    [Browsable(false)]
    public int PrimaryKeyIndex
    {
      get { return this.primaryKeyIndex; }
      set
      {
        this.primaryKeyIndex = value;
      }
    }

    /// <summary>
    /// Both rules throw instead of returning a result. Example: if a class already has an Id key,
    /// making an Address property a key fails on the first check; if Address itself has a
    /// complex-type property, the second check fails.
    /// </summary>
    void CheckPrimaryKeyComplexTypes(EntityComplexType complexType)
    {
      if (this.ParentClass.Properties.Count(e => e != this && e.PrimaryKey) > 0)
      {
        throw new EDApplicationException(String.Format("Cannot create the complex type primary key because the class already have a primary key."));
      }
      if (complexType.Properties.Count(p => p.IsComplexType) > 0)
      {
        throw new EDApplicationException(String.Format("Complex type that have a complex type property cannot be used for primary key."));
      }
    }

    [Description("Determines whether to exclude the definition and initialization code of the corresponding property in the class.")]
    [PropertyKind(EntityPropertyKind.Id | EntityPropertyKind.KeyProperty | EntityPropertyKind.Version | EntityPropertyKind.Property | EntityPropertyKind.Enum)]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("General")]
    [DisplayName("Shadow")]
    [Browsable(true)]
    public bool Shadow
    {
      get
      {
        return this.shadow;
      }
      set
      {
        if (this.shadow != value)
        {
          SendPropertyChanging("Shadow");

          this.shadow = value;

          SendPropertyChanged("Shadow");
        }
      }
    }

    [DisplayName("Constructor Parameter")]
    [Category("Code Generation")]
    [Description("Determines whether to add a parameter to the parameterized constructor of the class for this property.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(ConstructorParameterConverter))]
    [DefaultValue(false)]
    [PropertyKind(EntityPropertyKind.Id | EntityPropertyKind.Version | EntityPropertyKind.Property | EntityPropertyKind.Enum)]
    public bool ConstructorParameter
    {
      get
      {
        // Complex-type properties always report false, but the stored flag is kept and reappears
        // if the type changes back to a scalar.
        if (this.IsComplexType)
        {
          return false;
        }
        return this.constructorParameter;
      }
      set
      {
        if (this.constructorParameter != value)
        {
          SendPropertyChanging("ConstructorParameter");

          this.constructorParameter = value;

          SendPropertyChanged("ConstructorParameter");
        }
      }
    }

    [DisplayName("Concurrency")]
    [Description("Specifies that the property is configured as a concurrency token.")]
    [Category("General")]
    [DefaultValue(false)]
    [TypeConverter(typeof(NonKeyScalarConverter))]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool Concurrency
    {
      get
      {
        // Concurrency is not stored on the property. It mirrors the class's single
        // ConcurrencyProperty slot, so at most one property per class has it, and setting it on
        // another property moves it. Outside an EntityClass the getter returns false and the
        // setter does nothing.
        EntityClass entityClass = this.ParentClass as EntityClass;
        return entityClass != null && entityClass.ConcurrencyProperty == this;
      }
      set
      {
        EntityClass entityClass = this.ParentClass as EntityClass;
        if (entityClass != null)
        {
          if (value)
          {
            entityClass.ConcurrencyProperty = this;
          }
          else if (entityClass.ConcurrencyProperty == this)
          {
            // Clearing the flag clears the class's concurrency property only when this property
            // holds it.
            entityClass.ConcurrencyProperty = null;
          }
        }
      }
    }

    [Description("Specifies the value generation pattern that will be used for the property.")]
    [DefaultValue(EntityValueGenerated.Never)]
    [DisplayName("Value Generated")]
    [Category("General")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(ValueGeneratedConverter))]
    public EntityValueGenerated ValueGenerated
    {
      get { return this.valueGenerated; }
      set
      {
        if (this.valueGenerated != value)
        {
          SendPropertyChanging("ValueGenerated");

          this.valueGenerated = value;

          SendPropertyChanged("ValueGenerated");
        }
      }
    }

    [DefaultValue(null)]
    [PropertyKind(EntityPropertyKind.Property | EntityPropertyKind.Component | EntityPropertyKind.Enum)]
    [Editor(typeof(JoinTableSelectorEditor), typeof(UITypeEditor))]
    [DisplayName("Join Table")]
    [Description("A table this property belongs.")]
    [Category("Source")]
    [Browsable(false)]
    public EntityJoinTable JoinTable
    {
      get
      {
        EntityClass parentEntityClass = ParentClass as EntityClass;
        // The stored table is hidden (null is returned) unless the parent EntityClass allows
        // joins, but the setter stores any value regardless.
        if (parentEntityClass != null && parentEntityClass.AllowsJoin())
        {
          return this.joinTable;
        }
        else
        {
          return null;
        }
      }
      set
      {
        if ((object)value != this.joinTable)
        {
          SendPropertyChanging("JoinTable");

          this.joinTable = value;

          SendPropertyChanged("JoinTable");
        }
      }
    }

    [DefaultValue(null)]
    [PropertyKind(EntityPropertyKind.CompositeId | EntityPropertyKind.Component)]
    [DisplayName("Prefix")]
    [Category("Source")]
    [Description("A prefix that is added to the column names.")]
    public string Prefix
    {
      get
      {
        return this.prefix;
      }
      set
      {
        if (value != this.prefix)
        {
          SendPropertyChanging("Prefix");

          this.prefix = value;

          SendPropertyChanged("Prefix");
        }
      }
    }

    [PropertyKind(EntityPropertyKind.Version | EntityPropertyKind.Property | EntityPropertyKind.Enum)]
    [Category("General")]
    [DisplayName("Alternate Key")]
    [TypeConverter(typeof(NonKeyValueConverter))]
    [DefaultValue(false)]
    [Description("Specifies that this property is (part of) an alternate key.")]
    public bool AlternateKey
    {
      get
      {
        // The getter reports false for complex parents, complex types and primary keys. Because
        // the setter compares against this effective value, setting false on a primary-key
        // property does nothing even if the field is true.
        if (IsComplexParent || IsComplexType || this.primaryKey )
        {
          return false;
        }
        return this.alternateKey;
      }
      set
      {
        if (value != this.AlternateKey)
        {
          SendPropertyChanging("AlternateKey");

          this.alternateKey = value;

          SendPropertyChanged("AlternateKey");
        }
      }
    }

    [DisplayName("Alternate Key Name")]
    [PropertyKind(EntityPropertyKind.Version | EntityPropertyKind.Property | EntityPropertyKind.Enum)]
    [Description("Name of an alternate key.")]
    [TypeConverter(typeof(AlternateKeyStringConverter))]
    [Category("General")]
    [DefaultValue("")]
    public string AlternateKeyName
    {
      get
      {
        return this.alternateKeyName;
      }
      set
      {
        // The name is kept only while AlternateKey is true, so AlternateKey must be set first.
        // Example: setting "AK_Email" on a property that is not an alternate key stores ""
        // instead, and raises notifications only if a name was stored before.
        if (!this.AlternateKey || value == null )
        {
          value = "";
        }
        if (value != this.alternateKeyName)
        {
          SendPropertyChanging("AlternateKeyName");

          this.alternateKeyName = value;

          SendPropertyChanged("AlternateKeyName");
        }
      }
    }

    [Browsable(false)]
    public EntityPropertyKind Kind
    {
      get
      {
        // Key status is checked first, then the concurrency slot, then the type. Example: if Id is
        // the only key it gives Id; if Id and TenantId are both keys, each gives KeyProperty; an
        // enum key adds the Enum flag; a complex key gives CompositeId. For a parent that is not
        // an EntityClass, the key and concurrency checks are skipped.
        EntityClass entityClass = this.ParentClass as EntityClass;
        if (entityClass != null)
        {
          if (this.PrimaryKey)
          {
            if (this.IsComplexType)
            {
              return EntityPropertyKind.CompositeId;
            }

            if (entityClass.Properties.Count(
                p => p != this && p.PrimaryKey) == 0)
            {
              return EntityPropertyKind.Id | (IsEnumType ? EntityPropertyKind.Enum : 0);
            }

            return EntityPropertyKind.KeyProperty | (IsEnumType ? EntityPropertyKind.Enum : 0);
          }

          if (entityClass.ConcurrencyProperty == this)
          {
            return EntityPropertyKind.Version;
          }
        }

        if (this.IsComplexType)
        {
          return EntityPropertyKind.Component;
        }

        if (this.IsEnumType)
        {
          return EntityPropertyKind.Enum;
        }

        return EntityPropertyKind.Property;
      }
    }

    /// <summary>
    /// This member and the five after it hide the inherited facet properties with new so that
    /// Browsable(false) removes them from the property grid; their getters and setters only forward
    /// to the base.
    /// </summary>
    [Browsable(false)]
    new public int MaxLength
    {
      get
      {
        return base.MaxLength;
      }
      set
      {
        base.MaxLength = value;
      }
    }

    [Browsable(false)]
    new public int Precision
    {
      get
      {
        return base.Precision;
      }
      set
      {
        base.Precision = value;
      }
    }

    [Browsable(false)]
    new public int Scale
    {
      get
      {
        return base.Scale;
      }
      set
      {
        base.Scale = value;
      }
    }

    [Browsable(false)]
    new public bool FixedLength
    {
      get
      {
        return base.FixedLength;
      }
      set
      {
        base.FixedLength = value;
      }
    }

    [Browsable(false)]
    new public bool Unicode
    {
      get
      {
        return base.Unicode;
      }
      set
      {
        base.Unicode = value;
      }
    }

    [Browsable(false)]
    new public string DefaultValue
    {
      get
      {
        return base.DefaultValue;
      }
      set
      {
        base.DefaultValue = value;
      }
    }

    [Browsable(false)]
    internal string FieldName
    {
      get
      {
        return this.applicationFieldName;
      }
      set
      {
        this.applicationFieldName = value;
      }
    }

    public override bool CanUseGenerator()
    {
      // A generator applies only to a scalar, non-enum, non-shadow property whose value is
      // generated on add.
      return this.ValueGenerated == EntityValueGenerated.OnAdd && !this.IsComplexType && !this.IsEnumType && !this.Shadow;
    }

    #region Mapping

    protected override PropertyMappingBase CreatePropertyMapping()
    {
      return new EntityPropertyMapping(this);
    }

    public EntityColumn GetColumn(PropertyMappingKey key)
    {
      // A null key is treated as an empty path.
      if (key == null)
      {
        key = new PropertyMappingKey(null);
      }
      // For a scalar reached through a path that starts with an entity property and ends with a
      // relation property, the full-path mapping is tried first, then a key made of only that last
      // relation property, and only then the general GetSource lookup.
      if (!this.IsComplexType &&
          key.PropertyPath.Count > 0 &&
          key.PropertyPath[0] is EntityProperty &&
          key.PropertyPath.Last() is EntityRelationProperty)
      {
        PropertyMappingValue value = this.PropertyMapping.SpecificSource[key];
        if (value != null) return (EntityColumn)value.Column;
        PropertyMappingKey lastKey = new PropertyMappingKey(new object[] { key.PropertyPath.Last() });
        value = this.PropertyMapping.SpecificSource[lastKey];
        if (value != null) return (EntityColumn)value.Column;
      }
      return (EntityColumn)this.PropertyMapping.GetSource(key);
    }

    public void SetColumn(EntityColumn column, PropertyMappingKey key, Class owner)
    {
      // Removing before adding makes this replace any existing column for the key rather than add
      // a second entry.
      this.PropertyMapping.SpecificSource.Remove(key);
      PropertyMappingValue value = new PropertyMappingValue(key, owner, this, column);
      this.PropertyMapping.SpecificSource.Add(value);
    }

    public void GetColumns(PropertyMappingKey key, IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns)
    {
      // A complex property extends the key with itself and recurses, so leaf columns are collected
      // depth-first in the complex type's property order; a scalar adds a pair only when a column
      // is mapped.
      if (this.Type is ComplexType)
      {
        key = new PropertyMappingKey(key.PropertyPath, this);
        foreach (EntityProperty subProperty in ((ComplexType)this.Type).Properties)
        {
          subProperty.GetColumns(key, columns);
        }
      }
      else
      {
        EntityColumn column = GetColumn(key);
        if (column != null)
        {
          columns.Add(new KeyValuePair<PropertyMappingKey, EntityColumn>(key, column));
        }
      }
    }

    public bool SetColumns(PropertyMappingKey key, Class owner, IList<EntityColumn> columns, ref int index)
    {
      // Columns are consumed in order through the shared index, in the same depth-first order that
      // GetColumns produces. Example: a complex type with Street and City and columns [A] gives
      // Street A and index 1, then City returns false; assignments already made are not undone.
      ComplexType complexType = this.Type as ComplexType;
      if (complexType == null)
      {
        if (index >= columns.Count)
        {
          return false;
        }
        SetColumn(columns[index++], key, owner);
        return true;
      }
      else
      {
        key = new PropertyMappingKey(key.PropertyPath, this);
        foreach (EntityProperty subProperty in complexType.Properties)
        {
          if (!subProperty.SetColumns(key, owner, columns, ref index))
          {
            return false;
          }
        }
        return true;
      }
    }

    #endregion

    #region Model-first

    public string GetDefaultColumnName()
    {
      // The name is built from the property's own name and key flag with an empty prefix.
      return this.BuildColumnName(this.Name, this.PrimaryKey, "");
    }

    internal string BuildColumnName(string basePropName, bool primaryKey, string prefixName)
    {
      // Without a model the name is empty. A primary key uses the key naming rule with the class
      // name, a property inside a complex type uses the complex-type rule with the prefix, and any
      // other property keeps its own name; all results pass through the member-name rules.
      if( Model == null )
        return string.Empty;
      string name = basePropName;
      if( primaryKey )
      {
        name = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName( basePropName, this.ParentClass.Name );
      }
      else if (this.IsComplexParent)
      {
        name = Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName( basePropName, this.ParentClass.Name, prefixName );
      }
      return NamesValidator.GetValidName(name, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
    }

    public override bool IsAssociation
    {
      get
      {
        // Every association in the model is scanned, and the result is true as soon as either end
        // lists this property.
        foreach (Association assoc in this.ParentClass.Model.Associations)
        {
          if (assoc.Parent.Properties.Contains(this))
            return true;

          if (assoc.Child.Properties.Contains(this))
            return true;
        }

        return false;
      }
    }

    #endregion

    #region Validation

    protected override Validator CreateValidator()
    {
      // Validation uses an EmptyValidator.
      return new EmptyValidator(this);
    }

    [Browsable(false)]
    public override bool ValidateValueCanBeEdit
    {
      get
      {
        // Binary, spatial and other data types cannot have their value edited; any other type,
        // including types that are not EntityDataType, defers to the base class.
        if( this.Type is EntityDataType )
        {
          EntityDataType edtType = (EntityDataType)this.Type;
          if( edtType.IsBinary() || edtType.IsSpatial() || edtType.IsOther() )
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
        // Length can be edited only for string data types; types that are not EntityDataType defer
        // to the base class.
        if (this.Type is EntityDataType && !((EntityDataType)this.Type).IsString())
        {
          return false;
        }

        return base.ValidateLengthCanBeEdit;
      }
    }

    #endregion
  }
}
