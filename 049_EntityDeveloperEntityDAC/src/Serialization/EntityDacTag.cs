using System;

#if !LINQCONNECT
using EntityDeveloper.EntityModel;
#else
using EntityDeveloper.Orm.LinqConnect;
#endif

namespace EntityDeveloper.EntityDAC.Serialization
{
  internal struct EntityDacTag
  {
    public const string Argument = "Argument";
    public const string Column = "Column";
    public const string DeleteFunction = "DeleteFunction";
    public const string InsertFunction = "InsertFunction";
    public const string Return = "Return";
    public const string Type = "Type";
    public const string TypeMapping = "TypeMapping";
    public const string UpdateFunction = "UpdateFunction";
    public const string InheritanceColumn = "InheritanceColumn";
  }
}
