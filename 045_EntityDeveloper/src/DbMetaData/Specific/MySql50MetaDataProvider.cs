/*
 * Reads MySQL catalog metadata into the DbSchema model: tables and views, columns with their .NET
 * type mapping, primary, unique and foreign keys, and stored routines with their parameters. Each
 * step runs query text from QueryTextProvider on the shared Connection and reads the result by
 * fixed column ordinals, so the ordinals here must match the syntax provider's SQL. Keys are read
 * in two passes: GetConstraintTypes first maps the names of non-foreign constraints to their
 * types, then ProcessColumnKeys reads one row per key column and builds foreign keys directly.
 * Routines are listed first and keyed by type and name, then ProcessArguments attaches return
 * types and parameters parsed from each routine's parameter text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Common;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
	class MySql50MetaDataProvider : MySqlBaseMetaDataProvider
	{
		private const string OutDirection = "out";
		private const string InOutDirection = "inout";
		private const string InDirection = "in";
		/// <summary>
		/// Parses full column type text such as "decimal(10,2) unsigned" into length, precision and
		/// scale; it is built for the first version in the server's supported list.
		/// </summary>
		private MySqlDataTypeGenerator mySqlDataTypeGenerator;

		public MySql50MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, new MySql50MetaDataSyntax(), tinyAsBoolean, binaryAsGuid)
		{
			mySqlDataTypeGenerator = new MySqlDataTypeGenerator(serverInfo.GetVersion(serverInfo.SupportedVersions.First()));
		}

		public MySql50MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, IMetaDataSyntaxProvider syntaxProvider, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, syntaxProvider, tinyAsBoolean, binaryAsGuid)
		{
			mySqlDataTypeGenerator = new MySqlDataTypeGenerator(serverInfo.GetVersion(serverInfo.SupportedVersions.First()));
		}

		protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
		{
			Dictionary<string, DbProcedureBase> routinesList;

			// A lazily loaded schema whose routines were already read reuses its procedures and
			// functions instead of clearing and querying them again; their keys use the literal
			// prefixes PROCEDURE_ and FUNCTION_, which must match the type text the routine and
			// parameter queries return, or ProcessArguments finds no routine to attach to.
			var lazySchema = schema as LazyDbSchema;
			if (lazySchema != null && lazySchema.LoadedProceduresAndFunctions)
			{
				// Use cached routines
				routinesList = new Dictionary<string, DbProcedureBase>();
				foreach (var procedure in lazySchema.Procedures)
					routinesList.Add("PROCEDURE_" + procedure.Name, procedure);
				foreach (var function in lazySchema.Functions)
					routinesList.Add("FUNCTION_" + function.Name, function);
			}
			else
			{
				schema.ClearFunctions();
				schema.ClearProcedures();
				// Clearing first keeps a repeated load from adding the same routines twice.
				routinesList = FillAndGetRoutinesList(schema);
			}

			if (lazySchema != null)
				lazySchema.LoadedProceduresAndFunctions = true;

			// Runs only after the routines exist, since parameter rows are matched to them by the
			// type_name key.
			ProcessArguments(schema, routinesList);
		}

		protected override string GetSchemaName(IDataReader reader)
		{
			return reader.GetString(0);
		}

		protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
		{
			DbTableBase table;
			// Column 1 holds the table type; a case-insensitive match on "view" creates a view,
			// and any other value creates a table.
			bool isView = string.Compare(reader.GetString(1), "view", true) == 0;
			if (isView)
			{
				table = schema.AddNewView();
			}
			else
			{
				table = schema.AddNewTable();
			}
			table.Name = reader.GetString(0);
			table.Comment = reader.GetString(2);
			// Text from the last "InnoDB free:" onward is cut, then trailing spaces and semicolons
			// are trimmed, e.g. "Orders; InnoDB free: 9216 kB" becomes "Orders; " then "Orders;"
			// then "Orders".
			if (table.Comment.LastIndexOf("InnoDB free:") != -1)
			{
				table.Comment = table.Comment.Remove(table.Comment.LastIndexOf("InnoDB free:")).TrimEnd().TrimEnd(';');
			}
			return table;
		}
		protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
		{
			string tableOwner = reader.GetString(0);
			// Column 0 is the table name, turned into the dictionary key by GetTableId; a row for
			// a table not in the dictionary throws KeyNotFoundException.
			DbTableBase table = tables[GetTableId(tableOwner)];
			return FillColumnInfo(reader, table);
		}

		protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
		{
			DbColumn column = table.AddNewColumn();
			column.Name = reader.GetString(1);
			// Column 4 is the bare data type, read as empty when null; column 12 is the full
			// column type with length and modifiers.
			column.ServerDataType = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);

			string columnType = reader.GetString(12);
			int maxLength = -1;
			int precision = -1;
			int scale = -1;
			// All three start at -1 and stay -1 when the type text carries no such part.
			mySqlDataTypeGenerator.ParseServerDataTypeInternal(columnType, ref maxLength, ref precision, ref scale);
			column.MaxLength = maxLength;
			column.Precision = precision;
			column.Scale = scale;

			// A tinyint(4) width is not kept as precision and is reset to -1, while tinyint(1)
			// keeps precision 1 so the next check can map it to bool.
			if (columnType.StartsWith("tinyint", StringComparison.InvariantCultureIgnoreCase) && column.Precision == 4)
			{
				column.Precision = -1;
			}

			column.DataType = null;
			// Checked in order: tinyint(1) becomes bool only when tinyAsBoolean is set; an exact,
			// case-sensitive "binary(16)" becomes Guid only when binaryAsGuid is set; every other
			// column goes through GetTypeFromServerType. IsUnsigned is set only on that last path.
			if (columnType.StartsWith("tinyint", StringComparison.InvariantCultureIgnoreCase)
					&& column.Precision == 1 && tinyAsBoolean)
				column.DataType = typeof(bool);
			else if (string.Equals(columnType, "binary(16)", StringComparison.InvariantCulture) && binaryAsGuid)
				column.DataType = typeof(Guid);
			else
			{
				// Any occurrence of "unsigned" in the type text, in any case, sets the flag, e.g.
				// "int(10) unsigned zerofill".
				column.IsUnsigned = Regex.IsMatch(columnType, "unsigned", RegexOptions.IgnoreCase);
				if (column.DataType == null)
					column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, column.IsUnsigned);
			}

			if (table is DbTable)
			{
				// Defaults are read for tables only. String defaults come back unquoted from MySQL and
				// are wrapped in single quotes so they read as SQL literals (MariaDB gives them
				// quoted already, and no default as NULL); a default that already contains a quote
				// is not escaped.
				column.DefaultValue = reader.IsDBNull(10) || reader.GetString(10) == "NULL" ? null : reader.GetString(10);
				if (column.DataType == typeof(string) && column.DefaultValue != null && !column.DefaultValue.StartsWith("'"))
					column.DefaultValue = "'" + column.DefaultValue + "'";
			}

			column.Nullable = ConvertToBool(reader.GetString(3));
			// Column 13 holds the extra info; "auto_increment" anywhere in it marks the column as
			// identity.
			column.IsIdentity = Regex.IsMatch(reader.GetString(13), "auto_increment", RegexOptions.IgnoreCase);
			// Column 8 is the character set; the match is a substring test, so "utf8mb4" also
			// counts as Unicode, and a null character set means non-Unicode.
			column.Unicode = !reader.IsDBNull(8) && Regex.IsMatch(reader.GetString(8), "UTF8", RegexOptions.IgnoreCase);
			column.Collation = reader.IsDBNull(9) ? string.Empty : reader.GetString(9);
			if (!reader.IsDBNull(11))
			{
				column.Comment = reader.GetString(11);
			}

			// IsLong comes from ServerInfo for the bare type; the expression, row-version and
			// read-only flags are set to false for every column read here.
			column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);
			column.IsExpression = false;
			column.IsRowVersion = false;
			column.IsReadOnly = false;

			return column;
		}

		/// <summary>
		/// Ordinal of a datetime precision column in the column query; -1 here, while
		/// MySql564MetaDataProvider returns 14.
		/// </summary>
		protected virtual int ColumnDateTimePrecisionIndex 
		{
			get { return -1; }
		}

		protected override ConstraintRecordData GetConstraintData(IDataReader reader)
		{
			// Column 0 is the constraint name, 1 the table, 2 the column, 3 and 4 the referenced
			// table and column; the as string casts turn DBNull into null, which marks a row that
			// is not a foreign key.
			return new MySqlConstraintRecordData()
				{
					TableName = reader.GetString(1),
					ColumnName = reader.GetString(2),
					Name = reader.GetString(0),
					ReferenceTableName = reader.GetValue(3) as string,
					ReferenceColumnName = reader.GetValue(4) as string
				};
		}

		/// <summary>
		/// Each key-column row first goes through ProcessConstraint into the constraints map, then
		/// a row carrying a referenced table also becomes a column pair of a DbForeignKey. The
		/// method returns null; in this class foreign keys are built here and FillForeignKey does
		/// nothing.
		/// </summary>
		protected override Dictionary<int, ConstraintInfo> ProcessColumnKeys(DbSchema schema, Dictionary<int, DbColumn> columns)
		{
			var constraints = new Dictionary<int, ConstraintInfo>();
			// Read first, on its own command and reader, so each key row can be given its type in
			// GetConstraintData.
			var constraintTypes = GetConstraintTypes(schema);
			var foreigns = new Dictionary<int, DbForeignKey>();

			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetColumnsKeysDescribeSql(Database ,schema.Name);

			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					MySqlConstraintRecordData constraintRecord = GetConstraintData(reader, constraintTypes);

					ProcessConstraint(constraintRecord, columns, constraints);

					int columnId = GetColumnId(constraintRecord.TableName, constraintRecord.ColumnName);
					if (columns.ContainsKey(columnId))
					{
						DbColumn column = columns[columnId];

						var table = column.Owner as DbTable;
						// Only tables, not views, get foreign keys, and only from rows that name a
						// referenced table.
						if (table != null && !string.IsNullOrEmpty(constraintRecord.ReferenceTableName))
						{
							// Rows of one multi-column foreign key share the id table$name$FOREIGN
							// KEY, so the first row creates the DbForeignKey and later rows append
							// to it; each column and its referenced column are added as a pair, in
							// row order.
							int constraintId = GetConstraintId(constraintRecord.TableName, constraintRecord.Name, constraintRecord.Type);
							int referenceColumnId = GetColumnId(constraintRecord.ReferenceTableName, constraintRecord.ReferenceColumnName);
							DbColumn referenceColumn;
							columns.TryGetValue(referenceColumnId, out referenceColumn);
							// A row whose referenced column is not in the columns map is left out
							// of every foreign key.
							if (referenceColumn != null)
							{
								DbForeignKey foreignKey;
								if (!foreigns.ContainsKey(constraintId))
								{
									foreignKey = table.AddNewForeignKey();
									foreignKey.Name = constraintRecord.Name;
									foreignKey.ReferencedTable = referenceColumn.Owner as DbTable;
									foreigns.Add(constraintId, foreignKey);
								}
								else
								{
									foreignKey = foreigns[constraintId];
								}

								foreignKey.Columns.Add(column);
								foreignKey.ReferencedColumns.Add(referenceColumn);
							}
						}
					}
				}

				// Keys are created only after all rows are read, so each ConstraintInfo has its
				// full column list.
				foreach (ConstraintInfo constraint in constraints.Values)
					CreateTableKey(constraint);
			}
			return null;
		}

		/// <summary>
		/// Maps table$name, with no type part, to the type text of each non-foreign constraint;
		/// column 0 is the name, 1 the table, 2 the type. A second non-foreign row with the same
		/// table and name removes the entry and a third adds it back, so a name shared by two such
		/// constraints on one table ends with no type.
		/// </summary>
		protected Dictionary<int, string> GetConstraintTypes(DbSchema schema)
		{
			var constraintsDictionary = new Dictionary<int, string>();

			IDbCommand command = Connection.CreateCommand();
			command.CommandText = ((MySql50MetaDataSyntax)QueryTextProvider).GetConstraintsDescribeSql(Database, schema.Name);

			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					int constraintId = GetConstraintId(reader.GetString(1), reader.GetString(0), "");
					string constraintType = reader.GetString(2);
					if (constraintType != "FOREIGN KEY")
					{
						if (!constraintsDictionary.ContainsKey(constraintId))
							constraintsDictionary.Add(constraintId, reader.GetString(2));
						else
							constraintsDictionary.Remove(constraintId);
					}
				}
			}
			return constraintsDictionary;
		}

		protected override ConstraintType GetConstraintType(string type)
		{
			switch (type)
			{
				// Any unmatched text, including "INDEX", maps to ConstraintType.Unknown.
				case "PRIMARY KEY": return ConstraintType.PrimaryKey;
				case "FOREIGN KEY": return ConstraintType.ForeignKey;
				case "UNIQUE": return ConstraintType.Unique;
				default: return ConstraintType.Unknown;
			}
		}

		protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
		{
		}

		protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
		{
			throw new NotSupportedException();
		}

		protected override int GetConstraintId(ConstraintRecordData constarintRecord)
		{
			return GetConstraintId(constarintRecord.TableName, constarintRecord.Name, constarintRecord.Type);
		}

		/// <summary>
		/// The id is the string hash of table$name or table$name$type, e.g. "orders$PRIMARY$PRIMARY
		/// KEY"; a null or empty type gives the shorter form used by the type map, so the same
		/// constraint gets different ids with and without its type.
		/// </summary>
		protected int GetConstraintId(string tableName, string constraintName, string constraintType)
		{
			if (string.IsNullOrEmpty(constraintType))
				return (tableName + '$' + constraintName).GetHashCode();
			return (tableName + '$' + constraintName + '$' + constraintType).GetHashCode();
		}

		/// <summary>
		/// A non-null referenced table in column 3 makes the row a foreign key; otherwise the type
		/// comes from the map by table$name and stays unset when the name is not there.
		/// </summary>
		private new MySqlConstraintRecordData GetConstraintData(IDataReader reader, Dictionary<int, string> constraintTypes)
		{
			var constarintRecord = GetConstraintData(reader) as MySqlConstraintRecordData;

			if (!reader.IsDBNull(3))
			{
				constarintRecord.Type = "FOREIGN KEY";
			}
			else
			{
				int constraintId = GetConstraintId(constarintRecord.TableName, constarintRecord.Name, "");
				if (constraintTypes.ContainsKey(constraintId))
					constarintRecord.Type = constraintTypes[constraintId];
			}
			return constarintRecord;
		}

		/// <summary>
		/// Column 0 is the name, 1 the routine type, 3 the comment, which becomes empty when null.
		/// IsFunction on the type decides between a scalar-valued function and a stored procedure,
		/// and the routine is keyed as type_name, e.g. type FUNCTION and name calc give
		/// FUNCTION_calc; two routines with the same type and name make Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, DbProcedureBase> FillAndGetRoutinesList(DbSchema schema)
		{
			var routinesList = new Dictionary<string, DbProcedureBase>();

			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetRoutinesDescribeSql(Database, schema.Name);

			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string routineName = reader.GetString(0);
					reader.GetString(2); // not used at this time
					string type = reader.GetString(1);

					bool isFunction = IsFunction(type);
					DbProcedureBase routine;
					if (isFunction)
					{
						var function = schema.AddNewFunction();
						function.FunctionType = FunctionType.ScalarValuedFunction;
						routine = function;
					}
					else
					{
						routine = schema.AddNewProcedure();
						routine.FunctionType = FunctionType.StoredProcedure;
					}

					routine.Name = routineName;
					if (!reader.IsDBNull(3))
					{
						routine.Comment = reader.GetString(3);
					}
					else
					{
						routine.Comment = string.Empty;
					}

					routinesList.Add(type + "_" + routineName, routine);
				}
			}
			return routinesList;
		}

		/// <summary>
		/// Add description for parameter arguments.
		/// </summary>
		protected virtual void ProcessArguments(DbSchema schema, Dictionary<string, DbProcedureBase> routinesList)
		{
			// Parameter rows are matched by column 4 (type) and column 1 (routine name) in the
			// same type_name form; rows for routines not in the list are skipped.
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string routineName = reader.GetString(4) + "_" + reader.GetString(1);
					if (routinesList.ContainsKey(routineName))
					{
						DbProcedureBase routine = routinesList[routineName];
						ProcessArgument(reader, routine);
					}
				}
			}
		}

		private void ProcessArgument(IDataReader reader, DbProcedureBase routine)
		{
			// return value
			string returnType = reader.GetString(2);
			if (!string.IsNullOrEmpty(returnType))
			{
				var function = routine as DbFunction;
				if (function == null)
					throw new ArgumentException("routine");

				int precision, scale, length;
				bool isUnsigned, isZeroFill, isBinary;
				ParseSPColumnType(returnType, out returnType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);

				function.ReturnType = returnType;
				function.ReturnTypeLength = length;
				function.ReturnTypePrecision = precision;
				// A bare "bit" with no width gets precision 1.
				if (string.Equals(returnType, "bit", StringComparison.CurrentCultureIgnoreCase) && function.ReturnTypePrecision == -1)
					function.ReturnTypePrecision = 1;
				function.ReturnTypeScale = scale;

				function.ReturnDataType = GetTypeFromServerType(function.ReturnType, function.ReturnTypeLength, 
					function.ReturnTypePrecision, function.ReturnTypeScale, isUnsigned);
			}
			// all other arguments
			byte[] bytes = (byte[])reader.GetValue(3);
			string arguments = ToLowerInvariant(Encoding.Default.GetString(bytes, 0, bytes.Length)).Trim();

			if (!string.IsNullOrEmpty(arguments))
			{
				int argumentsStartPos = 0;
				int pos;
				int argumentPosition = 1;
				// Splits at top-level commas and numbers arguments from 1. Example: "in a int, out
				// b decimal(10,2)" has its comma at index 8, so argument 1 is [0,8); the search
				// from 9 skips the comma inside decimal(10,2) and returns -1, the space at 9 is
				// skipped, and argument 2 is "out b decimal(10,2)".
				while ((pos = FindParamComma(arguments, argumentsStartPos)) != -1)
				{
					AddArgumentFromParsedData(routine, arguments, argumentsStartPos, pos, argumentPosition);
					argumentsStartPos = pos + 1;
					argumentPosition++;
				}
				// skip space after comma
				if (arguments[argumentsStartPos] == ' ')
				{
					argumentsStartPos++;
				}
				AddArgumentFromParsedData(routine, arguments, argumentsStartPos, arguments.Length, argumentPosition);
			}
		}

		/// <summary>
		/// Matched case-insensitively; anything other than in, out or inout gives Input.
		/// </summary>
		protected ParameterDirection GetDirection(string direction)
		{
			switch (direction.ToLowerInvariant())
			{
				case InDirection:
					return ParameterDirection.Input;
				case OutDirection:
					return ParameterDirection.Output;
				case InOutDirection:
					return ParameterDirection.InputOutput;
			}
			return ParameterDirection.Input;
		}

		/// <summary>
		/// Splits type text into a lower-cased type name, the numbers in parentheses and the
		/// UNSIGNED, ZEROFILL and BINARY flags; missing numbers stay -1. Trace "decimal(10,2)
		/// unsigned": the type is decimal, precision is 10, the token after 10 is not ')' so scale
		/// is 2, then UNSIGNED sets isUnsigned. For a type IsNumeric rejects, the single number is
		/// read as the length.
		/// </summary>
		private void ParseSPColumnType(string columnType, out string type, out int precision,
			out int scale, out int length, out bool isUnsigned, out bool isZeroFill, out bool isBinary)
		{
			type = string.Empty;
			precision = -1;
			scale = -1;
			length = -1;
			isUnsigned = false;
			isZeroFill = false;
			isBinary = false;

			bool hasArgument = false;

			if (columnType == null || columnType.Length == 0)
				return;

			// Identifiers come back upper-cased, which the UNSIGNED, ZEROFILL and BINARY
			// comparisons below rely on, while the type name is lowered again.
			Lexer lex = new Lexer(columnType, SqlLexem.symbols, SqlLexem.keywords, LexerBehavior.OmitBlank | LexerBehavior.UpperedIdent);
			lex.DecimalSeparator = null;

			Token token = lex.GetNextToken();
			while (token.Type != TokenType.End)
			{
				// Once a parenthesis or a flag is seen no further token joins the type name, so
				// "int unsigned" gives int; before that, multi-word types are joined with spaces.
				if (!hasArgument && !isUnsigned && !isZeroFill && !isBinary)
				{
					if (type != string.Empty)
						type = type + " ";
					type = type + ToLowerInvariant(token.ToString());
				}
				token = lex.GetNextToken();
				if (token.Id == (int)SqlToken.LPAREN && !hasArgument)
				{
					hasArgument = true;
					if (IsNumeric(type))
					{
						precision = Convert.ToInt32(lex.GetNextToken().Value);
						token = lex.GetNextToken();

						if (token.Id != (int)SqlToken.RPAREN)
						{
							scale = Convert.ToInt32(lex.GetNextToken().Value);
							token = lex.GetNextToken();
						}
					}
					else
					{
						// ENUM/SET can be a huge string value ( > 8k), don't parse them
						// and read length
						if (type != "enum" && type != "set")
						{
							length = Convert.ToInt32(lex.GetNextToken().Value);
							token = lex.GetNextToken();
						}
					}
				}
				// Flags are recognized only as identifier tokens, checked on the token read in
				// each step.
				if (token.Type == TokenType.Identifier)
				{
					if (token.Value.ToString() == "UNSIGNED")
						isUnsigned = true;
					else if (token.Value.ToString() == "ZEROFILL")
						isZeroFill = true;
					else if (token.Value.ToString() == "BINARY")
						isBinary = true;
				}
			}
		}
		
		static string ToLowerInvariant(string value)
		{
			if (value != null)
				return value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			return null;
		}

		/// <summary>
		/// True only when the text starts with the word followed by whitespace, so "out x int"
		/// matches out, while "output int" does not, and "inout x" matches neither out nor in.
		/// </summary>
		private static bool StartsWithWord(string text, string word)
		{
			return text.IndexOf(word) == 0 && text.Length > word.Length && char.IsWhiteSpace(text[word.Length]);
		}

		///<summary>
		/// Find next comma that is not inside parenthesis or quotes.
		/// </summary>
		static int FindParamComma(string parms, int start)
		{
			// skip commas that are in parenthesis
			int parenthesis = 0;
			char comment = '\0';
			for (int i = start; i < parms.Length; i++)
			{
				switch (parms[i])
				{
					case '*':
						break;
					case '+':
						break;
					case '(':
						if (comment == '\0')
							parenthesis++;
						break;
					case ')':
						if (comment == '\0')
						{
							if (--parenthesis < 0)
								throw new ApplicationException("Too much closing brackets.");
						}
						break;
					case '`':
						if (comment == '\0')
							comment = '`';
						else if (comment == '`')
							comment = '\0';
						break;
					case '"':
						if (comment == '\0')
							comment = '"';
						else if (comment == '"')
							comment = '\0';
						break;
					case ',':
						if (parenthesis == 0 && comment == '\0')
							return i;
						break;
				}
			}
			return -1;
		}

		/// <summary>
		/// Handles one argument text between start and pos. Trace "out b decimal(10,2)": the
		/// direction is Output and 4 characters are skipped, the name runs to the next space so it
		/// is b, and "decimal(10,2)" goes to ParseSPColumnType. A backticked name runs to the
		/// closing backtick, e.g. "`my id` int" gives my id, and the lexer skips the blank before
		/// int. Tabs count as spaces when finding the end of an unquoted name.
		/// </summary>
		private void AddArgumentFromParsedData(DbProcedureBase routine, string parmsText, int start, int pos, int argumentPosition)
		{
			DbProcedureParameter parameter = routine.AddNewParameter();
			string paramText = parmsText.Substring(start, pos - start).Trim();
			// skip the direction and the following character
			int skipFrom = 0;
			int skipTo = 0;
			// Default is input parameter
			parameter.ParameterDirection = ParameterDirection.Input;

			if (StartsWithWord(paramText, OutDirection))
			{
				parameter.ParameterDirection = ParameterDirection.Output;
				skipFrom += OutDirection.Length + 1;
			}
			else if (StartsWithWord(paramText, InOutDirection))
			{
				parameter.ParameterDirection = ParameterDirection.InputOutput;
				skipFrom += InOutDirection.Length + 1;
			}
			else if (StartsWithWord(paramText, InDirection))
				skipFrom += InDirection.Length + 1;

			paramText = paramText.Substring(skipFrom).TrimStart(' ');

			if (paramText[0] != '`')
			{
				int positionOfNextSpace = paramText
					.Replace('\t', ' ')
					.Replace(Environment.NewLine, " ")
					.IndexOf(" ", 1);
				skipTo = positionOfNextSpace;
			}
			else
			{
				skipTo = paramText.IndexOf("`", 1); 
			}

			skipFrom = paramText[0] == '`' ? 1 : 0;
			string parName = paramText.Substring(skipFrom, skipTo - skipFrom);
			paramText = paramText.Substring(skipTo + 1, paramText.Length - skipTo - 1);

			string dataType;
			int precision, scale, length;
			bool isUnsigned, isZeroFill, isBinary;
			ParseSPColumnType(paramText, out dataType, out precision, out scale, out length, 
			                  out isUnsigned, out isZeroFill, out isBinary);

			parameter.Name = parName;
			parameter.ServerDataType = dataType;
			parameter.Length = length;
			parameter.Precision = precision;
			// As for return values, a bare "bit" gets precision 1.
			if (string.Equals(dataType, "bit", StringComparison.CurrentCultureIgnoreCase) && parameter.Precision == -1)
				parameter.Precision = 1;
			parameter.Scale = scale;
			parameter.IsUnsigned = isUnsigned;
			parameter.DataType = GetTypeFromServerType(parameter.ServerDataType, parameter.Length, parameter.Precision, parameter.Scale, 
			                                           isUnsigned);
			// The 1-based place of the argument in the list.
			parameter.Position = argumentPosition;
		}
	}
}
