/*
 * Rewrites SELECT statements for a QuickBooks connection and builds QuickBooksRefreshViewStatement
 * commands from them. When the source table has UseBatch set and its WHERE clause mentions a
 * column named "active" in any letter case, ApplyActiveFilter records that in supportActive. A
 * later AddActiveCondition call then replaces the rewritten query's filter with Active IN (true,
 * false). The flag is per instance, so AddActiveCondition only adds the condition if
 * ApplyActiveFilter ran before it on the same object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Devart.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks {
  internal sealed partial class ActiveFilterQuery : SqlVisitorBase<IQuickBooksService, DmlPlan> {
    /// <summary>
    /// Set only by ApplyActiveFilter and read only by AddActiveCondition; it stays false until a
    /// batch table with an Active reference is seen.
    /// </summary>
    private bool supportActive;

    internal ActiveFilterQuery(IQuickBooksService connection, SqlUnion sqlExpression, bool requiresUniqueRows)
      : base(connection, sqlExpression, requiresUniqueRows, null) {
    }

    internal ActiveFilterQuery(IQuickBooksService connection, SqlSelect sqlExpression, bool requiresUniqueRows)
      : base(connection, sqlExpression, requiresUniqueRows, null) {
    }

    protected override SqlSelect ApplyActiveFilter(SqlSelect expression) {
      // A null rewrite is passed straight back, and in that case supportActive is left as it was.
      SqlSelect view = SelectRewriter.RewriteSelect(Schema, expression, false);
      if (view == null) {
        return null;
      }

      // Expects the FROM clause to be a single SqlTable, because the cast would fail for any other
      // source.
      if (((ProviderSettings)Schema.GetTable(((SqlTable)expression.From).Name)).UseBatch) {
        supportActive = IsContainsActive(expression.Where);
      }

      return view;
    }

    protected override SqlSelect AddActiveCondition(SqlSelect expression) {
      // Rewritten with the flag set to true. When supportActive is set, the WHERE of this result
      // is replaced as a whole, so both active and inactive rows match.
      SqlSelect result = SelectRewriter.RewriteSelect(Schema, expression, true);
      if (supportActive) {
        SqlColumn column = new SqlColumn();
        column.Name = "Active";
        column.TableName = ((SqlTable)expression.From).Name;

        SqlIn sqlIn = new SqlIn();
        sqlIn.Argument = column;
        sqlIn.Expressions = new List<SqlNode>()
                            {
                              new SqlConstant(true), 
                              new SqlConstant(false)
                            };

        result.Where = sqlIn;
      }

      return result;
    }

    /// <summary>
    /// Walks binary and unary operands and the tested argument of LIKE, IN and BETWEEN; IN lists
    /// and BETWEEN bounds are not visited, and other node types give false. Example: Name LIKE 'A%'
    /// AND active = 1 is a Binary whose right side, a Binary, has the column active on its left, so
    /// the result is true.
    /// </summary>
    private static bool IsContainsActive(SqlNode node) {
      if (node == null) {
        return false;
      }

      if (node.Type == SqlNodeType.Binary) {
        SqlBinary sqlBinary = (SqlBinary)node;
        if (IsContainsActive(sqlBinary.Left) || IsContainsActive(sqlBinary.Right)) {
          return true;
        }
      } else if (node.Type == SqlNodeType.Unary) {
        SqlUnary sqlUnary = (SqlUnary)node;
        if (IsContainsActive(sqlUnary.Argument)) {
          return true;
        }
      } else if (node.Type == SqlNodeType.Like) {
        SqlLike sqlLike = (SqlLike)node;
        if (IsContainsActive(sqlLike.Argument)) {
          return true;
        }
      } else if (node.Type == SqlNodeType.In) {
        SqlIn sqlIn = (SqlIn)node;
        if (IsContainsActive(sqlIn.Argument)) {
          return true;
        }
      } else if (node.Type == SqlNodeType.Between) {
        SqlBetween sqlBetween = (SqlBetween)node;
        if (IsContainsActive(sqlBetween.Argument)) {
          return true;
        }
      } else if (node.Type == SqlNodeType.Column) {
        SqlColumn sqlColumn = (SqlColumn)node;
        // Lower-cased before comparing, so Active and ACTIVE both match.
        if (sqlColumn.Name.ToLower() == "active") {
          return true;
        }
      }

      return false;
    }

    protected override QueryCommand CreateCommand(SqlSelect expression) {
      return new QuickBooksRefreshViewStatement(Connection, expression);
    }
  }
}
