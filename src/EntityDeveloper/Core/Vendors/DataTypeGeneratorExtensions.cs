using System;

namespace EntityDeveloper
{
  public static class DataTypeGeneratorExtensions
  {
    // The procedure parameter's server data type with its dimensions.
    public static string GetServerDataType(this IBaseDataTypeGenerator generator, DbProcedureParameter parameter)
    {
      return generator.GetServerDataTypeDefinition(parameter);
    }

    // The default value as the generator writes it into a column definition: coerced to the type
    // and quoted when the type needs it.
    public static string NormalizeDefaultValue(this IBaseDataTypeGenerator generator, Type dataType, string defaultValue)
    {
      return ((BaseDataTypeGenerator)generator).NormalizeDefaultValue(dataType, defaultValue);
    }

    // The column's server data type with its dimensions, and with nullability, identity and the
    // like when details is set (the default value is not included).
    public static string GetServerDataType(this IBaseDataTypeGenerator generator, DbColumn column, bool details)
    {
      return generator.GetServerDataTypeDefinition(column, details, false);
    }
  }
}
