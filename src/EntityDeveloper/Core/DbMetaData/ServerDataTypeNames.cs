namespace EntityDeveloper
{
	// Server type names in upper case, as the data type generators compare them.
	public static class ServerDataTypeNames
	{
		/// <summary>
		/// DB2 and Firebird share several spellings (CHAR, VARCHAR, DECIMAL), so equal strings
		/// appear under both prefixes. Only the prefix says which server a name belongs to.
		/// </summary>
		public const string DB2Char = "CHAR";
		public const string DB2Character = "CHARACTER";
		public const string DB2VarChar = "VARCHAR";
		/// <summary>
		/// An exact comparison with a multi-word name matches only a single space between the
		/// words.
		/// </summary>
		public const string DB2LongVarChar = "LONG VARCHAR";
		public const string DB2Graphic = "GRAPHIC";
		public const string DB2VarGraphic = "VARGRAPHIC";
		public const string DB2LongVarGraphic = "LONG VARGRAPHIC";
		public const string DB2Binary = "BINARY";
		public const string DB2VarBinary = "VARBINARY";
		public const string DB2LongVarBinary = "LONG VARBINARY";
		public const string DB2Blob = "BLOB";
		public const string DB2Clob = "CLOB";
		public const string DB2Decimal = "DECIMAL";
		public const string DB2Numeric = "NUMERIC";
		public const string DB2Number = "NUMBER";
		public const string DB2Float = "FLOAT";
		public const string DB2Timestamp = "TIMESTAMP";

		public const string FirebirdChar = "CHAR";
		public const string FirebirdCharacter = "CHARACTER";
		public const string FirebirdNChar = "NCHAR";
		/// <summary>
		/// Firebird spells the national character types several ways, and each spelling has its own
		/// constant.
		/// </summary>
		public const string FirebirdNationalChar = "NATIONAL CHAR";
		public const string FirebirdNationalCharacter = "NATIONAL CHARACTER";
		public const string FirebirdVarChar = "VARCHAR";
		public const string FirebirdCharacterVarying = "CHARACTER VARYING";
		public const string FirebirdNCharVarying = "NCHAR VARYING";
		public const string FirebirdNationalCharVarying = "NATIONAL CHAR VARYING";
		public const string FirebirdNationalCharacterVarying = "NATIONAL CHARACTER VARYING";
		public const string FirebirdDecimal = "DECIMAL";
		public const string FirebirdNumeric = "NUMERIC";
	}
}
