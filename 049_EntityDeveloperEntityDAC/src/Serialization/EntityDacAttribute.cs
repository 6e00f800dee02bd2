using System;

#if !LINQCONNECT
using EntityDeveloper.EntityModel;
#else
using EntityDeveloper.Orm.LinqConnect;
#endif

namespace EntityDeveloper.EntityDAC.Serialization
{
  internal struct EntityDacAttribute
  {
    public const string Name = "Name";
    public const string BaseType = "BaseType";

    public const string FunctionId = "FunctionId";

    public const string Member = "Member";
    public const string AccessModifier = "AccessModifier";
    public const string GetterAccess = "GetterAccess";
    public const string SetterAccess = "SetterAccess";
    public const string Storage = "Storage";

    public const string Parameter = "Parameter";
    public const string Type = "Type";
    public const string DbType = "DbType";
    public const string IsValueType = "IsValueType";

    public const string IsDbGenerated = "IsDbGenerated";
    public const string Version = "Version";

    public const string Cardinality = "Cardinality";
    public const string LinkTableName = "LinkTableName";
    public const string LinkOtherKey = "LinkOtherKey";
    public const string LinkThisKey = "LinkThisKey";

    public const string TableName = "TableName";
    public const string ThisName = "ThisName";
    public const string BaseName = "BaseName";

    public const string Provider = "Provider";

    public const string Xmlns = "xmlns";
    public const string Namespace = "Namespace";
  }
}
