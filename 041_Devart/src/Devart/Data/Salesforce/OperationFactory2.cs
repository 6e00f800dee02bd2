/*
 * Turns parsed SQL statement trees into operations over a BulkApi connection. It also answers
 * ADO.NET schema queries by building DataTables from the connection's object and field metadata,
 * and adds a WCF client inspector that asks for gzip-encoded replies. OperationFactory2 picks an
 * operation by expression type, and for custom statements by tag. MetaDataProvider2 rebuilds every
 * collection on each call from connection.GetMetaData().GetTables(), keeping no cache between
 * calls. Restriction values are matched to names by exact, case-sensitive string equality. The key
 * and index collections share helpers that build the column layout and fill rows, and a flag
 * switches them between key-level and column-level shape.
 */
namespace Devart.Data.Salesforce {
	using System.Linq;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.Data.SqlTypes;
	using System;
	using Devart.Data.Expressions;
	using System.ServiceModel;
	/// <summary>
	/// Maps each kind of parsed statement to the operation that runs it, passing the shared BulkApi
	/// connection to every operation it creates.
	/// </summary>
	internal class OperationFactory2 : IOperationFactory
	{
		private BulkApi connection;
		public OperationFactory2(BulkApi connection)
		{
			this.connection = connection;
		}		public IOperation CreateOperation(object statement, bool behaviorFlag, string returningText, bool batchFlag, ParameterInfo[] parameters)
		{
			SqlExpression expression = statement as SqlExpression;
			// Anything that is not an SqlExpression, including null, is rejected before dispatch,
			// so every case below can cast the expression to its concrete type.
			if (expression == null)
			{
				throw new System.InvalidOperationException();
			}
			switch (expression.Type)
			{
				case SqlExpressionType.Select:
				{
					return new SelectOperation(this.connection, behaviorFlag, (SqlSelect)expression, parameters, batchFlag);
				}

				case SqlExpressionType.Delete:
				{
					return new DeleteOperation(this.connection, (SqlDelete)expression, parameters, batchFlag);
				}

				case SqlExpressionType.Insert:
				{
					return new InsertCommand2(this.connection, (SqlInsert)expression, parameters, returningText);
				}

				case SqlExpressionType.Update:
				{
					return new UpdateCommand2(this.connection, (SqlUpdate)expression, parameters, returningText, batchFlag);
				}

				case SqlExpressionType.Custom:
				{
					return this.CreateCustomOperation((SqlCustomStatement)expression, parameters, behaviorFlag);
				}

				case SqlExpressionType.StoredProcedure:
				{
					// Stored procedures need the connection as a SalesforceConnection2, so this
					// cast throws InvalidCastException for any other BulkApi.
					return new CustomReportOperation((SalesforceConnection2)this.connection, (SqlStoredProcedure)expression, parameters);
				}

				default:
				{
					throw new NotSupportedException(string.Format("Statement type '{0}' is not supported.", expression.Type));
				}

			}

		}

		/// <summary>
		/// Chooses a custom operation by the statement's tag, comparing it with the provider's name
		/// comparison rules. A tag that is not a string, or is null, becomes null and reaches the
		/// NotSupportedException with an empty name in the message.
		/// </summary>
		private IOperation CreateCustomOperation(SqlCustomStatement statement, ParameterInfo[] parameters, bool behaviorFlag)
		{
			string tag = statement.Tag as string;
			if (string.Equals("local", tag, NameQuoting.GetNameComparison()))
			{
				// "local" statements take the bound parameters.
				return new CustomStatementOperation2(this.connection, statement, parameters);
			}

			if (string.Equals("soql", tag, NameQuoting.GetNameComparison()))
			{
				// "soql" statements take the behavior flag but not the parameters.
				return new CustomStatementOperation(this.connection, statement, behaviorFlag);
			}

			throw new NotSupportedException(string.Format("Unknown custom statement type '{0}'.", tag));
		}

	}
	/// <summary>
	/// Answers GetSchema-style requests. Each public method returns a new DataTable with invariant
	/// culture, loaded between BeginLoadData and EndLoadData, with changes accepted so that every
	/// row comes back Unchanged.
	/// </summary>
	internal class MetaDataProvider2 : IMetaDataProvider
	{
		private BulkApi connection;
		public MetaDataProvider2(BulkApi connection)
		{
			this.connection = connection;
		}		public System.Data.DataTable GetMetaDataCollections()
		{
			System.Data.DataTable table = new System.Data.DataTable(System.Data.Common.DbMetaDataCollectionNames.MetaDataCollections);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.CollectionName, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.NumberOfRestrictions, typeof(int));
			table.BeginLoadData();
			table.Rows.Add(new object[]{System.Data.Common.DbMetaDataCollectionNames.DataSourceInformation, 0});
			table.Rows.Add(new object[]{System.Data.Common.DbMetaDataCollectionNames.DataTypes, 0});
			table.Rows.Add(new object[]{System.Data.Common.DbMetaDataCollectionNames.MetaDataCollections, 0});
			table.Rows.Add(new object[]{System.Data.Common.DbMetaDataCollectionNames.Restrictions, 0});
			table.Rows.Add(new object[]{System.Data.Common.DbMetaDataCollectionNames.ReservedWords, 0});
			// Rows from here on are provider-specific collections; the rows above are the standard
			// ADO.NET ones.
			table.Rows.Add(new object[]{"Tables", 0});
			table.Rows.Add(new object[]{"Columns", 1});
			table.Rows.Add(new object[]{"Indexes", 1});
			table.Rows.Add(new object[]{"IndexColumns", 2});
			table.Rows.Add(new object[]{"PrimaryKeys", 1});
			table.Rows.Add(new object[]{"PrimaryKeyColumns", 2});
			table.Rows.Add(new object[]{"UniqueKeys", 1});
			table.Rows.Add(new object[]{"UniqueKeyColumns", 2});
			table.Rows.Add(new object[]{"ForeignKeys", 1});
			table.Rows.Add(new object[]{"ForeignKeyColumns", 2});
			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		/// <summary>
		/// Describes the SQL dialect for generic tools. The cast to SalesforceConnection throws
		/// InvalidCastException if another DbConnection type is passed in.
		/// </summary>
		public System.Data.DataTable GetDataSourceInformation(System.Data.Common.DbConnection dbConnection)
		{
			System.Data.DataTable table = new System.Data.DataTable(System.Data.Common.DbMetaDataCollectionNames.DataSourceInformation);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.DataSourceProductName, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.DataSourceProductVersion, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.DataSourceProductVersionNormalized, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ParameterMarkerFormat, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ParameterMarkerPattern, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ParameterNameMaxLength, typeof(int));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ParameterNamePattern, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.StatementSeparatorPattern, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.StringLiteralPattern, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.NumberOfIdentifierParts, typeof(int));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.QuotedIdentifierPattern, typeof(string));
			table.BeginLoadData();
			System.Data.DataRow row = table.NewRow();
			row[System.Data.Common.DbMetaDataColumnNames.DataSourceProductName] = "Salesforce Server";
			row[System.Data.Common.DbMetaDataColumnNames.DataSourceProductVersion] = dbConnection.ServerVersion;
			row[System.Data.Common.DbMetaDataColumnNames.DataSourceProductVersionNormalized] = ((SalesforceConnection)dbConnection).GetInnerConnection().ServerVersionNormalized;
			// Parameters are written with a colon prefix. For example, a parameter named id is
			// rendered as ":id".
			row[System.Data.Common.DbMetaDataColumnNames.ParameterMarkerFormat] = ":{0}";
			// The pattern describes "@"-prefixed names. The first character is a letter,
			// underscore, @ or #, and later characters may also be digits, a fullwidth low line or
			// $. The lookahead requires whitespace or the end of the text after the name.
			row[System.Data.Common.DbMetaDataColumnNames.ParameterMarkerPattern] = @"@[\p{Lo}\p{Lu}\p{Ll}\p{Lm}_@#][\p{Lo}\p{Lu}\p{Ll}\p{Lm}\p{Nd}\uff3f_@#\$]*(?=\s+|$)";
			row[System.Data.Common.DbMetaDataColumnNames.ParameterNameMaxLength] = 255;
			row[System.Data.Common.DbMetaDataColumnNames.ParameterNamePattern] = @"^[\p{Lo}\p{Lu}\p{Ll}\p{Lm}_@#][\p{Lo}\p{Lu}\p{Ll}\p{Lm}\p{Nd}\uff3f_@#\$]*(?=\s+|$)";
			row[System.Data.Common.DbMetaDataColumnNames.StatementSeparatorPattern] = ";";
			// A string literal is single-quoted, and a doubled quote inside it stands for one
			// quote. For example, 'it''s' is one literal.
			row[System.Data.Common.DbMetaDataColumnNames.StringLiteralPattern] = @"'(([^']|'')*)'";
			// Names have a single part, so qualified names such as schema.table are not
			// advertised.
			row[System.Data.Common.DbMetaDataColumnNames.NumberOfIdentifierParts] = 1;
			// After concatenation the pattern is (([^"]|"")*), so quoted identifiers may contain
			// doubled double quotes.
			row[System.Data.Common.DbMetaDataColumnNames.QuotedIdentifierPattern] = "(([^\"" + "]|\"" + "\")*)";
			table.Rows.Add(row);
			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		public System.Data.DataTable GetReservedWords()
		{
			System.Data.DataTable table = new System.Data.DataTable(System.Data.Common.DbMetaDataCollectionNames.ReservedWords);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ReservedWord, typeof(string));
			table.BeginLoadData();
			// Adds one row per reserved word, in the order NameQuoting returns them.
			foreach (string word in NameQuoting.GetReservedWords())
			{
				System.Data.DataRow row = table.NewRow();
				row[0] = word;
				table.Rows.Add(row);
			}
			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		/// <summary>
		/// Builds one row for each SalesforceType enum value, named by its upper-cased enum name.
		/// </summary>
		public System.Data.DataTable GetDataTypes()
		{
			System.Data.DataTable table = new System.Data.DataTable(System.Data.Common.DbMetaDataCollectionNames.DataTypes);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.TypeName, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.ProviderDbType, typeof(int));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.DataType, typeof(string));
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.IsConcurrencyType, typeof(bool));
			table.BeginLoadData();
			System.Array types = System.Enum.GetValues(typeof(SalesforceType));
			foreach (SalesforceType type in types)
			{
				System.Data.DataRow row = table.NewRow();
				string typeName = type.ToString().ToUpperInvariant();
				// The name is sent through DbType and back to SalesforceType. The ProviderDbType
				// column therefore holds the round-tripped value, which differs from the enum
				// value whenever two names share a DbType.
				System.Data.DbType dbType = NameQuoting.GetDbType(typeName);
				SalesforceType providerType = NameQuoting.ToSalesforceType(dbType);
				row[System.Data.Common.DbMetaDataColumnNames.TypeName] = typeName;
				row[System.Data.Common.DbMetaDataColumnNames.ProviderDbType] = (int)providerType;
				row[System.Data.Common.DbMetaDataColumnNames.DataType] = NameQuoting.GetTypeName(dbType);
				row[System.Data.Common.DbMetaDataColumnNames.IsConcurrencyType] = false;
				table.Rows.Add(row);
			}

			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		/// <summary>
		/// Lists restriction slots per collection. Number 0 is always the table name, and the '%'
		/// default is quoted text. RestrictionNumber is a string column, so the integers in these
		/// rows are stored as text.
		/// </summary>
		public System.Data.DataTable GetRestrictions()
		{
			System.Data.DataTable table = new System.Data.DataTable(System.Data.Common.DbMetaDataCollectionNames.Restrictions);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add(System.Data.Common.DbMetaDataColumnNames.CollectionName, typeof(string));
			table.Columns.Add("RestrictionName", typeof(string));
			table.Columns.Add("RestrictionDefault", typeof(string));
			table.Columns.Add("RestrictionNumber", typeof(string));
			table.BeginLoadData();
			table.Rows.Add(new object[]{"Tables", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"Columns", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"Columns", "ColumnName", "'%'", 1});
			table.Rows.Add(new object[]{"Indexes", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"IndexColumns", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"IndexColumns", "IndexName", "'%'", 1});
			table.Rows.Add(new object[]{"PrimaryKeys", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"PrimaryKeyColumns", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"PrimaryKeyColumns", "PrimaryKeyName", "'%'", 1});
			table.Rows.Add(new object[]{"UniqueKeys", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"UniqueKeyColumns", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"UniqueKeyColumns", "UniqueKeyName", "'%'", 1});
			table.Rows.Add(new object[]{"ForeignKeys", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"ForeignKeys", "ForeignKeyName", "'%'", 1});
			table.Rows.Add(new object[]{"ForeignKeyColumns", "TableName", "'%'", 0});
			table.Rows.Add(new object[]{"ForeignKeyColumns", "ForeignKeyName", "'%'", 1});
			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		/// <summary>
		/// Lists objects with their create, update and delete rights, taken from the DmlOperations
		/// flags.
		/// </summary>
		public System.Data.DataTable GetTables(string[] restrictions)
		{
			System.Data.DataTable table = new System.Data.DataTable("Tables");
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Createable", typeof(bool));
			table.Columns.Add("Updateable", typeof(bool));
			table.Columns.Add("Deletable", typeof(bool));
			table.BeginLoadData();
			IEnumerable<IObjectInfo> objects = this.connection.GetMetaData().GetTables();
			// A name filter is applied only when exactly one non-empty restriction is given. Null,
			// empty or longer restriction arrays return every object.
			if (restrictions != null && restrictions.Length == 1 && !string.IsNullOrEmpty(restrictions[0]))
			{
				string tableName = restrictions[0];
				objects = from obj in objects
					where obj.Name == tableName
					select obj;
			}

			foreach (IObjectInfo info in objects)
			{
				System.Data.DataRow row = table.NewRow();
				row["Name"] = info.Name;
				// A right counts as present when its bit is set in Operations, whatever the other
				// bits are.
				row["Createable"] = (info.Operations & DmlOperations.Create) > 0;
				row["Updateable"] = (info.Operations & DmlOperations.Update) > 0;
				row["Deletable"] = (info.Operations & DmlOperations.Delete) > 0;
				table.Rows.Add(row);
			}

			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		/// <summary>
		/// Lists fields either for one object, optionally narrowed to one column, or for every
		/// object when no table name is given.
		/// </summary>
		public System.Data.DataTable GetColumns(string[] restrictions)
		{
			System.Data.DataTable table = new System.Data.DataTable("Columns");
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add("Table", typeof(string));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Position", typeof(long));
			table.Columns.Add("DataType", typeof(string));
			table.Columns.Add("Length", typeof(long));
			table.Columns.Add("Precision", typeof(long));
			table.Columns.Add("Scale", typeof(long));
			table.Columns.Add("DefaultValue", typeof(string));
			table.Columns.Add("Nullable", typeof(bool));
			table.Columns.Add("IsUnique", typeof(bool));
			table.Columns.Add("IsPrimaryKey", typeof(bool));
			table.Columns.Add("Filterable", typeof(bool));
			table.Columns.Add("Sortable", typeof(bool));
			table.Columns.Add("Groupable", typeof(bool));
			table.BeginLoadData();
			IEnumerable<IFieldInfo> fields = null;
			if (restrictions != null && restrictions.Length >= 1 && !string.IsNullOrEmpty(restrictions[0]))
			{
				string objectName = restrictions[0];
				IObjectInfo info = this.connection.GetMetaData().GetTables().FirstOrDefault((IObjectInfo obj) => obj.Name == objectName);
				// An unknown table name leaves fields null, and the method returns an empty table
				// instead of failing.
				if (info != null)
				{
					fields = info.Fields;
					if (restrictions.Length >= 2 && !string.IsNullOrEmpty(restrictions[1]))
					{
						string columnName = restrictions[1];
						fields = fields.Where((IFieldInfo fld) => fld.Name == columnName);
					}

				}

			}

			else
			{
				// With no table restriction, a column restriction in slot 1 is ignored and all
				// fields of all objects are listed.
				fields = this.connection.GetMetaData().GetTables().SelectMany((IObjectInfo obj) => obj.Fields);
			}

			// Position is a running count over the whole result, starting at 0. When every object
			// is listed, the first field of the second object continues the count after the last
			// field of the first one.
			int position = 0;
			if (fields != null)
			{
				foreach (IFieldInfo field in fields)
				{
					System.Data.DataRow row = table.NewRow();
					row["Table"] = field.Parent.Name;
					row["Name"] = field.Name;
					row["Position"] = position++;
					row["DataType"] = field.SfType.ToString().ToUpperInvariant();
					row["Length"] = field.Length;
					row["Precision"] = field.Precision;
					row["Scale"] = field.Scale;
					row["DefaultValue"] = field.DefaultValue;
					row["Nullable"] = field.IsNullable;
					row["IsUnique"] = field.IsUnique;
					row["IsPrimaryKey"] = field.IsID;
					// Each capability is true only when its full FieldFlags bit is present.
					row["Filterable"] = (field.Flags & FieldFlags.Filterable) == FieldFlags.Filterable;
					row["Sortable"] = (field.Flags & FieldFlags.Sortable) == FieldFlags.Sortable;
					row["Groupable"] = (field.Flags & FieldFlags.Groupable) == FieldFlags.Groupable;
					table.Rows.Add(row);
				}

			}

			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
		public System.Data.DataTable GetIndexes(string[] restrictions)
		{
			return this.GetIndexTable("Indexes", restrictions, false);
		}
		public System.Data.DataTable GetIndexColumns(string[] restrictions)
		{
			return this.GetIndexTable("IndexColumns", restrictions, true);
		}
		/// <summary>
		/// Index rows combine primary keys and unique keys in one table. In the key-level shape
		/// they are told apart by the PrimaryKey and Unique columns.
		/// </summary>
		private System.Data.DataTable GetIndexTable(string tableName, string[] restrictions, bool columns)
		{
			System.Data.DataTable table = this.CreateKeyTable(tableName, columns);
			if (!columns)
			{
				// The fill helpers never set these two columns, so their default values decide
				// them. Rows added by FillPrimaryKeys get PrimaryKey=true and Unique=false.
				table.Columns.Add("PrimaryKey", typeof(bool)).DefaultValue = true;
				table.Columns.Add("Unique", typeof(bool)).DefaultValue = false;
			}

			this.FillPrimaryKeys(restrictions, columns, table);
			if (!columns)
			{
				// The defaults must be switched after the primary keys are filled and before the
				// unique keys. Unique-key rows then get PrimaryKey=false and Unique=true, and the
				// earlier rows keep their values.
				table.Columns["PrimaryKey"].DefaultValue = false;
				table.Columns["Unique"].DefaultValue = true;
			}

			this.FillUniqueKeys(restrictions, columns, table);
			return table;
		}
		/// <summary>
		/// Gives the shared Name and Table layout. The column-level shape adds Constraint and
		/// Position.
		/// </summary>
		private System.Data.DataTable CreateKeyTable(string tableName, bool columns)
		{
			System.Data.DataTable table = new System.Data.DataTable(tableName);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Table", typeof(string));
			if (columns)
			{
				table.Columns.Add("Constraint", typeof(string));
				table.Columns.Add("Position", typeof(int));
			}

			return table;
		}
		public System.Data.DataTable GetPrimaryKeys(string[] restrictions)
		{
			return this.GetPrimaryKeyTable("PrimaryKeys", restrictions, false);
		}
		public System.Data.DataTable GetPrimaryKeyColumns(string[] restrictions)
		{
			return this.GetPrimaryKeyTable("PrimaryKeyColumns", restrictions, true);
		}
		private System.Data.DataTable GetPrimaryKeyTable(string tableName, string[] restrictions, bool columns)
		{
			System.Data.DataTable table = this.CreateKeyTable(tableName, columns);
			this.FillPrimaryKeys(restrictions, columns, table);
			return table;
		}
		/// <summary>
		/// Adds one row per object in scope, built from its ID field. Objects are filtered by the
		/// table name in restriction 0 only.
		/// </summary>
		private void FillPrimaryKeys(string[] restrictions, bool columns, System.Data.DataTable table)
		{
			table.BeginLoadData();
			IEnumerable<IObjectInfo> objects = this.connection.GetMetaData().GetTables();
			if (restrictions != null && restrictions.Length >= 1 && !string.IsNullOrEmpty(restrictions[0]))
			{
				string indexTableName = restrictions[0];
				objects = from obj in this.connection.GetMetaData().GetTables()
					where obj.Name == indexTableName
					select obj;
			}

			foreach (IObjectInfo info in objects)
			{
				System.Data.DataRow row = table.NewRow();
				IFieldInfo idField = info.Fields.FirstOrDefault((IFieldInfo fld) => fld.IsID);
				// Any object in scope that has no ID field stops the whole fill with
				// InvalidOperationException. Rows already added stay in the table.
				if (idField == null)
				{
					throw new System.InvalidOperationException(string.Format("There is not ID column in {0} object", info.Name));
				}

				row["Table"] = info.Name;
				// In the column-level shape, Name is the ID column and Constraint is the key name,
				// with position 0 because a key has one column. In the key-level shape, Name is
				// the key name.
				if (columns)
				{
					row["Name"] = idField.Name;
					row["Constraint"] = idField.UniqueKeyName;
					row["Position"] = 0;
				}

				else
				{
					row["Name"] = idField.UniqueKeyName;
				}

				table.Rows.Add(row);
			}

			table.AcceptChanges();
			table.EndLoadData();
		}
		public System.Data.DataTable GetUniqueKeys(string[] restrictions)
		{
			return this.GetUniqueKeyTable("UniqueKeys", restrictions, false);
		}
		public System.Data.DataTable GetUniqueKeyColumns(string[] restrictions)
		{
			return this.GetUniqueKeyTable("UniqueKeyColumns", restrictions, true);
		}
		private System.Data.DataTable GetUniqueKeyTable(string tableName, string[] restrictions, bool columns)
		{
			System.Data.DataTable table = this.CreateKeyTable(tableName, columns);
			this.FillUniqueKeys(restrictions, columns, table);
			return table;
		}
		/// <summary>
		/// Adds one row for each field marked IsUnique across the objects in scope, so an object
		/// with three unique fields gives three rows.
		/// </summary>
		private void FillUniqueKeys(string[] restrictions, bool columns, System.Data.DataTable table)
		{
			table.BeginLoadData();
			IEnumerable<IObjectInfo> objects = this.connection.GetMetaData().GetTables();
			if (restrictions != null && restrictions.Length >= 1 && !string.IsNullOrEmpty(restrictions[0]))
			{
				string keyTableName = restrictions[0];
				objects = from obj in this.connection.GetMetaData().GetTables()
					where obj.Name == keyTableName
					select obj;
			}

			// The query is lazy. It runs against the metadata when the foreach below enumerates
			// it.
			IEnumerable<IFieldInfo> uniqueFields = objects.SelectMany((IObjectInfo obj) => obj.Fields).Where((IFieldInfo fld) => fld.IsUnique);
			foreach (IFieldInfo field in uniqueFields)
			{
				System.Data.DataRow row = table.NewRow();
				row["Table"] = field.Parent.Name;
				if (columns)
				{
					row["Name"] = field.Name;
					row["Constraint"] = field.UniqueKeyName;
					row["Position"] = 0;
				}

				else
				{
					row["Name"] = field.UniqueKeyName;
				}

				table.Rows.Add(row);
			}

			table.AcceptChanges();
			table.EndLoadData();
		}
		public System.Data.DataTable GetForeignKeys(string[] restrictions)
		{
			return this.GetForeignKeyTable("ForeignKeys", restrictions, false);
		}
		public System.Data.DataTable GetForeignKeyColumns(string[] restrictions)
		{
			return this.GetForeignKeyTable("ForeignKeyColumns", restrictions, true);
		}
		/// <summary>
		/// Lists relationships in the key-level shape, with a cascade rule, or the column-level
		/// shape, with the referencing and referenced column. Restriction 0 is the owning table and
		/// restriction 1 the foreign key name.
		/// </summary>
		private System.Data.DataTable GetForeignKeyTable(string tableName, string[] restrictions, bool columns)
		{
			System.Data.DataTable table = new System.Data.DataTable(tableName);
			table.Locale = CultureInfo.InvariantCulture;
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Table", typeof(string));
			table.Columns.Add("ReferencedTable", typeof(string));
			if (columns)
			{
				table.Columns.Add("Position", typeof(int));
				table.Columns.Add("ReferencedColumn", typeof(string));
				table.Columns.Add("Constraint", typeof(string));
			}

			else
			{
				table.Columns.Add("CascadeDelete", typeof(string));
			}

			table.BeginLoadData();
			IEnumerable<IObjectInfo> objects = this.connection.GetMetaData().GetTables();
			IEnumerable<IRelationshipInfo> relationships = null;
			if (restrictions != null && restrictions.Length >= 1 && !string.IsNullOrEmpty(restrictions[0]))
			{
				string foreignKeyTableName = restrictions[0];
				objects = from obj in this.connection.GetMetaData().GetTables()
					where obj.Name == foreignKeyTableName
					select obj;
				// A constraint name filter is used only together with a table name that matches.
				// Count() and then First() each enumerate the lazy table query again.
				if (restrictions.Length >= 2 && !string.IsNullOrEmpty(restrictions[1]) && objects.Count() > 0)
				{
					string constraintName = restrictions[1];
					IObjectInfo info = objects.First();
					relationships = from rel in (from fld in info.Fields
							from rel in fld.Relationships
							select rel)
						where rel.ForeignKeyName == constraintName
						select rel;
				}

			}

			// When no constraint filter was set, every relationship of every field of the objects
			// in scope is listed. If the table name matched nothing, objects is empty and so is
			// the result.
			if (relationships == null)
			{
				relationships = from fld in (from obj in objects
						from fld in obj.Fields
						select fld)
					from rel in fld.Relationships
					select rel;
			}

			foreach (IRelationshipInfo relationship in relationships)
			{
				System.Data.DataRow row = table.NewRow();
				row["Table"] = relationship.Object.Name;
				row["ReferencedTable"] = relationship.RelatedObject.Name;
				if (columns)
				{
					row["Name"] = relationship.Field.Name;
					// Each relationship is a single-column key, so its position is always 0.
					row["Position"] = 0;
					row["ReferencedColumn"] = relationship.RelatedField.Name;
					row["Constraint"] = relationship.ForeignKeyName;
				}

				else
				{
					row["Name"] = relationship.ForeignKeyName;
					// The boolean cascade setting is shown as the SQL referential action text.
					row["CascadeDelete"] = relationship.CascadeDelete ? "CASCADE" : "NO ACTION";
				}

				table.Rows.Add(row);
			}

			table.AcceptChanges();
			table.EndLoadData();
			return table;
		}
	}
	/// <summary>
	/// Adds an Accept-Encoding: gzip header to outgoing HTTP-based SOAP requests. The endpoint and
	/// error-handler members are no-ops.
	/// </summary>
	internal sealed class GzipAcceptBehavior : System.ServiceModel.Description.IEndpointBehavior, System.ServiceModel.Dispatcher.IClientMessageInspector, System.ServiceModel.Dispatcher.IErrorHandler
	{
		public void AddBindingParameters(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyClientBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime)
		{
		}

		public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
		{
		}

		public void Validate(System.ServiceModel.Description.ServiceEndpoint endpoint)
		{
		}

		/// <summary>
		/// Returning false leaves the error unhandled, so the runtime's default processing
		/// continues.
		/// </summary>
		public bool HandleError(System.Exception error)
		{
			return false;
		}

		public void ProvideFault(System.Exception error, System.ServiceModel.Channels.MessageVersion version, ref System.ServiceModel.Channels.Message fault)
		{
		}

		public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
		{
		}

		/// <summary>
		/// Only acts when the request already carries an HTTP request property; otherwise the
		/// message passes through unchanged. The null it returns is the correlation state that
		/// AfterReceiveReply gets and ignores.
		/// </summary>
		public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
		{
			object property;
			if (request.Properties.TryGetValue(System.ServiceModel.Channels.HttpRequestMessageProperty.Name, out property) && property is System.ServiceModel.Channels.HttpRequestMessageProperty)
			{
				// Making a buffered copy consumes the original message, so the copy must replace
				// request before anyone uses it. int.MaxValue puts no practical limit on the
				// buffered size.
				System.ServiceModel.Channels.MessageBuffer buffer = request.CreateBufferedCopy(int.MaxValue);
				System.ServiceModel.Channels.Message copy = buffer.CreateMessage();
				System.ServiceModel.Channels.HttpRequestMessageProperty httpProperty = (System.ServiceModel.Channels.HttpRequestMessageProperty)property;
				httpProperty.Headers.Add("Accept-Encoding", "gzip");
				request = copy;
				// The property with the added header is set again on the copy, so the header
				// travels with the message that is actually sent.
				request.Properties[System.ServiceModel.Channels.HttpRequestMessageProperty.Name] = httpProperty;
			}

			return null;
		}
	}
}
