/*
 * Models one property of a data-access entity or complex type: its code-generation settings, its
 * primary-key, version and key-generator roles, and its column mapping. It is serialized with data
 * contracts. Each setter raises changing and changed notifications only when the value actually
 * differs. The Version and Key Generator Member flags are not stored here; they live on the parent
 * DataAccessClass, so they read false and ignore writes when the parent is any other kind of
 * class. Setting a complex-typed primary key first runs validation that throws before anything
 * changes. Column lookup and assignment recurse through complex types depth-first, extending the
 * mapping key path with each complex property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.Common;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
	/// <summary>
	/// KnownType lets the data-contract serializer accept columns and mappings that appear in the
	/// object graph. IsReference = true makes shared instances, such as a join table referenced by
	/// several properties, serialize once and come back as one shared object.
	/// </summary>
	[KnownType(typeof(DataAccessColumn))]
	[KnownType(typeof(DataAccessPropertyMapping))]
	[DataContract(IsReference = true)]
	[TypeConverter(typeof(DataAccessPropertyConverter))]
	public class DataAccessProperty : MapableProperty
	{
		#region Fields
		/// <summary>
		/// Only fields marked DataMember are persisted; fieldName below is not.
		/// </summary>
		[DataMember]
		private DataAccessKind access;
		[DataMember]
		private MemberAccess getterModifier;
		[DataMember]
		private MemberAccess setterModifier;
		[DataMember]
		private DataAccessLoadBehavior? loadBehavior;
		[DataMember]
		private DataAccessJoinTable joinTable;
		[DataMember]
		private string prefix;

		/// <summary>
		/// Not serialized and not copied by CopyProperty, so it is empty after deserialization or
		/// cloning until set again.
		/// </summary>
		private string fieldName;
		#endregion

		#region .ctors
		/// <summary>
		/// These defaults match the DefaultValue attributes on the corresponding properties. The
		/// data-contract serializer does not run constructors, so deserialized instances take their
		/// values from the stream instead.
		/// </summary>
		public DataAccessProperty()
			: base()
		{
			access = DataAccessKind.Default;
			inheritanceModifier = MemberInheritanceModifier.None;
			getterModifier = MemberAccess.Public;
			setterModifier = MemberAccess.Public;
			type = DataAccessType.Varchar;
		}

		/// <summary>
		/// Copies the base state first, then this class's serialized settings. destProperty must be
		/// a DataAccessProperty or the cast throws. joinTable is assigned by reference, so the copy
		/// shares the same join table object. fieldName is left untouched on the destination.
		/// </summary>
		protected override Property CopyProperty(Property destProperty)
		{
			base.CopyProperty(destProperty);

			var dest = (DataAccessProperty)destProperty;

			dest.access = access;
			dest.getterModifier = getterModifier;
			dest.setterModifier = setterModifier;
			dest.loadBehavior = loadBehavior;
			dest.joinTable = joinTable;
			dest.prefix = prefix;

			return dest;
		}
		#endregion

		#region Public properties
		/// <exclude />
		public override string Name
		{
			get { return base.Name; }
			set
			{
				base.Name = value;
			}
		}

		/// <summary>
		/// Determines access for the property Getter.
		/// </summary>
		[DefaultValue(MemberAccess.Public)]
		[DisplayName("Getter Modifier")]
		[Browsable(true)]
		[Category("Code Generation")]
		[Description("Determines access for the property Getter.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess GetterModifier { 
			get { return this.getterModifier; } 
			set 
			{ 
				// Changing is raised before the field is written and Changed after it, so
				// listeners can read the old value first; an equal value raises neither.
				if (getterModifier != value)
				{
					// send a notification for this property changed
					this.SendPropertyChanging("GetterModifier");

					// set the underlying property value
					getterModifier = value; 

					// send a notification for this property changed
					this.SendPropertyChanged("GetterModifier");
				}					
			}
		}

		/// <summary>
		/// Determines access for the property Setter.
		/// </summary>
		[DefaultValue(MemberAccess.Public)]
		[DisplayName("Setter Modifier")]
		[Browsable(true)]
		[Category("Code Generation")]
		[Description("Determines access for the property Setter.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess SetterModifier { 
			get { return this.setterModifier; } 
			set 
			{
				if (setterModifier != value)
				{
					// send a notification for this property changed
					this.SendPropertyChanging("SetterModifier");

					// set the underlying property value
					setterModifier = value;

					// send a notification for this property changed
					this.SendPropertyChanged("SetterModifier");
				}
			}
		}

		/// <exclude />
		[DefaultValue(MemberInheritanceModifier.None)]
		[TypeConverter(typeof(MemberInheritanceModifierConverter))]
		public override MemberInheritanceModifier InheritanceModifier
		{
			get
			{
				// Members of a struct complex type always report None, whatever value is stored.
				// The setter still stores the value, so it reappears if the parent is no longer a
				// struct.
				if (ParentClass != null && ParentClass is DataAccessComplexType && ((DataAccessComplexType)ParentClass).IsStruct)
				{
					return MemberInheritanceModifier.None;
				}
				else
				{
					return base.InheritanceModifier;
				}
			}
			set
			{
				base.InheritanceModifier = value;
			}
		}

		/// <exclude />
		[DefaultValue(DataAccessType.Varchar)]
		[Editor(typeof(DataAccessPropertyTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override object Type
		{
			get
			{
				return base.Type;
			}
			set
			{
				DataAccessType newType;
				// Type names given as text are converted to the DataAccessType enum when they
				// parse. Strings that do not parse are stored as given.
				if (value is string && DataAccessTypeUtils.TryParse((string)value, out newType))
				{
					value = newType;
				}

				if (value != base.Type)
				{
					// A key property of an entity class is being switched to a complex type, so
					// the complex-key rules are checked first; on failure the exception leaves the
					// type unchanged.
					if (ParentClass is DataAccessClass && PrimaryKey && value is DataAccessComplexType)
					{
						ValidateComplexTypePrimaryKey((DataAccessComplexType)value);
					}
					base.Type = value;
				}
			}
		}

		/// <exclude />
		[PropertyKind(DataAccessPropertyKind.Id | DataAccessPropertyKind.KeyProperty | DataAccessPropertyKind.Version | DataAccessPropertyKind.Property | DataAccessPropertyKind.Enum)]
		[Editor(typeof(DataAccessColumnEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[MergableProperty(false)]
		[Category("Source")]
		[DisplayName("Column")]
		[Description("The database column corresponding this property")]
		public DataAccessColumn Column
		{
			get
			{
				// Reads the general source of this property's mapping; it throws if that source is
				// some other object than a DataAccessColumn.
				return (DataAccessColumn)PropertyMapping.Source;
			}
		}

		/// <summary>
		/// The strategy used for accessing the property value.
		/// </summary>
		[DisplayName("Access")]
		[DefaultValue(DataAccessKind.Default)]
		[Description("The strategy used for accessing the property value.")]
		[Category("General")]
		public DataAccessKind Access
		{
			get { return this.access; }
			set
			{
				if (value != access)
				{
					// send a notification for this property changed
					this.SendPropertyChanging("Access");

					// set the underlying property value
					access = value;

					// send a notification for this property changed
					this.SendPropertyChanged("Access");
				}
			}
		}

		/// <summary>
		/// Defines the load behavior of a property.
		/// </summary>
		[DisplayName("Load Behavior")]
		[DefaultValue(null)]
		[Category("General")]
		[Description("Defines the load behavior of a property.")]
		[TypeConverter(typeof(NullableLoadBehaviorConverter))]
		public DataAccessLoadBehavior? LoadBehavior
		{
			get { return loadBehavior; }
			set
			{
				// Nullable comparison, so going from null to a value, or back to null, counts as a
				// change.
				if (value != loadBehavior)
				{
					// send a notification for this property changed
					this.SendPropertyChanging("LoadBehavior");

					// set the underlying property value
					loadBehavior = value;

					// send a notification for this property changed
					this.SendPropertyChanged("LoadBehavior");
				}
			}
		}

		[Category("General")]
		[DisplayName("Primary Key")]
		[TypeConverter(typeof(NonVersionPrimaryKeyConverter))]
		[Description("Specifies that this property is (part of) the primary key.")]
		[MergableProperty(false)]
		public override bool PrimaryKey
		{
			get
			{
				return base.PrimaryKey;
			}
			set
			{
				// Validation runs only when turning the key on for a property that has a parent;
				// clearing the key never throws. Every exception is thrown before the
				// notifications, so a rejected change raises no events.
				if (primaryKey != value)
				{
					if (value && ParentClass != null)
					{
						// A property for which IsComplexParent is true may not become a key.
						if (IsComplexParent)
						{
							throw new EDApplicationException(string.Format("The '{0}' property cannot be entity key.", Name));
						}
						else if (IsComplexType)
						{
							ValidateComplexTypePrimaryKey((DataAccessComplexType)Type);
						}
						else if (ParentClass.Properties.Count(p => !ReferenceEquals(p, this) && p.PrimaryKey && p.IsComplexType) > 0)
						{
							throw new EDApplicationException(string.Format("Cannot create the primary key because the class already have complex type key.", new object[0]));
						}
					}

					// Send notification
					this.SendPropertyChanging("PrimaryKey");

					// Set the underlying property value
					primaryKey = value;

					// Send notification
					this.SendPropertyChanged("PrimaryKey");
				}
			}
		}

		/// <summary>
		/// Enforces two rules for a complex-type key: no other property of the parent may already
		/// be a key, and the complex type must not itself contain complex-typed properties. For
		/// example, with Id already a key, making a complex property a key throws the first
		/// message. The Format calls have no placeholders, so they just return the text.
		/// </summary>
		private void ValidateComplexTypePrimaryKey(DataAccessComplexType complexType)
		{
			if (ParentClass.Properties.Count(p => !ReferenceEquals(p, this) && p.PrimaryKey) > 0)
			{
				throw new EDApplicationException(String.Format("Cannot create the complex type primary key because the class already have a primary key.", new object[0]));
			}
			if (complexType.Properties.Count(a => a.IsComplexType) > 0)
			{
				throw new EDApplicationException(String.Format("Complex type that have a complex type property cannot be used for primary key.", new object[0]));
			}
		}

		/// <exclude />
		[Description("Key generator is for generating unique value for each row of record. You can assign an Key generator to a primary key column to indicate which strategy will be used when generating an ID in runtime.")]
		[TypeConverter(typeof(DataAccessPropertyIdGeneratorConverter))]
		[DisplayName("Key Generator")]
		[Category("General")]
		[Browsable(true)]
		[PropertyKind(DataAccessPropertyKind.Id | DataAccessPropertyKind.KeyProperty)]
		public override IdGenerator IdGenerator
		{
			get
			{
				return base.IdGenerator;
			}
			set
			{
				base.IdGenerator = value;
			}
		}

		/// <summary>
		/// Specifies that the property is using the Key Generator.
		/// </summary>
		[Description("Specifies that the property is using the Key Generator.")]
		[Category("General")]
		[Browsable(true)]
		[PropertyKind(DataAccessPropertyKind.Id | DataAccessPropertyKind.KeyProperty)]
		[TypeConverter(typeof(GeneratorPrimaryKeyConverter))]
		[DisplayName("Key Generator Member")]
		public bool GeneratorMember
		{
			get
			{
				// Ineligible properties report false even if the parent still points at them as
				// its key generator property.
				if (!CanBeGeneratorMember())
				{
					// property must be a primary key and its type must be different than string, object and byte array
					return false;
				}

				var parentClass = ParentClass as DataAccessClass;

				return parentClass != null && parentClass.KeyGeneratorProperty == this;
			}
			set
			{
				if (CanBeGeneratorMember())
				{
					var parentClass = ParentClass as DataAccessClass;
					if (parentClass != null)
					{
						// Writes to ineligible properties are silently ignored. Setting false
						// clears the parent's generator property to null, whichever property it
						// referred to.
						if (value)
						{
							parentClass.KeyGeneratorProperty = this;
						}
						else
						{
							parentClass.KeyGeneratorProperty = null;
						}
					}
				}
			}
		}
		


		/// <summary>
		/// Specifies that the property contains information about versioning.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Version")]
		[DefaultValue(false)]
		[MergableProperty(false)]
		[TypeConverter(typeof(ScalarPrimaryKeyConverter))]
		[Category("General")]
		[Description("Specifies that the property contains information about versioning.")]
		public bool Version
		{
			get
			{
				// Membership is derived from the parent's single ConcurrencyProperty, so at most
				// one property per class reads true. Setting one property true turns the others
				// false.
				var parentClass = ParentClass as DataAccessClass;
				return parentClass != null && parentClass.ConcurrencyProperty == this;
			}
			set
			{
				var parentClass = ParentClass as DataAccessClass;
				if (parentClass != null)
				{
					if (value)
					{
						parentClass.ConcurrencyProperty = this;
					}
					else
					{
						parentClass.ConcurrencyProperty = null;
					}
				}
			}
		}

		/// <summary>
		/// A table this property belongs.
		/// </summary>
		[Description("A table this property belongs.")]
		[DefaultValue(null)]
		[DisplayName("Join Table")]
		[Category("Source")]
		[PropertyKind(DataAccessPropertyKind.Property | DataAccessPropertyKind.Component | DataAccessPropertyKind.Enum)]
		[Editor(typeof(JoinTableSelectorEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DataAccessJoinTable JoinTable
		{
			get
			{
				var dataAccessClass = ParentClass as DataAccessClass;
				// The stored join table is hidden unless the parent class allows joins, but it is
				// kept, so it shows again when joins become allowed.
				return dataAccessClass != null && dataAccessClass.AllowsJoin() ? joinTable : null;
			}
			set
			{
				// Compared by reference, so an equal but distinct join table object still counts
				// as a change.
				if (!ReferenceEquals(value, this.joinTable))
				{
					// send a notification for this property changed
					this.SendPropertyChanging("JoinTable");

					// set the underlying property value
					this.joinTable = value;

					// send a notification for this property changed
					this.SendPropertyChanged("JoinTable");
				}
			}
		}

		/// <summary>
		/// A prefix that is added to the column names.
		/// </summary>
		[PropertyKind(DataAccessPropertyKind.CompositeId | DataAccessPropertyKind.Component)]
		[Category("Source")]
		[DisplayName("Prefix")]
		[DefaultValue(null)]
		[Description("A prefix that is added to the column names.")]
		public string Prefix
		{
			get { return this.prefix; }
			set
			{
				if (value != this.prefix)
				{
					// send a notification for this property changed
					this.SendPropertyChanging("Prefix");

					// set the underlying property value
					prefix = value;

					// send a notification for this property changed
					this.SendPropertyChanged("Prefix");
				}
			}
		}

		[Browsable(false)]
		public DataAccessPropertyKind Kind
		{
			get
			{
				// Classifies in priority order: key roles first, then version, then complex, then
				// enum, then plain property. Key and version roles count only inside a
				// DataAccessClass. A lone scalar key is Id; if another key exists it is
				// KeyProperty. For example, two int keys are both KeyProperty, and a single enum
				// key is Id | Enum.
				var @class = ParentClass as DataAccessClass;
				if (@class != null)
				{
					if (PrimaryKey)
					{
						if (IsComplexType)
						{
							return DataAccessPropertyKind.CompositeId;
						}

						return @class.Properties.Count(p => !ReferenceEquals(p, this) && p.PrimaryKey) == 0
							? DataAccessPropertyKind.Id | (IsEnumType ? DataAccessPropertyKind.Enum : 0)
							: DataAccessPropertyKind.KeyProperty | (IsEnumType ? DataAccessPropertyKind.Enum : 0);
					}
					if (@class.ConcurrencyProperty == this)
					{
						return DataAccessPropertyKind.Version;
					}
				}
				if (IsComplexType)
				{
					return DataAccessPropertyKind.Component;
				}
				if (IsEnumType)
				{
					return DataAccessPropertyKind.Enum;
				}
				return DataAccessPropertyKind.Property;
			}
		}

		/// <exclude />
		[Browsable(false)]
		public new int MaxLength
		{
			// These members are redeclared with new only to hide them from the property grid; they
			// forward to the base, so a call through a base-typed reference gives the same result.
			get { return base.MaxLength; }
			set { base.MaxLength = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public new int Precision
		{
			get { return base.Precision; }
			set { base.Precision = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public new int Scale
		{
			get { return base.Scale; }
			set { base.Scale = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public new bool FixedLength
		{
			get { return base.FixedLength; }
			set { base.FixedLength = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public new bool Unicode
		{
			get { return base.Unicode; }
			set { base.Unicode = value; }
		}

		/// <exclude />
		[Browsable(false)]
		public new string DefaultValue
		{
			get { return base.DefaultValue; }
			set { base.DefaultValue = value; }
		}

		/// <summary>
		/// The field name of the property.
		/// </summary>
		[Browsable(false)]
		internal string FieldName
		{
			get { return this.fieldName; }
			set { this.fieldName = value; }
		}
		#endregion

		#region 
		/// <summary>
		/// The base generator check is tied to this class's rule: the property must be eligible and
		/// also selected by its parent class.
		/// </summary>
		public override bool CanUseGenerator()
		{
			return GeneratorMember;
		}

		public bool CanBeGeneratorMember()
		{
			// Eligible only when the property is a key with a simple DataAccessType whose .NET
			// type is not string, object or byte[]. A complex-typed key therefore never qualifies.
			return (PrimaryKey && Type is DataAccessType
				&& (DataAccessTypeUtils.ToNetType((DataAccessType)Type) != typeof(string)
				&& (DataAccessTypeUtils.ToNetType((DataAccessType)Type) != typeof(object)
				&& (DataAccessTypeUtils.ToNetType((DataAccessType)Type) != typeof(byte[])))));
		}
		#endregion

		protected override PropertyMappingBase CreatePropertyMapping()
		{
			// The base class uses this factory, so this property's mapping is always the
			// data-access kind, which is what the casts in the column methods rely on.
			return new DataAccessPropertyMapping(this);
		}

		/// <summary>
		/// Gets a column.
		/// </summary>
		/// <param name="key">Path to the property.</param>
		/// <returns>The column.</returns>
		public DataAccessColumn GetColumn(PropertyMappingKey key)
		{
			// A null key becomes an empty path, which skips the special lookup and uses the
			// general source.
			key = key ?? new PropertyMappingKey((IEnumerable<object>)null);
			// For a scalar property reached through a path that starts at a property and ends at a
			// relation property, specific mappings are tried first. For a path [p, r], the lookup
			// tries [p, r], then just [r], and only then the general source.
			if (!IsComplexType && key.PropertyPath.Count > 0 && key.PropertyPath[0] is DataAccessProperty && key.PropertyPath.Last() is DataAccessRelationProperty) {
				PropertyMappingValue propertyMapping = PropertyMapping.SpecificSource[key];
				if (propertyMapping != null)
				{
					return (DataAccessColumn)propertyMapping.Column;
				}
				key = new PropertyMappingKey(new[] { key.PropertyPath.Last() });
				propertyMapping = PropertyMapping.SpecificSource[key];
				if (propertyMapping != null)
				{
					return (DataAccessColumn)propertyMapping.Column;
				}
			}
			return (DataAccessColumn)PropertyMapping.GetSource(key);
		}

		/// <summary>
		/// Sets a column.
		/// </summary>
		/// <param name="column">The column to set.</param>
		/// <param name="key">Path to the property which owns the column.</param>
		/// <param name="owner">Class that contains the path.</param>
		public void SetColumn(DataAccessColumn column, PropertyMappingKey key, Class owner)
		{
			// Remove old value
			PropertyMapping.SpecificSource.Remove(key);

			// Add new value
			PropertyMappingValue value = new PropertyMappingValue(key, owner, this, column);
			// Removing first keeps one specific mapping per key, so calling this again replaces
			// the column rather than adding a second entry.
			PropertyMapping.SpecificSource.Add(value);
		}

		/// <summary>
		/// Gets all columns that are contained in this property.
		/// </summary>
		/// <param name="key">Path to the property which contains this property.</param>
		/// <param name="columns">List of columns</param>
		public void GetColumns(PropertyMappingKey key, IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns)
		{
			// A complex property adds itself to the path and recurses into each member in
			// declaration order. Leaf properties without a column are skipped, so the list can be
			// shorter than the number of leaves. Every member of the complex type must be a
			// DataAccessProperty, or the foreach cast throws.
			var complexType = Type as ComplexType;
			if (complexType != null)
			{
				key = new PropertyMappingKey(key.PropertyPath.ToArray(), this);
				foreach (DataAccessProperty property in complexType.Properties)
				{
					property.GetColumns(key, columns);
				}
			}
			else
			{
				DataAccessColumn column = GetColumn(key);
				if (column != null)
				{
					columns.Add(new KeyValuePair<PropertyMappingKey, DataAccessColumn>(key, column));
				}
			}
		}

		/// <summary>
		/// Sets all columns that are contained in this property.
		/// </summary>
		/// <param name="key">Path to the property which contains this property.</param>
		/// <param name="owner">Class that contains the path.</param>
		/// <param name="columns">List of available columns.</param>
		/// <param name="index">Index of the column in the available columns.</param>
		public bool SetColumns(PropertyMappingKey key, Class owner, IList<DataAccessColumn> columns, ref int index)
		{
			// Consumes columns in the same depth-first order that GetColumns produces, advancing
			// index once per leaf. It returns false as soon as the columns run out, keeping the
			// assignments already made. For example, three leaves with two columns assign two,
			// fail on the third, and leave index at 2.
			var complexType = Type as ComplexType;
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
				key = new PropertyMappingKey(key.PropertyPath.ToArray(), this);
				foreach (DataAccessProperty property in complexType.Properties)
				{
					if (!property.SetColumns(key, owner, columns, ref index))
					{
						return false;
					}
				}
				return true;
			}
		}

		#region Help methods
		public string GetDefaultColumnName()
		{
			return GetValidColumnName(Name, PrimaryKey, "");
		}

		internal string GetValidColumnName(String memberName, bool isPrimary, string complexTypeName)
		{
			// A property not attached to a model has no naming settings, so it gets an empty name.
			if (Model == null)
			{
				return string.Empty;
			}

			string columnName = memberName;

			// A key uses the key naming pattern, and a property for which IsComplexParent is true
			// uses the complex-type pattern with complexTypeName. GetDefaultColumnName passes an
			// empty string for complexTypeName. Any other property keeps its own name, which is
			// then adjusted to the database member naming rules.
			if (isPrimary)
			{
				columnName = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(memberName, ParentClass.Name);
			}
			else if (IsComplexParent)
			{
				columnName = Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName(memberName, ParentClass.Name, complexTypeName);
			}

			return NamesValidator.GetValidName(columnName, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
		}
		#endregion

		public override bool IsAssociation
		{
			get
			{
				// Scans every association in the model and returns true if this property belongs
				// to the parent or the child end, so the cost grows with the number of
				// associations.
				foreach (Association association in ParentClass.Model.Associations)
				{
					if (association.Parent.Properties.Contains(this))
					{
						return true;
					}
					if (association.Child.Properties.Contains(this))
					{
						return true;
					}
				}

				return false;
			}
		}

		#region Validation

		protected override Validator CreateValidator()
		{
			// Validation for this property is created through the enum-type validator.
			return new DataAccessEnumTypeValidator(this);
		}

		[Browsable(false)]
		public override bool ValidateValueCanBeEdit
		{
			get
			{
				if (Type is DataAccessType)
				{
					// Binary, large-object, spatial, cursor and similar types get no editable
					// default value for validation. Types that are not DataAccessType, such as
					// complex types, defer to the base.
					if ((DataAccessType)Type == DataAccessType.Binary || (DataAccessType)Type == DataAccessType.Blob || (DataAccessType)Type == DataAccessType.VarBinary || (DataAccessType)Type == DataAccessType.LongVarBinary || (DataAccessType)Type == DataAccessType.Filestream || (DataAccessType)Type == DataAccessType.Object || (DataAccessType)Type == DataAccessType.Other || (DataAccessType)Type == DataAccessType.Cursor || (DataAccessType)Type == DataAccessType.Clob || (DataAccessType)Type == DataAccessType.Geometry || (DataAccessType)Type == DataAccessType.Geography || (DataAccessType)Type == DataAccessType.HierarchyId)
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
				if (Type is DataAccessType)
				{
					// Among simple DataAccessTypes, only Clob can have its validation length
					// edited, and even then the base rule decides. Non-DataAccessType types always
					// defer to the base.
					if ((DataAccessType)Type != DataAccessType.Clob)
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
