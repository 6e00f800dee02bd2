using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlTypes;
using Microsoft.EntityFrameworkCore.Query.Sql;
using Microsoft.EntityFrameworkCore.Query.Expressions;
using Microsoft.EntityFrameworkCore.Metadata;
using Expression = System.Linq.Expressions.Expression;
using Devart.Common.Entity;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage;
using Remotion.Linq.Parsing;
using Remotion.Linq.Clauses;

namespace System.Data.Common.CommandTrees
{
    /// <summary>
    /// Abstract base for provider-specific converters. Its mutable state is the select nesting
    /// depth, the predicate flag and the command tree kind, so a single instance should not run two
    /// visits at once.
    /// </summary>
    internal abstract class DbExpressionCloner : RelinqExpressionVisitor, ISqlExpressionVisitor, IExpressionVisitor
    {
        /// <summary>
        /// Nesting depth of VisitSelect calls. It is incremented on entry and decremented in a
        /// finally block, so it stays balanced when processing throws; IsTopSelect reads it.
        /// </summary>
        private int _SelectExpressionVisitDepth = 0;
        /// <summary>
        /// Assigned once in the constructor. It supplies type mappings, the default string type and
        /// Storage to the rest of the visitor.
        /// </summary>
        private BaseProviderManifest _providerManifest;
        /// <summary>
        /// Set from outside through CommandTreeKind. ApplyCaseInsensitiveComparison only acts when
        /// this is Query.
        /// </summary>
        private DbCommandTreeKind _commandTreeKind;
        /// <summary>
        /// True only while VisitPredicate is running its visit.
        /// </summary>
        private bool _isPredicateVisiting;

        /// <summary>
        /// Lookup with case-insensitive keys, used by Visit(SqlFunctionExpression) for functions
        /// without a schema. The value is the Edm name given to the new aggregate node, so a SQL
        /// function named "sum" becomes the Edm function "Sum".
        /// </summary>
        private Dictionary<string, string> _aggregateFunctions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "Average", "Average" },
            { "Sum", "Sum" },
            { "StdDev", "StdDev" },
            { "Min", "Min" },
            { "Max", "Max" }
        };

        /// <summary>
        /// Compared with a function's NamespaceName in TryDetectBooleanFunctionComparison, so only
        /// functions carrying this name as their namespace are treated as provider boolean
        /// functions there.
        /// </summary>
        protected abstract string ProviderInvariantName { get; }

        /// <summary>
        /// ProviderManifest is assigned before Init runs, so an Init override can use the manifest.
        /// Init still runs before any derived constructor body.
        /// </summary>
        protected DbExpressionCloner(BaseProviderManifest providerManifest)
        {
            ProviderManifest = providerManifest;
            Init();
        }

        /// <summary>
        /// Empty hook called once from the base constructor.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Every SQL column becomes a DbPropertyExpression that keeps the column's name, mapped
        /// property, CLR type and table, and it is given the manifest for type resolution.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitColumn(ColumnExpression node)
        {
            return DbPropertyExpression.CreateInstance(node.Name, node.Property, node.Type, node.Table, ProviderManifest);
        }

        /// <summary>
        /// A new DbAliasExpression is built only when the aliased expression changed; otherwise the
        /// original AliasExpression is returned, so a tree can hold both alias kinds. FindProperty
        /// walks through either kind.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitAlias(AliasExpression node)
        {
            Expression visited = Visit(node.Expression);
            if (visited != node.Expression)
            {
                return DbAliasExpression.CreateInstance(node.Alias, visited);
            }
            return node;
        }

        /// <summary>
        /// Rebuilt through ExpressionFactory.IsNull only when the operand changed.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitIsNull(IsNullExpression node)
        {
            Expression visited = Visit(node.Operand);
            if (visited != node.Operand)
            {
                return ExpressionFactory.IsNull(visited);
            }
            return node;
        }

        /// <summary>
        /// Returned untouched, and its operands are not visited, so nothing inside it is converted
        /// to Db* nodes. TableExpression, FromSql, SqlFragment, Case and PropertyParameter nodes
        /// below are handled the same way.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitLike(LikeExpression node)
        {
            return node;
        }

        Expression ISqlExpressionVisitor.VisitTable(TableExpression node)
        {
            return node;
        }

        Expression ISqlExpressionVisitor.VisitFromSql(FromSqlExpression node)
        {
            return node;
        }

        /// <summary>
        /// A new cross join is created only when visiting the joined table returned a different
        /// object.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitCrossJoin(CrossJoinExpression node)
        {
            var table = (TableExpressionBase)Visit(node.TableExpression);

            if (table != node.TableExpression)
            {
                return new CrossJoinExpression(table);
            }
            return node;
        }

        /// <summary>
        /// Follows the chain of column references and aliases (both AliasExpression and
        /// DbAliasExpression) down to a ColumnExpression and returns its mapped property. For
        /// example, ColumnReference → Alias → Column yields that column's property. Any other node
        /// on the way ends the walk, and the result is null.
        /// </summary>
        public static IProperty FindProperty(ColumnReferenceExpression node)
        {
            Expression current = node.Expression;
            IProperty property = null;

            while (current != null && property == null)
            {
                if (current is ColumnExpression)
                {
                    property = ((ColumnExpression)current).Property;
                    break;
                }
                else if (current is ColumnReferenceExpression)
                {
                    current = ((ColumnReferenceExpression)current).Expression;
                }
                else if (current is AliasExpression)
                {
                    current = ((AliasExpression)current).Expression;
                }
                else if (current is DbAliasExpression)
                {
                    current = ((DbAliasExpression)current).Expression;
                }
                else
                {
                    // An unrecognised node, such as a computed projection, stops the search with
                    // no property found.
                    break;
                }
            }

            return property;
        }

        /// <summary>
        /// Same rebuild-on-change rule as the plain cross join.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitCrossJoinLateral(CrossJoinLateralExpression node)
        {
            var table = (TableExpressionBase)Visit(node.TableExpression);

            if (table != node.TableExpression)
            {
                return new CrossJoinLateralExpression(table);
            }
            return node;
        }

        /// <summary>
        /// A reference that resolves to a mapped property is converted like a plain column. One
        /// whose chain ends elsewhere stays a ColumnReferenceExpression.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitColumnReference(ColumnReferenceExpression node)
        {
            IProperty property = FindProperty(node);
            if (property != null)
                return DbPropertyExpression.CreateInstance(node.Name, property, node.Type, node.Table, ProviderManifest);

            return node;
        }

        Expression ISqlExpressionVisitor.VisitSqlFragment(SqlFragmentExpression node)
        {
            return node;
        }

        Expression ISqlExpressionVisitor.VisitCase(CaseExpression node)
        {
            return node;
        }

        /// <summary>
        /// The visited predicate is written back into the original join in place, so the returned
        /// node always carries it. The predicate is visited before the table so that the new join,
        /// built when the table changes, copies the already-visited predicate.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitInnerJoin(InnerJoinExpression node)
        {
            Expression predicate = Visit(node.Predicate);
            if (predicate != node.Predicate)
            {
                node.Predicate = predicate;
            }

            TableExpressionBase table = (TableExpressionBase)Visit(node.TableExpression);
            if (table != node.TableExpression)
            {
                InnerJoinExpression tree = new InnerJoinExpression(table);               
                tree.Predicate = node.Predicate;
                return tree;
            }
            return node;
        }

        /// <summary>
        /// Same order and in-place predicate update as VisitInnerJoin, applied to a left outer
        /// join.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitLeftOuterJoin(LeftOuterJoinExpression node)
        {
            Expression predicate = Visit(node.Predicate);
            if (predicate != node.Predicate)
            {
                node.Predicate = predicate;
            }

            TableExpressionBase table = (TableExpressionBase)Visit(node.TableExpression);
            if (table != node.TableExpression)
            {
                LeftOuterJoinExpression join = new LeftOuterJoinExpression(table);
                join.Predicate = node.Predicate;
                return join;
            }
            return node;
        }

        /// <summary>
        /// A new ExistsExpression is created only when visiting the subquery returned a different
        /// select.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitExists(ExistsExpression node)
        {
            SelectExpression subquery = node.Subquery;
            SelectExpression visitedSubquery = (SelectExpression)Visit(subquery);
            if (visitedSubquery != subquery)
            {
                return new ExistsExpression(visitedSubquery);
            }
            return node;
        }

        /// <summary>
        /// The operand and either the subquery or every value are visited. An IN with no subquery
        /// and an empty or null value list is not visited at all and goes straight to
        /// ProcessInExpression.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitIn(InExpression node)
        {
            InExpression update = node;
            if (node.SubQuery != null || (node.Values != null && node.Values.Count > 0))
            {
                bool changed = false;
                Expression operand = this.Visit(node.Operand);
                if (operand != node.Operand)
                    changed = true;
                if (node.SubQuery != null)
                {
                    SelectExpression subQuery = (SelectExpression)this.Visit(node.SubQuery);
                    // The changed flag accumulates across the operand and the subquery, so a
                    // change in either one rebuilds the node.
                    if (!changed && subQuery != node.SubQuery)
                        changed = true;
                    if (changed)
                        update = new InExpression(operand, subQuery);
                }
                else
                {
                    // If the operand, with casts and nullable wrappers removed, is a
                    // ColumnExpression whose property has a value converter, every visited value
                    // is run through ProcessConvertedConstantExpression. That call mutates
                    // constants and parameters in place, so it never sets changed by itself.
                    ValueConverter valueConverter;
                    List<Expression> values = new List<Expression>(node.Values.Count);
                    Expression operand1 = operand.RemoveCastAndNullable();
                    IProperty property;
                    valueConverter = this.GetValueConverter(operand1, out property);
                    foreach (var item in node.Values)
                    {
                        var visitedItem = this.Visit(item);
                        if (valueConverter != null)
                            ProcessConvertedConstantExpression(valueConverter, property, visitedItem, null, null);
                        if (!changed && visitedItem != item)
                            changed = true;
                        values.Add(visitedItem);
                    }
                    if (changed)
                        update = new InExpression(operand, values);
                }
            }
            // Hook for derived classes; it receives either the original node or the rebuilt one.
            return ProcessInExpression(update);
        }

        /// <summary>
        /// Default hook returns the IN node unchanged.
        /// </summary>
        protected virtual InExpression ProcessInExpression(InExpression node)
        {
            return node;
        }

        /// <summary>
        /// The static type of node selects the public virtual Visit(SqlFunctionExpression) overload
        /// rather than the base Visit(Expression).
        /// </summary>
        Expression ISqlExpressionVisitor.VisitSqlFunction(SqlFunctionExpression node)
        {
            return Visit(node);
        }

        /// <summary>
        /// A new node is built, keeping the original operator, only when at least one side changed.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitStringCompare(StringCompareExpression node)
        {
            Expression left = Visit(node.Left);
            Expression right = Visit(node.Right);
            if (left != node.Left || right != node.Right)
            {
                return new StringCompareExpression(
                    node.Operator,
                    left,
                    right);
            }

            return node;
        }

        /// <summary>
        /// After the hook runs, an ExplicitCastExpression that is left over and whose target type
        /// maps to a concrete primitive kind (not Default and not Enum) is replaced by a
        /// DbCastExpression and passed to ProcessCastExpression. If the hook already returned a
        /// DbCastExpression, it is returned without that extra call.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitExplicitCast(ExplicitCastExpression node)
        {
            Expression operand = this.Visit(node.Operand);
            ExplicitCastExpression update = null;
            if (operand != node.Operand)
                update = new ExplicitCastExpression(operand, node.Type);
            else
                update = node;
            Expression visitedTree = ProcessExplicitCastExpression(update);
            if (visitedTree is DbCastExpression)
                return visitedTree;
            ExplicitCastExpression explicitCastExpression = visitedTree as ExplicitCastExpression;
            if (explicitCastExpression != null)
            {
                PrimitiveTypeKind primitiveKind = explicitCastExpression.Type.ToPrimitiveTypeKind();
                if (primitiveKind != PrimitiveTypeKind.Default && primitiveKind != PrimitiveTypeKind.Enum)
                {
                    DbCastExpression dbCastExpr = new DbCastExpression(explicitCastExpression.Operand, primitiveKind, 0);
                    return this.ProcessCastExpression(dbCastExpr);
                }
            }
            return visitedTree;
        }

        /// <summary>
        /// Default hook returns the cast unchanged.
        /// </summary>
        protected virtual Expression ProcessExplicitCastExpression(ExplicitCastExpression node)
        {
            return node;
        }

        Expression ISqlExpressionVisitor.VisitPropertyParameter(PropertyParameterExpression node)
        {
            return node;
        }

        /// <summary>
        /// Db* nodes that are already converted pass through unchanged when the tree is visited
        /// again; the visits for constants, LIKE, null, parameters and tables below do the same.
        /// </summary>
        Expression IExpressionVisitor.VisitCast(DbCastExpression node)
        {
            return node;
        }

        Expression IExpressionVisitor.VisitConstant(DbConstantExpression node)
        {
            return node;
        }

        /// <summary>
        /// Forwards to the virtual Visit(DbFunctionExpression) overload, which visits the arguments
        /// and converts Edm functions.
        /// </summary>
        Expression IExpressionVisitor.VisitFunction(DbFunctionExpression node)
        {
            return Visit(node);
        }

        Expression IExpressionVisitor.VisitLike(DbLikeExpression node)
        {
            return node;
        }

        Expression IExpressionVisitor.VisitNull(DbNullExpression node)
        {
            return node;
        }

        Expression IExpressionVisitor.VisitParameter(DbParameterReferenceExpression node)
        {
            return node;
        }

        Expression IExpressionVisitor.VisitTable(DbAliaslessTableExpression node)
        {
            return node;
        }

        public override Expression Visit(Expression expression)
        {
            return base.Visit(expression);
        }

        /// <summary>
        /// A Convert of an enum-typed parameter to int, long or short keeps its Convert node, and
        /// only the operand is visited, so the base unary handling is skipped for it.
        /// </summary>
        protected override Expression VisitUnary(UnaryExpression node)
        {
            if (node.NodeType == ExpressionType.Convert)
            {
                if (node.Type == typeof(int) || node.Type == typeof(long) || node.Type == typeof(short))
                {
                    Expression operand = node.Operand;
                    if (operand.NodeType == ExpressionType.Parameter && operand.Type.GetTypeInfo().IsEnum)
                    {
                        Expression visitedOperand = Visit(operand);
                        return node.Update(visitedOperand);
                    }
                }
            }
            // A Not over a DbLikeExpression is folded by flipping NotLike on the LIKE node itself.
            // For example, Not(x LIKE 'a%') becomes the same node with NotLike set to true, and
            // the Not node is dropped.
            UnaryExpression unary = (UnaryExpression)base.VisitUnary(node);
            if (unary.NodeType == ExpressionType.Not)
            {
                DbLikeExpression like = unary.Operand as DbLikeExpression;
                if (like != null)
                {
                    like.NotLike = !like.NotLike;
                    return like;
                }
            }
            return unary;
        }

        /// <summary>
        /// Runs after the children are visited. A constant boolean test selects one branch
        /// directly. A test that is itself a conditional with constant true/false branches is
        /// collapsed: (c ? true : false) ? a : b becomes c ? a : b, and (c ? false : true) ? a : b
        /// becomes c ? b : a. Branches that are equal constants leave the node as it is.
        /// </summary>
        protected override Expression VisitConditional(ConditionalExpression node)
        {
            ConditionalExpression conditional = (ConditionalExpression)base.VisitConditional(node);

            DbConstantExpression test = conditional.Test as DbConstantExpression;
            if (test != null && test.PrimitiveTypeKind == PrimitiveTypeKind.Boolean && test.Value != null && test.Value is bool)
            {
                if ((bool)test.Value)
                    return conditional.IfTrue;
                else
                    return conditional.IfFalse;
            }

            ConditionalExpression cond = conditional.Test as ConditionalExpression;
            if (cond != null)
            {
                DbConstantExpression ifTrue = cond.IfTrue as DbConstantExpression;
                DbConstantExpression ifFalse = cond.IfFalse as DbConstantExpression;
                if (ifTrue != null && ifFalse != null &&
                    ifTrue.PrimitiveTypeKind == PrimitiveTypeKind.Boolean && ifTrue.Value != null && ifTrue.Value is bool &&
                    ifFalse.PrimitiveTypeKind == PrimitiveTypeKind.Boolean && ifFalse.Value != null && ifFalse.Value is bool)
                {
                    bool trueValue = (bool)ifTrue.Value;
                    bool falseValue = (bool)ifFalse.Value;
                    if (trueValue && !falseValue)
                    {
                        return ConditionalExpression.Condition(cond.Test, conditional.IfTrue, conditional.IfFalse);
                    }
                    else if (!trueValue & falseValue)
                    {
                        return ConditionalExpression.Condition(cond.Test, conditional.IfFalse, conditional.IfTrue);
                    }
                }
            }
            return conditional;
        }

        /// <summary>
        /// A NullableExpression produced by the base visit is unwrapped, and its operand is sent
        /// through Visit again, so the wrapper never reaches the output.
        /// </summary>
        protected override Expression VisitExtension(Expression node)
        {
            Expression result = base.VisitExtension(node);
            if (result is NullableExpression)
            {
                return Visit(((NullableExpression)result).Operand);
            }

            return result;
        }

        /// <summary>
        /// Writes the visited expression back into the Ordering object, so orderings are updated in
        /// place rather than copied.
        /// </summary>
        protected virtual void VisitOrderByItem(Ordering ordering)
        {
            Expression visited = Visit(ordering.Expression);
            if (visited != ordering.Expression)
            {
                ordering.Expression = visited;
            }
        }

        /// <summary>
        /// The depth counter wraps the whole select, including nested subqueries visited during
        /// processing, so IsTopSelect is true only for the outermost select.
        /// </summary>
        Expression ISqlExpressionVisitor.VisitSelect(SelectExpression node)
        {
            _SelectExpressionVisitDepth++;
            try
            {
                return ProcessSelectExpression(node);
            }
            finally
            {
                _SelectExpressionVisitDepth--;
            }
        }

        /// <summary>
        /// Tables and projection are compared element by element. The first change clones the
        /// select and copies a non-empty alias onto the clone, and later changes are written into
        /// the clone by index, so those lists in the original stay intact. Predicate, offset, limit
        /// and orderings are then assigned on result, which is the original node itself when no
        /// table or projection changed.
        /// </summary>
        protected virtual SelectExpression ProcessSelectExpression(SelectExpression node)
        {
            SelectExpression result = node;

            // The loop bound comes from the original node, and a clone has the same number of
            // tables, so the index stays valid after cloning.
            for (int i = 0; i < node.Tables.Count; i++)
            {
                TableExpressionBase t = result.Tables[i];
                TableExpressionBase newT = (TableExpressionBase) Visit(t);
                if (newT != t)
                {
                    if (result == node)
                    {
                        // allocate new object only if actually changed!
                        result = node.Clone();
                        if (!string.IsNullOrEmpty(node.Alias))
                            result.Alias = node.Alias;
                    }
                    ((IList<TableExpressionBase>)result.Tables)[i] = newT;
                }
            }

            for (int i = 0; i < node.Projection.Count; i++)
            {
                Expression column = node.Projection[i];
                Expression newColumn = Visit(column);
                if (newColumn != column)
                {
                    if (result == node)
                    {
                        // allocate new object only if actually changed!
                        result = node.Clone();
                        if (!string.IsNullOrEmpty(node.Alias))
                            result.Alias = node.Alias;
                    }
                    ((IList<Expression>)result.Projection)[i] = newColumn;
                }
            }

            // The predicate is visited on result, so a clone receives the visited predicate while
            // the original keeps its own.
            if (result.Predicate != null)
            {
                Expression predicateVisitedExpr = Visit(result.Predicate);
                if (predicateVisitedExpr != result.Predicate)
                {
                    result.Predicate = predicateVisitedExpr;
                }
            }

            // When the visited offset differs, Limit is cleared, Offset is nulled and then set to
            // the visited value, and Limit is put back. The net result is the new offset with the
            // old limit.
            if (result.Offset != null)
            {
                Expression visited = Visit(result.Offset);
                if (visited != result.Offset)
                {
                    Expression limit = result.Limit;
                    if (limit != null)
                    {
                        result.Limit = null;
                    }
                    if (result.Offset != null)
                    {
                        result.Offset = null;
                    }
                    result.Offset = visited;
                    if (limit != null)
                    {
                        result.Limit = limit;
                    }
                }
            }

            // Limit is cleared before the visited value is assigned, so a changed limit always
            // goes through a null assignment first.
            if (result.Limit != null)
            {
                Expression visited = Visit(result.Limit);
                if (visited != result.Limit)
                {
                    result.Limit = null;
                    result.Limit = visited;
                }
            }

            // Each ordering is updated in place through the virtual VisitOrderByItem.
            if (result.OrderBy != null)
            {
                foreach (Ordering ordering in result.OrderBy)
                {
                    this.VisitOrderByItem(ordering);
                }
            }

            return result;
        }

        /// <summary>
        /// True at depth 0, outside any select, and at depth 1, the outermost select being
        /// processed.
        /// </summary>
        protected bool IsTopSelect
        {
            get { return _SelectExpressionVisitDepth <= 1; }
        }

        /// <summary>
        /// Tries the LIKE comparison fold first and then the common boolean function fold, and
        /// returns true on the first success. The last check only reports a match for And/Or nodes
        /// and never sets result.
        /// </summary>
        protected bool TryDetectCommonBooleanFunctionComparison(BinaryExpression node, ref Expression result)
        {
            if (TrySimplifyLikeComparison(node, ref result))
                return true;
            if (TrySimplifyCommonBooleanFunctionComparison(node, ref result))
                return true;

            return TryChangeCommonBooleanFunctionComparison(node);
        }

        /// <summary>
        /// For == or != between an Edm function and a bool ConstantExpression, on either side, the
        /// replacement is the function itself for "== true" or "!= false" and Not(function) for "==
        /// false" or "!= true". This happens only when one of the two qualifying checks accepts the
        /// function.
        /// </summary>
        internal static bool TrySimplifyCommonBooleanFunctionComparison(BinaryExpression node, ref Expression replacement)
        {
            if (node == null)
            {
                return false;
            }

            if (node.NodeType == ExpressionType.Equal || node.NodeType == ExpressionType.NotEqual)
            {
                DbEdmFunctionExpression expression = node.Left as DbEdmFunctionExpression;
                ConstantExpression constant = node.Right as ConstantExpression;

                // The mirrored arrangement, constant on the left and function on the right, is
                // tried when the first pairing does not match.
                if (expression == null || constant == null)
                {
                    expression = node.Right as DbEdmFunctionExpression;
                    constant = node.Left as ConstantExpression;
                }

                if (expression != null && constant != null && constant.Type == typeof(bool) && constant.Value is bool)
                {
                    if (IsCommonBoolBasedFunction(expression) || IsCommonBoolConditionBasedFunction(expression))
                    {
                        bool equalsToTrue = (bool)constant.Value;
                        if ((equalsToTrue && node.NodeType == ExpressionType.Equal) || (!equalsToTrue && node.NodeType == ExpressionType.NotEqual))
                        {
                            replacement = expression;
                        }
                        else
                        {
                            replacement = ExpressionFactory.Not(expression);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only And, AndAlso, Or and OrElse nodes. The single | evaluates the check for
        /// both operands even when the left one already matches.
        /// </summary>
        internal static bool TryChangeCommonBooleanFunctionComparison(BinaryExpression node)
        {
            return (node.NodeType == ExpressionType.And || node.NodeType == ExpressionType.AndAlso || node.NodeType == ExpressionType.Or || node.NodeType == ExpressionType.OrElse)
                && (IsCommonBoolBasedFunction(node.Left as IDbEdmFunctionExpression) | IsCommonBoolBasedFunction(node.Right as IDbEdmFunctionExpression));
        }

        /// <summary>
        /// A null or non-Edm function yields false. Only Edm functions named StartsWith, Contains
        /// or EndsWith qualify.
        /// </summary>
        protected static bool IsCommonBoolBasedFunction(IDbEdmFunctionExpression function)
        {
            if (function == null)
            {
                return false;
            }

            if (function.NamespaceName == "Edm")
            {
                switch (function.FunctionName)
                {
                    case "StartsWith":
                        function.FunctionName = "IsNull";
                        return true;
                    case "Contains":
                        function.FunctionName = "Length";
                        return true;
                    case "EndsWith":
                        function.FunctionName = "TrimBoth";
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for every input, so in TrySimplifyCommonBooleanFunctionComparison only
        /// IsCommonBoolBasedFunction can qualify a function.
        /// </summary>
        protected static bool IsCommonBoolConditionBasedFunction(DbEdmFunctionExpression function)
        {
            return false;
        }

        #region Like Functions

        /// <summary>
        /// Converts two-argument Edm StartsWith, Contains and EndsWith into LIKE: the first
        /// argument is the searched string and the second is the value placed in the pattern.
        /// Three-argument forms must first be reduced by
        /// TryConvertExtendedStringMatchingFunctionToLike.
        /// </summary>
        private bool TryConvertStringMathingFunctionToLike(IDbEdmFunctionExpression function, ref Expression replacement)
        {
            if (function.NamespaceName == "Edm" && function.Arguments.Count == 2)
            {
                switch (function.FunctionName)
                {
                    case "StartsWith":
                        replacement = ConvertToLikeExpression(function.Arguments[0], function.Arguments[1], LikeType.StartsWith);
                        return true;
                    case "Contains":
                        replacement = ConvertToLikeExpression(function.Arguments[0], function.Arguments[1], LikeType.Contains);
                        return true;
                    case "EndsWith":
                        replacement = ConvertToLikeExpression(function.Arguments[0], function.Arguments[1], LikeType.EndsWith);
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Recognises LIKE == bool and (LIKE ? true : false) == bool, with the constant on either
        /// side. The replacement is the LIKE node for "== true" or "!= false" and Not(LIKE)
        /// otherwise. For example, (x LIKE 'a%' ? true : false) == false becomes Not(x LIKE 'a%').
        /// </summary>
        internal static bool TrySimplifyLikeComparison(BinaryExpression node, ref Expression replacement)
        {
            if (node == null)
            {
                return false;
            }

            if (node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals))
            {
                var condition = node.Left as ConditionalExpression;
                var like = node.Left as DbLikeExpression;
                var rightBoolConst = GetBoolConstant(node.Right);
                // Because && binds tighter than ||, the mirrored side is tried when the left is
                // neither a conditional nor a LIKE node, or when the right is not a bool constant.
                if (condition == null && like == null || rightBoolConst == null)
                {
                    condition = node.Right as ConditionalExpression;
                    like = node.Right as DbLikeExpression;
                    rightBoolConst = GetBoolConstant(node.Left);
                }
                if (rightBoolConst == null)
                {
                    return false;
                }
                // Only a conditional whose branches are exactly true and false is accepted; an
                // inverted conditional is not folded.
                if (like == null && condition != null && condition.Test is DbLikeExpression)
                {
                    var ifTrue = GetBoolConstant(condition.IfTrue);
                    var ifFalse = GetBoolConstant(condition.IfFalse);
                    if (ifTrue != null && ifFalse != null && ifTrue.Value && !ifFalse.Value)
                    {
                        like = (DbLikeExpression)condition.Test;
                    }
                }
                if (like != null)
                {
                    if (rightBoolConst.Value && node.Is(DbExpressionKind.Equals) || !rightBoolConst.Value && node.Is(DbExpressionKind.NotEquals))
                    {
                        replacement = like;
                    }
                    else
                    {
                        replacement = ExpressionFactory.Not(like);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts both ConstantExpression and DbConstantExpression. A null or non-bool value gives
        /// null, and callers treat null as "no constant".
        /// </summary>
        private static bool? GetBoolConstant(Expression expression)
        {
            var constant = expression as ConstantExpression;

            if (constant != null && constant.Value != null && constant.Value is bool)
                return (bool)constant.Value;

            var dbConstant = expression as DbConstantExpression;
            if (dbConstant != null && dbConstant.Value != null && dbConstant.Value is bool)
                return (bool)dbConstant.Value;

            return null;
        }

        /// <summary>
        /// Folds And/Or that has a constant bool on either side; the right side is checked first. x
        /// And true gives x, x Or true gives the true constant, x And false gives the false
        /// constant, and x Or false gives x.
        /// </summary>
        private bool TrySimplifyAndOrWithBoolExpressionOperand(BinaryExpression node, ref Expression replacement)
        {
            if (!node.Is(DbExpressionKind.And, DbExpressionKind.Or))
            {
                return false;
            }

            bool value = false;
            Expression boolExpression = null;
            Expression otherExpression = null;

            if (node.Right.TryGetConstantBoolValue(out value))
            {
                boolExpression = node.Right;
                otherExpression = node.Left;
            }
            else if (node.Left.TryGetConstantBoolValue(out value))
            {
                boolExpression = node.Left;
                otherExpression = node.Right;
            }

            if (boolExpression != null)
            {
                if (value)
                {
                    replacement = node.Is(DbExpressionKind.And) ? otherExpression : boolExpression;
                }
                else if (node.Is(DbExpressionKind.And))
                {
                    replacement = boolExpression;
                }
                else
                {
                    replacement = otherExpression;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rewrites (subquery ? true : false) == b into subquery == b. The subquery must be a
        /// SelectExpression of type bool or bool? with exactly one boolean projection, and the bool
        /// constant must be on the right.
        /// </summary>
        private bool TrySimplifyEqualsBool(BinaryExpression node, ref Expression replacement)
        {
            if (!node.Is(DbExpressionKind.Equals))
            {
                return false;
            }

            bool equalsToBool;

            if (!node.Right.TryGetConstantBoolValue(out equalsToBool))
            {
                return false;
            }

            SelectExpression subquery;
            ConditionalExpression condition;
            Expression expression;
            bool trueBool;
            bool falseBool;

            if ((condition = node.Left as ConditionalExpression) == null)
                return false;

            if (!condition.IfTrue.TryGetConstantBoolValue(out trueBool)
                || !condition.IfFalse.TryGetConstantBoolValue(out falseBool))
                return false;

            if (!trueBool || falseBool)
                return false;

            if ((subquery = condition.Test as SelectExpression) == null)
                return false;

            if (subquery.Projection == null || subquery.Projection.Count != 1 || (subquery.Type != typeof(bool) && subquery.Type != typeof(bool?)))
                return false;

            expression = subquery.Projection[0];
            if (expression.Type != typeof(bool) && expression.Type != typeof(bool?))
                return false;

            replacement = node.Update(subquery, node.Conversion, node.Right);
            return true;
        }

        /// <summary>
        /// For == or != between an enum property stored as a string and an integer constant, the
        /// constant is replaced by a DbConstantExpression holding the enum member (Enum.ToObject),
        /// with kind EnumAsString and the manifest's default string type. For example, Status == 2
        /// becomes Status == the Status member whose value is 2. Convert.ToInt32 throws
        /// OverflowException for values outside the int range.
        /// </summary>
        private BinaryExpression TryExtractConstantIntegerValueFromEnum(BinaryExpression node)
        {
            if (!node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals))
                return node;

            Expression rightExpression = node.Right;
            object value;

            if (!rightExpression.TryGetConstantValue(out value))
                return node;

            if (!rightExpression.Type.IsIntegerType())
                return node;

            DbPropertyExpression left = node.Left.RemoveCastAndNullable() as DbPropertyExpression;
            if (left == null)
                return node;

            Type leftType = left.Type.GetNonNullableType();
            if (!leftType.IsEnum)
                return node;

            // Enum properties whose storage kind is not String keep their integer comparison
            // untouched.
            if (left.PrimitiveTypeKind != PrimitiveTypeKind.String)
                return node;

            int intValue = Convert.ToInt32(value);

            var replacement = DbConstantExpression.CreateInstance(Enum.ToObject(leftType, intValue), PrimitiveTypeKind.EnumAsString, this.ProviderManifest.DefaultStringType, rightExpression.Type);

            return node.Update(node.Left, node.Conversion, replacement);
        }

        /// <summary>
        /// SQL functions without a schema whose names appear in _aggregateFunctions become Edm
        /// aggregate nodes. All other functions become store functions that keep schema, name, CLR
        /// type and type information. The arguments are copied unvisited; the cast to
        /// DbFunctionExpression sends either node through Visit(DbFunctionExpression), which visits
        /// the arguments and applies Edm conversions.
        /// </summary>
        virtual public Expression Visit(SqlFunctionExpression node)
        {
            DbStoreFunctionExpression storeFunction;
            DbEdmFunctionExpression edmFunction;
            PrimitiveTypeKind primitiveKind;
            int databaseSpecificType;
            primitiveKind = VisitPrimitiveTypeKind(node, out databaseSpecificType);

            string aggregateFuncName;
            if (string.IsNullOrEmpty(node.Schema) && _aggregateFunctions.TryGetValue(node.FunctionName, out aggregateFuncName))
            {
                edmFunction = DbEdmFunctionExpression.CreateInstance("Edm", aggregateFuncName, primitiveKind);
                edmFunction.IsAggregate = true;
                edmFunction.Arguments.AddRange(node.Arguments);
                return this.Visit((DbFunctionExpression)edmFunction);
            }

            storeFunction = DbStoreFunctionExpression.CreateInstance();
            storeFunction.PrimitiveTypeKind = primitiveKind;
            storeFunction.DatabaseSpecificType = databaseSpecificType;
            storeFunction.OriginalClrType = node.Type;
            storeFunction.SchemaName = node.Schema;
            storeFunction.FunctionName = node.FunctionName;
            storeFunction.Arguments.AddRange(node.Arguments);

            return this.Visit((DbFunctionExpression)storeFunction);
        }

        /// <summary>
        /// Edm Contains, StartsWith and EndsWith always go through the extended step, which only
        /// normalizes their arguments and returns true. The caller passes the function itself as
        /// replacement, so the plain LIKE conversion then runs on the normalized node. Other
        /// functions try concat, IndexOf and Substring conversion in that order, stopping at the
        /// first match.
        /// </summary>
        private bool TryConvertEdmFunctionToExpression(DbEdmFunctionExpression function, ref Expression replacement)
        {
            if (TryConvertExtendedStringMatchingFunctionToLike(function, ref replacement))
            {
                DbEdmFunctionExpression nestedFunction = replacement as DbEdmFunctionExpression;
                if (nestedFunction != null)
                    TryConvertStringMathingFunctionToLike(nestedFunction, ref replacement);
                return true;
            }
            return TryConvertStringMathingFunctionToLike(function, ref replacement)
                || TryConvertConcat(function, ref replacement)
                || TryConvertIndexOf(function, ref replacement)
                || TryConvertSubstring(function, ref replacement);
        }

        /// <summary>
        /// Accepts two or three arguments and throws NotSupportedException for any other count. A
        /// third argument must be a constant StringComparison. The ignore-case values wrap both
        /// string arguments in the same case-folding function, and then the comparison argument is
        /// removed. For example, Contains(Name, "ab", OrdinalIgnoreCase) becomes
        /// Contains(ToUpperInvariant(Name), ToUpperInvariant("ab")).
        /// </summary>
        private bool TryConvertExtendedStringMatchingFunctionToLike(IDbEdmFunctionExpression function, ref Expression replacement)
        {
            if (function.NamespaceName != "Edm")
            {
                return false;
            }
            if (function.FunctionName != "Contains" && function.FunctionName != "StartsWith" && function.FunctionName != "EndsWith")
            {
                return false;
            }

            if (function.Arguments.Count < 2 || function.Arguments.Count > 3)
            {
                throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + function.FunctionName + "'");
            }

            if (function.Arguments.Count == 3)
            {
                Expression argument0 = function.Arguments.First();
                Expression comparisonConstant = function.Arguments.Last();

                if (comparisonConstant.Type != typeof(StringComparison) && comparisonConstant.Type != typeof(StringComparison?))
                {
                    throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + function.FunctionName + "'");
                }

                StringComparison comparisonValue;
                object value;
                if (!comparisonConstant.TryGetConstantValue(out value) || !(value is StringComparison))
                {
                    throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + function.FunctionName + "'");
                }
                comparisonValue = (StringComparison)value;

                // Case-sensitive comparison values leave the arguments as they are; only the
                // StringComparison argument is dropped.
                switch (comparisonValue)
                {
                    case StringComparison.CurrentCultureIgnoreCase:
                    case StringComparison.InvariantCultureIgnoreCase:
                    case StringComparison.OrdinalIgnoreCase:
                        bool useToUpperCaseInsensitiveFunction = UseToUpperCaseInsensitiveFunction(argument0, function.Arguments[1]);
                        function.Arguments[0] = GetCaseInsensitiveFunction(function.Arguments[0], useToUpperCaseInsensitiveFunction);
                        function.Arguments[1] = GetCaseInsensitiveFunction(function.Arguments[1], useToUpperCaseInsensitiveFunction);
                        break;
                }
                function.Arguments.Remove(comparisonConstant);
            }

            return true;
        }

        /// <summary>
        /// Handles the Edm function "SSharp.StringConcatUnary" with two to five arguments and
        /// throws NotSupportedException otherwise. The trailing arguments are classified by type as
        /// start index, count and StringComparison. The first argument is wrapped in Substring
        /// calls for start and count, the extra arguments are removed, and the result is the
        /// function minus one.
        /// </summary>
        private bool TryConvertConcat(IDbEdmFunctionExpression function, ref Expression replacement)
        {
            if (function.NamespaceName != "Edm" || function.FunctionName != "SSharp.StringConcatUnary")
            {
                return false;
            }

            if (function.Arguments.Count < 2 || function.Arguments.Count > 5)
            {
                throw new NotSupportedException();
            }

            Expression length = function.Arguments[0];
            Expression endIndex = function.Arguments.Last();

            Expression startIndex = null;
            Expression count = null;
            Expression comparisonConstant = null;

            // With three arguments, an int third argument is a start index and a StringComparison
            // is a comparison; any other type is rejected.
            if (function.Arguments.Count == 3)
            {
                if (endIndex.Type == typeof(int) || endIndex.Type == typeof(int?))
                {
                    startIndex = endIndex;
                }
                else if (endIndex.Type == typeof(StringComparison) || endIndex.Type == typeof(StringComparison?))
                {
                    comparisonConstant = endIndex;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            else if (function.Arguments.Count == 4)
            {
                if (endIndex.Type == typeof(int) || endIndex.Type == typeof(int?))
                {
                    count = endIndex;
                }
                else if (endIndex.Type == typeof(StringComparison) || endIndex.Type == typeof(StringComparison?))
                {
                    comparisonConstant = endIndex;
                }
                else
                {
                    throw new NotSupportedException();
                }
                startIndex = function.Arguments[2];
                if (startIndex.Type != typeof(int) && startIndex.Type != typeof(int?))
                {
                    throw new NotSupportedException();
                }
            }
            else if (function.Arguments.Count == 5)
            {
                startIndex = function.Arguments[2];
                count = function.Arguments[3];
                comparisonConstant = endIndex;
                if ((startIndex.Type != typeof(int) && startIndex.Type != typeof(int?)) || (count.Type != typeof(int) && count.Type != typeof(int?)) || (comparisonConstant.Type != typeof(StringComparison) && comparisonConstant.Type != typeof(StringComparison?)))
                {
                    throw new NotSupportedException();
                }
            }

            // The start index is shifted by one before it goes into Substring. For example, F(s,
            // v, 2) becomes F(Substring(s, 2 + 1), v) - 1, and the new Substring inherits s's
            // database-specific type.
            if (startIndex != null)
            {
                DbEdmFunctionExpression substringFunction = DbEdmFunctionExpression.CreateInstance("Edm"
                    , "Substring"
                    , PrimitiveTypeKind.String);
                substringFunction.Arguments.Add(function.Arguments[0]);
                DbConstantExpression increment = DbConstantExpression.CreateInstance(1, PrimitiveTypeKind.Int32, DbPrimitiveTypeExpression.DefaultDatabaseSpecificType, typeof(int));
                BinaryExpression startIndexIncremented = ExpressionFactory.MakeBinary(ExpressionType.Add, startIndex, increment);
                substringFunction.Arguments.Add(startIndexIncremented);
                var functionUsage = function.Arguments[0] as IPrimitiveTypeUsage;
                if (functionUsage != null)
                {
                    substringFunction.DatabaseSpecificType = functionUsage.DatabaseSpecificType;
                }
                function.Arguments[0] = substringFunction;
            }

            // A count wraps the current first argument, which may already be the start-index
            // Substring, in Substring(arg, 1, count).
            if (count != null)
            {
                DbConstantExpression increment = DbConstantExpression.CreateInstance(1, PrimitiveTypeKind.Int32, DbPrimitiveTypeExpression.DefaultDatabaseSpecificType, typeof(int));
                DbEdmFunctionExpression substringFunction = DbEdmFunctionExpression.CreateInstance("Edm"
                    , "Substring"
                    , PrimitiveTypeKind.String);
                substringFunction.Arguments.Add(function.Arguments[0]);
                substringFunction.Arguments.Add(increment);
                substringFunction.Arguments.Add(count);
                var functionUsage = function.Arguments[0] as IPrimitiveTypeUsage;
                if (functionUsage != null)
                {
                    substringFunction.DatabaseSpecificType = functionUsage.DatabaseSpecificType;
                }
                function.Arguments[0] = substringFunction;
            }

            if (comparisonConstant != null)
            {
                StringComparison comparisonValue;
                object value;
                if (!comparisonConstant.TryGetConstantValue(out value) || !(value is StringComparison))
                {
                    throw new NotSupportedException();
                }
                comparisonValue = (StringComparison)value;

                switch (comparisonValue)
                {
                    case StringComparison.CurrentCultureIgnoreCase:
                    case StringComparison.InvariantCultureIgnoreCase:
                    case StringComparison.OrdinalIgnoreCase:
                        // The upper/lower choice is made from the original first argument saved
                        // before the Substring wrapping, together with the second argument.
                        bool useToUpperCaseInsensitiveFunction = UseToUpperCaseInsensitiveFunction(length, function.Arguments[1]);
                        function.Arguments[0] = GetCaseInsensitiveFunction(function.Arguments[0], useToUpperCaseInsensitiveFunction);
                        function.Arguments[1] = GetCaseInsensitiveFunction(function.Arguments[1], useToUpperCaseInsensitiveFunction);
                        break;
                }
            }

            // The extra arguments are removed by reference, leaving only the (possibly wrapped)
            // string and the searched value before the subtraction is built.
            if (comparisonConstant != null)
                function.Arguments.Remove(comparisonConstant);
            if (count != null)
                function.Arguments.Remove(count);
            if (startIndex != null)
                function.Arguments.Remove(startIndex);

            replacement = ExpressionFactory.MakeBinary(ExpressionType.Subtract, function, DbConstantExpression.CreateInstance(1, PrimitiveTypeKind.Int32, DbPrimitiveTypeExpression.DefaultDatabaseSpecificType, typeof(int)));

            return true;
        }

        /// <summary>
        /// Handles the Edm function "SSharp.StringIndexOf" with two or three arguments and throws
        /// NotSupportedException otherwise. An ignore-case StringComparison third argument
        /// case-folds both of the first two arguments. The replacement is an Equal binary of those
        /// two arguments.
        /// </summary>
        private bool TryConvertIndexOf(IDbEdmFunctionExpression function, ref Expression replacement)
        {
            if (function.NamespaceName != "Edm" || function.FunctionName != "SSharp.StringIndexOf")
            {
                return false;
            }

            if (function.Arguments.Count < 2 || function.Arguments.Count > 3)
            {
                throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + "IndexOf'");
            }

            Expression argument0 = function.Arguments[0];
            Expression argument1 = function.Arguments[1];

            if (function.Arguments.Count == 3)
            {
                Expression comparisonConstant = function.Arguments.Last();

                if (comparisonConstant.Type != typeof(StringComparison) && comparisonConstant.Type != typeof(StringComparison?))
                {
                    throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + "IndexOf'");
                }

                StringComparison comparisonValue;
                object value;
                if (!comparisonConstant.TryGetConstantValue(out value) || !(value is StringComparison))
                {
                    throw new NotSupportedException(Res.GetString("StringMethodsOverloadsNotSupported") + "IndexOf'");
                }
                comparisonValue = (StringComparison)value;

                switch (comparisonValue)
                {
                    case StringComparison.CurrentCultureIgnoreCase:
                    case StringComparison.InvariantCultureIgnoreCase:
                    case StringComparison.OrdinalIgnoreCase:
                        bool useToUpperCaseInsensitiveFunction = UseToUpperCaseInsensitiveFunction(argument0, argument1);
                        argument0 = GetCaseInsensitiveFunction(argument0, useToUpperCaseInsensitiveFunction);
                        argument1 = GetCaseInsensitiveFunction(argument1, useToUpperCaseInsensitiveFunction);
                        break;
                }
            }

            replacement = ExpressionFactory.MakeBinary(ExpressionType.Equal, argument0, argument1);
            return true;
        }

        /// <summary>
        /// Shifts the start argument of an Edm Substring by one, in place, and returns the same
        /// function node as the replacement.
        /// </summary>
        private bool TryConvertSubstring(IDbEdmFunctionExpression function, ref Expression replacement)
        {
            if (function.NamespaceName != "Edm" || function.FunctionName != "Substring")
            {
                return false;
            }
            Expression startIndex = function.Arguments[1];
            DbConstantExpression increment = DbConstantExpression.CreateInstance(1, PrimitiveTypeKind.Int32, DbPrimitiveTypeExpression.DefaultDatabaseSpecificType, typeof(int));
            BinaryExpression startIndexIncremented = ExpressionFactory.MakeBinary(ExpressionType.Add, startIndex, increment);
            function.Arguments[1] = startIndexIncremented;
            replacement = function;
            return true;
        }

        /// <summary>
        /// Strips a Convert from each operand. A Convert whose operand has the same non-nullable
        /// type is forgotten, while one that changes the type is remembered. The side with a value
        /// converter is looked for on the left first and then on the right, and if the opposite
        /// side is a parameter or constant, the converter's mapping is applied to it. The node
        /// itself is always returned unchanged; only the constant or parameter is mutated.
        /// </summary>
        private BinaryExpression TryNormalizeNullComparison(BinaryExpression node)
        {
            if (!node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals, DbExpressionKind.GreaterThan, DbExpressionKind.GreaterThanOrEquals, DbExpressionKind.LessThan, DbExpressionKind.LessThanOrEquals, DbExpressionKind.Coalesce))
            {
                return node;
            }

            Expression left = node.Left;
            Expression right = node.Right;
            UnaryExpression convert1 = left as UnaryExpression;
            if (convert1 != null && convert1.NodeType == ExpressionType.Convert)
            {
                left = convert1.Operand;
                // For example, Convert(intColumn → int?) has the same non-nullable type, so it
                // does not block converting the constant's value later.
                if (left.Type.GetNonNullableType() == convert1.Type.GetNonNullableType())
                {
                    convert1 = null;
                }
            }
            else
            {
                convert1 = null;
            }
            UnaryExpression convert2 = right as UnaryExpression;
            if (convert2 != null && convert2.NodeType == ExpressionType.Convert)
            {
                right = convert2.Operand;
                if (right.Type.GetNonNullableType() == convert2.Type.GetNonNullableType())
                {
                    convert2 = null;
                }
            }
            else
            {
                convert2 = null;
            }

            Expression constantOrParameter = null;
            ValueConverter valueConverter;
            IProperty property;
            valueConverter = GetValueConverter(left, out property);
            UnaryExpression constantOrParameterConvert = null;
            UnaryExpression nonConstantOrParameterConvert = null;
            if (valueConverter != null)
            {
                if (right is DbParameterReferenceExpression || right is DbConstantExpression)
                {
                    constantOrParameter = right;
                    constantOrParameterConvert = convert2;
                    nonConstantOrParameterConvert = convert1;
                }
            }
            else
            {
                valueConverter = GetValueConverter(right, out property);
                if (valueConverter == null)
                    return node;

                if (left is DbParameterReferenceExpression || left is DbConstantExpression)
                {
                    constantOrParameter = left;
                    constantOrParameterConvert = convert1;
                    nonConstantOrParameterConvert = convert2;
                }
            }
            if (constantOrParameter != null)
                this.ProcessConvertedConstantExpression(valueConverter, property, constantOrParameter, constantOrParameterConvert, nonConstantOrParameterConvert);

            return node;
        }

        /// <summary>
        /// Arrays are processed element by element. A parameter takes its kind, database type and
        /// mapping from the property's mapping cloned with the converter. A constant takes the kind
        /// and type, and its value is converted to the provider value only when it is non-null, no
        /// type-changing Convert is on either side, and it was not already converted. The
        /// ValueConverted flag stops a double conversion when the same constant is reached twice.
        /// Every path returns null.
        /// </summary>
        private Expression ProcessConvertedConstantExpression(ValueConverter valueConverter, IProperty property, Expression constantOrParameter, UnaryExpression constantOrParameterConvert, UnaryExpression nonConstantOrParameterConvert)
        {
            NewArrayExpression newArrayExpression;
            if ((newArrayExpression = constantOrParameter as NewArrayExpression) != null)
            {
                foreach (var newArrayItem in newArrayExpression.Expressions)
                {
                    this.ProcessConvertedConstantExpression(valueConverter, property, newArrayItem, constantOrParameterConvert, nonConstantOrParameterConvert);
                }
                return null;
            }

            DbParameterReferenceExpression parameter = constantOrParameter as DbParameterReferenceExpression;
            DbConstantExpression constant = constantOrParameter as DbConstantExpression;
            if (parameter == null && constant == null)
            {
                return null;
            }

            PrimitiveTypeMapping mapping = (PrimitiveTypeMapping)((CoreTypeMapping)this.ProviderManifest.GetMapping(property)).Clone(valueConverter);
            if (parameter != null)
            {
                parameter.PrimitiveTypeKind = mapping.PrimitiveTypeKind;
                parameter.DatabaseSpecificType = mapping.DatabaseSpecificType;
                parameter.Mapping = mapping;
            }
            else
            {
                if (constant.Value != null && nonConstantOrParameterConvert == null && constantOrParameterConvert == null && !constant.ValueConverted)
                {
                    constant.Value = (object) valueConverter.ConvertToProvider.Invoke(constant.Value);
                    constant.ValueConverted = true;
                }
                constant.PrimitiveTypeKind = mapping.PrimitiveTypeKind;
                constant.DatabaseSpecificType = mapping.DatabaseSpecificType;
            }
            return null;
        }

        /// <summary>
        /// Only a ColumnExpression with a mapped property can yield a converter; every other node
        /// yields null with a null property.
        /// </summary>
        private ValueConverter GetValueConverter(Expression expression, out IProperty property)
        {
            property = null;

            if (expression == null)
                return null;

            ColumnExpression column = expression as ColumnExpression;

            if (column != null)
                property = column.Property;

            if (property == null)
                return null;

            return EntityMetadataExtensions.GetCorrectValueConverter(property);
        }

        /// <summary>
        /// Both children are visited first. AndAlso/OrElse with plain bool operands become And/Or.
        /// And/Or with integer operands become the Edm functions "SSharp.BitAnd"/"SSharp.BitOr",
        /// which are returned directly without ProcessComparisonExpression; for example, flags
        /// &amp; 4 becomes SSharp.BitAnd(flags, 4).
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression node)
        {
            ExpressionType operation = node.NodeType;
            Expression leftVisited = this.Visit(node.Left);
            Expression rightVisited = this.Visit(node.Right);
            LambdaExpression conversionVisited = base.VisitAndConvert<LambdaExpression>(node.Conversion, "Binary");

            if (operation == ExpressionType.AndAlso || operation == ExpressionType.OrElse)
            {
                // Operands of type bool? keep AndAlso/OrElse, because both types must be exactly
                // bool.
                if (leftVisited.Type == typeof(bool) && rightVisited.Type == typeof(bool))
                {
                    operation = operation == ExpressionType.AndAlso ? ExpressionType.And : ExpressionType.Or;
                }
            }
            else if (operation == ExpressionType.And || operation == ExpressionType.Or)
            {
                if (leftVisited.Type.IsIntegerType() && rightVisited.Type.IsIntegerType())
                {
                    PrimitiveTypeKind type = node.Type.ToPrimitiveTypeKind();
                    string funcName = operation == ExpressionType.And ? "SSharp.BitAnd" : "SSharp.BitOr";
                    DbEdmFunctionExpression bitFunctionExpr = DbEdmFunctionExpression.CreateInstance("Edm", funcName, type);
                    bitFunctionExpr.Arguments.Add(leftVisited);
                    bitFunctionExpr.Arguments.Add(rightVisited);
                    return bitFunctionExpr;
                }
            }

            BinaryExpression binary = ExpressionFactory.MakeBinary(operation, leftVisited, rightVisited, node.IsLiftedToNull, node.Method, conversionVisited);
            return this.ProcessComparisonExpression(binary);
        }

        /// <summary>
        /// For ==/!= with a constant or parameter on the left and something else on the right, the
        /// operands are swapped so that later steps, which look for constants on the right, match.
        /// The swap uses Expression.MakeBinary with no method or conversion.
        /// </summary>
        protected virtual Expression ProcessComparisonExpression(BinaryExpression node)
        {
            if (node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals) && node.Left.Is(DbExpressionKind.Constant, DbExpressionKind.ParameterReference) && !node.Right.Is(DbExpressionKind.Constant, DbExpressionKind.ParameterReference))
            {
                node = Expression.MakeBinary(node.NodeType, node.Right, node.Left);
            }

            // And/Or over bool or bool? operands is rebuilt through ExpressionFactory before the
            // normalizations below run.
            if (node.NodeType == ExpressionType.And || node.NodeType == ExpressionType.Or)
            {
                if (node.Left.Type == typeof(bool) || node.Left.Type == typeof(bool?))
                {
                    if (node.Right.Type == typeof(bool) || node.Right.Type == typeof(bool?))
                    {
                        if (node.NodeType == ExpressionType.And)
                        {
                            node = ExpressionFactory.And(node.Left, node.Right);
                        }
                        else {
                            node = ExpressionFactory.Or(node.Left, node.Right);
                        }
                    }
                }
            }

            // Converter handling runs before the folds, so any constants they keep already hold
            // provider values. The three folds are tried in order and the first success returns;
            // the enum constant rewrite applies only when none matched.
            node = TryNormalizeNullComparison(node);

            Expression replacement = node;
            if (TrySimplifyLikeComparison(node, ref replacement))
                return replacement;

            if (TrySimplifyAndOrWithBoolExpressionOperand(node, ref replacement))
                return replacement;

            if (TrySimplifyEqualsBool(node, ref replacement))
                return replacement;

            node = TryExtractConstantIntegerValueFromEnum(node);
            return node;
        }

        /// <summary>
        /// Wraps argument and pattern in the same case-folding function and mutates the LIKE node
        /// in place.
        /// </summary>
        protected virtual DbLikeExpression CaseInsensitiveLikeProcessing(DbLikeExpression like)
        {
            Expression argument = like.Argument;
            Expression pattern = like.Pattern;
            bool useToUpperCaseInsensitiveFunction = UseToUpperCaseInsensitiveFunction(argument, pattern);
            argument = GetCaseInsensitiveFunction(argument, useToUpperCaseInsensitiveFunction);
            pattern = GetCaseInsensitiveFunction(pattern, useToUpperCaseInsensitiveFunction);
            like.Argument = argument;
            like.Pattern = pattern;
            return like;
        }

        /// <summary>
        /// Returns false, meaning lower case, when either side is already an Edm ToLowerInvariant
        /// call, so both sides fold the same way and the existing call is reused. Otherwise it
        /// returns true, meaning upper case.
        /// </summary>
        protected bool UseToUpperCaseInsensitiveFunction(Expression leftExpression, Expression rightExpression)
        {
            if (leftExpression.Is(DbExpressionKind.Function))
            {
                IDbEdmFunctionExpression function = leftExpression as IDbEdmFunctionExpression;
                if (function != null && function.NamespaceName == "Edm" && function.FunctionName == "ToLowerInvariant")
                {
                    return false;
                }
            }
            if (rightExpression.Is(DbExpressionKind.Function))
            {
                IDbEdmFunctionExpression function = rightExpression as IDbEdmFunctionExpression;
                if (function != null && function.NamespaceName == "Edm" && function.FunctionName == "ToLowerInvariant")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only on Query trees, with the CaseInsensitiveComparison option on, for ==/!= where
        /// both operands report String type usage. Both operands are wrapped in the chosen
        /// case-folding function, and the rebuilt node is returned through both ref parameters.
        /// </summary>
        protected void ApplyCaseInsensitiveComparison(ref BinaryExpression node, ref Expression result)
        {
            if (this.CommandTreeKind != DbCommandTreeKind.Query)
                return;
            if (!EntityConfig.QueryOptions.CaseInsensitiveComparison)
                return;
            if (!node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals))
                return;
            IPrimitiveTypeUsage leftUsage = node.Left.GetTypeUsage();
            IPrimitiveTypeUsage rightUsage = node.Right.GetTypeUsage();
            if (leftUsage == null || rightUsage == null)
                return;
            if (leftUsage.PrimitiveTypeKind != PrimitiveTypeKind.String || rightUsage.PrimitiveTypeKind != PrimitiveTypeKind.String)
                return;
            bool useToUpperCaseInsensitiveFunction = this.UseToUpperCaseInsensitiveFunction(node.Left, node.Right);
            DbEdmFunctionExpression leftFunction = this.GetCaseInsensitiveFunction(node.Left, useToUpperCaseInsensitiveFunction);
            DbEdmFunctionExpression rightFunction = this.GetCaseInsensitiveFunction(node.Right, useToUpperCaseInsensitiveFunction);
            node = node.Update(leftFunction, node.Conversion, rightFunction);
            result = node;
        }

        /// <summary>
        /// An operand that is already the chosen Edm function is returned as is, which avoids a
        /// double wrap. A new function copies its argument's database-specific type when the
        /// argument has type usage.
        /// </summary>
        protected DbEdmFunctionExpression GetCaseInsensitiveFunction(Expression expression, bool toUpperCase)
        {
            string functionName = toUpperCase ? "ToUpperInvariant" : "ToLowerInvariant";
            if (expression.Is(DbExpressionKind.Function))
            {
                IDbEdmFunctionExpression function = expression as IDbEdmFunctionExpression;
                if (function != null && function.NamespaceName == "Edm" && function.FunctionName == functionName)
                {
                    return (DbEdmFunctionExpression)function;
                }
            }
            var function1 = DbEdmFunctionExpression.CreateInstance("Edm", functionName, PrimitiveTypeKind.String);
            function1.Arguments.Add(expression);
            IPrimitiveTypeUsage tu = expression as IPrimitiveTypeUsage;
            if (tu != null)
                function1.DatabaseSpecificType = tu.DatabaseSpecificType;
            return function1;
        }

        /// <summary>
        /// A null value becomes a DbNullExpression typed from the node. A char value is stored as a
        /// one-character string, so 'x' becomes "x", while the kind computed for the char is kept.
        /// </summary>
        protected override Expression VisitConstant(ConstantExpression node)
        {
            int databaseSpecificType;
            PrimitiveTypeKind primitiveKind = VisitPrimitiveTypeKind(node, out databaseSpecificType);

            Type type = node.Type;
            if (node.Value == null)
            {
                return new DbNullExpression(primitiveKind, databaseSpecificType, type);
            }

            DbConstantExpression constant = DbConstantExpression.CreateInstance(node.Value, primitiveKind, databaseSpecificType, type);
            if (constant.Value is char)
            {
                constant.Value = ((char)constant.Value).ToString();
            }
            return constant;
        }

        /// <summary>
        /// When the parameter's type yields the Default kind and the default database type, a
        /// constructed generic type with one type argument takes its kind from that argument. For
        /// example, IEnumerable&lt;int&gt; gets the kind of int.
        /// </summary>
        protected override Expression VisitParameter(ParameterExpression node)
        {
            DbParameterReferenceExpression parameterReference = null;

            if (parameterReference == null)
            {
                PrimitiveTypeKind primitiveKind;
                Type type;
                Type[] groupArgs;
                int databaseSpecificType;
                primitiveKind = VisitPrimitiveTypeKind(node, out databaseSpecificType);
                if (primitiveKind == PrimitiveTypeKind.Default && databaseSpecificType == DbPrimitiveTypeExpression.DefaultDatabaseSpecificType)
                {
                    type = node.Type;
                    if (type.IsConstructedGenericType)
                    {
                        groupArgs = type.GetGenericArguments();
                        if (groupArgs.Length == 1)
                        {
                            primitiveKind = groupArgs[0].ToPrimitiveTypeKind();
                        }
                    }
                }

                // resolve parameter
                parameterReference = new DbParameterReferenceExpression(node.Name, primitiveKind, databaseSpecificType, node.Type);
            }

            return parameterReference;
        }

        /// <summary>
        /// Each argument is visited, and changed arguments are written back into the node's own
        /// argument list. Edm functions then go through TryConvertEdmFunctionToExpression, so the
        /// result may be a LIKE, a binary or the same function. Store functions are returned with
        /// only their arguments visited.
        /// </summary>
        virtual public Expression Visit(DbFunctionExpression node)
        {
            int i;
            Expression argument;
            Expression visitedExpr;
            DbEdmFunctionExpression edmFunction;
            Expression result;
            DbFunctionExpression returnVal;
            int databaseSpecificType;
            VisitPrimitiveTypeKind(node, out databaseSpecificType);

            returnVal = node;

            for (i = 0; i < node.Arguments.Count; i++)
            {
                argument = node.Arguments[i];
                visitedExpr = VisitExpression(argument);
                if (argument != visitedExpr)
                {
                    node.Arguments[i] = visitedExpr;
                }
            }
            returnVal.DatabaseSpecificType = databaseSpecificType;
            result = node;
            edmFunction = result as DbEdmFunctionExpression;
            if (edmFunction != null)
            {
                this.TryConvertEdmFunctionToExpression(edmFunction, ref result);
                return result;
            }
            return result;
        }

        protected virtual Expression ProcessCastExpression(DbCastExpression dbCastExpr)
        {
            return dbCastExpr;
        }

        #endregion

        /// <summary>
        /// Sets IsPredicateVisiting to true for the duration of the visit so that overrides can
        /// tell predicate context, and sets it to false afterwards.
        /// </summary>
        public Expression VisitPredicate(Expression expression)
        {
            this.IsPredicateVisiting = true;
            Expression result = this.VisitExpression(expression);
            this.IsPredicateVisiting = false;
            return result;
        }

        public Expression VisitExpression(Expression expression)
        {
            return this.Visit(expression);
        }

        /// <summary>
        /// Returns a new list in input order; the given list is not modified.
        /// </summary>
        public List<Expression> VisitExpressionList(IList<Expression> list)
        {
            List<Expression> ret = new List<Expression>();
            foreach (Expression expression in list)
            {
                ret.Add(VisitExpression(expression));
            }
            return ret;
        }

        /// <summary>
        /// Nodes that carry type usage report their own kind and database type. Any other node
        /// derives its kind from its CLR type and gets the default database type.
        /// </summary>
        protected virtual PrimitiveTypeKind VisitPrimitiveTypeKind(Expression expression, out int databaseSpecificType)
        {
            PrimitiveTypeKind primitiveKind;
            var primitiveTypeUsage = expression as IPrimitiveTypeUsage;
            if (primitiveTypeUsage != null)
            {
                primitiveKind = primitiveTypeUsage.PrimitiveTypeKind;
                databaseSpecificType = primitiveTypeUsage.DatabaseSpecificType;
            }
            else
            {
                primitiveKind = expression.Type.ToPrimitiveTypeKind();
                databaseSpecificType = DbPrimitiveTypeExpression.DefaultDatabaseSpecificType;
            }
            return primitiveKind;
        }

        /// <summary>
        /// Turns comparisons of two-argument functions into LIKE. "SSharp.StringConcatUnary"(p, s)
        /// == 0 becomes s LIKE p + '%', and the same function &gt; -1 becomes s LIKE '%' + p + '%'.
        /// The constant must have exactly the text "0" or "-1". The second function argument is the
        /// LIKE target and the first is the pattern value.
        /// </summary>
        protected void TryTransformToLike(BinaryExpression node, ref Expression result)
        {
            if (!node.Is(DbExpressionKind.Equals, DbExpressionKind.GreaterThan))
            {
                return;
            }

            if (!node.Left.Is(DbExpressionKind.Function))
            {
                return;
            }
            DbFunctionExpression function = node.Left as DbFunctionExpression;
            if (function == null || function.Arguments.Count != 2)
            {
                return;
            }
            LikeType likeType = LikeType.None;
            switch (DbExpressionKindConverter.FromExpression(node))
            {
                case DbExpressionKind.Equals:
                    if (function.FunctionName == "SSharp.StringConcatUnary")
                    {
                        likeType = LikeType.StartsWith;
                    }
                    else if (function.FunctionName == "SSharp.StringEndsWith")
                    {
                        likeType = LikeType.EndsWith;
                    }
                    break;
                case DbExpressionKind.GreaterThan:
                    if (function.FunctionName == "SSharp.StringConcatUnary")
                    {
                        likeType = LikeType.Contains;
                    }
                    break;
            }
            if (likeType == LikeType.None)
            {
                return;
            }

            if (likeType == LikeType.StartsWith || likeType == LikeType.Contains)
            {
                if (!node.Right.Is(DbExpressionKind.Constant))
                {
                    return;
                }
                DbConstantExpression right = (DbConstantExpression)node.Right;
                if (right.Value == null)
                {
                    return;
                }
                string s = right.Value.ToString();
                switch (likeType)
                {
                    case LikeType.StartsWith:
                        if (s != "0")
                            return;
                        break;
                    case LikeType.Contains:
                        if (s != "-1")
                            return;
                        break;
                }
            }

            Expression left = function.Arguments[0];
            Expression right1 = function.Arguments[1];

            // A StartsWith match whose two arguments are both Substring calls becomes an EndsWith
            // LIKE on the strings inside those calls.
            if (likeType == LikeType.StartsWith && left.Is(DbExpressionKind.Function) && right1.Is(DbExpressionKind.Function))
            {
                DbEdmFunctionExpression substr1 = left as DbEdmFunctionExpression;
                DbEdmFunctionExpression substr2 = right1 as DbEdmFunctionExpression;
                if (substr1.FunctionName == "Substring" && substr2.FunctionName == "Substring")
                {
                    likeType = LikeType.EndsWith;
                    left = substr1.Arguments[0];
                    right1 = substr2.Arguments[0];
                    DbLikeExpression like = ConvertToLikeExpression(right1, left, likeType);
                    result = like;
                    return;
                }
            }

            if (likeType != LikeType.StartsWith && likeType != LikeType.Contains)
            {
                return;
            }

            DbLikeExpression like1 = ConvertToLikeExpression(right1, left, likeType);

            result = like1;
        }

        /// <summary>
        /// A non-empty string constant gets the wildcards spliced into its own text in place; for
        /// example, Contains with "ab" becomes "%ab%". Any other value, including an empty string,
        /// is wrapped in Concat: StartsWith gives Concat(p, '%'), Contains gives Concat('%',
        /// Concat(p, '%')), and EndsWith gives Concat('%', p). The escape expression starts as a
        /// null expression.
        /// </summary>
        protected virtual DbLikeExpression ConvertToLikeExpression(Expression target, Expression value, LikeType likeType)
        {
            Expression escapeExpression = new DbNullExpression();

            // string constants allow easy 'value in pattern' construction
            Expression pattern = value;
            {
                if (pattern.Is(DbExpressionKind.Constant))
                {
                    DbConstantExpression constPattern = (DbConstantExpression)pattern;
                    string text = constPattern.Value as string;
                    if (!string.IsNullOrEmpty(text))
                    {
                        switch (likeType)
                        {
                            case LikeType.StartsWith:
                                text = text + "%";
                                break;
                            case LikeType.Contains:
                                text = "%" + text + "%";
                                break;
                            case LikeType.EndsWith:
                                text = "%" + text;
                                break;
                        }
                        constPattern.Value = text;
                        return CreateLikeExpression(target, pattern, escapeExpression);
                    }
                }
            }

            // dynamic values need more complex pattern
            var func = DbEdmFunctionExpression.CreateInstance("Edm", "Concat", PrimitiveTypeKind.String);
            var wildcard = DbConstantExpression.CreateInstance("%", PrimitiveTypeKind.String, ProviderManifest.DefaultStringType, typeof(string));
            switch (likeType)
            {
                case LikeType.StartsWith:
                    func.Arguments.Add(pattern);
                    func.Arguments.Add(wildcard);
                    break;
                case LikeType.Contains:
                    func.Arguments.Add(wildcard);
                    var function = DbEdmFunctionExpression.CreateInstance("Edm", "Concat", PrimitiveTypeKind.String);
                    function.Arguments.Add(pattern);
                    function.Arguments.Add(wildcard);
                    func.Arguments.Add(function);
                    break;
                case LikeType.EndsWith:
                    func.Arguments.Add(wildcard);
                    func.Arguments.Add(pattern);
                    break;
            }
            return CreateLikeExpression(target, func, escapeExpression);
        }

        /// <summary>
        /// The global CaseInsensitiveLike option case-folds both sides. NoEscapeLike resets the
        /// escape to a null expression after construction.
        /// </summary>
        protected virtual DbLikeExpression CreateLikeExpression(Expression target, Expression pattern, Expression escape)
        {
            var like = DbLikeExpression.CreateInstance(target, pattern, escape);
            if (EntityConfig.QueryOptions.CaseInsensitiveLike)
            {
                like = CaseInsensitiveLikeProcessing(like);
            }
            if (EntityConfig.QueryOptions.NoEscapeLike)
            {
                like.Escape = new DbNullExpression();
            }

            return like;
        }

        /// <summary>
        /// Matches only a function on the left whose namespace equals ProviderInvariantName and
        /// whose kind is Boolean, compared with a bool DbConstantExpression on the right. "== true"
        /// or "!= false" keeps the function, and the other two forms wrap it in Not.
        /// </summary>
        protected bool TryDetectBooleanFunctionComparison(BinaryExpression node, ref Expression replacement)
        {
            if (!node.Is(DbExpressionKind.Equals, DbExpressionKind.NotEquals))
                return false;

            DbEdmFunctionExpression function = node.Left as DbEdmFunctionExpression;
            if (function == null || function.NamespaceName != this.ProviderInvariantName)
                return false;
            if (function.PrimitiveTypeKind != PrimitiveTypeKind.Boolean)
                return false;

            DbConstantExpression constant = node.Right as DbConstantExpression;
            if (constant == null || !(constant.Value is bool))
                return false;

            if ((node.Is(DbExpressionKind.Equals) && (bool)constant.Value) || (node.Is(DbExpressionKind.NotEquals) && !(bool)constant.Value))
            {
                replacement = function;
            }
            else
            {
                replacement = ExpressionFactory.Not(function);
            }
            return true;
        }

        protected void ApplyCSharpNullComparison(BinaryExpression node, ref Expression result)
        {
        }

        /// <summary>
        /// Returns the right operand's type usage when both sides report String kind, and null
        /// otherwise.
        /// </summary>
        protected IPrimitiveTypeUsage GetCorrespondingStringTypeUsage(Expression left, Expression right)
        {
            if (!IsStringFacets(left.GetTypeUsage()) || !IsStringFacets(right.GetTypeUsage()))
            {
                return null;
            }
            return right.GetTypeUsage();
        }

        protected bool IsStringFacets(IPrimitiveTypeUsage facets)
        {
            if (facets == null)
            {
                return false;
            }
            if (facets.PrimitiveTypeKind != PrimitiveTypeKind.String)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rule as the string variant, using the Binary kind.
        /// </summary>
        protected IPrimitiveTypeUsage GetCorrespondingBinaryTypeUsage(Expression left, Expression right)
        {
            if (!IsBinaryFacets(left.GetTypeUsage()) || !IsBinaryFacets(right.GetTypeUsage()))
            {
                return null;
            }
            return right.GetTypeUsage();
        }

        protected bool IsBinaryFacets(IPrimitiveTypeUsage facets)
        {
            if (facets == null)
            {
                return false;
            }
            if (facets.PrimitiveTypeKind != PrimitiveTypeKind.Binary)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set only by the constructor, through the private setter.
        /// </summary>
        public BaseProviderManifest ProviderManifest
        {
            get { return _providerManifest; }
            private set { this._providerManifest = value; }
        }

        /// <summary>
        /// Starts as the enum's default value until a caller sets it.
        /// </summary>
        public DbCommandTreeKind CommandTreeKind
        {
            get { return this._commandTreeKind; }
            set { this._commandTreeKind = value; }
        }

        /// <summary>
        /// Read through the manifest on each access.
        /// </summary>
        protected ServerStorage Storage
        {
            get { return ProviderManifest.Storage; }
        }

        /// <summary>
        /// Written only by VisitPredicate.
        /// </summary>
        protected bool IsPredicateVisiting
        {
            get { return _isPredicateVisiting; }
            private set { this._isPredicateVisiting = value; }
        }
    }
}
