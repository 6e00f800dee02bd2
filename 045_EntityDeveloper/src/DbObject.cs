/*
 * Holds database metadata in memory. A data source owns schemas, and schema objects such as
 * cursors, packages, procedures and functions own columns, parameters and result sets. Each AddNew
 * method builds the child with a reference back to its parent and appends it to the parent's list,
 * so links run both ways. The ComponentModel attributes set how a property grid shows the objects;
 * ReadOnly(true) affects only that display, not code. Unset lengths, precisions and scales use -1,
 * and column dependencies are found by searching the owning table's keys and its schema's foreign
 * keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace EntityDeveloper
{
	/// <summary>
	/// Base for every metadata object: a name, a comment and an untyped internal slot. Nothing here
	/// gives name a value, so Name and ToString return null until a subclass constructor or a
	/// caller sets it.
	/// </summary>
	public class DbObject
	{
		private string name;
		private string comment;
		/// <summary>
		/// Opaque per-object value reachable only inside the assembly; nothing in this file reads
		/// it except its own property.
		/// </summary>
		private object internalRef;

		[Description("Name of the database object.")]
		[Category("General")]
		[ReadOnly(true)]
		[DisplayName("Name")]
		[Browsable(true)]
		public virtual string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		[Browsable(true)]
		[DisplayName("Comment")]
		[Description("Comment of the database object.")]
		[Category("General")]
		[ReadOnly(true)]
		public string Comment
		{
			get { return this.comment; }
			set { this.comment = value; }
		}

		/// <summary>
		/// Copies only Name onto the target; Comment and InternalRef are left as they were.
		/// Subclasses can override it to copy more.
		/// </summary>
		internal virtual void AssinTo(DbObject obj)
		{
			obj.Name = Name;
		}

		internal object InternalRef
		{
			get { return internalRef; }
			set { internalRef = value; }
		}

		/// <summary>
		/// The base returns null rather than an empty list, so callers must check for null on types
		/// that don't override this. Of the types here, only DbColumn overrides it.
		/// </summary>
		public virtual List<DbObject> GetDependencies()
		{
			return null;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	public partial class DbColumn : DbObject
	{
		/// <summary>
		/// The owner can be any DbSchemaObject, for example a DbCursor, which passes itself in
		/// AddNewColumn. IsPrimaryKey and GetDependencies look further only when the owner is a
		/// DbTableBase.
		/// </summary>
		private DbSchemaObject owner;
		private Type dataType;
		private string serverDataType;
		private int precision;
		private int scale;
		private int maxLength;
		private bool nullable;
		private bool isIdentity;
		private bool isExpression;
		private bool isRowVersion;
		private bool isReadOnly;
		private bool isLong;
		private bool isUnique;
		private string defaultValue;
		private bool unicode;
		private string collation;
		private bool isUnsigned;

		/// <summary>
		/// The owner isn't null-checked. Both `as` and `is` treat null as not a table, so a column
		/// without an owner reports no key and no dependencies. The value -1 for length, precision
		/// and scale means "not given". Nullable starts true, ServerDataType starts as an empty
		/// string, and Collation and DefaultValue start as null.
		/// </summary>
		public DbColumn(DbSchemaObject owner)
		{
			this.owner = owner;
			dataType = null;
			serverDataType = String.Empty;
			nullable = true;
			isIdentity = false;
			isExpression = false;
			isRowVersion = false;
			isReadOnly = false;
			isLong = false;
			isUnique = false;
			unicode = false;
			collation = null;
			defaultValue = null;
			maxLength = -1;
			precision = -1;
			scale = -1;
			isUnsigned = false;
		}

		/// <summary>
		/// Hides the base property only to attach column-specific display attributes; it reads and
		/// writes the same base field, so a DbObject reference sees the same value.
		/// </summary>
		[Category("General")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DisplayName("Name")]
		[Description("Name of the column.")]
		public new string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		[ReadOnly(true)]
		[Description("Name of the column owner.")]
		[Category("General")]
		[DisplayName("Owner")]
		public DbSchemaObject Owner
		{
			get { return owner; }
		}

		[Browsable(false)]
		public Type DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		[Description("The type of the column.")]
		[ReadOnly(true)]
		[DisplayName("Type")]
		[Category("General")]
		public string ServerDataType
		{
			get { return serverDataType; }
			set { serverDataType = value; }
		}

		[Description("Specifies whether a column may have a NULL value.")]
		[DisplayName("Nullable")]
		[ReadOnly(true)]
		[Category("General")]
		public bool Nullable
		{
			get { return nullable; }
			set { nullable = value; }
		}

		[DisplayName("Primary Key")]
		[ReadOnly(true)]
		[Description("Exposes primary key participation for a database column.")]
		[Category("General")]
		public bool IsPrimaryKey
		{
			// Computed on every read rather than stored. It is true only when the owner is a table
			// whose PrimaryKey exists and whose key column list contains this column. Columns
			// owned by a cursor always report false.
			get 
			{
				DbTableBase table = owner as DbTableBase;
				return (table != null && table.PrimaryKey != null && table.PrimaryKey.Columns.Contains(this));
			}
		}

		[Description("True if the column is an identity column; otherwise False.")]
		[DisplayName("Identity")]
		[Category("General")]
		[ReadOnly(true)]
		public bool IsIdentity
		{
			get { return isIdentity; }
			set { isIdentity = value; }
		}

		[DisplayName("Expression")]
		[Description("True if the column is an expression; otherwise False. ")]
		[Category("General")]
		[ReadOnly(true)]
		public bool IsExpression
		{
			get { return isExpression; }
			set { isExpression = value; }
		}

		[DisplayName("IsRowVersion")]
		[Description("Set if the column contains a persistent row identifier that cannot be written to, and has no meaningful value except to identity the row.")]
		[Category("General")]
		[ReadOnly(true)]
		public bool IsRowVersion
		{
			get { return isRowVersion; }
			set { isRowVersion = value; }
		}

		[DisplayName("Read Only")]
		[Description("True if the column cannot be modified; otherwise False.")]
		[Category("General")]
		[ReadOnly(true)]
		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}

		[Category("General")]
		[ReadOnly(true)]
		[Description("Set if the column contains a Binary Long Object (BLOB) that contains very long data. The definition of very long data is provider-specific.")]
		[DisplayName("IsLong")]
		public bool IsLong
		{
			get { return isLong; }
			set { isLong = value; }
		}

		[DisplayName("Unique")]
		[ReadOnly(true)]
		[Description("True if the column is an unique; otherwise False.")]
		[Category("General")]
		public bool IsUnique
		{
			get { return isUnique; }
			set { isUnique = value; }
		}

		[Description("Determines if the column is the unicode.")]
		[ReadOnly(true)]
		[DisplayName("Unicode")]
		[Category("General")]
		public bool Unicode
		{
			get { return unicode; }
			set { unicode = value; }
		}

		[ReadOnly(true)]
		[DisplayName("Collation")]
		[Description("Determines the collation of the column.")]
		[Category("General")]
		public string Collation
		{
			get { return collation; }
			set { collation = value; }
		}

		[DisplayName("Precision")]
		[Description("The precision of the column.")]
		[Category("General")]
		[ReadOnly(true)]
		public int Precision
		{
			get { return precision; }
			set { precision = value; }
		}

		[Description("The scale of the column.")]
		[Category("General")]
		[ReadOnly(true)]
		[DisplayName("Scale")]
		public int Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		[ReadOnly(true)]
		[DisplayName("Max Length")]
		[Description("The maximum length of the column.")]
		[Category("General")]
		public int MaxLength
		{
			get
			{
				return maxLength;
			}
			set
			{
				maxLength = value;
			}
		}

		[DisplayName("Default Value")]
		[Category("General")]
		[ReadOnly(true)]
		[Description("Determines the default value of the column.")]
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		[Browsable(false)]
		public bool IsUnsigned
		{
			get { return isUnsigned; }
			set { isUnsigned = value; }
		}

		[Browsable(false)]
		public bool IsEnumType
		{
			get;
			set;
		}

		/// <summary>
		/// Not part of the static Equals comparison, so two columns that differ only in Sequence
		/// compare equal.
		/// </summary>
		[Browsable(false)]
		public String Sequence
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike the base, this returns an empty list, never null. It adds the owning table's
		/// primary key if that key contains this column. It then adds every foreign key, on any
		/// table of the owner's schema, that references the owning table and lists this column
		/// among its referenced columns. Foreign keys in which this column is a source column
		/// aren't included.
		/// </summary>
		public override List<DbObject> GetDependencies()
		{
			List<DbObject> dependencies = new List<DbObject>();

			if (this.owner is DbTableBase)
			{
				DbSchema schema = ((DbTableBase)this.owner).Schema;

				if (((DbTableBase)this.owner).PrimaryKey != null && ((DbTableBase)this.owner).PrimaryKey.Columns.Contains(this))
				{
					dependencies.Add(((DbTableBase)this.owner).PrimaryKey);
				}

				// Each entry of schema.Tables is cast to DbTable by the foreach. A
				// self-referencing key is found here as well. Example: a key on Orders whose
				// referenced table is Orders and whose ReferencedColumns holds Id adds itself to
				// Id's dependencies, next to the primary key.
				foreach (DbTable table in schema.Tables)
				{
					foreach (DbForeignKey key in table.ForeignKeys)
					{
						// Both checks use reference equality: == on the table object, and the
						// list's Contains on this column instance.
						if ((key.ReferencedTable == ((DbTableBase)this.owner)) && (key.ReferencedColumns.Contains(this)))
						{
							dependencies.Add(key);
						}
					}
				}                
			}

			return dependencies;
		}

		/// <summary>
		/// Example: a column named Id with server type int gives "Id : int".
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0} : {1}", this.Name, this.ServerDataType);
		}

		/// <summary>
		/// If either argument is null the result is false, even when both are null. Name is
		/// compared with ordinal string ==. ServerDataType is compared case-sensitively under the
		/// invariant culture, so "int" and "INT" differ. For Collation, Comment and DefaultValue,
		/// null and empty count as equal. IsPrimaryKey is compared by its computed value, so key
		/// membership in each owner counts, while Owner itself and Sequence are not compared.
		/// </summary>
		public static bool Equals(DbColumn first, DbColumn second)
		{
			if (first == null || second == null)
			{
				return false;
			}

			if (first.Name == second.Name &&
				first.DataType == second.DataType &&
				String.Equals(first.ServerDataType, second.ServerDataType, StringComparison.InvariantCulture) &&
				first.IsExpression == second.IsExpression &&
				first.IsIdentity == second.IsIdentity &&
				first.IsLong == second.IsLong &&
				first.IsPrimaryKey == second.IsPrimaryKey &&
				first.IsReadOnly == second.IsReadOnly &&
				first.IsRowVersion == second.IsRowVersion &&
				first.IsUnique == second.IsUnique &&
				first.IsUnsigned == second.IsUnsigned &&
				first.IsEnumType == second.IsEnumType &&
				first.MaxLength == second.MaxLength &&
				first.Nullable == second.Nullable &&
				first.Precision == second.Precision &&
				first.Scale == second.Scale &&
				(first.Collation == second.Collation ||
					(String.IsNullOrEmpty(first.Collation) && String.IsNullOrEmpty(second.Collation))) &&
				(first.Comment == second.Comment ||
					(String.IsNullOrEmpty(first.Comment) && String.IsNullOrEmpty(second.Comment))) &&
				(first.DefaultValue == second.DefaultValue ||
					(String.IsNullOrEmpty(first.DefaultValue) && String.IsNullOrEmpty(second.DefaultValue))) &&
				first.Unicode == second.Unicode)
			{
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// The table field has no constructor of its own here; subclasses assign it. Table stays null
	/// for any subclass that doesn't.
	/// </summary>
	public class DbConstraint : DbObject
	{
		protected DbTableBase table;

        public DbTableBase Table
        {
            get { return this.table; }
        }
	}

	/// <summary>
	/// Every schema object needs a schema; passing null throws ArgumentNullException before
	/// anything is stored.
	/// </summary>
	public class DbSchemaObject : DbObject
	{
		protected DbSchema schema;

		public DbSchemaObject(DbSchema schema)
		{
			if (schema == null)
				throw new ArgumentNullException("schema");

			this.schema = schema;
		}

		[Category("General")]
		[Description("Name of the database schema.")]
		[DisplayName("Schema")]
		public virtual DbSchema Schema
		{
			get { return this.schema; }
		}
	}

	/// <summary>
	/// A named set of columns in a schema. When built from a procedure, it is one of that
	/// procedure's result sets.
	/// </summary>
	public class DbCursor : DbSchemaObject
	{
		List<DbColumn> columns;

		public DbCursor(DbSchema schema) : base(schema)
		{
			this.columns = new List<DbColumn>();
		}

		/// <summary>
		/// procedure.Schema is read before the base constructor runs, so a null procedure raises
		/// NullReferenceException, not ArgumentNullException.
		/// </summary>
		public DbCursor(DbProcedureBase procedure)
			: this(procedure.Schema)
		{
			this.Procedure = procedure;
		}

		public void ClearColumns()
		{
			columns.Clear();
		}

		[Browsable(false)]
		public virtual List<DbColumn> Columns
		{
			get { return columns; }
		}

		[Browsable(false)]
		public DbProcedureBase Procedure
		{
			get;
			private set;
		}

		/// <summary>
		/// Makes the new column owned by this cursor, appends it and returns it for the caller to
		/// fill in. AddNewSchema, AddNewProcedure, AddNewFunction, AddNewParameter and
		/// AddNewResultSet follow the same pattern.
		/// </summary>
		public DbColumn AddNewColumn()
		{
			DbColumn column = new DbColumn(this);
			this.columns.Add(column);
			return column;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	/// <summary>
	/// Root of the model. Each schema it creates gets this data source passed to its constructor.
	/// </summary>
	public class DbDataSource : DbObject
	{
		List<DbSchema> schemas = new List<DbSchema>();

		public DbDataSource()
		{
		}

		public virtual List<DbSchema> Schemas
		{
			get { return this.schemas; }
		}

		public virtual DbSchema AddNewSchema()
		{
			DbSchema schema = new DbSchema(this);
			this.schemas.Add(schema);
			return schema;
		}

		/// <summary>
		/// Removes the schemas from this list only; any schema still referenced elsewhere keeps its
		/// own link to this data source.
		/// </summary>
		public void ClearSchemas()
		{
			schemas.Clear();
		}
	}

	/// <summary>
	/// Columns holds the key's columns in its own table and ReferencedColumns holds those in
	/// ReferencedTable. The two lists are filled independently, and nothing here keeps their
	/// lengths equal.
	/// </summary>
	public class DbForeignKey : DbConstraint
	{
		List<DbColumn> columns = new List<DbColumn>();
		DbTable referencedTable = null;
		/// <summary>
		/// Both actions stay at the enum's default value until a caller sets them.
		/// </summary>
		DbChangeAction deleteAction;
		DbChangeAction updateAction;
		List<DbColumn> referencedColumns = new List<DbColumn>();

		public DbForeignKey(DbTable table)
		{
			this.table = table;
		}

		public List<DbColumn> Columns
		{
			get { return this.columns; }
		}

		public DbTable ReferencedTable
		{
			get { return this.referencedTable; }
			set { this.referencedTable = value; }
		}

		public DbChangeAction DeleteAction
		{
			get { return deleteAction; }
			set { this.deleteAction = value; }
		}

		public DbChangeAction UpdateAction
		{
			get { return updateAction; }
			set { this.updateAction = value; }
		}

		public List<DbColumn> ReferencedColumns
		{
			get { return this.referencedColumns; }
		}

		/// <summary>
		/// The constructor accepts only a DbTable, so this cast succeeds whenever the table was set
		/// there.
		/// </summary>
		public new DbTable Table
		{
			get { return (DbTable)this.table; }
		}
	}

	/// <summary>
	/// Name and Comment start as empty strings, not null. Procedures and functions made through
	/// AddNew methods record this package and take its schema.
	/// </summary>
	public class DbPackage : DbSchemaObject
	{
		List<DbProcedure> procedures;
		List<DbFunction> functions;
		
		public DbPackage(DbSchema schema)
			: base(schema)
		{
			this.Name = String.Empty;
			this.Comment = String.Empty;
			this.procedures = new List<DbProcedure>();
			this.functions = new List<DbFunction>();
		}

		[Browsable(true)]
		[ReadOnly(true)]
		[DisplayName("Name")]
		[Description("Name of the package.")]
		[Category("General")]
		public new string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		[Browsable(false)]
		public virtual List<DbProcedure> Procedures
		{
			get { return this.procedures; }
		}

		[Browsable(false)]
		public virtual List<DbFunction> Functions
		{
			get { return functions; }
		}

		public virtual DbProcedure AddNewProcedure()
		{
			DbProcedure procedure = new DbProcedure(this);
			this.procedures.Add(procedure);
			return procedure;
		}

		public virtual DbFunction AddNewFunction()
		{
			DbFunction function = new DbFunction(this);
			this.functions.Add(function);
			return function;
		}

		public void ClearProcedures()
		{
			procedures.Clear();
		}

		public void ClearFunctions()
		{
			functions.Clear();
		}
	}

	/// <summary>
	/// Owns the list that DbColumn.IsPrimaryKey and GetDependencies search to find key membership.
	/// </summary>
	public class DbPrimaryKey : DbConstraint
	{
		List<DbColumn> columns = new List<DbColumn>();

		public DbPrimaryKey(DbTableBase table)
		{
			this.table = table;
		}

		public List<DbColumn> Columns
		{
			get { return this.columns; }
		}
	}

	/// <summary>
	/// Both public constructors lead into the private one. The schema-only one leaves Package null.
	/// The package one reads package.Schema first, so a null package raises NullReferenceException.
	/// </summary>
	public abstract class DbProcedureBase : DbSchemaObject
	{
		List<DbProcedureParameter> parameters;
		List<DbCursor> resultSets;

		public DbProcedureBase(DbSchema schema)
			: this(schema, null)
		{
		}

		public DbProcedureBase(DbPackage package)
			: this(package.Schema, package)
		{
		}

		private DbProcedureBase(DbSchema schema, DbPackage package)
			: base(schema)
		{
			this.Name = String.Empty;
			this.OverloadVersion = String.Empty;
			this.Comment = String.Empty;
			this.parameters = new List<DbProcedureParameter>();
			this.resultSets = new List<DbCursor>();
			this.Package = package;
		}

		[Browsable(false)]
		public DbPackage Package
		{
			get;
			private set;
		}

		[Browsable(false)]
		public string OverloadVersion
		{
			get;
			set;
		}

		[Browsable(false)]
		public FunctionType FunctionType
		{
			get;
			set;
		}

		[Browsable(false)]
		public virtual List<DbProcedureParameter> Parameters
		{
			get { return this.parameters; }
		}

		/// <summary>
		/// Goes through the virtual GetResultSets with prompt false, so an override can change what
		/// this property returns. The base ignores prompt and returns its stored list.
		/// </summary>
		[Browsable(false)]
		public List<DbCursor> ResultSets
		{
			get { return this.GetResultSets(false); }
		}

		public virtual List<DbCursor> GetResultSets(bool prompt)
		{
			return this.resultSets;
		}

		public DbProcedureParameter AddNewParameter()
		{
			DbProcedureParameter param = new DbProcedureParameter(this);
			this.parameters.Add(param);
			return param;
		}

		/// <summary>
		/// The new cursor takes this procedure's schema and records this procedure as its
		/// Procedure.
		/// </summary>
		public DbCursor AddNewResultSet()
		{
			DbCursor cursor = new DbCursor(this);
			this.resultSets.Add(cursor);
			return cursor;
		}

		public void ClearParameters()
		{
			parameters.Clear();
		}

		public void ClearResultSets()
		{
			resultSets.Clear();
		}
	}

	public class DbProcedure : DbProcedureBase
	{
		public DbProcedure(DbSchema schema)
			: base(schema)
		{
		}

		public DbProcedure(DbPackage package)
			: base(package)
		{
		}

		[Category("General")]
		[DisplayName("Name")]
		[Description("Name of the stored procedure.")]
		[Browsable(true)]
		[ReadOnly(true)]
		public new string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}	
	}

	/// <summary>
	/// Adds result columns on top of procedure data. There is no AddNew helper for them, so callers
	/// build each DbColumn with an owner themselves; a DbFunction qualifies as that owner. Both
	/// constructors create the list because the base constructors don't.
	/// </summary>
	public class DbFunction : DbProcedureBase
	{
		List<DbColumn> resultColumns;

		public DbFunction(DbSchema schema)
			: base(schema)
		{
			this.resultColumns = new List<DbColumn>();
		}

		public DbFunction(DbPackage package)
			: base(package)
		{
			this.resultColumns = new List<DbColumn>();
		}

		public void ClearResultColumns()
		{
			resultColumns.Clear();
		}

		[Browsable(false)]
		public List<DbColumn> ResultColumns
		{
			get { return resultColumns; }
		}

		[Category("General")]
		[Browsable(true)]
		[ReadOnly(true)]
		[Description("Name of the stored function.")]
		[DisplayName("Name")]
		public new string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		[DisplayName("Return Type")]
		[ReadOnly(true)]
		[Category("General")]
		[Description("Type returned by the stored function.")]
		public string ReturnType
		{
			get;
			set;
		}

		/// <summary>
		/// ReturnTypeLength, ReturnTypePrecision and ReturnTypeScale are never set here, so they
		/// start at 0, not the -1 used for columns and parameters.
		/// </summary>
		[Browsable(false)]
		public int ReturnTypeLength
		{
			get;
			set;
		}

		[Browsable(false)]
		public int ReturnTypePrecision
		{
			get;
			set;
		}

		[Browsable(false)]
		public int ReturnTypeScale
		{
			get;
			set;
		}

		[Browsable(false)]
		public Type ReturnDataType
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Derives from DbObject, not DbSchemaObject, so it has no schema of its own. It reaches one
	/// only through Procedure, which is required: a null procedure throws ArgumentNullException.
	/// </summary>
	public class DbProcedureParameter : DbObject
	{
        public DbProcedureParameter(DbProcedureBase procedure)
        {
            if (procedure == null)
                throw new ArgumentNullException("procedure");

            Name = String.Empty;
            Comment = String.Empty;
            Procedure = procedure;
            // As with columns, -1 marks a length, precision or scale that wasn't given.
            Length = -1;
            Precision = -1;
            Scale = -1;
            ServerDataType = String.Empty;
            IsUnsigned = false;
        }

        [Browsable(false)]
        public DbProcedureBase Procedure
        {
            get;
            private set;
        }

        [DisplayName("Name")]
        [Category("General")]
        [Description("Name of the parameter.")]
        [Browsable(true)]
        [ReadOnly(true)]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

		[ReadOnly(true)]
		[Category("General")]
		[DisplayName("Length")]
		[Description("The length of the parameter value.")]
		public int Length
		{
			get;
			set;
		}

		[ReadOnly(true)]
		[DisplayName("Precision")]
		[Description("The precision of the parameter value.")]
		[Category("General")]
		public int Precision
		{
			get;
			set;
		}

		[Description("The scale of the parameter value.")]
		[DisplayName("Scale")]
		[ReadOnly(true)]
		[Category("General")]
		public int Scale
		{
			get;
			set;
		}

		[DisplayName("Type")]
		[Description("The type of the parameter value.")]
		[Category("General")]
		[ReadOnly(true)]
		public string ServerDataType
		{
			get;
			set;
		}

		[Browsable(false)]
		public Type DataType
		{
			get;
			set;
		}

		/// <summary>
		/// The constructor doesn't set this, so it stays 0 until assigned. 0 is not one of the
		/// named ParameterDirection values.
		/// </summary>
		[DisplayName("Direction")]
		[Category("General")]
		[Description("The direction of the parameter.")]
		[ReadOnly(true)]
		public ParameterDirection ParameterDirection
		{
			get;
			set;
		}

		/// <summary>
		/// Also left at 0 by the constructor; nothing here fills in or checks the order of
		/// parameters in the list.
		/// </summary>
		[Browsable(false)]
		public int Position
		{
			get;
			set;
		}

		[Browsable(false)]
		public bool IsUnsigned
		{
			get;
			set;
		}
	}
}
