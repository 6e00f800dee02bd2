namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // MySQL 5.5.3 adds INFORMATION_SCHEMA.PARAMETERS, which gives routine arguments typed.
  internal class MySql553MetaDataSyntax : MySql51MetaDataSyntax
  {
    // Routine, parameter (NULL for a function result), position, mode, type, length, precision,
    // scale, full type, routine type.
    public override string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT SPECIFIC_NAME, PARAMETER_NAME, ORDINAL_POSITION, IFNULL(PARAMETER_MODE, ''), DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, DTD_IDENTIFIER, ROUTINE_TYPE FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_SCHEMA = " + Literal(schemaName) + " ORDER BY SPECIFIC_NAME, ORDINAL_POSITION";
    }
  }
}
