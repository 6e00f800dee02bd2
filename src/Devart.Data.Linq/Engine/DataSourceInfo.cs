using System;
using System.Collections;

namespace Devart.Data.Linq.Engine
{
  // What the SQL of a data source allows on reading results.
  [Flags]
  public enum DataReaderRestrictions
  {
    None = 0,
    SequentialAccess = 1,
    SingleActiveReader = 2
  }

  // How the SQL of a data source is written: parameter prefix, identifier quotes, literals, and what the server
  // supports.
  public abstract class DataSourceInfo
  {
    protected DataSourceInfo(string parameterPrefix, string quoteBegin, string quoteEnd, string stringQuote, string trueLiteral, string falseLiteral,
      string sequencePrefix, string sequenceSuffix, string statementSeparator, bool upperCaseNames, bool namedParametersOnly)
    {
      ParameterPrefix = parameterPrefix;
      QuoteBegin = quoteBegin;
      QuoteEnd = quoteEnd;
      StringQuote = stringQuote;
      TrueLiteral = trueLiteral;
      FalseLiteral = falseLiteral;
      SequencePrefix = sequencePrefix;
      SequenceSuffix = sequenceSuffix;
      StatementSeparator = statementSeparator;
      UpperCaseNames = upperCaseNames;
      NamedParametersOnly = namedParametersOnly;
    }

    public string ParameterPrefix { get; private set; }
    public string QuoteBegin { get; private set; }
    public string QuoteEnd { get; private set; }
    public string StringQuote { get; private set; }
    public string TrueLiteral { get; private set; }
    public string FalseLiteral { get; private set; }
    public string SequencePrefix { get; private set; }
    public string SequenceSuffix { get; private set; }
    public string StatementSeparator { get; private set; }
    public bool UpperCaseNames { get; private set; }
    public bool NamedParametersOnly { get; private set; }

    public virtual DataReaderRestrictions ReaderRestrictions { get { return DataReaderRestrictions.None; } }
    /// <summary>
    /// A new empty array on every call; being an array, the list cannot be added to.
    /// </summary>
    public virtual IList TypeKeywords { get { return new object[0]; } }
    public virtual bool UseWhereConditionForLimit { get { return false; } }
    public virtual bool CanUseOrderByInNestedQueries { get { return true; } }
    public virtual bool SupportInsertOutput { get { return false; } }
    public virtual bool UseInsertOutputForIdentityGuidKey { get { return false; } }
    public virtual bool AlwaysQuated { get { return false; } }
    public virtual bool TableNamesQuatedInShema { get { return true; } }
    public virtual bool DatabaseNameSupported { get { return false; } }
    /// <summary>
    /// One statement per batch unless a data source overrides it.
    /// </summary>
    public virtual int DefaultMaxBatchSize { get { return 1; } }

    public virtual string QuoteIdentifier(string name)
    {
      // Null or empty names are returned unchanged, and a name that already begins with QuoteBegin
      // is taken as quoted and left alone. Otherwise each QuoteEnd inside is doubled: with [ and
      // ], a]b becomes [a]]b].
      if (string.IsNullOrEmpty(name) || name.StartsWith(QuoteBegin))
        return name;
      return QuoteBegin + name.Replace(QuoteEnd, QuoteEnd + QuoteEnd) + QuoteEnd;
    }

    protected internal virtual bool CanUseOrderBy(object context)
    {
      return true;
    }

    // How rows changed by an update are read back: 0 by a separate select, 1 in the same command.
    public virtual int GetRefreshUsingRecordset(bool inUpdate)
    {
      return 0;
    }

    // The server types of a data source and how CLR types map to them.
    public abstract class TypeSystemProvider
    {
      public bool NullableDefault { get; set; }

      public abstract ProviderType GetProviderType(int providerTypeId);

      public abstract ProviderType ParseProviderType(string typeName);

      /// <summary>
      /// By default an out parameter keeps the server type of the value it carries.
      /// </summary>
      public virtual ProviderType GetProviderTypeForOutParameter(ProviderType providerType)
      {
        return providerType;
      }

      protected abstract ProviderType GetProviderTypeFrom(Type type, int? size);

      public ProviderType From(Type type)
      {
        return GetProviderTypeFrom(type, null);
      }

      public ProviderType From(Type type, int? size)
      {
        return GetProviderTypeFrom(type, size);
      }

      public virtual ProviderType MostPreciseTypeInFamily(ProviderType type)
      {
        return type;
      }
    }
  }

  public static class TypeHelpers
  {
    public static bool IsNullableType(Type type)
    {
      // False for null and for every generic type other than Nullable<>.
      return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
    }

    public static Type GetNonNullableType(Type type)
    {
      return IsNullableType(type) ? type.GetGenericArguments()[0] : type;
    }

    public static TypeCode GetTypeCode(Type type)
    {
      // A nullable type gives its underlying type's code, so int? gives Int32; an enum gives the
      // code of its underlying type.
      return Type.GetTypeCode(GetNonNullableType(type));
    }

    public static bool IsIntegerType(Type type)
    {
      // Char, Boolean and Decimal are not counted as integers, but enums with an integer
      // underlying type are.
      switch (GetTypeCode(type))
      {
        case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
        case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
          return true;
      }
      return false;
    }
  }

  public static class TypeSystem
  {
    // The type of a field's or property's value.
    public static Type GetMemberType(System.Reflection.MemberInfo member)
    {
      System.Reflection.PropertyInfo property = member as System.Reflection.PropertyInfo;
      if (property != null)
        return property.PropertyType;
      System.Reflection.FieldInfo field = member as System.Reflection.FieldInfo;
      // Null for any other kind of member, such as a method.
      return field != null ? field.FieldType : null;
    }
  }
}
