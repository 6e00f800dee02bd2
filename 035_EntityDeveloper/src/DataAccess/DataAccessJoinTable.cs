using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
	#region DataAccessJoinTable

	/// <summary>
	/// Defines mapping between a database table (fields, relations ...) to a data access class (properties, subclasses ...).
	/// </summary>
	[TypeConverter(typeof(JoinTableConverter))]
	[DataContract]
	public class DataAccessJoinTable : NotifiedPropertyObjectBase
	{
		#region DataAccessJoinTable(DataAccessClass baseClass)

		/// <summary>
		/// Initializes a new instance of the <see cref="DataAccessJoinTable"/> class.
		/// </summary>
		/// <param name="baseClass">DataAccessClass instance.</param>
		public DataAccessJoinTable(DataAccessClass baseClass)
		{
			// The owning class is kept only in memory; just the table and schema fields are
			// serialized, so a deserialized instance gets no base class from this constructor.
			_baseClass = baseClass;
			// Both start empty rather than null, so Name and the equality checks in the setters
			// never see null.
			_table = "";
			_schema = "";
		}

		#endregion

		#region Properties

		#region BaseClass

		/// <summary>
		/// Gets the data access class that is a parent to this mapping.
		/// </summary>
		/// <value>The base class.</value>
		[Browsable(false)]
		public DataAccessClass BaseClass
		{
			get { return _baseClass; }
		}

		#endregion

		#region Table

		/// <summary>
		/// Gets or sets the table.
		/// </summary>
		/// <value>The table.</value>
		[DisplayName("Table")]
		[Description("Name of the database table.")]
		[Category("Source")]
		public string Table
		{
			get { return _table; }
			set
			{
				// Null is folded to empty first, so assigning null fails with the same "cannot be
				// empty" error as an empty string.
				if (value == null)
					value = "";
				if (value == "")
					throw new EDApplicationException("The Table property cannot be empty");

				// Change notifications are raised only on a real change; reassigning the current
				// name is silent.
				if (value != _table)
				{
					SendPropertyChanging("Table");
					_table = value;
					SendPropertyChanged("Table");
				}
			}
		}

		#endregion

		#region Schema

		/// <summary>
		/// Gets or sets the schema of the table.
		/// </summary>
		/// <value>The schema of the table.</value>
		[Category("Source")]
		[Description("Schema of the database table.")]
		[DisplayName("Schema")]
		public string Schema
		{
			get { return _schema; }
			set
			{
				// Unlike Table, an empty schema is allowed and means the name is shown without a
				// schema prefix.
				if (value == null)
					value = "";
				if (value != _schema)
				{
					SendPropertyChanging("Schema");
					_schema = value;
					SendPropertyChanged("Schema");
				}
			}
		}

		#endregion

		#region Name

		/// <summary>
		/// Form name that includes schema and table name e.g. Production.Cicles
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// With schema "Production" and table "Cycles" this gives "Production.Cycles"; with
				// an empty schema it gives just "Cycles".
				if (_schema != "")
					return _schema + "." + _table;
				return _table;
			}
		}

		#endregion

		#endregion

		#region Methods

		#region ToString()

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return Name;
		}

		#endregion

		#region GetKeyColumns(columns)

		/// <summary>
		/// Gets the column key refs.
		/// </summary>
		/// <returns></returns>
		public IList<DataAccessColumn> GetKeyColumns()
		{
			// Collects pairs through the overload below and keeps only the column half, in the
			// order the key properties yield them.
			List<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
			GetKeyColumns(columns);
			return columns.ConvertAll(delegate (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair)
			{
				return pair.Value;
			});
		}

		/// <summary>
		/// Gets the column key value refs.
		/// </summary>
		/// <param name="columns">The columns.</param>
		public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns)
		{
			// Key columns come from the root of the class hierarchy, since the join table shares
			// the root's primary key.
			Class c = _baseClass.RootClass;
			// The mapping key holds only this join table, so each property returns its columns for
			// this table rather than for the main table.
			PropertyMappingKey key = new PropertyMappingKey(new object[] { this });
			foreach (DataAccessProperty p in c.Properties)
			{
				if (p.PrimaryKey)
					p.GetColumns(key, columns);
			}
		}

		#endregion

		#region SetKeyColumns(columns)

		/// <summary>
		/// Sets the key columns.
		/// </summary>
		/// <param name="columns">The columns.</param>
		public void SetKeyColumns(IList<DataAccessColumn> columns)
		{
			Class c = _baseClass.RootClass;
			PropertyMappingKey key = new PropertyMappingKey(new object[] { this });
			// Shared cursor into the columns list; each key property consumes its columns in turn,
			// so the list must follow the order of the root's key properties.
			int index = 0;
			foreach (DataAccessProperty p in c.Properties)
			{
				if (p.PrimaryKey)
				{
					// Stops at the first property that reports failure; key properties already
					// assigned keep their new columns.
					if (!p.SetColumns(key, c, columns, ref index))
						return;
				}
			}
		}

		#endregion

		#region ClearColumns()

		/// <summary>
		/// Clears the columns.
		/// </summary>
		public void ClearColumns()
		{
			// Only primary key properties hold references to this join table, so only those are
			// cleared.
			foreach (DataAccessProperty p in _baseClass.RootClass.Properties)
				if (p.PrimaryKey)
					p.PropertyMapping.ClearRefs(this);
		}

		#endregion

		#endregion

		#region Fields

		private DataAccessClass _baseClass;
		[DataMember]
		private string _table;
		[DataMember]
		private string _schema;

		#endregion
	}

	#endregion

	#region JoinTableConverter

	/// <summary>
	/// Data Access join table ype converter
	/// </summary>
	class JoinTableConverter : ExpandableObjectConverter
	{
		#region CanConvertTo(context, destinationType)

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">A formatter context.</param>
		/// <param name="destinationType">A Type that represents the type to convert the object to.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null</exception>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		#endregion

		#region ConvertTo(context, culture, value, destinationType)

		/// <summary>
		/// Converts the given object to another type. The most common types to convert are to and from a string object. The default implementation will make a call to ToString on the object if the object is valid and if the destination type is string. If this cannot convert to the destination type, this will throw a NotSupportedException.
		/// </summary>
		/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being called from. This may be null, so you should always check. Also, properties on the context object may also return null.</param>
		/// <param name="culture">The culture to represent the color as.</param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>
		/// An object that represents the converted value.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null</exception>
		/// <exception cref="T:System.NotSupportedException">The conversion cannot be performed</exception>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// A property with no join table is displayed as "(None)", matching the first node
				// of the selector tree.
				if (value == null)
					return "(None)";

				if (value is DataAccessJoinTable)
					return value.ToString();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion
	}

	#endregion

	#region JoinTableSelectorEditor

	/// <summary>
	/// Data Access join tables editor.
	/// </summary>
	class JoinTableSelectorEditor : ObjectSelectorEditor
	{
		#region FillTreeWithData(selector, context, provider)

		/// <summary>
		/// Fills the tree with data.
		/// </summary>
		/// <param name="selector">The selector.</param>
		/// <param name="context">The context.</param>
		/// <param name="provider">The provider.</param>
		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
		{
			// The base fill runs first, and the "(None)" node is added after it.
			base.FillTreeWithData(selector, context, provider);

			SelectorNode root = selector.AddNode("(None)", null, null);
			if (context != null)
			{
				DataAccessJoinTable activeJoinTable;
				DataAccessClass dataAccessClass = FindDataAccessClass(context.Instance, out activeJoinTable);
				if (dataAccessClass != null)
				{
					// "(None)" is preselected only when the edited property or properties have no
					// join table.
					if (activeJoinTable == null)
						selector.SelectedNode = root;

					foreach (DataAccessJoinTable joinTable in dataAccessClass.JoinTables)
					{
						// Each join table of the owning class becomes a node whose value is the
						// join table itself.
						root = selector.AddNode(joinTable.Name, joinTable, null);
						if (joinTable == activeJoinTable)
							selector.SelectedNode = root;
					}
				}
			}
		}

		/// <summary>
		/// Resolves the class for a single property or for a multi-selection. For a collection,
		/// every item must belong to the same class or the result is null; the active join table
		/// stays set only if all items share it.
		/// </summary>
		DataAccessClass FindDataAccessClass(object instance, out DataAccessJoinTable activeJoinTable)
		{
			activeJoinTable = null;
			DataAccessClass result = null;
			if (instance is DataAccessProperty)
			{
				DataAccessProperty p = (DataAccessProperty)instance;
				result = p.ParentClass as DataAccessClass;
				activeJoinTable = p.JoinTable;
			}
			else if (instance is System.Collections.ICollection)
			{
				foreach (ModelObjectBase item in ((System.Collections.ICollection)instance).OfType<ModelObjectBase>())
				{
					if (result == null)
					{
						// The first item fixes the class and the starting join table for the
						// comparison.
						result = FindDataAccessClass(item, out activeJoinTable);
					}
					else
					{
						DataAccessJoinTable joinTable;
						if (result == FindDataAccessClass(item, out joinTable))
						{
							// Items with different join tables leave no preselected table, so no
							// node is highlighted.
							if (joinTable != activeJoinTable)
								activeJoinTable = null;
						}
						else
						{
							// Items from different classes have no common list of join tables, so
							// the editor shows only "(None)".
							result = null;
							activeJoinTable = null;
							break;
						}
					}
				}
			}
			return result;
		}

		#endregion
	}

	#endregion
}
