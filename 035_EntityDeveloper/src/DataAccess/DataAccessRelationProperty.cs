/*
 * Represents one end of an association in the data-access model and adds code-generation, fetching
 * and mapping options that a property grid edits and data-contract serialization keeps. Each
 * setter raises change notifications only when the value really changes. Setting Constrained to
 * true also clears the flag on the opposite end. Multiplicity is derived on read: a declared One
 * or ZeroOrOne is adjusted from the nullability of the opposite end's properties.
 * ResolveForeignKeyColumnName builds a foreign-key column name for many-to-many associations; on
 * the child end it appends a counter until the name differs from the opposite end's column names.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;

using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
	[TypeConverter(typeof(DataAccessRelationPropertyConverter))]
	[DataContract(IsReference = true)]
	public class DataAccessRelationProperty : RelationProperty
	{
		#region Private fields

		// Generation
		[DataMember]
		private MemberAccess _getterModifier;
		[DataMember]
		private MemberAccess _setterModifier;
		[DataMember]
		private DataAccessKind _access;
		[DataMember]
		private bool _constrained;

		// Fetching
		[DataMember]
		private DataAccessLoadBehavior? _loadBehavior;

		// Mapping
		[DataMember]
		private bool _isDependent;
		[DataMember]
		private bool _isManaged;
		[DataMember]
		private string _orderBy;
		[DataMember]
		private DataAccessCollectionType? _collectionType;

		/// <summary>
		/// Unlike the fields above, this one has no DataMember attribute, so data-contract
		/// serialization does not keep it.
		/// </summary>
		private string m_FieldName;

		#endregion

		#region Constructors

		/// <summary>
		/// Getter and setter start as private and the inheritance modifier as None, matching the
		/// DefaultValue attributes on those properties.
		/// </summary>
		public DataAccessRelationProperty(DataAccessAssociation association) : base(association)
		{
			_access = DataAccessKind.Default;

			inheritanceModifier = MemberInheritanceModifier.None;
			_getterModifier = MemberAccess.Private;
			_setterModifier = MemberAccess.Private;
		}
		#endregion

		/// <summary>
		/// Returns null unless the association exists and both ends are Many. The name comes from
		/// the model-first naming rule applied to the property, its column, the related class and
		/// the owning class. It is then made valid under the db-object member rules.
		/// </summary>
		internal string ResolveForeignKeyColumnName(DataAccessProperty dbProperty)
		{
			string columnName = null;

			if (Association != null &&
				Multiplicity == Multiplicity.Many && OppositeRelationProperty.Multiplicity == Multiplicity.Many)
			{
				columnName = Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(dbProperty.Name, dbProperty.Column.GetUsedName(), RelationClass.Name, ParentClass.Name);
				columnName = NamesValidator.GetValidName(columnName, Model.Settings.ModelFirstSettings.DbObjectMemberRules);

				// Only the child end removes clashes. It checks the candidate against the column
				// names of the opposite end's properties, which it looks up with a mapping key
				// built from a null list.
				if (Association.Child == this)
				{
					// Make property's Column unique
					var usedNames = ((DataAccessRelationProperty)OppositeRelationProperty).Properties.Select(p => ((DataAccessProperty)p).GetColumn(new PropertyMappingKey((IEnumerable<object>)null)).GetUsedName()).ToList();
					int i = 1;

					string tmpColumnName = columnName;
					// Suffixes count up from 1 and are appended to the base name, not chained. For
					// example, if "OrderId" and "OrderId1" are taken, the loop tries "OrderId1"
					// and then returns "OrderId2".
					while (usedNames.Contains(tmpColumnName))
					{
						tmpColumnName = columnName + i.ToString();
						i++;
					}

					return tmpColumnName;
				}
			}

			return columnName;
		}

		#region Public properties

		/// <summary>
		/// The cast throws if the base holds an object that is not a Class.
		/// </summary>
		[Browsable(false)]
		public new Class ParentClass
		{
			get { return ((Class) base.ParentClass); }
		}

		[Browsable(false)]
		public new Class RelationClass
		{
			get { return ((Class) base.RelationClass); }
			set { base.RelationClass = value; }
		}

		/// <summary>
		/// Redeclared only to attach a DefaultValue of None, which the constructor also sets.
		/// </summary>
		[DefaultValue(MemberInheritanceModifier.None)]
		public new MemberInheritanceModifier InheritanceModifier
		{
			get { return base.InheritanceModifier; }
			set { base.InheritanceModifier = value; }
		}

		#region Generator

		[DisplayName("Getter Modifier")]
		[Category("Code Generation")]
		[DefaultValue(MemberAccess.Private)]
		[Description("Determines access for the property Getter.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess GetterModifier
		{
			get { return _getterModifier; }
			set
			{
			    if (_getterModifier != value)
			    {
			        SendPropertyChanging("GetterModifier");
                    _getterModifier = value;
			        SendPropertyChanged("GetterModifier");
			    }
			}
		}

		[DisplayName("Setter Modifier")]
		[Category("Code Generation")]
		[DefaultValue(MemberAccess.Private)]
		[Description("Determines access for the property Setter.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess SetterModifier
		{
			get { return _setterModifier; }
			set
			{
                if (_setterModifier != value)
                {
                    SendPropertyChanging("SetterModifier");
                    _setterModifier = value;
                    SendPropertyChanged("SetterModifier");
                }
			}
		}
		#endregion

		#region Mapping

		/// <summary>
		/// Read-only in the grid and derived on read. A One end reports ZeroOrOne when any property
		/// of the opposite end is nullable. A ZeroOrOne end reports One when the opposite end has
		/// properties and none of them is nullable. The setter stores the declared value, so a read
		/// can differ from what was written.
		/// </summary>
		[Browsable(true)]
		[ReadOnly(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public override Multiplicity Multiplicity
		{
			get
			{
				RelationProperty oppositeRelationProperty = OppositeRelationProperty;

				if (base.Multiplicity == Multiplicity.One && oppositeRelationProperty != null)
				{
					if (oppositeRelationProperty.Properties.Any(p => p.Nullable))
						return Multiplicity.ZeroOrOne;
				}

				// The Count check matters because All returns true on an empty list. Without it,
				// ZeroOrOne would turn into One when the opposite end has no properties.
				if (base.Multiplicity == Multiplicity.ZeroOrOne && oppositeRelationProperty != null &&
					oppositeRelationProperty.Properties.Count > 0)
				{
					if (oppositeRelationProperty.Properties.All(p => !p.Nullable))
						return Multiplicity.One;
				}

				return base.Multiplicity;
			}
			set { base.Multiplicity = value; }
		}

		[Category("General")]
		[DisplayName("Access")]
		[DefaultValue(DataAccessKind.Default)]
		[Description("The strategy used for accessing the property value.")]
		public DataAccessKind Access
		{
			get { return _access; }
			set
			{
			    if (value != _access)
			    {
			        SendPropertyChanging("Access");
			        _access = value;
			        SendPropertyChanged("Access");
			    }
			}
		}

		[OneEnd]
		[DefaultValue(true)]
		[Category("General")]
		[DisplayName("Constrained")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Specifies that a foreign key constraint on the primary key of the mapped table references the table of the associated class.")]
		public bool Constrained
		{
			get { return _constrained; }
			set
			{
			    // The opposite end's field is written directly, bypassing its setter, so that end
			    // raises no change events of its own. Setting false leaves the opposite end
			    // untouched.
			    if (value != _constrained)
			    {
			        SendPropertyChanging("Constrained");
			        _constrained = value;
			        if (value && OppositeRelationProperty != null)
			        {
			            ((DataAccessRelationProperty)OppositeRelationProperty)._constrained = false;
			        }
			        SendPropertyChanged("Constrained");
			    }
			}
		}
		#endregion

		#region Fetching

		[TypeConverter(typeof(NullableLoadBehaviorConverter))]
		[DefaultValue(null)]
		[DisplayName("Load Behavior")]
		[Category("Fetching")]
		[Description("Defines the load behavior of a property.")]
		public DataAccessLoadBehavior? LoadBehavior
		{
			get { return _loadBehavior; }
			set
			{
			    // The comparison is lifted over nullables, so moving between null and a value
			    // counts as a change, while null to null does not.
			    if (value != _loadBehavior)
			    {
			        SendPropertyChanging("LoadBehavior");
			        _loadBehavior = value;
			        SendPropertyChanged("LoadBehavior");
			    }
			}
		}
		#endregion

		#region Mapping

		[DefaultValue(false)]
		[DisplayName("Is Dependent")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Specifies whether the state of association's end that the current member represents is dependent on the operations applied on the opposite end of the association. It allows operations like cascading delete to be executed.")]
		public bool IsDependent
		{
			get { return _isDependent; }
			set
			{
			    if (value != _isDependent)
			    {
			        SendPropertyChanging("IsDependent");
			        _isDependent = value;
			        SendPropertyChanged("IsDependent");
			    }
			}
		}

		[ManyEnd]
		[DefaultValue(false)]
		[DisplayName("Is Managed")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Specifies whether the integrity between the source and the target ends is managed by Telerik OpenAccess ORM, for instance if adding an item to the collection is setting a foreign key value on the opposite side of the association.")]
		public bool IsManaged
		{
			get { return _isManaged; }
			set
			{
			    if (value != _isManaged)
			    {
			        SendPropertyChanging("IsManaged");
			        _isManaged = value;
			        SendPropertyChanged("IsManaged");
			    }
			}
		}

		[ManyEnd]
		[DisplayName("Order By")]
		[Category("Fetching")]
		[Description("The OrderBy clause that is going to be used.")]
		public string OrderBy
		{
			get { return _orderBy; }
			set
			{
			    // Strings compare by value, so re-entering the same clause fires no events. Null
			    // and an empty string count as different values.
			    if (value != _orderBy)
			    {
			        SendPropertyChanging("OrderBy");
			        _orderBy = value;
			        SendPropertyChanged("OrderBy");
			    }
			}
		}

		[ManyEnd]
		[DefaultValue(null)]
		[DisplayName("Collection Type")]
		[Category("Code Generation")]
		[TypeConverter(typeof(DataAccessCollectionTypeConverter))]
		[Description("Type of the collection.")]
		public DataAccessCollectionType? CollectionType
		{
			get { return _collectionType; }
			set
			{
			    // Nullable comparison as in LoadBehavior: clearing the collection type to null is
			    // a change that raises events.
			    if (value != _collectionType)
			    {
			        SendPropertyChanging("CollectionType");
			        _collectionType = value;
			        SendPropertyChanged("CollectionType");
			    }
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Hidden from the grid and read and written freely; nothing in this class sets it.
		/// </summary>
		[Browsable(false)]
		internal string FieldName
		{
			get { return m_FieldName; }
			set { m_FieldName = value; }
		}
	}
}
