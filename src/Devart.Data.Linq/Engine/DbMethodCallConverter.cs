using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Devart.Data.Linq.Engine
{
  // Makes the SQL of one CLR method or member call from the SQL of its arguments.
  public delegate SqlExpression ServerMethodConversion(SqlFactory sql, IList<SqlExpression> args, Type clrType);

  // A server translation of a CLR method: the conversion and the server argument types it applies to (any types
  // when none are listed).
  public class ServerMethod
  {
    private readonly List<DbProviderType[]> overloads = new List<DbProviderType[]>();

    public ServerMethod(ServerMethodConversion conversion)
    {
      Conversion = conversion;
    }

    public ServerMethodConversion Conversion { get; private set; }

    public ServerMethodConversion implementation
    {
      get { return Conversion; }
    }

    public IList<DbProviderType[]> Overloads
    {
      get { return overloads; }
    }

    public ServerMethod Overs(params DbProviderType[] argumentTypes)
    {
      overloads.Add(argumentTypes);
      return this;
    }

    // Whether the conversion applies to arguments of these server types.
    public bool Fits(IList<SqlExpression> args)
    {
      if (overloads.Count == 0)
        return true;
      return overloads.Any(o => o.Length == args.Count && o.Select((t, i) => args[i].SqlType == null || t.IsSameTypeFamily(args[i].SqlType)).All(b => b));
    }

    public SqlExpression Convert(SqlFactory sql, IList<SqlExpression> args, Type clrType)
    {
      return Conversion(sql, args, clrType);
    }
  }

  // The provider's translations of CLR methods, members and operators to SQL. A provider overrides the lookups;
  // the base has the translations that are the same on every server.
  public abstract class DbMethodCallConverter
  {
    protected internal readonly SqlFactory sql;
    protected readonly DataSourceInfo dataSourceInfo;
    protected readonly DataSourceInfo.TypeSystemProvider typeProvider;

    protected DbMethodCallConverter(SqlFactory sql, DataSourceInfo dataSourceInfo, DataSourceInfo.TypeSystemProvider typeProvider)
    {
      this.sql = sql;
      this.dataSourceInfo = dataSourceInfo;
      this.typeProvider = typeProvider ?? sql.TypeProvider;
    }

    protected DataSourceInfo.TypeSystemProvider TypeProvider
    {
      get { return typeProvider; }
    }

    // The SQL of a call of the member with these arguments: the first server method that fits them.
    public SqlExpression Translate(MemberInfo member, IList<SqlExpression> args, Type clrType)
    {
      List<ServerMethod> methods = member is MethodBase ? GetServerMethods((MethodBase)member) : GetServerMethodsForMember(member);
      ServerMethod method = methods == null ? null : methods.FirstOrDefault(m => m.Fits(args));
      if (method == null)
        throw new NotSupportedException(string.Format("The member '{0}.{1}' has no supported translation to SQL.", member.DeclaringType, member.Name));
      return method.Convert(sql, args, clrType);
    }

    protected virtual List<ServerMethod> GetServerMethods(MethodBase method)
    {
      return new List<ServerMethod>();
    }

    protected virtual List<ServerMethod> GetServerMethodsForMember(MemberInfo member)
    {
      return new List<ServerMethod>();
    }

    protected virtual List<ServerMethod> MakeCompareTo(Type declaringType, SqlExpression left, SqlExpression right, SqlNodeType op, int iValue, bool ignoreCase)
    {
      return null;
    }

    protected virtual List<ServerMethod> MakeLikeFromIndexOf(string pattern, bool ignoreCase, bool negation)
    {
      return null;
    }

    protected virtual bool GetPossibleImplicitConversion(ProviderType fromType, ProviderType toType)
    {
      return toType.GetClosestRuntimeType() != null && fromType.GetClosestRuntimeType() != null && toType.GetClosestRuntimeType().IsAssignableFrom(fromType.GetClosestRuntimeType());
    }

    protected virtual ServerMethod GetPossibleExplicitConversion(ProviderType fromType, ProviderType toType)
    {
      return null;
    }

    protected virtual SqlExpression TranslateBinaryOperator(SqlExpression bo, SqlNodeType nodeType, SqlExpression left, SqlExpression right)
    {
      return bo;
    }

    protected static DbProviderType[] Args(params DbProviderType[] types)
    {
      return types;
    }

    // A SQL text argument (a keyword such as a date part).
    protected SqlExpression Str(string text)
    {
      return sql.AnyNode(null, text, null, typeof(string));
    }

    protected SqlExpression MakeConstant(object value, SqlFactory factory)
    {
      return factory.ValueFromObject(value, false);
    }

    // -1, 0 or 1 as the first operand is less than, equal to or greater than the second.
    protected SqlExpression Compare(SqlExpression left, SqlExpression right, Type clrType, bool ignoreCase)
    {
      if (ignoreCase)
      {
        left = sql.FunctionCall(left.ClrType, left.SqlType, "UPPER", left);
        right = sql.FunctionCall(right.ClrType, right.SqlType, "UPPER", right);
      }
      return sql.SearchedCase(new[] {
        sql.Rel(SqlNodeType.LT, left, right), sql.ValueFromObject(-1, clrType, false),
        sql.Rel(SqlNodeType.GT, left, right), sql.ValueFromObject(1, clrType, false) }, sql.ValueFromObject(0, clrType, false));
    }

    protected SqlExpression CreateComparison(SqlExpression left, SqlExpression right)
    {
      return Compare(left, right, typeof(int), false);
    }

    // The operand converted to the parameter's CLR type when its type differs.
    protected SqlExpression CheckConversionToParameterType(SqlExpression operand, Type clrType)
    {
      return operand.ClrType == clrType ? operand : sql.ConvertTo(clrType, operand);
    }

    // A time plus a period in milliseconds.
    protected SqlExpression AddPeriodToTime(SqlExpression time, SqlExpression milliseconds)
    {
      return sql.FunctionCall(time.ClrType, time.SqlType, "DATEADD", Str("ms"), milliseconds, time);
    }

    // A date part added to a date: DATEADD(part, number, date).
    protected SqlExpression CreateDatePartExpression(string datePart, SqlExpression number, SqlExpression date, bool isNullable)
    {
      return sql.FunctionCall(date.ClrType, date.SqlType, "DATEADD", Str(datePart), number, date);
    }

    // A date with the time of another operand.
    protected SqlExpression RewriteDateTime(SqlExpression date, SqlExpression time)
    {
      return sql.Binary(SqlNodeType.Add, sql.UnaryCast(date.ClrType, date.SqlType, date), time, date.ClrType);
    }

    // A member read as the server function of its name over the object (e.g. Millisecond).
    protected SqlExpression TranslateMemberToMethod(SqlFactory factory, IList<SqlExpression> args, Type clrType)
    {
      return factory.FunctionCall(clrType, "DATEPART", Str("millisecond"), args[0]);
    }

    // The most precise of the types' family for the first type (the server type itself here).
    protected ProviderType GetMostPreciseCommonRealTypeInFamily(ProviderType type)
    {
      return typeProvider == null ? type : typeProvider.MostPreciseTypeInFamily(type);
    }

    // The type of the operand unless it is less precise than the lower bound; then the bound.
    protected ProviderType GetLessPreciseCommonRealTypeInFamily(ProviderType type, ProviderType lowerBound, ProviderType fallback)
    {
      if (type == null)
        return fallback;
      return type.IsSameTypeFamily(lowerBound) && type.Size < lowerBound.Size ? lowerBound : type;
    }
  }
}
