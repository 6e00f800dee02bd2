// Own code: the DDL model part 020's MigrationStatementGenerator fills (tables, columns, keys, indexes) through the
// small naming interfaces it casts to, and the migration statements that write it as SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
    /// <summary>
    /// The generator sets values through these interfaces, not through the concrete classes.
    /// </summary>
    internal interface INamedObject
    {
        void SetName(string name);
        string GetName();
    }

    // What a statement keeps of the name it was resolved from.
    internal interface INameCapture
    {
        void SetQuotedSchema(string schema);
        void SetSchema(string schema);
        void SetBaseName(string name);
    }

    internal interface IQualifiedObject
    {
        void SetTable(string table);
    }

    internal interface IColumnCollection
    {
        List<string> GetColumns();
        void SetColumns(List<string> columns);
    }

    internal interface IDropTarget
    {
        void SetObjectName(string name);
    }

    internal interface IRenameTarget
    {
        void SetName(string name);
        void SetNewName(string name);
    }

    internal interface ITableColumnTarget
    {
        void SetTable(string table);
        void SetColumn(ColumnDefinition column);
    }

    internal interface IDefaultNameTarget
    {
        void SetTable(string table);
        void SetDefault(bool isDefault);
    }

    internal enum ForeignKeyAction
    {
        NoAction,
        Restrict,
        Cascade,
        SetNull
    }

    /// <summary>
    /// Each setter only stores its value; nothing is derived or validated.
    /// </summary>
    internal abstract class DdlObject : INamedObject, INameCapture, IQualifiedObject
    {
        public string Name { get; private set; }
        public string TableName { get; private set; }
        public string Schema { get; private set; }
        public string QuotedSchema { get; private set; }
        public string LocalName { get; private set; }

        public void SetName(string name) { Name = name; }
        public string GetName() { return Name; }
        public void SetQuotedSchema(string schema) { QuotedSchema = schema; }
        public void SetSchema(string schema) { Schema = schema; }
        public void SetBaseName(string name) { LocalName = name; }
        public void SetTable(string table) { TableName = table; }
    }

    internal class ColumnDefinition : DdlObject
    {
        /// <summary>
        /// A column is nullable until SetNullable(false) is called.
        /// </summary>
        private bool nullable = true;
        private bool identity;
        private bool timestamp;
        private string type;
        private string defaultValue;

        public void SetNullable(bool value) { nullable = value; }
        public bool GetNullable() { return nullable; }
        public void SetIdentity(bool value) { identity = value; }
        public bool GetIdentity() { return identity; }
        public void SetTimestamp(bool value) { timestamp = value; }
        public bool GetIsTimestamp() { return timestamp; }
        /// <summary>
        /// Columns are never reported as computed.
        /// </summary>
        public bool GetIsComputed() { return false; }
        public void SetType(string value) { type = value; }
        public string GetColumnType() { return type; }
        public void SetDefaultValue(string value) { defaultValue = value; }
        public string GetDefaultValue() { return defaultValue; }
        public bool Changed { get; private set; }
        public void SetChanged(bool value) { Changed = value; }

        // name type [NOT NULL] [DEFAULT value]
        public virtual string ToSql()
        {
            var sql = new StringBuilder(Name).Append(' ').Append(type);
            if (!nullable)
                sql.Append(" NOT NULL");
            if (defaultValue != null)
                sql.Append(" DEFAULT ").Append(defaultValue);
            return sql.ToString();
        }
    }

    internal abstract class KeyDefinition : DdlObject, IColumnCollection
    {
        private List<string> columns = new List<string>();

        public List<string> Columns { get { return columns; } }
        public List<string> GetColumns() { return columns; }
        /// <summary>
        /// This replaces the list. Lists obtained earlier from Columns or GetColumns are not
        /// updated.
        /// </summary>
        public void SetColumns(List<string> value) { columns = value; }
    }

    internal class PrimaryKeyDefinition : KeyDefinition
    {
    }

    internal class IndexDefinition : KeyDefinition
    {
        public bool IsUnique { get; private set; }
        public void SetUnique(bool value) { IsUnique = value; }
    }

    internal class ForeignKeyDefinition : KeyDefinition
    {
        public string ReferenceTable { get; private set; }
        public List<string> ReferenceColumns { get; private set; }
        public ForeignKeyAction OnDelete { get; private set; }
        public void SetReferenceTable(string value) { ReferenceTable = value; }
        public void SetReferenceColumns(List<string> value) { ReferenceColumns = value; }
        public void SetOnDelete(ForeignKeyAction value) { OnDelete = value; }
    }

    internal class TableDefinition : DdlObject
    {
        private readonly List<ColumnDefinition> columns = new List<ColumnDefinition>();

        public List<ColumnDefinition> Columns { get { return columns; } }
        public List<ColumnDefinition> GetColumns() { return columns; }
        public PrimaryKeyDefinition PrimaryKey { get; set; }
        /// <summary>
        /// Unlike Columns, ForeignKeys starts as null.
        /// </summary>
        public List<ForeignKeyDefinition> ForeignKeys { get; set; }

        /// <summary>
        /// Replaces any earlier key, since a table has one primary key.
        /// </summary>
        public void AddItemDef(PrimaryKeyDefinition key)
        {
            PrimaryKey = key;
        }
    }

    /// <summary>
    /// The methods are virtual so that a provider can return its own subclasses.
    /// </summary>
    internal abstract class DdlFactory
    {
        public virtual TableDefinition GetTable() { return new TableDefinition(); }
        public virtual ColumnDefinition GetColumn() { return new ColumnDefinition(); }
        public virtual PrimaryKeyDefinition GetPrimaryKey() { return new PrimaryKeyDefinition(); }
        public virtual IndexDefinition GetIndex() { return new IndexDefinition(); }
        public virtual ForeignKeyDefinition GetForeignKey() { return new ForeignKeyDefinition(); }
    }
}
