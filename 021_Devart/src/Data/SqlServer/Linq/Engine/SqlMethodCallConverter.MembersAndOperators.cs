/*
 * Turns .NET member accesses and binary operators into SQL Server expressions.
 * GetServerMethodsForMember builds candidate ServerMethod translators: Nullable members map to
 * their operand or an IS NOT NULL test, DateTime parts to T-SQL date arithmetic, and String or
 * Binary Length to len. TranslateBinaryOperator then adjusts the node's SQL type. Arithmetic and
 * bitwise nodes take the type ranked higher by GetTypePrecedence, and string constants compared
 * with a column take that column's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Mapping;
using Devart.Data.SqlServer.Linq.Provider;
using System.Data;

namespace Devart.Data.SqlServer.Linq.Engine
{
  internal partial class SqlMethodCallConverter : DbMethodCallConverter
  {
    /// <summary>
    /// Returns candidate translators for a member. Nullable members with no translation and every
    /// TimeSpan member throw NotSupportedException. Other members without a case return an empty
    /// list.
    /// </summary>
    protected override List<ServerMethod> GetServerMethodsForMember(MemberInfo m)
    {
      List<ServerMethod> serverMethods = new List<ServerMethod>();

      if (TypeHelpers.IsNullableType(m.DeclaringType))
      {
        if (m.Name == "Value")
        {
          serverMethods.Add(new ServerMethod(
            delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
            {
              // Value adds no SQL of its own and yields the operand expression unchanged.
              return args[0];
            }
            ));
        }
        else if (m.Name == "HasValue")
        {
          serverMethods.Add(new ServerMethod(
            delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
            {
              // HasValue is translated as an IS NOT NULL test on the operand.
              return sql.Unary(SqlNodeType.IsNotNull, args[0]);
            }
            ));
        }
        else
          throw new NotSupportedException(string.Format("The member '{0}.{1}' has no supported translation to SQL.",
              m.DeclaringType,
              m.Name));
        // Returning here keeps Nullable members out of the DateTime and name-based checks below.
        return serverMethods;
      }

      // TimeSpan is checked before DateTime, so its members throw instead of returning an empty
      // list.
      if (m.DeclaringType == typeof(TimeSpan))
        throw new NotSupportedException(string.Format("The member '{0}.{1}' has no supported translation to SQL.",
              m.DeclaringType,
              m.Name));
 
      if( m.DeclaringType == typeof(DateTime) )
      {
        switch( m.Name)
        {
          case "Date":
            serverMethods.Add(new ServerMethod(
              delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
              {
                // datediff counts whole days from day 0, and dateadd adds them back to day 0,
                // which drops the time. A value at 13:45 becomes midnight of the same day.
                return sql.AnyNode(SqlProviderType.TheDateTime, "dateadd(dd, 0, datediff(dd, 0, {0}))", args, clrType);
              }
            ).Overs(Args(SqlProviderType.TheDateTime)));
            break;
          case "TimeOfDay":
            serverMethods.Add(new ServerMethod(
              delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
              {
                // Subtracts the value's whole days so only the time of day remains on the base
                // date. The result is still typed as datetime.
                return sql.AnyNode(SqlProviderType.TheDateTime, "dateadd(dd, -datediff(dd, 0, {0}), {0})", args, clrType);
              }
            ).Overs(Args(SqlProviderType.TheDateTime)));
            break;

          case "DayOfWeek":
            serverMethods.Add(new ServerMethod(
              delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
              {
                // datepart(weekday) is 1-based and depends on the server's DATEFIRST setting.
                // Under the default, Sunday is 1, and subtracting one gives 0, which matches
                // DayOfWeek.Sunday.
                return sql.AnyNode(SqlProviderType.TheDateTime, "(cast(datepart(weekday, {0}) as int)-1)", args, clrType);
              }
            ).Overs(Args(SqlProviderType.TheDateTime)));
            break;

          case "Year":
          case "Month":
          case "Day":
          case "DayOfYear":
          case "Hour":
          case "Minute":
          case "Second":
          case "Millisecond":
            // These eight parts share one translator, TranslateMemberToMethod, and each is limited
            // to a datetime argument.
            serverMethods.Add(new ServerMethod(this.TranslateMemberToMethod).Overs(Args(SqlProviderType.TheDateTime)));
            break;
        }
      }
      else switch (m.DeclaringType.FullName + "." + m.Name)
        {
          // The key is the declaring type's full name plus the member name, so only these exact
          // types match.
          case "System.String.Length":
          case "Devart.Data.Linq.Binary.Length":
            serverMethods.Add(new ServerMethod(
              delegate(SqlFactory sql, IList<SqlExpression> args, Type clrType)
              {
                // String and Binary lengths both become len applied to the first argument, typed
                // as the member's CLR type.
                return sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "len", args[0]);
              }
            ).Overs(Args(SqlProviderType.TheVarChar)));
            break;
        }
      return serverMethods;
    }

    /// <summary>
    /// Returns the node it was given in every case and only changes SQL types: the node's own type,
    /// or the type of a constant operand.
    /// </summary>
    protected override SqlExpression TranslateBinaryOperator(SqlExpression bo, SqlNodeType nodeType, SqlExpression left, SqlExpression right)
    {
      switch (nodeType)
      {
        case SqlNodeType.Add:
        case SqlNodeType.Concat:
        case SqlNodeType.Div:
        case SqlNodeType.Mod:
        case SqlNodeType.Multiply:
        case SqlNodeType.Sub:
        case SqlNodeType.BitAnd:
        case SqlNodeType.BitOr:
        case SqlNodeType.BitXor:
          {
            ProviderType leftType = left.ProviderType;
            ProviderType rightType = right.ProviderType;
            // Int (4) with Decimal (6) gives Decimal. A null result, when either type is outside
            // the table, leaves the node's type unchanged.
            ProviderType resultType = GetProviderTypeMoreLeft(leftType, rightType);
            if (resultType != null)
              ((SqlSimpleTypeExpression)bo).SetSqlType(resultType);
            break;
          }
        case SqlNodeType.NotEQ2V:
        case SqlNodeType.EQ2V:
          {
            SqlConstant constant = null;
            SqlExpression expression = null;
            // Only a constant compared with a member or column is adjusted. If both sides are
            // values, the right one is taken as the constant and no expression is found.
            if (right.NodeType == SqlNodeType.Value)
            {
              constant = (SqlConstant)right;
              if (left.NodeType == SqlNodeType.Member
                || left.NodeType == SqlNodeType.Column)
                expression = left;
            }
            else if (left.NodeType == SqlNodeType.Value)
            {
              constant = (SqlConstant)left;
              if (right.NodeType == SqlNodeType.Member
                || right.NodeType == SqlNodeType.Column)
                expression = right;
            }
            if (constant != null && expression != null)
            {
              ProviderType type = expression.ProviderType;
              ProviderType constantType = constant.ProviderType;
              // DbType 0 is AnsiString, so this condition accepts only string-like types on both
              // sides. The constant then takes the column's exact type.
              if ((type.DbType == DbType.String || type.DbType == 0)
                && (constantType.DbType == DbType.String || constantType.DbType == 0))
                constant.SetSqlType(type);
            }
            break;
          }
      }
      return bo;
    }

    /// <summary>
    /// Like the two-argument overload below, but returns fallback where that overload returns null.
    /// </summary>
    private ProviderType GetProviderTypeMoreLeft(ProviderType left, ProviderType right, ProviderType fallback)
    {
      ProviderType ret = GetProviderTypeMoreLeft(left, right);
      if (ret == null)
        return fallback;
      return ret;
    }

    private ProviderType GetProviderTypeMoreLeft(ProviderType left, ProviderType right)
    {
      // Both casts require SqlProviderType instances; any other ProviderType throws
      // InvalidCastException.
      SqlDbType t0 = ((SqlProviderType)left).SqlDbType;
      SqlDbType t1 = ((SqlProviderType)right).SqlDbType;
      int p0 = GetTypePrecedence(t0);
      int p1 = GetTypePrecedence(t1);

      if (p0 == 0 || p1 == 0)
        return null;

      // On equal precedence the right operand's type wins. Int with Int returns right.
      if (p0 > p1)
        return left;
      else
        return right;
    }

    /// <summary>
    /// Ranks numeric types from Bit (1) to Float (8). Every other type gets 0, which means it has
    /// no rank.
    /// </summary>
    private static int GetTypePrecedence(SqlDbType type)
    {
      switch (type)
      {
        case SqlDbType.Bit:
          return 1;
        case SqlDbType.TinyInt:
          return 2;
        case SqlDbType.SmallInt:
          return 3;
        case SqlDbType.Int:
          return 4;
        case SqlDbType.BigInt:
          return 5;
        case SqlDbType.Decimal:
          return 6;
        case SqlDbType.Real:
          return 7;
        case SqlDbType.Float:
          return 8;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Only builds the exception; callers must throw it.
    /// </summary>
    private static Exception Unsupported(MethodBase method)
    {
      return new NotSupportedException(string.Format("Method '{0}' has no supported translation to SQL.", method.Name));
    }
  }
}
