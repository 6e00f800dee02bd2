/*
 * Limits the values a property grid offers for two enums. Load behavior offers three values, and
 * DataAccessType offers the shared SupportedTypes list.
 */
using System;
using System.ComponentModel;

namespace EntityDeveloper.DataAccess
{
  internal class LoadBehaviorConverter : EnumConverter
  {
    public LoadBehaviorConverter()
        : base(typeof(DataAccessLoadBehavior))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(new DataAccessLoadBehavior[]
      {
                DataAccessLoadBehavior.DefaultBehavior,
                DataAccessLoadBehavior.Lazy,
                DataAccessLoadBehavior.Eager
      });
    }
  }

  internal class DataAccessTypeConverter2 : EnumConverter
  {
    public DataAccessTypeConverter2()
        : base(typeof(DataAccessType))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // A new collection is built on each call over the shared static array.
      return new StandardValuesCollection(DataAccessTypeConverter2.SupportedTypes);
    }

    /// <summary>
    /// Members of DataAccessType that are left out of this list, such as DateTime, are not offered
    /// as standard values.
    /// </summary>
    public static readonly DataAccessType[] SupportedTypes = new DataAccessType[]
    {
        DataAccessType.Boolean,
        DataAccessType.Bit,
        DataAccessType.Byte,
        DataAccessType.UByte,
        DataAccessType.Int16,
        DataAccessType.Int32,
        DataAccessType.Int64,
        DataAccessType.UInt64,
        DataAccessType.Real,
        DataAccessType.Float,
        DataAccessType.Double,
        DataAccessType.Decimal,
        DataAccessType.Numeric,
        DataAccessType.Varchar,
        DataAccessType.Character,
        DataAccessType.UnicodeCharacter,
        DataAccessType.StringFixedLength,
        DataAccessType.StringVariableLength,
        DataAccessType.UnicodeStringFixedLength,
        DataAccessType.UnicodeStringVariableLength,
        DataAccessType.Variant
    };
  }
}
