using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using EntityDeveloper.Common.Modeling;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// This class provides the information for a join table.
	/// </summary>
	[TypeConverter(typeof(JoinTableConverter))]
	[DataContract]
	public class EntityJoinTable : NotifiedPropertyObjectBase
	{
		public EntityJoinTable(EntityClass baseClass) : base()
		{
			this._baseClass = baseClass;
			
			this._table = "";
			this._schema = "";
		}

		/// <summary>
		/// Gets the owner object.
		/// </summary>
		/// <value>
		/// A <see cref="EntityDeveloper.EntityFrameworkCore.EntityClass"/> object that represents the base class.
		/// </value>
		[Browsable(false)]
		public EntityClass BaseClass
		{
			get
			{
				return this._baseClass;
			}
		}

		/// <summary>
		/// Gets or sets the database table.
		/// </summary>
		/// <value>
		/// The table value. The default is an empty string("").
		/// </value>
		[DisplayName("Table")]
		[Description("Name of the database table.")]
		[Category("Source")]
		public string Table
		{
			get
			{
				return this._table;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				// Null is turned into an empty string first so both are rejected the same way. An
				// empty string throws, so Table can only become empty through the constructor.
				if (value == "")
				{
					throw new EDApplicationException("The Table property cannot be empty");
				}
				if (value != this._table)
				{
					this.SendPropertyChanging("Table");
					this._table = value;
					this.SendPropertyChanged("Table");
				}
			}
		}

		/// <summary>
		/// Gets or sets the database table schema.
		/// </summary>
		/// <value>
		/// The schema value. The default is an empty string("").
		/// </value>
		[Category("Source")]
		[Description("Schema of the database table.")]
		[DisplayName("Schema")]
		public string Schema
		{
			get
			{
				return this._schema;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				if (value != this._schema)
				{
					this.SendPropertyChanging("Schema");
					this._schema = value;
					this.SendPropertyChanged("Schema");
				}
			}
		}

		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>
		/// The name of the object.
		/// </value>
		[Browsable(false)]
		public string Name
		{
			// Qualified as schema.table when a schema is set, for example "dbo.Orders", and
			// otherwise just the table name.
			get
			{
				if (this._schema != "")
				{
					return this._schema + "." + this._table;
				}
				else
				{
					return this._table;
				}
			}
		}

		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Gets the primary key columns.
		/// </summary>
		/// <returns>
		/// The list of table columns which compose primary key.
		/// </returns>
		public IList<EntityColumn> GetKeyColumns()
		{
			System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Mapping.PropertyMappingKey, EntityColumn>> columns = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Mapping.PropertyMappingKey, EntityColumn>>();
			this.GetKeyColumns(columns);
			return columns.ConvertAll<EntityColumn>(p => p.Value);
		}

		/// <summary>
		/// Gets the primary key columns.
		/// </summary>
		/// <param name="columns">The list of table columns that should be populated with new columns that compose primary key.</param>
		public void GetKeyColumns(IList<System.Collections.Generic.KeyValuePair<Mapping.PropertyMappingKey, EntityColumn>> columns)
		{
			Class rootClass = this._baseClass.RootClass;
			
			// The key is made from this join table, so only the column mappings that belong to
			// this table are read or written.
			Mapping.PropertyMappingKey mappingKey = new Mapping.PropertyMappingKey(new object[] { this });

			foreach (EntityProperty property in rootClass.Properties)
			{
				if (property.PrimaryKey)
				{
					property.GetColumns(mappingKey, columns);
				}
			}
		}

		/// <summary>
		/// Sets the primary key columns.
		/// </summary>
		/// <param name="columns">The list of columns that compose primary key.</param>
		public void SetKeyColumns(IList<EntityColumn> columns)
		{
			Class rootClass = this._baseClass.RootClass;

			Mapping.PropertyMappingKey mappingKey = new Mapping.PropertyMappingKey(new object[] { this });

			// columnIndex is passed by reference and moves forward across the key properties. It
			// is used to split the flat column list among them in order, and a false return stops
			// the assignment of the remaining columns.
			int columnIndex = 0;
			foreach (EntityProperty property in rootClass.Properties)
			{
				if (property.PrimaryKey)
				{
					if (!property.SetColumns(mappingKey, rootClass, columns, ref columnIndex))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removes primary key columns.
		/// </summary>
		public void ClearColumns()
		{
			Class rootClass = this._baseClass.RootClass;

			foreach (EntityProperty property in rootClass.Properties)
			{
				if (property.PrimaryKey)
				{
					property.PropertyMapping.ClearRefs(this);
				}
			}
		}

		private EntityClass _baseClass;

		[DataMember]
		private string _table;

		[DataMember]
		private string _schema;
	}
}
