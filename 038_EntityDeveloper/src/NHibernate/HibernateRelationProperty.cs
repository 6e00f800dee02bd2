/*
 * Models one end of an NHibernate association in the designer model. It stores that end's mapping
 * options: access, cascade and fetch settings, foreign key flags, collection options, index, cache
 * and collection id. Most of these are exposed as property-grid properties that raise
 * SendPropertyChanging and SendPropertyChanged only when the value really changes. The column
 * methods find the foreign key columns of a relation by following a property ref or the primary
 * key properties of the related root class, and read, assign or clear them through
 * HibernateProperty. Some setters also write into the opposite end's fields (Constrained,
 * Inverse). Collection type changes are checked against the opposite end so that a bidirectional
 * One end only accepts Set or Bag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Devart.ObjectModel;
using Devart.Shell.Utils.ED;

using EntityDeveloper.Common;
using EntityDeveloper.DesignModel;
using EntityDeveloper.Mapping;
using EntityDeveloper.NHibernate.Mapping;

namespace EntityDeveloper.NHibernate {
	/// <summary>
	/// IsReference = true keeps shared references and cycles intact when the model graph is
	/// serialized, such as the two ends pointing at each other. The KnownType list lets the
	/// serializer resolve runtime types held in base-typed or object-typed members like indexType.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(HibernateRelationPropertyMappingObject))]
	[KnownType(typeof(HibernateRelationPropertyMapping))]
	[KnownType(typeof(HibernateRelationPropertyMappingValueCollection))]
	[KnownType(typeof(HibernateRelationPropertyMappingValue))]
	[KnownType(typeof(ObservableCollection<HibernateRelationPropertyMappingObject>))]
	[KnownType(typeof(HibernateFilterDef))]
	[KnownType(typeof(HibernateFilter))]
	[TypeConverter(typeof(HibernateRelationPropertyConverter))]
	public class HibernateRelationProperty : RelationProperty {		
		#region Variables

		#region All
	
		/// <summary>
		/// Both access modifiers start as Public in the constructor, matching the DefaultValue
		/// attributes on GetterModifier and SetterModifier.
		/// </summary>
		[DataMember] private MemberAccess getterModifier;
		[DataMember] private MemberAccess setterModifier;
		
		#endregion

		#region One To One

		/// <summary>
		/// Null means no access strategy is specified, which is also the DefaultValue shown by the
		/// grid.
		/// </summary>
		[DataMember] private HibernateAccessMode? access;
		/// <summary>
		/// Null makes ClearColumns use the primary key properties of the related root class instead
		/// of a single referenced property.
		/// </summary>
		[DataMember] private HibernateProperty propertyRef;
		[DataMember] private HibernateRelationCascade? cascade;
		[DataMember] private HibernateRelationFetch fetch;
		[DataMember] private bool optimisticLock;
		/// <summary>
		/// NotFound is persisted by the data contract, so a deserialized instance keeps the value
		/// last set in the grid.
		/// </summary>
		[DataMember] private HibernateRelationNotFound notFound;
		
		#endregion
		#region Many To One 

		/// <summary>
		/// The stored value survives even while the JoinTable getter hides it, so allowing joins
		/// again on the parent class brings the old table back.
		/// </summary>
		[DataMember] private HibernateJoinTable joinTable;
		/// <summary>
		/// Only the setter keeps this exclusive: setting it to true clears the opposite end's field
		/// directly.
		/// </summary>
		[DataMember] private bool constrained;
		/// <summary>
		/// Together with Constrained and a Many multiplicity, this selects primary-key-based
		/// foreign key columns in the column methods even when the opposite end is not Many.
		/// </summary>
		[DataMember] private bool separateFK;
		[DataMember] private bool update;
		[DataMember] private bool insert;
		[DataMember] private bool unique;
		
		#endregion

		#region Collections

		/// <summary>
		/// Validated by CheckBidirectionalCollectionType whenever both ends are generated.
		/// </summary>
		[DataMember] private HibernateCollectionType collectionType;
		/// <summary>
		/// Nullable so that "not specified" differs from an explicit false; the Lazy getter may
		/// report a different value than the one stored here.
		/// </summary>
		[DataMember] private HibernateRelationLazy? lazy;
		/// <summary>
		/// The Inverse setter keeps the opposite end's field as the negation of this one.
		/// </summary>
		[DataMember] private bool inverse;
		[DataMember] private string sort;
		[DataMember] private string orderBy;
		[DataMember] private string where;
		[DataMember] private string formula;
		[DataMember] private int batchSize;
		[DataMember] private bool generic;
		/// <summary>
		/// Created with CollectionIndex usage in the constructor. SetIndexColumns can replace it
		/// with a caller-supplied column.
		/// </summary>
		[DataMember] private HibernateColumn indexColumn;
		/// <summary>
		/// Typed as object because it holds either a HibernateType value (Int32 by default), a
		/// HibernateClass, or a HibernateComplexType. GetIndexColumns and SetIndexColumns branch on
		/// which one it is.
		/// </summary>
		[DataMember] private object indexType;
		[DataMember] private HibernateRelationFetch fetch2;
		[DataMember] private CollectionId collectionId;
		[DataMember] private HibernateCache cache;
		[DataMember] private HibernateFilter filter;

		#endregion

		/// <summary>
		/// Owns the per-mapping-key settings (PropertyRef, Constrained, SeparateFK) that GetColumns
		/// and SetColumns read through GetSource. RelationClass clears its references when the
		/// related class changes.
		/// </summary>
		[DataMember]
		private HibernateRelationPropertyMapping relationPropertyMapping;

		#endregion
		
		#region Constructor 

		/// <summary>
		/// The defaults set here match the DefaultValue attributes on the corresponding properties
		/// (Override, Public, true, 1, Join, Int32), so the property grid treats a fresh instance
		/// as unmodified. The owned CollectionId, HibernateCache, index column and mapping object
		/// are created here, so their read-only getters return instances on a new object.
		/// </summary>
		public HibernateRelationProperty(HibernateAssociation association) : base(association) {
			inheritanceModifier = MemberInheritanceModifier.Override;
			this.getterModifier = MemberAccess.Public;
			this.setterModifier = MemberAccess.Public;
			this.update = true;
			this.insert = true;
			this.optimisticLock = true;
			this.batchSize = 1;
			this.fetch2 = HibernateRelationFetch.Join;
			this.indexColumn = new HibernateColumn(HibernateColumnUsage.CollectionIndex);
			this.indexType = HibernateType.Int32;
            this.collectionId = new CollectionId();
            this.cache = new HibernateCache();
            this.relationPropertyMapping = new HibernateRelationPropertyMapping(this);
        }

		#endregion

		/// <summary>
		/// Builds the foreign key column name from the model-first naming template and makes it
		/// valid under the database member rules. Only on the child end of a one-to-one does it
		/// also avoid names already used by the opposite end's columns for the same mapping key.
		/// </summary>
		internal string GetUniqueForeignKeyName(string propertyName, string columnName, PropertyMappingKey mappingKey) {
			string name = Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(propertyName, columnName, RelationClass.Name, ParentClass.Name);
			name = NamesValidator.GetValidName(name, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
			if (Association != null && Multiplicity == Multiplicity.One && OppositeRelationProperty.Multiplicity == Multiplicity.One && Association.Child == this) {
				List<string> usedNames = new List<string>();
				foreach (HibernateColumn column in ((HibernateRelationProperty)OppositeRelationProperty).GetColumns(mappingKey)) {
					usedNames.Add(column.GetUsedName());
				}
				// Appends an increasing counter until the name is free. Example: if the base name
				// is CustomerId and the opposite end uses CustomerId and CustomerId1, it tries
				// CustomerId1, which is taken, then CustomerId2, which is returned.
				int index = 1;
				string uniqueName = name;
				while (usedNames.Contains(uniqueName)) {
					uniqueName = name + index.ToString();
					index++;
				}
				return uniqueName;
			}
			return name;
		}

		#region Common Properties
		/// <summary>
		/// Changing the related class clears the references held by relationPropertyMapping.
		/// Assigning the class already set does nothing and keeps them.
		/// </summary>
		public override BaseClass RelationClass {
			get { return base.RelationClass; }
			set {
				if (this.RelationClass != value) {
					base.RelationClass = value;
					this.relationPropertyMapping.ClearRefs();
                }
			}
        }
        
		/// <summary>
		/// Redeclared with new only to attach DefaultValue(Override), matching the value the
		/// constructor sets.
		/// </summary>
		[DefaultValue(MemberInheritanceModifier.Override)]
		public new MemberInheritanceModifier InheritanceModifier {
			get { return base.InheritanceModifier; }
			set { base.InheritanceModifier = value; }
		}

        /// <summary>
        /// Like most setters here, the change events fire only when the value actually differs.
        /// Repaint makes the grid redraw the other properties afterwards.
        /// </summary>
        [Browsable(true)]
        [Category("Code Generation")]
		[DefaultValue(MemberAccess.Public), DisplayName("Getter Modifier")]
		[Description("Determines access for the property Getter.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess GetterModifier {
			get {
				return getterModifier;
			}
			set {
				if (getterModifier != value) {
					SendPropertyChanging("GetterModifier");
					getterModifier = value;
					SendPropertyChanged("GetterModifier");
				}
			}
		}

        [Browsable(true)]
        [Category("Code Generation")]
		[DefaultValue(MemberAccess.Public), DisplayName("Setter Modifier")]
		[Description("Determines access for the property Setter.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public MemberAccess SetterModifier {
			get {
				return setterModifier;
			}
			set {
				if (setterModifier != value) {
					SendPropertyChanging("SetterModifier");
					setterModifier = value;
					SendPropertyChanged("SetterModifier");
				}
			}
		}
        
		/// <summary>
		/// The override adds no logic; it exists to attach the Hibernate multiplicity converter and
		/// the repaint behaviour to the grid entry.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
		[TypeConverter(typeof(HibernateMultiplicityConverter))]
		public override Multiplicity Multiplicity {
			get {
				return base.Multiplicity;
			}
			set {
				base.Multiplicity = value;
			}
		}

		/// <summary>
		/// Turning generation on while the opposite end is already generated checks both ends'
		/// collection types first. If either check throws, base.Generate is never assigned, so the
		/// end stays ungenerated. Example: a One end with collection type List throws here.
		/// </summary>
		public override bool Generate {
			get {
				return base.Generate;
			}
			set {
				if (value != Generate) {
					HibernateRelationProperty oppositeRelProperty = (HibernateRelationProperty)OppositeRelationProperty;
					if (value && oppositeRelProperty != null && oppositeRelProperty.Generate) {
						// Each end validates its own stored collection type, because the rule
						// depends on that end's multiplicity.
						CheckBidirectionalCollectionType(collectionType);
						oppositeRelProperty.CheckBidirectionalCollectionType((oppositeRelProperty.collectionType));
					}
				}
				base.Generate = value;
			}
		}
		#endregion

        #region One To One/Many Properties 

        [Category("General")]
        [DefaultValue(null)]
        [Description("The strategy used for accessing the property value.")]
        [DisplayName("Access")]
        [TypeConverter(typeof(NullableAccessModeConverter))]
        public HibernateAccessMode? Access {
			get {
				return access;
			}
			set {
				if (access != value) {
					SendPropertyChanging("Access");
					access = value;
					SendPropertyChanged("Access");
				}
			}
		}



		/// <summary>
		/// Editing this sets only this end's field. GetColumns and SetColumns instead read
		/// PropertyRef from the mapping source for the given key; only ClearColumns uses this
		/// field.
		/// </summary>
		[Category("General")]
		[DefaultValue(null)]
		[Description("The name of a property of the associated class that is joined to this foreign key. If not specified, the primary key of the associated class is used.")]
		[DisplayName("Property Ref")]
		[TypeConverter(typeof(PropertyRefConverter))]
		[Editor(typeof(PropertyRefEditor), typeof(UITypeEditor))]
		[HideComplexTypeReference]
		[MergableProperty(false)]
		[OneToOne(false)]
		public HibernateProperty PropertyRef {
			get {
				return propertyRef;
			}
			set {
				if (value != propertyRef) {
					SendPropertyChanging("PropertyRef");
					propertyRef = value;
					SendPropertyChanged("PropertyRef");
				}
			}
		}

        /// <summary>
        /// Null leaves cascading unspecified; the converter supplies the values offered in the
        /// grid.
        /// </summary>
        [Category("Updating")]
        [DefaultValue(null)]
        [Description("Specifies which operations should be cascaded from the parent object to the associated object.")]
        [DisplayName("Cascade")]
        [HideComponentCollectionParent]
        [MergableProperty(false)]
        [TypeConverter(typeof(RelationCascadeConverter))]
        public HibernateRelationCascade? Cascade {
			get {
				return this.cascade;
			}
			set {
				if (this.cascade != value) {
					SendPropertyChanging("Cascade");
					this.cascade = value;
					SendPropertyChanged("Cascade");
				}
			}
		}
        
		/// <summary>
		/// Shares FetchConverter with Fetch2, but is a separate setting from the many-to-many join
		/// fetch.
		/// </summary>
		[Category("Fetching")]
        [DefaultValue(HibernateRelationFetch.Select)]
        [Description("Chooses between outer-join fetching or sequential select fetching.")]
        [DisplayName("Fetch")]
        [HideComponentCollectionParent]
        [TypeConverter(typeof(FetchConverter))]
        public HibernateRelationFetch Fetch {
			get {
				return fetch;
			}
			set {
				if (value != fetch) {
					SendPropertyChanging("Fetch");
					fetch = value;
					SendPropertyChanged("Fetch");
				}
			}
		}

        /// <summary>
        /// Defaults to true through the constructor, matching its DefaultValue.
        /// </summary>
        [Category("Updating")]
        [DefaultValue(true)]
        [Description("Specifies that updates to this property do or do not require acquisition of the optimistic lock.")]
        [DisplayName("Optimistic Lock")]
        [HideComponentCollectionParent]
        public bool OptimisticLock {
			get {
				return optimisticLock;
			}
			set {
				if (value != optimisticLock) {
					SendPropertyChanging("OptimisticLock");
					optimisticLock = value;
					SendPropertyChanged("OptimisticLock");
				}
			}
		}

		[Category("Fetching")]
        [DefaultValue(HibernateRelationNotFound.Exception)]
        [Description("Specifies how foreign keys that reference missing rows will be handled.")]
		[DisplayName("Not Found")]
		[HideComponentCollectionParent]
		public HibernateRelationNotFound NotFound {
			get { return notFound; }
			set {
				if (value != notFound) {
					SendPropertyChanging("NotFound");
					notFound = value;
					SendPropertyChanged("NotFound");
				}
			}
		}

		#endregion

        #region Many To One Properties 

        /// <summary>
        /// The getter returns null whenever the parent is not a HibernateClass or does not allow
        /// joins. The setter still compares against and writes the stored field, so a value set
        /// while hidden is kept.
        /// </summary>
        [Category("Source")]
        [DefaultValue(null)]
        [Description("A table this property belongs.")]
        [DisplayName("Join Table")]
		[Editor(typeof(JoinTableSelectorEditor), typeof(UITypeEditor))]
		[HideComplexTypeReference]
		[HideComponentCollectionParent]
		public HibernateJoinTable JoinTable {
			get {
				HibernateClass parentClass = ParentClass as HibernateClass;
				if (parentClass != null && parentClass.AllowsJoin()) {
					return joinTable;
				}
				return null;
			}
			set {
				if (value != joinTable) {
					SendPropertyChanging("JoinTable");
					joinTable = value;
					SendPropertyChanged("JoinTable");
				}
			}
		}
        
		/// <summary>
		/// Setting true also clears the opposite end's field directly. The opposite raises no
		/// change notification for that, and setting false leaves the opposite untouched.
		/// </summary>
		[Category("General")]
		[DefaultValue(false)]
		[Description("Specifies that a foreign key constraint on the primary key of the mapped table references the table of the associated class.")]
        [DisplayName("Constrained")]
		[HideComplexTypeReference]
		[OneToOne]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Constrained {
			get { return constrained; }
			set {
				if (value != constrained) {
					SendPropertyChanging("Constrained");
					constrained = value;
					if (value && OppositeRelationProperty != null) {
						((HibernateRelationProperty)OppositeRelationProperty).constrained = false;
					}
					SendPropertyChanged("Constrained");
				}
			}
		}

		/// <summary>
		/// Read by ClearColumns from this field, but by GetColumns and SetColumns from the mapping
		/// source for the key.
		/// </summary>
		[Category("General")]
        [DefaultValue(false)]
        [Description("Specifies that the mapped table has separate foreign key column(s).")]
        [DisplayName("Separate FK")]
		[HideComplexTypeReference]
		[OneToOne]
		public bool SeparateFK {
			get { return separateFK; }
			set {
				if (value != separateFK) {
					SendPropertyChanging("SeparateFK");
					separateFK = value;
					SendPropertyChanged("SeparateFK");
				}
			}
		}

		/// <summary>
		/// Defaults to true through the constructor; Insert below follows the same pattern.
		/// </summary>
		[Category("Updating")]
        [DefaultValue(true)]
        [Description("Specifies that the mapped columns should be included in SQL UPDATE statement.")]
        [DisplayName("Update")]
		[OneEnd]
		[HideComponentCollectionParent]
		public bool Update {
			get { return update; }
			set {
				if (value != update) {
					SendPropertyChanging("Update");
					update = value;
					SendPropertyChanged("Update");
				}
			}
		}

        [Category("Updating")]
        [DefaultValue(true)]
        [Description("Specifies that the mapped columns should be included in SQL INSERT statement.")]
        [DisplayName("Insert")]
		[OneEnd]
		[HideComponentCollectionParent]
		public bool Insert {
			get { return insert; }
			set {
				if (value != insert) {
					SendPropertyChanging("Insert");
					insert = value;
					SendPropertyChanged("Insert");
				}
			}
		}

		[Category("General")]
        [DefaultValue(false)]
        [Description("Enable the DDL generation of a unique constraint for the foreign-key column.")]
        [DisplayName("Unique")]
        [HideComponentCollectionParent]
        [OneEnd]
		public bool Unique {
			get { return unique; }
			set {
				if (value != unique) {
					SendPropertyChanging("Unique");
					unique = value;
					SendPropertyChanged("Unique");
				}
			}
		}

		#endregion

        #region Collections Properties 

        /// <summary>
        /// The bidirectional check runs before any notification, so a rejected value raises no
        /// events and leaves the stored type unchanged.
        /// </summary>
        [Category("General")]
        [DefaultValue(HibernateCollectionType.Set)]
        [Description("Type of the collection.")]
        [DisplayName("Collection Type")]
        [ManyEnd]
        [TypeConverter(typeof(HibernateCollectionTypeConverter))]
        public HibernateCollectionType CollectionType {
			get { return collectionType; }
			set {
				if (value != collectionType) {
					if (Generate && OppositeRelationProperty != null && OppositeRelationProperty.Generate) {
						CheckBidirectionalCollectionType(value);
					}
					SendPropertyChanging("CollectionType");
					collectionType = value;
					SendPropertyChanged("CollectionType");
				}
			}
		}

		/// <summary>
		/// On a Many end a stored Extra is reported as True, while the field keeps Extra. Because
		/// the setter compares with the field, assigning True in that state still changes the field
		/// and raises events.
		/// </summary>
		[Category("Fetching")]
		[DefaultValue(null)]
        [Description("Enables or disables lazy fetching.")]
        [DisplayName("Lazy")]
		[TypeConverter(typeof(RelationLazyConverter))]
		public HibernateRelationLazy? Lazy {
			get {
				if (Multiplicity == Multiplicity.Many && lazy == HibernateRelationLazy.Extra) {
					return HibernateRelationLazy.True;
				}
				return lazy;
			}
			set {
                if (value != lazy) {
					SendPropertyChanging("Lazy");
					lazy = value;
					SendPropertyChanged("Lazy");
				}
			}
		}

		/// <summary>
		/// The opposite end's field is set to the negation of the new value without its own
		/// notification. After this setter runs, exactly one of the two ends is inverse.
		/// </summary>
		[Category("General")]
		[ManyEnd]
		[DefaultValue(false)]
        [Description("Marks this collection as the \"inverse\" end of a bidirectional association.")]
		[DisplayName("Inverse")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Inverse {
			get { return inverse; }
			set {
				if (value != inverse) {
					SendPropertyChanging("Inverse");
					inverse = value;
					if (OppositeRelationProperty != null) {
						((HibernateRelationProperty)OppositeRelationProperty).inverse = !value;
					}
					SendPropertyChanged("Inverse");
				}
			}
		}

        /// <summary>
        /// No DefaultValue is declared, and the string is stored as given, whether null or empty.
        /// </summary>
        [Category("General")]
        [Description("Sort type of the collection elements.")]
        [DisplayName("Sort")]
        [ManyEnd]
        [TypeConverter(typeof(SortConverter))]
        public string Sort {
			get { return sort; }
			set {
				if (value != sort) {
					SendPropertyChanging("Sort");
					sort = value;
					SendPropertyChanged("Sort");
				}
			}
		}

        /// <summary>
        /// Free SQL text stored as given; Where below behaves the same.
        /// </summary>
        [Category("Fetching")]
        [Description("Table column (or columns) that define the iteration order.")]
        [DisplayName("Order By")]
        [ManyEnd]
        public string OrderBy {
			get { return orderBy; }
			set {
				if (value != orderBy) {
					SendPropertyChanging("OrderBy");
					orderBy = value;
					SendPropertyChanged("OrderBy");
				}
			}
		}

        [Category("Fetching")]
        [Description("An arbitrary SQL WHERE condition to be used when retrieving or removing the collection.")]
        [DisplayName("Where")]
        [ManyEnd]
        public string Where {
			get { return where; }
			set {
				if (value != where) {
					SendPropertyChanging("Where");
					where = value;
					SendPropertyChanged("Where");
				}
			}
		}

        /// <summary>
        /// Marked OneEnd and repainting, since a formula affects how the other grid entries are
        /// shown.
        /// </summary>
        [Category("General")]
        [DefaultValue(null)]
        [Description("SQL expression that defines the value for a computed foreign key.")]
        [DisplayName("Formula")]
        [HideComponentCollectionParent]
        [OneEnd]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string Formula {
            get {
                return formula;
            }
            set {
                if (formula != value) {
                    SendPropertyChanging("Formula");
                    formula = value;
                    SendPropertyChanged("Formula");
                }
            }
        }

        /// <summary>
        /// Holds a reference to a HibernateFilter chosen through the selector editor; null means no
        /// filter.
        /// </summary>
        [Category("Fetching")]
        [DefaultValue(null)]
        [Description("Filter to be used when retrieving or removing the collection.")]
        [DisplayName("Filter")]
        [Editor(typeof(FilterSelectorEditor), typeof(UITypeEditor))]
        [ManyEnd]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public HibernateFilter Filter {
            get {
                return filter;
            }
            set {
                if (value != filter) {
                    SendPropertyChanging("Filter");
                    filter = value;
                    SendPropertyChanged("Filter");
                }
            }
        }

        /// <summary>
        /// Any int is accepted; there is no range check here. The constructor sets it to 1.
        /// </summary>
        [Category("Fetching")]
        [DefaultValue(1)]
        [Description("Batch size for lazily fetching instances of this collection.")]
        [DisplayName("Batch Size")]
        [ManyEnd]
        public int BatchSize {
            get {
                return batchSize;
            }
            set {
                if (value != batchSize) {
                    SendPropertyChanging("BatchSize");
                    batchSize = value;
                    SendPropertyChanged("BatchSize");
                }
            }
        }

        [Category("Code Generation")]
        [DefaultValue(false)]
        [Description("Specifies whether to use a generic collection type.")]
        [DisplayName("Generic")]
        [ManyEnd]
        [TypeConverter(typeof(NonArrayBooleanConverter))]
        public bool Generic {
            get {
                return generic;
            }
            set {
                if (value != generic) {
                    SendPropertyChanging("Generic");
                    generic = value;
                    SendPropertyChanged("Generic");
                }
            }
        }

        /// <summary>
        /// Read-only and hidden from the grid; it is replaced only through SetIndexColumns.
        /// </summary>
        [Browsable(false)]
        [ManyEnd]
        public HibernateColumn IndexColumn {
            get {
                return indexColumn;
            }
        }

        /// <summary>
        /// GetIndexColumns reads it only for Map, List and Array collections. SetIndexColumns uses
        /// it for whatever collection type is set.
        /// </summary>
        [Category("General")]
        [DefaultValue(HibernateType.Int32)]
        [Description("Type of the collection index.")]
        [DisplayName("Index Type")]
        [Editor(typeof(HibernatePropertyTypeEditor), typeof(UITypeEditor))]
        [ManyEnd]
        public object IndexType {
            get { return indexType; }
            set {
                if (value != indexType) {
                    SendPropertyChanging("IndexType");
                    indexType = value;
                    SendPropertyChanged("IndexType");
                }
            }
        }

        /// <summary>
        /// A new array on every call pairing this end with the "[index]" marker. The
        /// PropertyMappingKey built from it keeps index columns apart from foreign key columns that
        /// are keyed by this end.
        /// </summary>
        [Browsable(false)]
        public object[] IndexMappingKey {
            get {
                return new object[] { this, "[index]" };
            }
        }

		#endregion

        #region Many To Many Properties

        /// <summary>
        /// Defaults to Join through the constructor, unlike Fetch.
        /// </summary>
        [Category("Fetching")]
        [DefaultValue(HibernateRelationFetch.Join)]
        [Description("Chooses between outer-join fetching or sequential select fetching for join table of a many-to-many association.")]
        [DisplayName("Fetch2")]
        [ManyToMany]
        [TypeConverter(typeof(FetchConverter))]
        public HibernateRelationFetch Fetch2 {
            get {
                return fetch2;
            }
            set {
                if (value != fetch2) {
                    SendPropertyChanging("Fetch2");
                    fetch2 = value;
                    SendPropertyChanged("Fetch2");
                }
            }
        }

        #endregion

        #region Collection ID Properties

        /// <summary>
        /// Read-only; the instance is created in the constructor and edited in place through the
        /// grid.
        /// </summary>
        [Category("General")]
        [Description("A surrogate key for the collection rows.")]
        [DisplayName("Collection Id")]
        [ManyEnd]
        public CollectionId CollectionId {
            get {
                return collectionId;
            }
        }
        #endregion

        #region Cache Properties

        /// <summary>
        /// Read-only like CollectionId; the cache settings object is created in the constructor and
        /// edited in place.
        /// </summary>
        [Category("General")]
        [Description("Second level cache settings.")]
        [DisplayName("Cache")]
        [ManyEnd]
        public HibernateCache Cache {
            get {
                return cache;
            }
        }

        #endregion

        #region Other Properties

        /// <summary>
        /// True only for a Many end on an entity whose opposite end is generated, has multiplicity
        /// One and points at a complex type, i.e. a collection of components.
        /// </summary>
        [Browsable(false)]
        public bool IsParentOfComponentsCollection {
            get {
                return Multiplicity == Multiplicity.Many &&
                    RelationClass is Class &&
                    OppositeRelationProperty != null &&
                    OppositeRelationProperty.Generate &&
                    OppositeRelationProperty.Multiplicity == Multiplicity.One &&
                    OppositeRelationProperty.RelationClass is ComplexType;
            }
        }

        [Browsable(false)]
        public HibernateRelationPropertyMapping RelationPropertyMapping {
            get { return this.relationPropertyMapping; }
        }

        #endregion

        #region Methods

        #region Get & Set Columns

        /// <summary>
        /// Collects key/column pairs through the overload below and drops the keys. The result is
        /// empty when no column source applies.
        /// </summary>
        public IList<HibernateColumn> GetColumns(PropertyMappingKey mappingKey) {
            List<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
            GetColumns(columns, mappingKey);
            return columns.ConvertAll(delegate(KeyValuePair<PropertyMappingKey, HibernateColumn> pair) { return pair.Value; });
        }

        /// <summary>
        /// Same wrapping for the index columns; the result is empty unless the overload's
        /// multiplicity and collection type conditions hold.
        /// </summary>
        public IList<HibernateColumn> GetIndexColumns() {
            List<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
            GetIndexColumns(columns);
            return columns.ConvertAll(delegate(KeyValuePair<PropertyMappingKey, HibernateColumn> pair) { return pair.Value; });
        }

        /// <summary>
        /// Removes this end's references from the property mappings that hold its foreign key
        /// columns. For a complex-type relation class this first clears every property of that
        /// type, before the opposite-end check can return early. Unlike SetColumns and GetColumns,
        /// it decides from this end's own fields rather than from a mapping source.
        /// </summary>
        public void ClearColumns() {
            if (RelationClass is ComplexType) {
                foreach (HibernateProperty property in RelationClass.Properties) {
                    property.PropertyMapping.ClearRefs(this);
                }
            }

            HibernateRelationProperty backProperty = (HibernateRelationProperty)OppositeRelationProperty;
            if (backProperty == null)
                return;

            HibernateProperty propertyRef;
            // The end whose opposite end is Many (the many-to-one of a one-to-many) holds the
            // foreign key columns, kept on the key (or property ref) of its related class.
            if (backProperty.Multiplicity == Multiplicity.Many) {
                propertyRef = this.propertyRef;
            } else {
                // When the opposite end is not Many, columns exist only for a constrained, separate
                // FK end with multiplicity Many, and they go to the primary key. Any other
                // combination has nothing to clear.
                if (Multiplicity == Multiplicity.Many && Constrained && SeparateFK) {
                    propertyRef = null;
                } else {
                    return;
                }
            }

            // With no property ref, only the primary key properties of the related root class are
            // cleared. A relation class that is not a Class is skipped here.
            if (propertyRef == null) {
                if (RelationClass is Class) {
                    foreach (HibernateProperty classProperty in ((Class)RelationClass).RootClass.Properties) {
                        if (classProperty.PrimaryKey) {
                            classProperty.PropertyMapping.ClearRefs(this);
                        }
                    }
                }
            } else {
                propertyRef.PropertyMapping.ClearRefs(this);
            }
        }

        /// <summary>
        /// Assigns the given columns to the properties that hold this relation's foreign key for
        /// mappingKey. It picks the same target as GetColumns: the mapping source's property ref,
        /// or the root class's primary key properties.
        /// </summary>
        public void SetColumns(IList<HibernateColumn> columns, PropertyMappingKey mappingKey) {
            HibernateRelationProperty backProperty = (HibernateRelationProperty)OppositeRelationProperty;
            if (backProperty == null) {
                return;
            }

            // With no mapping source for the key there is nothing to assign, and the method
            // returns without changes.
            HibernateRelationPropertyMappingObject mappingSource = RelationPropertyMapping.GetSource(mappingKey);
            if (mappingSource == null) {
                return;
            }

            PropertyMappingKey childKey;
            // For a complex-type relation class, unless this is the generated Many end whose
            // opposite is One, the settings and the child key come from the opposite end. A null
            // mappingKey gives the child key a null path.
            if (RelationClass is ComplexType && !(Multiplicity == Multiplicity.Many && this.Generate && OppositeRelationProperty.Multiplicity == Multiplicity.One)) {
                mappingSource = backProperty.RelationPropertyMapping.GetSource(mappingKey);
                if (mappingSource == null) {
                    return;
                }
                childKey = new PropertyMappingKey(mappingKey == null ? null : mappingKey.PropertyPath, OppositeRelationProperty);
            } else {
                childKey = new PropertyMappingKey(mappingKey == null ? null : mappingKey.PropertyPath, this);
            }

            HibernateProperty propertyRef;
            // The same rule as ClearColumns, but read from the mapping source for this key instead
            // of this end's fields.
            if (backProperty.Multiplicity == Multiplicity.Many) {
                propertyRef = mappingSource.PropertyRef;
            } else {
                if (Multiplicity == Multiplicity.Many && mappingSource.Constrained && mappingSource.SeparateFK) {
                    propertyRef = null;
                } else {
                    return;
                }
            }

            // cur is passed by reference to every SetColumns call, so successive primary key
            // properties draw from one running position in columns.
            int cur = 0;
            if (propertyRef == null) {
                HibernateClass parentClass;
                // When the key path starts with a property and the relation class is a complex
                // type, the class that owns that first property is used. Otherwise the relation
                // class is used, and anything that is not a HibernateClass ends the method.
                if (childKey.PropertyPath.Count > 0 && childKey.PropertyPath[0] is HibernateProperty && RelationClass is ComplexType) {
                    parentClass = (HibernateClass)((HibernateProperty)childKey.PropertyPath[0]).ParentClass;
                } else if (RelationClass is HibernateClass) {
                    parentClass = (HibernateClass)RelationClass;
                } else {
                    return;
                }

                parentClass = (HibernateClass)parentClass.RootClass;
                foreach (HibernateProperty parentProperty in parentClass.Properties) {
                    if (parentProperty.PrimaryKey) {
                        // A false result stops the loop, so later primary key properties receive
                        // no columns.
                        if (!parentProperty.SetColumns(childKey, parentClass, columns, ref cur)) {
                            return;
                        }
                    }
                }
            } else {
                HibernateClass propRefClass = (HibernateClass)propertyRef.ParentClass;
                propertyRef.SetColumns(childKey, propRefClass, columns, ref cur);
            }
        }

        /// <summary>
        /// Mirrors SetColumns: it chooses the same mapping source, child key and target, then
        /// appends key/column pairs to columns. When no source applies, columns are left as they
        /// were.
        /// </summary>
        public void GetColumns(IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns, PropertyMappingKey mappingKey) {
            HibernateRelationProperty backProperty = (HibernateRelationProperty)OppositeRelationProperty;
            if (backProperty == null) {
                return;
            }

            HibernateRelationPropertyMappingObject mappingSource = RelationPropertyMapping.GetSource(mappingKey);
            if (mappingSource == null) {
                return;
            }

            PropertyMappingKey childKey;
            if (RelationClass is ComplexType && !(Multiplicity == Multiplicity.Many && this.Generate && OppositeRelationProperty.Multiplicity == Multiplicity.One)) {
                mappingSource = backProperty.RelationPropertyMapping.GetSource(mappingKey);
                if (mappingSource == null) {
                    return;
                }
                childKey = new PropertyMappingKey(mappingKey == null ? null : mappingKey.PropertyPath, OppositeRelationProperty);
            } else {
                childKey = new PropertyMappingKey(mappingKey == null ? null : mappingKey.PropertyPath, this);
            }

            HibernateProperty propertyRef;
            if (backProperty.Multiplicity == Multiplicity.Many) {
                propertyRef = mappingSource.PropertyRef;
            } else {
                if (Multiplicity == Multiplicity.Many && mappingSource.Constrained && mappingSource.SeparateFK) {
                    propertyRef = null;
                } else {
                    return;
                }
            }

            if (propertyRef == null) {
                BaseClass relatedClass;
                // Unlike SetColumns, a relation class that is not a Class is still walked. Its own
                // properties are used without resolving a root class.
                if (childKey.PropertyPath.Count > 0 && childKey.PropertyPath[0] is HibernateProperty && RelationClass is ComplexType) {
                    relatedClass = ((HibernateProperty)childKey.PropertyPath[0]).ParentClass;
                } else {
                    relatedClass = RelationClass;
                }
                if (relatedClass is Class) {
                    relatedClass = ((Class)relatedClass).RootClass;
                }
                foreach (HibernateProperty classProperty in relatedClass.Properties) {
                    if (classProperty.PrimaryKey) {
                        classProperty.GetColumns(childKey, columns, true);
                    }
                }
            } else {
                propertyRef.GetColumns(childKey, columns, true);
            }
        }

        /// <summary>
        /// Adds index columns only when Multiplicity is One and the collection type is Map, List or
        /// Array; for any other combination the list is left unchanged. All pairs share one key
        /// built from IndexMappingKey.
        /// </summary>
        public void GetIndexColumns(IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns) {
            if (Multiplicity != Multiplicity.One) {
                return;
            }
            PropertyMappingKey mappingKey;
            switch (this.collectionType) {
                case HibernateCollectionType.Map:
                case HibernateCollectionType.List:
                case HibernateCollectionType.Array:
                    mappingKey = new PropertyMappingKey(IndexMappingKey);
                    // An entity index contributes the columns of its root class's primary key
                    // properties. A complex-type index contributes the columns of each of its
                    // properties. Any other index type contributes the single indexColumn.
                    if (IndexType is HibernateClass) {
                        foreach (HibernateProperty classProperty in ((HibernateClass)IndexType).RootClass.Properties) {
                            if (classProperty.PrimaryKey) {
                                classProperty.GetColumns(mappingKey, columns, true);
                            }
                        }
                    } else if (IndexType is HibernateComplexType) {
                        foreach (HibernateProperty indexProperty in ((HibernateComplexType)IndexType).Properties) {
                            indexProperty.GetColumns(mappingKey, columns, true);
                        }
                    } else {
                        columns.Add(new KeyValuePair<PropertyMappingKey, HibernateColumn>(mappingKey, this.indexColumn));
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlike GetIndexColumns, this runs regardless of multiplicity and collection type. For
        /// entity and complex-type indexes, one running cursor spreads the columns across their
        /// properties in order.
        /// </summary>
        public void SetIndexColumns(IList<HibernateColumn> columns) {
            PropertyMappingKey mappingKey = new PropertyMappingKey(IndexMappingKey);
            int cur = 0;
            if (IndexType is HibernateClass) {
                Class indexClass = ((HibernateClass)IndexType).RootClass;
                foreach (HibernateProperty classProperty in indexClass.Properties) {
                    if (classProperty.PrimaryKey) {
                        classProperty.SetColumns(mappingKey, indexClass, columns, ref cur);
                    }
                }
            } else if (IndexType is HibernateComplexType) {
                foreach (HibernateProperty indexProperty in ((HibernateComplexType)IndexType).Properties) {
                    // Complex-type index properties are given no parent class.
                    indexProperty.SetColumns(mappingKey, null, columns, ref cur);
                }
            } else {
                // For a scalar index only the first column is used and its usage is set to
                // CollectionIndex; extra columns are ignored. An empty list keeps the current
                // index column.
                if (columns.Count > 0) {
                    this.indexColumn = columns[0];
                    this.indexColumn.Usage = HibernateColumnUsage.CollectionIndex;
                }
            }
        }

        #endregion
        /// <summary>
        /// Throws only for an end with multiplicity One whose type is neither Set nor Bag; Many
        /// ends accept any type. Example: One with Map throws, Many with Map returns. The Generate
        /// and CollectionType setters call it before changing any state.
        /// </summary>
        public void CheckBidirectionalCollectionType(HibernateCollectionType value) {
            if (Multiplicity == Multiplicity.One && value != HibernateCollectionType.Set && value != HibernateCollectionType.Bag) {
                throw new EDApplicationException("Only Set or Bag may be used for the many end of bidirectional association");
            }
        }
        #endregion
    }
}
