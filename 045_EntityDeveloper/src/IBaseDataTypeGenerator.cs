using System;

namespace EntityDeveloper
{
	public interface IBaseDataTypeGenerator
	{
		// Returns the server data type definition of the column.
		string GetServerDataTypeDefinition(DbColumn column, bool details, bool isIncludeDefault);

		// Returns the server data type definition of the procedure parameter.
		string GetServerDataTypeDefinition(DbProcedureParameter parameter);

		// Returns full data type name for the given base type name and data type info.
		string GetServerTypeName(string dataTypeName, ServerDataTypeInfo typeInfo, ServerDataTypeGenerationBehaviour behaviour);

		// Normalizes the given server data type.
		//  serverDataType - the server data type.
		//  maxLength - maximum length for that data type.
		//  precision - precision for that data type.
		//  scale - scale for that data type.
		//  Returns normalized server data type.
		string GetNormalizedServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale);

		/// <summary>
		/// fullServerDataType is the complete type text, which can include modifiers, not only the
		/// base name.
		/// </summary>
		bool IsUnsignedServerDataType(string fullServerDataType);

		// Converts the specified default value to the format of the data type.
		// dataType can be NULL.
		string CoerceDefaultValue(System.Type dataType, string defaultValue);

		/// <summary>
		/// True when the server allows an identity column that is not part of the primary key.
		/// </summary>
		bool NonPrimaryColumnCanBeIdentity { get; }
	}
}
