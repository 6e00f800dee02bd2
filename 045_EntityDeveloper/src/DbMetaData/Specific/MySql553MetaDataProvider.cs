/*
 * Reads routine parameters from structured columns instead of parsing the parameter text: each row
 * is either a function's return value or one parameter, matched to its routine by column 9 (type)
 * and column 0 (name) in the type_name form.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
	class MySql553MetaDataProvider : MySql51MetaDataProvider
	{

		public MySql553MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, new MySql553MetaDataSyntax(), tinyAsBoolean, binaryAsGuid)
		{
		}

		public MySql553MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, IMetaDataSyntaxProvider syntaxProvider, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, syntaxProvider, tinyAsBoolean, binaryAsGuid)
		{
		}

		/// <summary>
		/// Add description for parameter arguments.
		/// </summary>
		protected override void ProcessArguments(DbSchema schema, Dictionary<string, DbProcedureBase> routinesList)
		{
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string routineName = reader.GetString(9) + "_" + reader.GetString(0);
					if (routinesList.ContainsKey(routineName))
					{
						DbProcedureBase routine = routinesList[routineName];
						ProcessArgument(reader, routine);
					}
				}
			}
		}

		/// <summary>
		/// A row with a null or empty name in column 1 is the return value and requires a
		/// DbFunction, else ArgumentException. Columns: 2 position, 3 mode, 4 data type, 5 length,
		/// 6 precision, 7 scale; a null number becomes -1. Precision and position go through
		/// Convert.ToInt32 on the raw value, so any numeric column type is accepted.
		/// </summary>
		private new void ProcessArgument(IDataReader reader, DbProcedureBase routine)
		{
			// return value
			string parName = reader.IsDBNull(1) ? null : reader.GetString(1);
			// Unsigned is read from the full type text in column 8, for parameters and return values alike.
			bool isUnsigned = !reader.IsDBNull(8) && reader.GetString(8).ToLower().Contains("unsigned");

			if (string.IsNullOrEmpty(parName))
			{
				var function = routine as DbFunction;
				if (function == null)
					throw new System.ArgumentException("routine");

				function.ReturnType = reader.GetString(4);
				function.ReturnTypeLength = reader.IsDBNull(5) ? -1 : reader.GetInt32(5);
				function.ReturnTypePrecision = reader.IsDBNull(6) ? -1 : System.Convert.ToInt32(reader.GetValue(6));
				function.ReturnTypeScale = reader.IsDBNull(7) ? -1 : reader.GetInt32(7);
				function.ReturnDataType = GetTypeFromServerType(function.ReturnType, function.ReturnTypeLength, 
					function.ReturnTypePrecision, function.ReturnTypeScale, isUnsigned);
			}
			else
			{
				DbProcedureParameter parameter = routine.AddNewParameter();
				parameter.ServerDataType = reader.GetString(4);
				// The mode text is matched case-insensitively; an unknown mode gives Input.
				parameter.ParameterDirection = GetDirection(reader.GetString(3));
				parameter.IsUnsigned = false;
				parameter.Length = reader.IsDBNull(5) ? -1 : reader.GetInt32(5);
				parameter.Name = parName;
				parameter.Position = reader.IsDBNull(2) ? -1 : System.Convert.ToInt32(reader.GetValue(2));
				parameter.Precision = reader.IsDBNull(6) ? -1 : System.Convert.ToInt32(reader.GetValue(6));
				parameter.Scale = reader.IsDBNull(7) ? -1 : reader.GetInt32(7);
				parameter.DataType = GetTypeFromServerType(parameter.ServerDataType, parameter.Length, 
					parameter.Precision, parameter.Scale, isUnsigned);
			}
		}
	}
}
