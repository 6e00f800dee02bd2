using System;

namespace EntityDeveloper
{
  // Type-mapping defaults for SQL Server columns. Reset rebuilds the rule list, Clone copies it.
  [Serializable]
  public class SqlServerOptions : ServerOptions
  {
    public SqlServerOptions()
    {
      // Every new instance starts with the full default rule list.
      Reset();
    }

    public override ServerInfoBase ServerInfo
    {
      get { return SqlServerInfo.Instance; }
    }

    public override void Reset()
    {
      // Clearing first keeps a repeated Reset from duplicating rules.
      TypeMappingRules.Clear();
      TypeMappingRules.Add(new ServerTypeMappingRule("bigint", typeof(long)));
      TypeMappingRules.Add(new ServerTypeMappingRule("int", typeof(int)));
      TypeMappingRules.Add(new ServerTypeMappingRule("smallint", typeof(short)));
      TypeMappingRules.Add(new ServerTypeMappingRule("tinyint", typeof(byte)));
      TypeMappingRules.Add(new ServerTypeMappingRule("bit", typeof(bool)));
      TypeMappingRules.Add(new ServerTypeMappingRule("decimal", typeof(decimal)));
      // Several server types map to one .NET type here. The reverse direction, from .NET type to
      // server type, is chosen by SqlServerDataTypeGenerator.
      TypeMappingRules.Add(new ServerTypeMappingRule("numeric", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("money", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("smallmoney", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("float", typeof(double)));
      TypeMappingRules.Add(new ServerTypeMappingRule("real", typeof(float)));
      TypeMappingRules.Add(new ServerTypeMappingRule("date", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("datetime", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("datetime2", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("smalldatetime", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("datetimeoffset", typeof(DateTimeOffset)));
      TypeMappingRules.Add(new ServerTypeMappingRule("time", typeof(TimeSpan)));
      foreach (string name in new[] { "char", "varchar", "text", "nchar", "nvarchar", "ntext", "xml" })
        TypeMappingRules.Add(new ServerTypeMappingRule(name, typeof(string)));
      foreach (string name in new[] { "binary", "varbinary", "image", "timestamp", "rowversion" })
        TypeMappingRules.Add(new ServerTypeMappingRule(name, typeof(byte[])));
      TypeMappingRules.Add(new ServerTypeMappingRule("uniqueidentifier", typeof(Guid)));
      TypeMappingRules.Add(new ServerTypeMappingRule("sql_variant", typeof(object)));
      // The spatial types map only when the entity spatial types can be loaded.
      Type geography = Type.GetType("System.Data.Spatial.DbGeography, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
      if (geography != null)
        TypeMappingRules.Add(new ServerTypeMappingRule("geography", geography));
      Type geometry = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
      if (geometry != null)
        TypeMappingRules.Add(new ServerTypeMappingRule("geometry", geometry));
    }

    public override object Clone()
    {
      // The clone already holds the default rules from its constructor before this instance's
      // rules are copied in.
      SqlServerOptions clone = new SqlServerOptions();
      CloneTypeMappingRules(clone);
      return clone;
    }
  }
}
