using System;

namespace EntityDeveloper
{
  // Type-mapping defaults for Firebird columns. Reset rebuilds the rule list, Clone copies it.
  [Serializable]
  public class FirebirdServerOptions : ServerOptions
  {
    public FirebirdServerOptions()
    {
      // Every new instance starts from the default rule list below, so a fresh options object
      // never has an empty mapping.
      Reset();
    }

    public override ServerInfoBase ServerInfo
    {
      get { return FirebirdServerInfo.Instance; }
    }

    public override void Reset()
    {
      // Clearing first means calling Reset twice still leaves the fifteen default rules, not
      // thirty.
      TypeMappingRules.Clear();
      TypeMappingRules.Add(new ServerTypeMappingRule("smallint", typeof(short)));
      TypeMappingRules.Add(new ServerTypeMappingRule("integer", typeof(int)));
      TypeMappingRules.Add(new ServerTypeMappingRule("bigint", typeof(long)));
      TypeMappingRules.Add(new ServerTypeMappingRule("boolean", typeof(bool)));
      TypeMappingRules.Add(new ServerTypeMappingRule("numeric", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("decimal", typeof(decimal)));
      TypeMappingRules.Add(new ServerTypeMappingRule("float", typeof(float)));
      TypeMappingRules.Add(new ServerTypeMappingRule("double precision", typeof(double)));
      TypeMappingRules.Add(new ServerTypeMappingRule("date", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("timestamp", typeof(DateTime)));
      TypeMappingRules.Add(new ServerTypeMappingRule("time", typeof(TimeSpan)));
      TypeMappingRules.Add(new ServerTypeMappingRule("char", typeof(string)));
      TypeMappingRules.Add(new ServerTypeMappingRule("varchar", typeof(string)));
      TypeMappingRules.Add(new ServerTypeMappingRule("blob sub_type text", typeof(string)));
      TypeMappingRules.Add(new ServerTypeMappingRule("blob", typeof(byte[])));
    }

    public override object Clone()
    {
      // The constructor has already run Reset, so the clone holds the defaults before
      // CloneTypeMappingRules is applied to it.
      FirebirdServerOptions clone = new FirebirdServerOptions();
      CloneTypeMappingRules(clone);
      return clone;
    }
  }
}
