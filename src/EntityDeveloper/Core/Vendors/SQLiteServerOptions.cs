using System;

namespace EntityDeveloper
{
  // Type-mapping defaults for SQLite columns, by declared type name, plus whether an INTEGER
  // primary key (an alias of the rowid) is read as an identity column.
  [Serializable]
  public class SQLiteServerOptions : ServerOptions
  {
    public SQLiteServerOptions()
    {
      // The flag is on by default. Reset does not touch it, so restoring the default rules keeps
      // the user's choice.
      IntegerPrimaryKeyAsIdentity = true;
      Reset();
    }

    public bool IntegerPrimaryKeyAsIdentity { get; set; }

    public override ServerInfoBase ServerInfo
    {
      get { return SQLiteServerInfo.Instance; }
    }

    public override void Reset()
    {
      TypeMappingRules.Clear();
      // "integer" maps to long while "int" maps to int, because an INTEGER column can hold 64-bit
      // rowid values.
      TypeMappingRules.Add(new ServerTypeMappingRule("integer", typeof(long)));
      TypeMappingRules.Add(new ServerTypeMappingRule("int", typeof(int)));
      TypeMappingRules.Add(new ServerTypeMappingRule("bigint", typeof(long)));
      TypeMappingRules.Add(new ServerTypeMappingRule("smallint", typeof(short)));
      TypeMappingRules.Add(new ServerTypeMappingRule("tinyint", typeof(byte)));
      TypeMappingRules.Add(new ServerTypeMappingRule("bit", typeof(bool)));
      TypeMappingRules.Add(new ServerTypeMappingRule("boolean", typeof(bool)));
      TypeMappingRules.Add(new ServerTypeMappingRule("real", typeof(double)));
      TypeMappingRules.Add(new ServerTypeMappingRule("double", typeof(double)));
      TypeMappingRules.Add(new ServerTypeMappingRule("float", typeof(double)));
      TypeMappingRules.Add(new ServerTypeMappingRule("numeric", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("decimal", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("date", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("datetime", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("time", typeof(TimeSpan)));
      TypeMappingRules.Add(new ServerTypeMappingRule("guid", typeof(Guid)));
      TypeMappingRules.Add(new ServerTypeMappingRule("uniqueidentifier", typeof(Guid)));
      // Every text-like declared name maps to string. Only "blob" maps to bytes.
      foreach (string name in new[] { "text", "char", "varchar", "nchar", "nvarchar", "clob" })
        TypeMappingRules.Add(new ServerTypeMappingRule(name, typeof(string)));
      TypeMappingRules.Add(new ServerTypeMappingRule("blob", typeof(byte[])));
    }

    public override object Clone()
    {
      SQLiteServerOptions clone = new SQLiteServerOptions();
      CloneTypeMappingRules(clone);
      // The flag lives outside the rule list, so it has to be copied by hand. Otherwise the clone
      // would keep the constructor's true.
      clone.IntegerPrimaryKeyAsIdentity = IntegerPrimaryKeyAsIdentity;
      return clone;
    }
  }
}
