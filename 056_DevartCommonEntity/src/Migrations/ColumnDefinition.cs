/*
 * Mutable holder for one column's migration description (store type name, CLR type, primitive
 * kind, column type, unicode flag, required flag, length, default value and default or computed
 * SQL). RelationalTypeMapperBase.BuildSizedColumnType reads it to build a column type string. The
 * members are plain getter/setter pairs with no validation, and each value keeps its default
 * (null, false or the enum's zero value) until it is set.
 */
using System;
using Devart.Common;

namespace Devart.Common.Entity.Migrations
{
  internal class ColumnDefinition
  {
    private String storeTypeName;
    private Type clrType;
    /// <summary>
    /// Decides whether BuildSizedColumnType considers a length suffix at all: only String and
    /// Binary kinds do.
    /// </summary>
    private PrimitiveTypeKind primitiveTypeKind;
    /// <summary>
    /// BuildSizedColumnType uses this as the base type text unless it is given a non-empty
    /// override.
    /// </summary>
    private string columnType;
    private bool? isUnicode;
    private bool isRequired;
    private bool isStoreGenerated;
    /// <summary>
    /// BuildSizedColumnType appends it as "(n)" only when it is positive and the type supports a
    /// length.
    /// </summary>
    private int? maxLength;
    private Object defaultValue;
    private String defaultSql;
    private String computedSql;

    /// <summary>
    /// The setter is private and is called only here, so GetIsStoreGenerated always returns false.
    /// </summary>
    public ColumnDefinition()
    {
      SetIsStoreGenerated(false);
    }

    public string GetStoreTypeName()
    {
      return storeTypeName;
    }

    public void SetStoreTypeName(string aValue)
    {
      storeTypeName = aValue;
    }

    public Type GetClrType()
    {
      return clrType;
    }

    public void SetClrType(Type aValue)
    {
      clrType = aValue;
    }

    public PrimitiveTypeKind GetPrimitiveTypeKind()
    {
      return primitiveTypeKind;
    }

    public void SetPrimitiveTypeKind(PrimitiveTypeKind aValue)
    {
      primitiveTypeKind = aValue;
    }

    public string GetColumnType()
    {
      return columnType;
    }

    public void SetColumnType(string aValue)
    {
      columnType = aValue;
    }

    public bool? GetIsUnicode()
    {
      return isUnicode;
    }

    public void SetIsUnicode(bool? aValue)
    {
      isUnicode = aValue;
    }

    public bool GetIsRequired()
    {
      return isRequired;
    }

    public void SetIsRequired(bool aValue)
    {
      isRequired = aValue;
    }

    public bool GetIsStoreGenerated()
    {
      return isStoreGenerated;
    }

    private void SetIsStoreGenerated(bool aValue)
    {
      isStoreGenerated = aValue;
    }

    public int? GetMaxLength()
    {
      return maxLength;
    }

    public void SetMaxLength(int? aValue)
    {
      maxLength = aValue;
    }

    public Object GetDefaultValue()
    {
      return defaultValue;
    }

    public void SetDefaultValue(Object aValue)
    {
      defaultValue = aValue;
    }

    public String GetComputedSql()
    {
      return computedSql;
    }

    public void SetComputedSql(String aValue)
    {
      computedSql = aValue;
    }

    public String GetDefaultSql()
    {
      return defaultSql;
    }

    public void SetDefaultSql(String aValue)
    {
      defaultSql = aValue;
    }
  }
}
