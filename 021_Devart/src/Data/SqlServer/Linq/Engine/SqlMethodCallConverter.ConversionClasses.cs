/*
 * Turns .NET method calls found in a LINQ expression into SQL Server expression nodes. Each nested
 * class keeps its settings in public fields, and these fields must be set before any Convert
 * method runs. Every Convert method takes a factory, the already translated arguments and the CLR
 * result type, the same shape ExplicitConversion invokes through ServerMethod.implementation.
 * String matching builds LIKE nodes from a client-side constant escaped with '~', and rounding
 * emits ROUND or a CASE template that rounds half to even. The other classes map a call to a
 * binary node, a function call, a template, a server-side conversion or a member access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Reflection;

using Devart.Data.Linq;
using Devart.Data.Linq.Engine;

using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
  internal partial class SqlMethodCallConverter : DbMethodCallConverter
  {
    private sealed partial class StringPatternConversion
    {
      public SqlExpression ConvertIgnoringCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // The pattern text must be known while the query is built so it can be escaped and written
        // into a literal, and a server-side value cannot be, so it is rejected here.
        if (args[1].NodeType != SqlNodeType.Value)
        {
          throw new NotSupportedException(string.Format("Only arguments that can be evaluated on the client are supported for the String.{0} method.", method.Name));
        }
        bool requiresEscaping;
        string escapedText = converter.EscapeLikeText(args[1], '~', out requiresEscaping);
        SqlExpression left = args[0];
        // likeFormat is a format string with one slot for the escaped text. The wildcards it adds around
        // the slot decide which kind of match this is.
        SqlExpression right = converter.sql.ValueFromObject(string.Format(likeFormat, escapedText), true);
        // UPPER is applied to the finished pattern after the wildcards are added. It leaves %, _
        // and ~ unchanged, so only letters are folded and the two sides compare without regard to
        // case.
        left = converter.sql.FunctionCall(left.ProviderType, "UPPER", new SqlExpression[] { left });
        right = converter.sql.FunctionCall(right.ProviderType, "UPPER", new SqlExpression[] { right });
        // ESCAPE '~' is attached only when EscapeLikeText reports that it inserted escapes;
        // without the clause the server treats '~' as an ordinary character and escaped wildcards
        // would not match literally.
        if (requiresEscaping)
          return factory.Like(left, right, converter.sql.ValueFromObject("~", false));
        return factory.Like(left, right, null);
      }

      public SqlExpression ConvertKeepingCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        if (args[1].NodeType != SqlNodeType.Value)
        {
          throw new NotSupportedException(string.Format("Only arguments that can be evaluated on the client are supported for the String.{0} method.", method.Name));
        }
        bool requiresEscaping;
        string escapedText = converter.EscapeLikeText(args[1], '~', out requiresEscaping);
        // No UPPER is applied here, so whether the match is case-sensitive depends on the column's
        // collation on the server.
        SqlExpression pattern = converter.sql.ValueFromObject(string.Format(likeFormat, escapedText), true);
        if (requiresEscaping)
          return factory.Like(args[0], pattern, converter.sql.ValueFromObject("~", false));
        return factory.Like(args[0], pattern, null);
      }

      public SqlExpression ConvertDefault(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        if (args[1].NodeType != SqlNodeType.Value)
        {
          throw new NotSupportedException(string.Format("Only arguments that can be evaluated on the client are supported for the String.{0} method.", method.Name));
        }
        bool requiresEscaping;
        string escapedText = converter.EscapeLikeText(args[1], '~', out requiresEscaping);
        SqlExpression pattern = converter.sql.ValueFromObject(string.Format(likeFormat, escapedText), true);
        if (requiresEscaping)
          return factory.Like(args[0], pattern, converter.sql.ValueFromObject("~", false));
        return factory.Like(args[0], pattern, null);
      }
    }

    /// <summary>
    /// Translates rounding calls that take a digit count or a MidpointRounding. functionName is
    /// read only by ConvertFloatFunction, while converter and method serve the rounding paths.
    /// </summary>
    private sealed class RoundConversion
    {
      public string functionName;
      public SqlMethodCallConverter converter;
      public MethodBase method;

      /// <summary>
      /// The result's provider type is derived from the first argument's provider type through
      /// ResolveProviderType, with SqlProviderType.TheInt passed alongside, and is then made
      /// non-nullable by GetNotNullTypedValue.
      /// </summary>
      private ProviderType GetResultProviderType(SqlExpression argument)
      {
        return converter.GetNotNullTypedValue(converter.ResolveProviderType(argument.ProviderType, SqlProviderType.TheInt, argument.ProviderType));
      }

      public SqlExpression ConvertDouble(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // A MidpointRounding second argument means the call has no digit count, so rounding is to
        // 0 places. Otherwise args[1] is the digit count.
        if (args[1].ClrType == typeof(MidpointRounding))
        {
          if (args[1].NodeType != SqlNodeType.Value)
          {
            // The mode has to be a constant because it decides which SQL text is emitted.
            throw new NotSupportedException();
          }
          MidpointRounding mode = (MidpointRounding)converter.GetConstantValue(args[1], method);
          // Every mode other than ToEven maps to plain ROUND. Note the condition: the CASE
          // template is emitted when mode == ToEven.
          if (mode == MidpointRounding.ToEven)
            return factory.AnyNode(GetResultProviderType(args[0]), "(CASE WHEN ((({0}) * 2) = round(({0}) * 2, 0)) AND \r\n(({0}) <> round(({0}), 0))\r\nTHEN round(({0}) / 2, 0) * 2\r\nELSE round(({0}), 0) END)", new SqlExpression[] { args[0] }, resultType);
          // SQL Server ROUND rounds a half away from zero, so 2.5 becomes 3.
          return factory.FunctionCall(resultType, GetResultProviderType(args[0]), "ROUND", new SqlExpression[] { args[0], converter.sql.ValueFromObject(0, false) });
        }

        // A digit count without a mode rounds half to even in .NET, so the CASE template is used.
        // For x = 2.5 with 0 digits, x*2 = 5 equals its rounding and x differs from round(x) = 3,
        // so the result is round(1.25)*2 = 2. For x = 2.4, x*2 = 4.8 rounds to 5, which is not
        // equal, so plain round gives 2.
        return factory.AnyNode(GetResultProviderType(args[0]), "(CASE WHEN ((({0}) * 2) = round(({0}) * 2, ({1}))) AND \r\n(({0}) <> round(({0}), ({1})))\r\nTHEN round(({0}) / 2, ({1})) * 2\r\nELSE round(({0}), ({1})) END)", new SqlExpression[] { args[0], args[1] }, resultType);
      }

      public SqlExpression ConvertDecimal(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // The CASE template is chosen only when the third argument is a constant equal to ToEven;
        // every other case emits ROUND with the whole argument list.
        if (args[2].ClrType == typeof(MidpointRounding) && args[2].NodeType == SqlNodeType.Value && (MidpointRounding)converter.GetConstantValue(args[2], method) == MidpointRounding.ToEven)
          return factory.AnyNode(GetResultProviderType(args[0]), "(CASE WHEN ((({0}) * 2) = round(({0}) * 2, ({1}))) AND \r\n(({0}) <> round(({0}), ({1})))\r\nTHEN round(({0}) / 2, ({1})) * 2\r\nELSE round(({0}), ({1})) END)", new SqlExpression[] { args[0], args[1] }, resultType);
        return factory.FunctionCall(resultType, GetResultProviderType(args[0]), "ROUND", args);
      }

      public SqlExpression ConvertFloatFunction(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // The provider type is always TheFloat, whatever the types of the arguments.
        return factory.FunctionCall(resultType, SqlProviderType.TheFloat, functionName, args);
      }
    }

    private sealed class BinaryConversion
    {
      public SqlNodeType nodeType;

      /// <summary>
      /// Only the first two arguments are used; any further ones are dropped.
      /// </summary>
      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.Binary(nodeType, args[0], args[1], resultType);
      }
    }

    private sealed class FunctionConversion
    {
      public string functionName;

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // The function's provider type is taken from the first argument, so the result keeps that
        // argument's SQL type.
        return factory.FunctionCall(resultType, args[0].ProviderType, functionName, args);
      }
    }

    private sealed class ComparisonConversion
    {
      public SqlNodeType nodeType;

      public SqlExpression ConvertFirst(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.Binary(nodeType, args[0], args[1], resultType);
      }

      public SqlExpression ConvertSecond(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.Binary(nodeType, args[0], args[1], resultType);
      }

      public SqlExpression ConvertThird(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.Binary(nodeType, args[0], args[1], resultType);
      }
    }

    private sealed class ExplicitConversion
    {
      public SqlMethodCallConverter converter;
      public MethodBase method;

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // Asks the converter for a server-side conversion from the argument's SQL type to varchar.
        // When none exists the method is reported as not supported; otherwise that conversion's
        // implementation builds the node from the same arguments and result type.
        ServerMethod conversion = converter.GetPossibleExplicitConversion(args[0].ProviderType, SqlProviderType.TheVarChar);
        if (conversion == null)
          throw SqlMethodCallConverter.CreateMethodNotSupportedException(method);
        return conversion.implementation(factory, args, resultType);
      }
    }

    private sealed class NestedBinaryConversion
    {
      public ExplicitConversion explicitConversion;
      public SqlNodeType nodeType;

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.Binary(nodeType, args[0], args[1], resultType);
      }
    }

    private sealed class StringComparisonConversion
    {
      public SqlMethodCallConverter converter;
      public SqlExpression typedArgument;
      public SqlNodeType nodeType;

      public SqlExpression ConvertIgnoringCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // Both sides are wrapped in UPPER with typedArgument's provider type, so comparing 'abc'
        // with 'ABC' becomes UPPER('abc') op UPPER('ABC') and the case difference disappears.
        return converter.sql.Binary(nodeType, factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[0] }), factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[1] }), resultType);
      }

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return converter.sql.Binary(nodeType, args[0], args[1], resultType);
      }

      public SqlExpression ConvertEqualIgnoringCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // nodeType is not read here; the operator is always EQ, and the method below does the same
        // with NE.
        return converter.sql.Binary(SqlNodeType.EQ, factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[0] }), factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[1] }), resultType);
      }

      public SqlExpression ConvertNotEqualIgnoringCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return converter.sql.Binary(SqlNodeType.NE, factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[0] }), factory.FunctionCall(typedArgument.ProviderType, "UPPER", new SqlExpression[] { args[1] }), resultType);
      }
    }

    private sealed class LikeConversion
    {
      public SqlMethodCallConverter converter;
      public string pattern;
      public bool negate;

      public SqlExpression ConvertIgnoringCase(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // Follows the same steps as the case-folding LIKE above, but the format comes from
        // pattern, and the finished LIKE can be wrapped in NOT when negate is set.
        if (args[1].NodeType != SqlNodeType.Value)
        {
          throw new NotSupportedException("Only arguments that can be evaluated on the client are supported for the String.IndexOf method.");
        }
        bool requiresEscaping;
        string escapedText = converter.EscapeLikeText(args[1], '~', out requiresEscaping);
        SqlExpression left = args[0];
        SqlExpression right = converter.sql.ValueFromObject(string.Format(pattern, escapedText), true);
        left = converter.sql.FunctionCall(left.ProviderType, "UPPER", new SqlExpression[] { left });
        right = converter.sql.FunctionCall(right.ProviderType, "UPPER", new SqlExpression[] { right });
        SqlExpression expression;
        if (requiresEscaping)
          expression = factory.Like(left, right, converter.sql.ValueFromObject("~", false));
        else
          expression = factory.Like(left, right, null);

        // NOT is applied last, around the whole LIKE node, so the ESCAPE clause stays inside the
        // negation.
        if (negate)
          expression = factory.Unary(SqlNodeType.Not, expression);

        return expression;
      }

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        if (args[1].NodeType != SqlNodeType.Value)
        {
          throw new NotSupportedException("Only arguments that can be evaluated on the client are supported for the String.IndexOf method.");
        }
        bool requiresEscaping;
        string escapedText = converter.EscapeLikeText(args[1], '~', out requiresEscaping);
        SqlExpression right = converter.sql.ValueFromObject(string.Format(pattern, escapedText), true);
        SqlExpression expression;
        if (requiresEscaping)
          expression = factory.Like(args[0], right, converter.sql.ValueFromObject("~", false));
        else
          expression = factory.Like(args[0], right, null);

        if (negate)
          expression = factory.Unary(SqlNodeType.Not, expression);

        return expression;
      }
    }

    private sealed class TemplateConversion
    {
      public string template;
      public ProviderType providerType;

      /// <summary>
      /// The {0}, {1} slots in the template are filled from args in order, as in the rounding
      /// templates, so args must cover every slot the template uses.
      /// </summary>
      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        return factory.AnyNode(providerType, template, args, resultType);
      }
    }

    private sealed class MemberConversion
    {
      public SqlMethodCallConverter converter;
      public MemberInfo member;

      public SqlExpression Convert(SqlFactory factory, IList<SqlExpression> args, Type resultType)
      {
        // Only the member's name and the first argument reach ConvertMemberAccess. The call
        // becomes an access of that member on args[0], and any other arguments are not used.
        return converter.ConvertMemberAccess(member.Name, args[0]);
      }
    }
  }
}
