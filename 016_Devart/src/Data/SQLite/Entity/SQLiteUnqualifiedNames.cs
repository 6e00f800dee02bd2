/*
 * Builds name-check SQL for SQLite, where objects carry no schema; the schema name is empty and
 * schema change checks are off.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteUnqualifiedNames

  internal class SQLiteUnqualifiedNames : SqlBuilder
  {
    public SQLiteUnqualifiedNames()
    {
      SchemaChangeCheck = false;
    }

    internal override string SchemaName
    {
      get { return ""; }
    }

    public string QualifyName(string name)
    {
      return this.BuildCheckNameParamSql(string.Empty, name);
    }
  }
  #endregion
}
