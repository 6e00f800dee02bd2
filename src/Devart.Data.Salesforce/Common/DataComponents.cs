// Own code: the data components the internal SQLite classes of the Salesforce cache derive from (SQLiteDataTable,
// SQLiteDataSet, SQLiteScript, SQLiteDump, SqliteSelectStatement, the data set toolbox item), written from their
// overrides and base calls.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Devart.Common
{
	internal abstract partial class DbDataTable : DataTable
	{
		protected DbDataTable()
		{
		}

		/// <summary>
		/// Rebuilds the table from serialized state; the base DataTable constructor restores the
		/// schema and rows from info.
		/// </summary>
		protected DbDataTable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected virtual void InitializeAdapter() { }
		protected virtual void SetOwner(object owner) { }
		protected virtual void ApplySchema(bool throwIfMissing) { }
		/// <summary>
		/// The condition is appended unconditionally, so commandText must not already hold a WHERE
		/// clause: "SELECT * FROM T" and "Id = 1" give "SELECT * FROM T WHERE Id = 1".
		/// </summary>
		protected virtual string AppendWhereClause(string commandText, string condition) { return commandText + " WHERE " + condition; }
		/// <summary>
		/// The target slot and the reader ordinal are separate, so columns can be read out of
		/// order; a database null arrives as DBNull.Value.
		/// </summary>
		protected virtual void GetField(object[] values, int index, IDataReader source, int ordinal) { values[index] = source.GetValue(ordinal); }
		protected virtual object[] ReadValues() { return null; }
		protected virtual void OnRowInserted(DataRow row) { }
		protected virtual void OnRowChanging(DataRow row) { }
		protected virtual PropertyDescriptorCollection FilterProperties(PropertyDescriptor[] properties) { return null; }
		protected virtual object ReadPropertyValue(object component, Type propertyType, IEditableObject editableObject, PropertyDescriptor property) { return null; }
		protected virtual Type MapType(Type type) { return type; }
		protected virtual void PrepareNewRow(DataRow row) { }
		protected virtual void RunCommand() { }
		/// <summary>
		/// The default runs the command as a non-query and ignores startRecord and maxRecords; the
		/// count returned is the affected row count, not rows read.
		/// </summary>
		protected virtual int ExecuteDbCommand(DbCommand command, int startRecord, int maxRecords) { return command.ExecuteNonQuery(); }
		protected virtual void AddProperty(PropertyDescriptorCollection properties, DataColumn column) { }
	}

	internal abstract partial class DbDataSet : DataSet
	{
		protected DbDataSet()
		{
		}

		/// <summary>
		/// When constructSchema is true, the base DataSet rebuilds tables and relations from the
		/// serialized schema.
		/// </summary>
		protected DbDataSet(SerializationInfo info, StreamingContext context, bool constructSchema) : base(info, context, constructSchema)
		{
		}

		public abstract DbDataTable CreateTable();

		// The connection the data set's tables fill from.
		public System.Data.Common.DbConnection Connection { get; set; }
	}

	internal abstract partial class DataSetToolboxItem : ToolboxItem
	{
		protected DataSetToolboxItem(Type type) : base(type)
		{
		}

		// A toolbox item restored from its saved state.
		protected DataSetToolboxItem()
		{
		}

		protected abstract string ProductName { get; }
		protected abstract string ProductDescription { get; }
		protected abstract string RegistryKeyPath { get; }
		protected abstract DataSet CreateDataSet();
	}

	// One statement of a script: its text and where it stands in the script.
	internal partial class SqlStatement
	{
	}

	internal abstract partial class DbScript : Component
	{
		protected abstract bool TryGetNextStatement(out SqlStatement statement);
		protected virtual int GetCommandTimeout() { return GetDefaultCommandTimeout(); }
	}

	internal abstract partial class DbDump : Component
	{
		public virtual string Tables { get; set; }
		public virtual string DumpText { get; set; }
		/// <summary>
		/// Encoding.UTF8 writes a byte order mark when used with a StreamWriter.
		/// </summary>
		protected virtual Encoding DefaultEncoding { get { return Encoding.UTF8; } }
		protected abstract void WriteDumpBody(TextWriter textWriter);
		protected abstract void WriteQueryDump(TextWriter textWriter, string selectSQL);
		protected abstract void ExecuteScript(TextReader textReader);
	}

	internal abstract partial class SelectStatement
	{
		protected abstract object CreateLexer();
		protected abstract bool ParseStatementEnd(object oLexer);
		protected abstract bool SkipToClauseEnd(object oLexer, bool isWhereRecognition);
		protected abstract bool AcceptsTokenId(int tokenID);
		protected abstract bool BuildStatement();
		protected abstract bool TryAddModifier(object oToken);
		/// <summary>
		/// By default no token id is skipped.
		/// </summary>
		protected virtual bool TryConsumeIgnoredId(int tokenID) { return false; }
		protected abstract string AliasSeparator { get; }
	}

	internal partial class Lexer
	{
	}

	internal partial class Token
	{
	}
}
