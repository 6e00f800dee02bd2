using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Devart.Data.Linq.Engine;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
  // The part of the SQL Server method converter its other files call: construction, the lookup of a method's
  // translations, and the helpers the translations share.
  internal partial class SqlMethodCallConverter
  {
    private readonly bool? isSql2008Plus;

    public SqlMethodCallConverter(SqlFactory sql, DataSourceInfo dataSourceInfo, DataSourceInfo.TypeSystemProvider typeProvider, bool? isSql2008Plus)
      : base(sql, dataSourceInfo, typeProvider)
    {
      this.isSql2008Plus = isSql2008Plus;
    }

    // The translations of a method, by its declaring type.
    protected override List<ServerMethod> GetServerMethods(MethodBase method)
    {
      if (method.DeclaringType == typeof(string))
        return InitStringServerMethods(method);
      if (method.DeclaringType == typeof(DateTime))
        return InitDateTimeServerMethods(method);
      if (method.DeclaringType == typeof(DateTimeOffset))
        return InitDateTimeOffsetServerMethods(method);
      return base.GetServerMethods(method);
    }

    internal static Exception CreateMethodNotSupportedException(MethodBase method)
    {
      return new NotSupportedException(string.Format("The method '{0}.{1}' has no supported translation to SQL.", method.DeclaringType, method.Name));
    }

    private static Exception GetUnsupportedException()
    {
      return new NotSupportedException("The method has no supported translation to SQL.");
    }

    // DATEPART(part, date).
    private SqlExpression GetDatePart(string part, SqlExpression date)
    {
      return datePart(part, date);
    }

    private SqlExpression DateAdd(string datePart, SqlExpression number, SqlExpression date, bool isNullable)
    {
      return dateAdd(datePart, number, date, isNullable);
    }

    // The operand's type unless it is less precise than the lower bound; then the bound.
    private ProviderType Convert(ProviderType type, ProviderType lowerBound, ProviderType fallback)
    {
      return ResolveProviderType(type, lowerBound, fallback);
    }

    internal ProviderType ResolveProviderType(ProviderType type, ProviderType lowerBound, ProviderType fallback)
    {
      return GetLessPreciseCommonRealTypeInFamily(type, lowerBound, fallback);
    }

    private static ProviderType ToProviderType(ProviderType type)
    {
      return type;
    }

    internal ProviderType GetNotNullTypedValue(ProviderType type)
    {
      return type ?? SqlProviderType.TheInt;
    }

    // The value of an argument evaluated on the client.
    internal object GetConstantValue(SqlExpression argument, MethodBase method)
    {
      SqlConstant constant = argument as SqlConstant;
      if (constant == null)
        throw CreateMethodNotSupportedException(method);
      return constant.Value;
    }

    // The text of a client-side string argument with the LIKE wildcards escaped by the escape character.
    internal string EscapeLikeText(SqlExpression argument, char escape, out bool requiresEscaping)
    {
      string text = System.Convert.ToString(((SqlConstant)argument).Value);
      StringBuilder sb = new StringBuilder();
      requiresEscaping = false;
      foreach (char c in text)
      {
        if (c == '%' || c == '_' || c == '[' || c == '^' || c == escape)
        {
          sb.Append(escape);
          requiresEscaping = true;
        }
        sb.Append(c);
      }
      return sb.ToString();
    }

    // A date or time member read with DATEPART.
    internal SqlExpression ConvertMemberAccess(string memberName, SqlExpression operand)
    {
      return datePart(memberName, operand);
    }

    // The state of a string conversion: the converter, the LIKE pattern format and the method translated.
    private sealed partial class StringPatternConversion
    {
      public SqlMethodCallConverter converter;
      public string likeFormat;
      public MethodBase method;
    }
  }
}
