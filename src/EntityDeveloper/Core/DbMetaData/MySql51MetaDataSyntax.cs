namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // MySQL 5.1 adds INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS, which gives the foreign keys.
  internal class MySql51MetaDataSyntax : MySql50MetaDataSyntax
  {
    // Foreign key, the key it references, update rule, delete rule, table, referenced table.
    private static string ForeignKeysSql(string schemaName, string tableCondition)
    {
      return "SELECT CONSTRAINT_NAME, UNIQUE_CONSTRAINT_NAME, UPDATE_RULE, DELETE_RULE, TABLE_NAME, REFERENCED_TABLE_NAME FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS WHERE CONSTRAINT_SCHEMA = " + Literal(schemaName) + " AND UNIQUE_CONSTRAINT_SCHEMA = " + Literal(schemaName) + tableCondition + " ORDER BY TABLE_NAME, CONSTRAINT_NAME";
    }

    public override string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      return ForeignKeysSql(schemaName, string.Empty);
    }

    public override string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ForeignKeysSql(schemaName, " AND TABLE_NAME = " + Literal(tableName));
    }
  }
}
