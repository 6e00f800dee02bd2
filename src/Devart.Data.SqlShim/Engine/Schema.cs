// Own code: the metadata model of the cloud providers (a schema of tables, their columns and references), written
// from the callers; the providers name these classes several ways (EntityMapperBase, EntityDefinition /
// EntityReferences / ConnectionSettingsProvider, FieldBase / FieldMetadata / ColumnInfo).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Devart.Data
{
	/// <summary>
	/// Only Json or Primitive ever comes from FieldBase.Kind. Nothing in these files yields Object.
	/// </summary>
	internal enum ColumnKind { Primitive, Object, Json }

	internal enum DataType { String, Boolean, Integer, Decimal, Date, DateTime, Json }

	internal sealed class AllowedValue
	{
		internal string Name;
		internal string Value;

		internal void SetName(string name) { Name = name; }
		internal void SetValue(string value) { Value = value; }
	}

	internal sealed class ReferenceLink
	{
		internal string Name;
		internal FieldBase Column;
		internal string TargetTable;
		internal string TargetColumn;

		internal void SetColumn(FieldBase column) { Column = column; }
		internal void SetTargetTable(string table) { TargetTable = table; }
		internal void SetTargetColumn(string column) { TargetColumn = column; }
	}

	/// <summary>
	/// Keeps the tables in the order they were added. Name lookups ignore case and take the first
	/// match, so a later table whose name differs only in case is never found by name.
	/// </summary>
	internal sealed class TableCollection : IEnumerable<EntityDefinition>
	{
		private readonly List<EntityDefinition> tables = new List<EntityDefinition>();

		internal void Add(EntityDefinition table) { tables.Add(table); }

		public bool Contains(string name) { return Find(name) != null; }

		public EntityDefinition Find(string name)
		{
			return tables.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Unlike Find, this throws when no table matches, so callers need not check for null.
		/// </summary>
		public EntityDefinition Get(string name)
		{
			EntityDefinition table = Find(name);
			if (table == null)
				throw new InvalidOperationException(string.Format("Table '{0}' does not exist.", name));
			return table;
		}

		public int Count { get { return tables.Count; } }

		public IEnumerator<EntityDefinition> GetEnumerator() { return tables.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	// The tables a provider knows; the provider's mapper fills them on first use.
	internal abstract class SchemaProvider
	{
		private TableCollection tables;

		public TableCollection Tables
		{
			get
			{
				// The collection is assigned before Fill runs, so AddTable inside Fill has a list
				// to add to. Reading Tables from within Fill returns the partly filled collection
				// instead of filling again.
				if (tables == null)
				{
					tables = new TableCollection();
					Fill();
				}
				return tables;
			}
		}

		// Adds the provider's tables (through AddTable).
		protected abstract void Fill();

		/// <summary>
		/// Only valid once Tables has been read, which includes calls made from Fill. Before that
		/// the collection is still null.
		/// </summary>
		protected void AddTable(EntityDefinition table)
		{
			tables.Add(table);
		}

		public EntityDefinition GetTable(string name)
		{
			return Tables.Get(name);
		}

		internal IEnumerable<EntityDefinition> GetTables() { return Tables; }
	}

	/// <summary>
	/// One table holding its columns, in ordinal order, and its references. Columns and References
	/// return the live lists.
	/// </summary>
	internal class EntityDefinition
	{
		private readonly SchemaProvider schema;
		private readonly List<FieldBase> columns = new List<FieldBase>();
		private readonly List<ReferenceLink> references = new List<ReferenceLink>();

		internal EntityDefinition(SchemaProvider schema)
		{
			this.schema = schema;
		}

		public string Name { get; set; }
		public SchemaProvider Schema { get { return schema; } }
		public List<FieldBase> Columns { get { return columns; } }
		public List<ReferenceLink> References { get { return references; } }

		// A local table is not filtered, sorted or counted by the service.
		public bool Local { get; set; }

		public string GetName() { return Name; }
		public List<FieldBase> GetProperties() { return columns; }
		public bool IsLocal() { return Local; }

		// The member of a query reply holding this table's rows.
		public string GetRowsToken() { return Name; }

		public FieldBase GetColumn(string name)
		{
			// This lookup ignores case, while GetOrAddColumn matches exactly. A column stored as
			// "Id" is found here as "ID", but GetOrAddColumn("ID") adds a second column.
			FieldBase column = columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			if (column == null)
				throw new InvalidOperationException(string.Format("Column '{0}' does not exist in table '{1}'.", name, Name));
			return column;
		}

		public FieldBase this[string name] { get { return GetColumn(name); } }

		/// <summary>
		/// Override this to create a provider-specific column type. GetOrAddColumn sets Name, Table
		/// and Ordinal after creation.
		/// </summary>
		protected virtual FieldBase CreateColumn()
		{
			return new FieldBase();
		}

		// The column of that name, added (through CreateColumn) when the table has none yet.
		internal FieldBase GetOrAddColumn(string name)
		{
			FieldBase column = columns.FirstOrDefault(c => c.Name == name);
			if (column == null)
			{
				column = CreateColumn();
				column.Name = name;
				column.Table = this;
				// Ordinal is the column's index in the list: the first column gets 0 and the third
				// gets 2. This holds while columns are only added through here and none are
				// removed.
				column.Ordinal = columns.Count;
				columns.Add(column);
			}
			return column;
		}

		// A reference from a column of this table to another table.
		internal ReferenceLink AddReference(string name)
		{
			ReferenceLink link = new ReferenceLink { Name = name };
			references.Add(link);
			return link;
		}

		// A reference from another table's column to this table.
		internal ReferenceLink AddReferenceFrom(string name)
		{
			// Goes into the same list as outgoing references. The link itself does not record
			// which way it points.
			return AddReference(name);
		}
	}

	/// <summary>
	/// One column of a table. Apart from Name, Table, Ordinal, Deleted and Value, the metadata is
	/// set only through the internal Set methods.
	/// </summary>
	internal class FieldBase
	{
		public string Name { get; set; }
		public EntityDefinition Table { get; set; }
		public int Ordinal { get; set; }
		public int PhysicalType { get; private set; }
		public DbType DbType { get; private set; }
		public int Size { get; private set; }
		public int Precision { get; private set; }
		public int Scale { get; private set; }
		public bool IsRequired { get; private set; }
		public bool IsKey { get; private set; }
		public bool ReadOnly { get; private set; }
		public bool Updatable { get; private set; }
		public string DefaultValue { get; private set; }
		public bool AllowSorting { get; private set; }
		public bool Nullable { get; private set; }
		// Any field may be filtered by the service.
		public bool HasDefault { get { return true; } }
		public bool SupportsLike { get; private set; }
		public bool Available { get; private set; }
		public bool AllowLike { get; private set; }
		public bool HasAllowedValues { get; private set; }
		public AllowedValue[] AllowedValues { get; private set; }
		public bool Deleted { get; set; }
		public object Value { get; set; }

		/// <summary>
		/// Throws NullReferenceException when Table is unset, as GetFullName and GetOwner callers
		/// also need Table. GetOrAddColumn always sets it.
		/// </summary>
		public SchemaProvider Schema { get { return Table.Schema; } }
		public string QuickName { get { return Name; } }
		public string CloudColumnName { get { return Name; } }
		public bool IsLikeRestricted { get { return !AllowLike; } }

		// Array-typed (native type 9) columns hold JSON text.
		public DataType DataType { get { return PhysicalType == 9 ? DataType.Json : DataType.String; } }
		public ColumnKind Kind { get { return DataType == DataType.Json ? ColumnKind.Json : ColumnKind.Primitive; } }

		public string GetName() { return Name; }
		public string GetFieldName() { return Name; }
		public string GetFullName() { return Table.Name + "." + Name; }
		public EntityDefinition GetTable() { return Table; }
		public EntityDefinition GetOwner() { return Table; }
		public DbType GetDbType() { return DbType; }
		public DbType GetColumnDbType() { return DbType; }
		public bool IsReadOnly() { return ReadOnly; }
		public object GetValue() { return Value; }

		internal int GetPhysicalType() { return PhysicalType; }
		internal int GetSize() { return Size; }
		internal bool IsKeyField() { return IsKey; }

		internal void SetPhysicalType(int physicalType) { PhysicalType = physicalType; }
		internal void SetDbType(DbType dbType) { DbType = dbType; }
		internal void SetSize(int size) { Size = size; }
		internal void SetPrecision(int precision) { Precision = precision; }
		internal void SetScale(int scale) { Scale = scale; }
		internal void SetRequired(bool required) { IsRequired = required; }
		internal void SetUpdatable(bool updatable) { Updatable = updatable; }
		internal void SetDefaultValue(string defaultValue) { DefaultValue = defaultValue; }
		internal void SetKey(bool key) { IsKey = key; }
		internal void SetReadOnly(bool readOnly) { ReadOnly = readOnly; }
		internal void SetAvailable(bool available) { Available = available; }
		internal void SetSupportsLike(bool supportsLike) { SupportsLike = supportsLike; }
		internal void SetAllowLike(bool allowLike) { AllowLike = allowLike; }
		internal void SetAllowSorting(bool allowSorting) { AllowSorting = allowSorting; }
		internal void SetNullable(bool nullable) { Nullable = nullable; }
		internal void SetHasAllowedValues(bool hasAllowedValues) { HasAllowedValues = hasAllowedValues; }
		internal void SetAllowedValues(AllowedValue[] values) { AllowedValues = values; }

		/// <summary>
		/// CLR type of the column's values. Date and DateTime both map to DateTime. Any DbType not
		/// listed, including Int64 and Double, reports string.
		/// </summary>
		public Type GetFieldType()
		{
			switch (DbType)
			{
				case DbType.Boolean: return typeof(bool);
				case DbType.Int32: return typeof(int);
				case DbType.Decimal: return typeof(decimal);
				case DbType.Date:
				case DbType.DateTime: return typeof(DateTime);
				default: return typeof(string);
			}
		}
	}
}
