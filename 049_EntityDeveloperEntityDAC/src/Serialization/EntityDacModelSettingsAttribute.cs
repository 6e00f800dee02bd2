#if !LINQCONNECT
using EntityDeveloper.EntityModel;
#else
using EntityDeveloper.Orm.LinqConnect;
#endif

namespace EntityDeveloper.EntityDAC.Serialization
{
  internal struct EntityDacModelSettingsAttribute
  {
    public const string AllowNullableBytesTypes = "AllowNullableBytesTypes";
    public const string AllowNullableStringTypes = "AllowNullableStringTypes";
  }
}
