/*
 * Enumerates four kinds of property default; two members carry spaced Description texts, and
 * CustomMemberNameEnumConverter handles conversion.
 */
using System.ComponentModel;
using EntityDeveloper;

namespace EntityDeveloper.EntityDAC
{
  [TypeConverter(typeof(CustomMemberNameEnumConverter<EntityPropertyDefaultType>))]
  public enum EntityPropertyDefaultType
  {
    Scalar,
    [Description("SQL Expression")]
    SQLExpression,
    [Description("SQL Query")]
    SQLQuery,
    Custom,
  }
}
