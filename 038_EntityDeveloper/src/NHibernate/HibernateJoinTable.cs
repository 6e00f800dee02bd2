/*
 * Describes one extra table joined to a class: its name, schema and fetch, inverse and optional
 * options. Each setter raises SendPropertyChanging and SendPropertyChanged only when the value
 * really changes. The key columns are not stored here. They are read, written and cleared through
 * the primary-key properties of the base class's root class, with a PropertyMappingKey that wraps
 * this join table. JoinTableConverter shows a join table as its Name, or "(None)" for null.
 * JoinTableSelectorEditor lists "(None)" plus the base class's join tables and preselects the one
 * in use by the edited property, relation or multi-selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using EntityDeveloper.Mapping;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;

namespace EntityDeveloper.NHibernate {
	#region HibernateJoinTable

	[DataContract]
	[TypeConverter(typeof(JoinTableConverter))]
	public partial class HibernateJoinTable : NotifiedPropertyObjectBase {

		#region VARIABLES

		#region CLASS

		/// <summary>
		/// Set only by the constructor and never replaced; the key-column methods go through it to
		/// reach RootClass.
		/// </summary>
		private HibernateClass baseClass;

		#endregion

		#region MEMBERS

		[DataMember]
		private string table;
		[DataMember]
		private string schema;
		[DataMember]
		private HibernateRelationFetch fetch;
		[DataMember]
		private bool inverse;
		[DataMember]
		private bool optional;

		#endregion

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Table starts empty even though its setter rejects empty values. Fetch starts as Join,
		/// matching its DefaultValue, and Inverse and Optional start false.
		/// </summary>
		public HibernateJoinTable(HibernateClass baseClass) {
			this.baseClass = baseClass;
			this.table = "";
			this.schema = "";
			this.fetch = HibernateRelationFetch.Join;
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Gets the base class.
		/// </summary>
		/// <value>The base class.</value>
		[Browsable(false)]
		public HibernateClass BaseClass {
			get {
				return baseClass;
			}
		}

		/// <summary>
		/// Name of the database table.
		/// </summary>
		[Category("Source")]
		[DisplayName("Table")]
		[Description("Name of the database table.")]
		public string Table {
			get {
				return table;
			}
			set {
				// Null becomes "" so that null and empty both hit the check below.
				if (value == null) {
					value = "";
				}
				
				// The exception is thrown before any notification, so the old table name and
				// listeners are left untouched.
				if (value == "") {
					throw new EDApplicationException("The Table property cannot be empty");
				}
				
				// Assigning the current value again raises no change notifications.
				if (value != table) {
					SendPropertyChanging("Table");
					table = value;
					SendPropertyChanged("Table");
				}
			}
		}

		/// <summary>
		/// Schema of the database table.
		/// </summary>
		[Category("Source")]
		[DisplayName("Schema")]
		[Description("Schema of the database table.")]
		public string Schema {
			get {
				return schema;
			}
			set {
				// Unlike Table, an empty schema is accepted; it makes Name drop the schema prefix.
				if (value == null) {
					value = "";
				}
				
				if (value != schema) {
					SendPropertyChanging("Schema");
					schema = value;
					SendPropertyChanged("Schema");
				}
			}
		}

		/// <summary>
		/// If set to Select then NHibernate will use a sequential select for a &lt;join&gt; defined on a subclass, which will be issued only if a row turns out to represent an instance of the subclass.
		/// </summary>
		[Category("General")]
		[DisplayName("Fetch")]
		[Description("If set to Select then NHibernate will use a sequential select for a <join> defined on a subclass, which will be issued only if a row turns out to represent an instance of the subclass.")]
		[DefaultValue(HibernateRelationFetch.Join)]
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
		/// If enabled, NHibernate will not try to insert or update the properties defined by this join.
		/// </summary>
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Inverse")]
		[Description("If enabled, NHibernate will not try to insert or update the properties defined by this join.")]
		public bool Inverse {
			get {
				return inverse;
			}
			set {
				if (value != inverse) {
					SendPropertyChanging("Inverse");
					inverse = value;
					SendPropertyChanged("Inverse");
				}
			}
		}

		/// <summary>
		/// If enabled, NHibernate will insert a row only if the properties defined by this join are non-null and will always use an outer join to retrieve the properties.
		/// </summary>
		[Category("General")]
		[DefaultValue(false)]
		[DisplayName("Optional")]
		[Description("If enabled, NHibernate will insert a row only if the properties defined by this join are non-null and will always use an outer join to retrieve the properties.")]
		public bool Optional {
			get {
				return optional;
			}
			set {
				if (value != optional) {
					SendPropertyChanging("Optional");
					optional = value;
					SendPropertyChanged("Optional");
				}
			}
		}

		[Browsable(false)]
		public string Name {
			get {
				// For schema "dbo" and table "Orders" this gives "dbo.Orders"; with schema "" it
				// gives "Orders".
				if (schema != "") {
					return schema + "." + table;
				}
				else {
					return table;
				}
			}
		}
		#endregion

		#region METHODS

		/// <summary>
		/// JoinTableConverter relies on this to show the join table as text in the property grid.
		/// </summary>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Collects the (key, column) pairs through the overload below, then keeps only the
		/// columns, in the same order.
		/// </summary>
		public IList<HibernateColumn> GetKeyColumns() {
			List<KeyValuePair<PropertyMappingKey, HibernateColumn>> keyColumns = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
			GetKeyColumns(keyColumns);
			return keyColumns.ConvertAll(delegate(KeyValuePair<PropertyMappingKey, HibernateColumn> item) {
			                             	return item.Value;
			                             });
		}

		/// <summary>
		/// Appends to the caller's list and does not clear it. Columns come only from primary-key
		/// properties of the root class, in the order those properties are listed.
		/// </summary>
		public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns) {
			Class rootClass = baseClass.RootClass;

			PropertyMappingKey mappingKey = new PropertyMappingKey(new object[] { this });

			foreach (HibernateProperty property in rootClass.Properties) {
				if (property.PrimaryKey) {
					property.GetColumns(mappingKey, columns, true);
				}
			}
		}


		/// <summary>
		/// Because index is passed by ref, each primary-key property consumes the next slice of the
		/// flat column list. The loop stops at the first property whose SetColumns returns false,
		/// so properties after it keep their old columns.
		/// </summary>
		public void SetKeyColumns(IList<HibernateColumn> columns) {
			Class rootClass = baseClass.RootClass;

			PropertyMappingKey mappingKey = new PropertyMappingKey(new Object[] { this });

			int index = 0;
			foreach (HibernateProperty property in rootClass.Properties) {
				if (property.PrimaryKey && !property.SetColumns(mappingKey, rootClass, columns, ref index)) {
					return;
				}
			}
		}

		/// <summary>
		/// Drops the references to this join table from every primary-key property mapping of the
		/// root class.
		/// </summary>
		public void ClearColumns() {
			foreach (HibernateProperty property in baseClass.RootClass.Properties) {
				if (property.PrimaryKey) {
					property.PropertyMapping.ClearRefs(this);
				}
			}
		}

		#endregion
	}

	internal class JoinTableConverter : ExpandableObjectConverter {

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(string)) {
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// A null value shows as "(None)". Values that are not join tables, and other target types,
		/// go to the base converter.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string)) {
				if (value == null) {
					return "(None)";
				}
				if (value is HibernateJoinTable) {
					return value.ToString();
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal class JoinTableSelectorEditor : ObjectSelectorEditor {

		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider) {
			base.FillTreeWithData(selector, context, provider);

			// "(None)" is always the first node. It is selected only when a base class is found
			// but no single join table is in use.
			SelectorNode node = selector.AddNode("(None)", null, null);

			if (context != null) {
				HibernateJoinTable selectedJoinTable;
				// If there is no context, or no common base class, the list holds only "(None)"
				// and no node is selected.
				HibernateClass baseClass = GetBaseClass(context.Instance, out selectedJoinTable);
				if (baseClass != null) {
					if (selectedJoinTable == null) {
						selector.SelectedNode = node;
					}

					foreach (HibernateJoinTable joinTable in baseClass.JoinTables) {
						node = selector.AddNode(joinTable.Name, joinTable, null);

						// Matched by reference, so only the exact join-table object assigned to
						// the property is preselected.
						if (joinTable == selectedJoinTable) {
							selector.SelectedNode = node;
						}
					}
				}
			}
		}

		/// <summary>
		/// For a multi-selection, the first element sets baseClass and selectedJoinTable, and each
		/// later element is compared with them. For example, three properties of one class with
		/// join tables A, A and B give that class and a null selection. Properties from two
		/// different classes give null for both and stop the loop. An element that yields no base
		/// class is treated like the first one.
		/// </summary>
		private HibernateClass GetBaseClass(object mo, out HibernateJoinTable selectedJoinTable) {
			selectedJoinTable = null;
			HibernateClass baseClass = null;
			if (mo is HibernateProperty) {
				HibernateProperty property = (HibernateProperty)mo;
				baseClass = property.ParentClass as HibernateClass;
				selectedJoinTable = property.JoinTable;
			} else if (mo is HibernateRelationProperty) {
				HibernateRelationProperty rel = (HibernateRelationProperty)mo;
				baseClass = rel.ParentClass as HibernateClass;
				selectedJoinTable = rel.JoinTable;
			} else if (mo is ICollection) {
				foreach (ModelObjectBase o in ((ICollection)mo).OfType<ModelObjectBase>()) {
					if (baseClass == null) {
						baseClass = GetBaseClass(o, out selectedJoinTable);
					} else {
						HibernateJoinTable objJoin;
						if (baseClass == GetBaseClass(o, out objJoin)) {
							if (objJoin != selectedJoinTable) {
								selectedJoinTable = null;
							}
						} else {
							baseClass = null;
							selectedJoinTable = null;
							break;
						}
					}
				}
			}
			return baseClass;
		}
	}

	#endregion
}
