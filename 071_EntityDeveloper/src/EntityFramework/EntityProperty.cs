/*
 * Entity Framework property of an entity class. It adds getter and setter access, a concurrency
 * mode, a store-generated pattern and a uniqueness flag to the base property. The overridden
 * "CanBeEdit" getters decide which facets the editor enables, based on the EntityDataType or on
 * whether the type is an enum. GetStorageColumn and SetStorageColumn read and rewrite the column
 * mappings in a class's table mappings, matching on both this property and its parent property
 * path. The PrimaryKey and Type setters throw EDApplicationException for key and type combinations
 * that the model does not allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.Mapping;
using System.Xml.Serialization;

namespace EntityDeveloper.EntityFramework
{
	[DataContract(IsReference = true)]
	[KnownType(typeof(EntityDataType))]
	public class EntityProperty : Property
	{
		#region Class Members

		[DataMember]
		MemberAccess _getter;
		[DataMember]
		MemberAccess _setter;

		[DataMember]
		EntityConcurrencyMode _concurrencyMode;
		[DataMember]
		bool _isUnique;

		[DataMember]
		StoreGeneratedPattern _storeGeneratedPattern;

		#endregion

		#region .ctor

		/// <summary>
		/// New properties start as nullable, public, virtual Int32 properties with no concurrency
		/// check and no store-generated value, which matches the DefaultValue attributes on the
		/// matching properties below.
		/// </summary>
		public EntityProperty()
		{
			// Init Fields
			_getter = MemberAccess.Public;
			_setter = MemberAccess.Public;

			_concurrencyMode = EntityConcurrencyMode.None;

			nullable = true;
			validateRequired = false;
			type = EntityDataType.Int32;
			_storeGeneratedPattern = StoreGeneratedPattern.None;
			this.inheritanceModifier = MemberInheritanceModifier.Virtual;
		}

		#endregion

		#region Base class implemetation

		protected override Validator CreateValidator()
		{
			return new StreamValidationCache(this);
		}

		public override void ValidateName(string name)
		{
			// The null check lets a null name reach the base validation, which then decides about
			// it; only the underscore rule is applied here.
			if ((null != name) && name.StartsWith("_"))
			{
				throw new EDApplicationException(string.Format(
					"The value for the property '{0}' is not valid.", "Name"));
			}
			base.ValidateName(name);
		}

		public override bool IsAssociation
		{
			get
			{
				// A property with no parent class or model is never treated as an association.
				if (ParentClass != null && ParentClass.Model != null)
				{
					foreach (EntityAssociation association in ParentClass.Model.Associations)
					{
						// Checks both ends of every association; the first column mapping on
						// either end that points at this property makes it an association.
						for (int i = association.AssociationMapping.Parent.ColumnMappings.Count - 1; i >= 0; i--)
						{
							if (association.AssociationMapping.Parent.ColumnMappings[i].Property == this)
							{
								return true;
							}
						}

						for (int i = association.AssociationMapping.Child.ColumnMappings.Count - 1; i >= 0; i--)
						{
							if (association.AssociationMapping.Child.ColumnMappings[i].Property == this)
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		protected override Property CopyProperty(Property destProperty)
		{
			// The base copy runs first and then the entity-specific settings are added. The
			// destination must be an EntityProperty, or the cast throws.
			base.CopyProperty(destProperty);
			EntityProperty destEntityProperty = (EntityProperty)destProperty;

			destEntityProperty.ConcurrencyMode = this.ConcurrencyMode;
			destEntityProperty.Getter = this.Getter;
			destEntityProperty.Setter = this.Setter;
			destEntityProperty.IsUnique = this.IsUnique;
			destEntityProperty.StoreGeneratedPattern = this.StoreGeneratedPattern;
			return destEntityProperty;
		}

		#endregion

		#region Public Methods
		public EntityDeveloper.EntityFramework.Storage.StorageColumn GetStorageColumn(
			EntityClassMapping classMapping)
		{
			return GetStorageColumn(classMapping, null);
		}

		public EntityDeveloper.EntityFramework.Storage.StorageColumn GetStorageColumn(
			EntityClassMapping classMapping, PropertyMappingKey mappingKey)
		{
			// A missing key is replaced by a key built from null, whose property path is then
			// compared against each mapping's parent properties.
			if (mappingKey == null)
				mappingKey = new PropertyMappingKey(null);
			foreach (EntityDeveloper.Mapping.TableMapping tableMapping in classMapping.TableMappings)
			{
				// Table mappings are searched in order, and the first column mapping matching both
				// this property and the key's path wins. Null is returned when nothing matches.
				ColumnMapping cm = ((EntityTableMapping)tableMapping).ColumnMappings.FirstOrDefault(
					(ColumnMapping m) => m.Property == this &&
						PropertyMappingKey.PathEquals(m.ParentProperties, mappingKey.PropertyPath.ToList()));

				if (cm != null)
					return (EntityDeveloper.EntityFramework.Storage.StorageColumn)cm.Column;
			}

			return null;
		}

		public bool SetStorageColumn(EntityClassMapping classMapping, EntityDeveloper.EntityFramework.Storage.StorageColumn column)
		{
			return SetStorageColumn(classMapping, column, null);
		}

		/// <summary>
		/// Rewrites the mapping of this property, for the given path, to the given column. If the
		/// current mapping is in the same table as the new column, only its column is swapped.
		/// Otherwise, or when the column is null, the old mapping is removed and a new one is made
		/// in the table mapping that owns the column. For example, moving from Orders.Id to
		/// Customers.Id removes the Orders mapping. It returns true only if the class also maps
		/// Customers; otherwise false, and the property is left unmapped.
		/// </summary>
		public bool SetStorageColumn(EntityClassMapping classMapping, EntityDeveloper.EntityFramework.Storage.StorageColumn column, EntityDeveloper.Mapping.PropertyMappingKey mappingKey)
		{
			if (mappingKey == null)
				mappingKey = new PropertyMappingKey(null);
			foreach (EntityTableMapping tableMapping in classMapping.TableMappings)
			{
				EntityDeveloper.Mapping.ColumnMapping cm = tableMapping.ColumnMappings.FirstOrDefault(
					(EntityDeveloper.Mapping.ColumnMapping m) => m.Property == this &&
						PropertyMappingKey.PathEquals(m.ParentProperties, mappingKey.PropertyPath.ToList()));

				if (cm != null)
				{
					// Stops at the first match, so at most one old mapping is removed per call.
					if (column == null || tableMapping.Table != column.Parent)
					{
						tableMapping.ColumnMappings.Remove(cm);
						break;
					}
					else
					{
						cm.Column = column;
						return true;
					}
				}
			}

			// A null column means "unmap", so the method ends with false after the removal above.
			if (column != null)
			{
				EntityTableMapping mapping = classMapping.TableMappings.FirstOrDefault(
					(EntityDeveloper.Mapping.TableMapping m) => m.Table == column.Parent) as EntityTableMapping;

				if (mapping != null)
				{
					var cm = new EntityDeveloper.Mapping.ColumnMapping(column, this);
					// The key's path is copied onto the new mapping so that GetStorageColumn with
					// the same key finds it later.
					foreach (Property p in mappingKey.PropertyPath)
						cm.ParentProperties.Add(p);
					mapping.ColumnMappings.Add(cm);
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Properies

		#region Browsable(false)

		#region Unicode
		[Browsable(false)]
		public override bool UnicodeCanBeEdit
		{
			get
			{
				// Among primitive types only String allows Unicode editing, enums never do, and
				// any other type is left to the base rule.
				if (Type is EntityDataType)
				{
					if ((EntityDataType)Type != EntityDataType.String)
						return false;
				}
				else if (IsEnumType)
				{
					return false;
				}
				return base.UnicodeCanBeEdit;
			}
		}
		#endregion

		#region DefaultValue
		[Browsable(false)]
		public override bool DefaultValueCanBeEdit
		{
			get
			{
				if (IsComplexType || IsEnumType)
					return false;
				return true;
			}
		}
		#endregion

		#region MaxLength
		[Browsable(false)]
		public override bool MaxLengthCanBeEdit
		{
			get
			{
				// MaxLength and FixedLength below are editable only for Binary and String, are off
				// for enums, and for other types fall through to the base.
				if (Type is EntityDataType)
				{
					switch ((EntityDataType)Type)
					{
						case EntityDataType.Binary:
						case EntityDataType.String:
							break;
						default:
							return false;
					}
				}
				else if (IsEnumType)
					return false;
				return base.MaxLengthCanBeEdit;
			}
		}
		#endregion

		#region FixedLength
		[Browsable(false)]
		public override bool FixedLengthCanBeEdit
		{
			get
			{
				if (Type is EntityDataType)
				{
					switch ((EntityDataType)Type)
					{
						case EntityDataType.Binary:
						case EntityDataType.String:
							break;
						default:
							return false;
					}
				}
				else if (IsEnumType)
					return false;
				return base.FixedLengthCanBeEdit;
			}
		}
		#endregion

		#region Precision
		[Browsable(false)]
		public override bool PrecisionCanBeEdit
		{
			get
			{
				if (Type is EntityDataType)
				{
					// Precision applies to Decimal and to the three time-based types, while Scale
					// below applies to Decimal alone.
					switch ((EntityDataType)Type)
					{
						case EntityDataType.Decimal:
						case EntityDataType.Time:
						case EntityDataType.DateTime:
						case EntityDataType.DateTimeOffset:
							break;
						default:
							return false;
					}
				}
				else if (IsEnumType)
					return false;
				return base.PrecisionCanBeEdit;
			}
		}
		#endregion

		#region Scale
		[Browsable(false)]
		public override bool ScaleCanBeEdit
		{
			get
			{
				if (Type is EntityDataType)
				{
					switch ((EntityDataType)Type)
					{
						case EntityDataType.Decimal:
							break;
						default:
							return false;
					}
				}
				else if (IsEnumType)
					return false;
				return base.ScaleCanBeEdit;
			}
		}
		#endregion

		#region ValidateValue
		[Browsable(false)]
		public override bool ValidateValueCanBeEdit
		{
			get
			{
				// Value validation is switched off only for Boolean; every other type follows the
				// base rule.
				if ((Type is EntityDataType) && (((EntityDataType)Type) == EntityDataType.Boolean))
					return false;
				return base.ValidateValueCanBeEdit;
			}
		}
		#endregion

		#region ValidateLength
		/// <summary>
		/// Determines if the ValidateLength control is enabled.
		/// </summary>
		[Browsable(false)]
		public override bool ValidateLengthCanBeEdit
		{
			get
			{
				// Length validation is offered only for String among primitive types.
				if ((Type is EntityDataType) && (((EntityDataType)Type) != EntityDataType.String))
					return false;
				return base.ValidateLengthCanBeEdit;
			}
		}
		#endregion

		[Browsable(false)]
		internal bool IsUnique
		{
			get { return _isUnique; }
			set { _isUnique = value; }
		}

		#endregion

		#region InheritanceModifier
		/// <summary>
		/// Inheritance modifier of the class member.
		/// </summary>
		[DefaultValue(MemberInheritanceModifier.Virtual)]
		public override MemberInheritanceModifier InheritanceModifier
		{
			get { return base.InheritanceModifier; }
			set { base.InheritanceModifier = value; }
		}
		#endregion

		#region Getter
		[Category("Code Generation"), DisplayName("Getter"), Browsable(true),
		Description("Determines access for the property Getter."),
		DefaultValue(MemberAccess.Public), RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess Getter
		{
			get { return _getter; }
			set
			{
				// Each setter raises the changing and changed notifications only on a real change,
				// with the changing event before the field is written and the changed event after
				// it.
				if (_getter != value)
				{
					SendPropertyChanging("Getter");
					_getter = value;
					SendPropertyChanged("Getter");
				}
			}
		}
		#endregion

		#region Setter

		[Category("Code Generation"), DisplayName("Setter"), Browsable(true),
		Description("Determines access for the property Setter."),
		DefaultValue(MemberAccess.Public), RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess Setter
		{
			get { return _setter; }
			set
			{
				if (_setter != value)
				{
					SendPropertyChanging("Setter");
					_setter = value;
					SendPropertyChanged("Setter");
				}
			}
		}
		#endregion

		#region ConcurrencyMode

		[Category("General"), DisplayName("Concurrency Mode"), Browsable(true), DefaultValue(EntityConcurrencyMode.None),
		Description("Determine if Object Services saves object changes to the database without checking for concurrency."),
		RefreshProperties(RefreshProperties.Repaint)]
		public EntityConcurrencyMode ConcurrencyMode
		{
			get { return _concurrencyMode; }
			set
			{
				if (_concurrencyMode != value)
				{
					SendPropertyChanging("ConcurrencyMode");
					_concurrencyMode = value;
					SendPropertyChanged("ConcurrencyMode");
				}
			}
		}
		#endregion

		#region PrimaryKey
		/// <summary>
		/// Determines if the property is the entity key for the containing entity.
		/// </summary>
		[Category("General"), TypeConverter(typeof(RootPrimaryKeyConverter)),
		DisplayName("Entity Key"), Description("Determines if the property is the entity key for the containing entity.")]
		public override bool PrimaryKey
		{
			get { return base.PrimaryKey; }
			set
			{
				// A class that derives from another takes its key from the base class, so turning
				// the key on there is refused; turning it off is always allowed.
				if (value && ParentClass is Class && ((Class)ParentClass).BaseInheritance != null)
				{
					throw new EDApplicationException(string.Format("The '{0}' property cannot be entity key.", Name));
				}

				// Assigns only on a real change, so the base setter never runs for an unchanged
				// value.
				if (primaryKey != value)
					base.PrimaryKey = value;
			}
		}
		#endregion

		#region Nullable
		[DefaultValue(true)]
		public override bool Nullable
		{
			get { return base.Nullable; }
			set { base.Nullable = value; }
		}
		#endregion

		#region ValidateRequired
		[DefaultValue(false)]
		public bool ValidateRequired
		{
			get { return base.ValidateRequired; }
			set { base.ValidateRequired = value; }
		}
		#endregion

		#region Type
		[
		   Editor(typeof(PropertyTypeSelectorEditor), typeof(UITypeEditor)),
		   DefaultValue(EntityDataType.Int32),
		   TypeConverter(typeof(ToStringTypeConverter))
		]
		public override object Type
		{
			get	{	return base.Type;	}
			set
			{
				// All checks run before base.Type is set, so a rejected value leaves the current
				// type in place. A complex type is refused for a key property or for one that
				// cannot be removed from its class.
				if (value is ComplexType)
				{
					if (!CanRemoveFromClass || PrimaryKey)
					{
						throw new EDApplicationException(
							string.Format("The property '{0}' cannot be of complex type.", Name));
					}
				}

				// A key property cannot be of enum type either.
				if ((value is EnumType) && this.PrimaryKey)
				{
					throw new EDApplicationException(
						string.Format("The property '{0}' cannot be of enum type.", Name));
				}

				base.Type = value;
			}
		}
		#endregion

		#region StoreGeneratedPattern

		[Category("Database Script Generation"), DisplayName("Store Generated Pattern"), Browsable(true),
		DefaultValue(StoreGeneratedPattern.None), RefreshProperties(RefreshProperties.Repaint),
		Description("Determines if the corresponding column in the database will be auto-generated during insert and update operations.")]
		public StoreGeneratedPattern StoreGeneratedPattern
		{
			get { return _storeGeneratedPattern; }
			set
			{
				if (_storeGeneratedPattern != value)
				{
					SendPropertyChanging("StoreGeneratedPattern");
					_storeGeneratedPattern = value;
					SendPropertyChanged("StoreGeneratedPattern");
				}
			}
		}
		#endregion

		[Browsable(false)]
		public EntityContextModel Model
		{
			// Casts the base model, so a model that is not an EntityContextModel makes this getter
			// throw.
			get { return (EntityContextModel)base.Model; }
		}

		#endregion
	}
}
