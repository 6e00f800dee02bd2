// Own code: the base of the providers' tree rewriters (PostgreSqlExpressionRewriter in part 009 derives from it
// under this name). It turns the condition and value expressions of an Entity Framework command tree into the
// provider SQL tree (Devart.Common.Entity) that the DML writers walk; a provider's rewriter adjusts nodes
// through the virtual members.
using System.Collections.Generic;
using System.Data.Metadata.Edm;
using System.Linq;
using Devart.Common.Entity;

namespace Devart.Common.Entity
{
    // The writer a rewriter works for: the server version the SQL is for.
    internal class SqlGenerator
    {
        public SqlGenerator(ServerVersionBase serverVersion)
        {
            ServerVersion = serverVersion;
        }

        public ServerVersionBase ServerVersion { get; private set; }
    }
}

namespace System.Data.Common.CommandTrees
{
    /// <summary>
    /// Turns the condition and value parts of an Entity Framework command tree into provider
    /// SqlExpression nodes. Relational kinds such as Scan, Filter or Join throw
    /// NotSupportedException through Unsupported.
    /// </summary>
    internal abstract class DmlSqlGenerator : DbExpressionVisitor<SqlExpression>
    {
        private readonly SqlGenerator sqlGenerator;
        /// <summary>
        /// Counts parameter references in visit order for one command. ResetState sets it back to
        /// 0; without that call between commands, the positions keep running on.
        /// </summary>
        private int parameterPosition;

        protected DmlSqlGenerator(SqlGenerator sqlGenerator)
        {
            this.sqlGenerator = sqlGenerator;
        }

        protected ServerVersionBase ServerVersion
        {
            get { return sqlGenerator.ServerVersion; }
        }

        protected abstract string ProviderName { get; }

        public virtual void ResetState()
        {
            parameterPosition = 0;
        }

        /// <summary>
        /// The base mapping takes the EDM primitive kind by name, gives String for non-primitive
        /// types, and gives 0 as the database-specific type.
        /// </summary>
        protected virtual SqlPrimitiveKind MapTypeUsage(TypeUsage type, out int databaseSpecificType)
        {
            databaseSpecificType = 0;
            return ExpressionTranslator.KindOf(type);
        }

        /// <summary>
        /// A hook for a provider to adjust a parameter's kind. position is the method's own copy,
        /// so changing it does not move the parameter counter.
        /// </summary>
        protected virtual void ResolveReturnTypeCode(string originalParameterName, ref int position, ref SqlPrimitiveKind primitiveTypeKind)
        {
        }

        /// <summary>
        /// The base knows only "LIKE"; oper is Like even when false is returned.
        /// </summary>
        protected virtual bool TryMapLikeOperator(string operatorName, out LikeOperator oper)
        {
            oper = LikeOperator.Like;
            return operatorName == "LIKE";
        }

        protected virtual LikeExpression ApplyILikeOperator(LikeExpression likeExpression)
        {
            return likeExpression;
        }

        protected virtual LikeExpression VisitLikeExpression(SqlExpression input, SqlExpression pattern, SqlExpression escape)
        {
            return new LikeExpression(input, pattern, escape);
        }

        /// <summary>
        /// Gives the first THEN or ELSE branch that carries a type and is not a parameter, or null
        /// if there is none.
        /// </summary>
        protected TypedExpression GetTypedResult(CaseExpression caseExpression)
        {
            return caseExpression.ThenExpressions.Concat(new[] { caseExpression.ElseExpression }).OfType<TypedExpression>().FirstOrDefault(t => !t.IsKind(SqlExpressionKind.Parameter));
        }

        protected TypeUsage CreateResultType(TypeUsage type)
        {
            return type;
        }

        // A comparison with NULL on one side becomes IS NULL (or NOT IS NULL for <>).
        protected void TryRewriteNullComparison(ComparisonExpression comparison, ref SqlExpression result)
        {
            // other is the side to test. When both sides are NULL, Left is the one tested.
            SqlExpression other = comparison.Right.IsKind(SqlExpressionKind.Null) ? comparison.Left : comparison.Left.IsKind(SqlExpressionKind.Null) ? comparison.Right : null;
            if (other == null)
                return;
            // In SQL, a comparison with NULL is never true, hence IS NULL. Kinds other than = and
            // <> are left unchanged.
            if (comparison.IsKind(SqlExpressionKind.Equals))
                result = new IsNullExpression(other, null);
            else if (comparison.IsKind(SqlExpressionKind.NotEquals))
                result = new NegationExpression(new IsNullExpression(other, null));
        }

        protected void TryRewriteComparison(ComparisonExpression comparison, ref SqlExpression result)
        {
        }

        // A constant on the left goes to the right side.
        protected void NormalizeComparison(ref ComparisonExpression comparison, ref SqlExpression result)
        {
            // Only = and <> are swapped, because swapping the sides of < or > would reverse the
            // meaning unless the operator flipped too. Two constants stay as written.
            if (comparison.Left.IsKind(SqlExpressionKind.Constant) && !comparison.Right.IsKind(SqlExpressionKind.Constant) && (comparison.IsKind(SqlExpressionKind.Equals) || comparison.IsKind(SqlExpressionKind.NotEquals)))
            {
                SqlExpression left = comparison.Left;
                comparison.Left = comparison.Right;
                comparison.Right = left;
            }
        }

        protected void RewriteOriginalComparison(ComparisonExpression original, ref SqlExpression result)
        {
        }

        protected virtual SqlExpression VisitComparison(ComparisonExpression comparison)
        {
            return comparison;
        }

        public virtual SqlExpression VisitCase(DbCaseExpression e)
        {
            var result = new CaseExpression();
            foreach (DbExpression when in e.When)
                result.WhenExpressions.Add(when.Accept(this));
            foreach (DbExpression then in e.Then)
                result.ThenExpressions.Add(then.Accept(this));
            result.ElseExpression = e.Else.Accept(this);
            return result;
        }

        public virtual SqlExpression VisitUnionAll(DbUnionAllExpression e)
        {
            return new UnionAllExpression(e.Left.Accept(this), e.Right.Accept(this));
        }

        public virtual SqlExpression VisitFunction(DbFunctionExpression e)
        {
            return new EdmFunctionExpression(e.Function.NamespaceName, e.Function.Name, e.Arguments.Select(a => a.Accept(this)).ToList());
        }

        public virtual SqlExpression VisitNewInstance(DbNewInstanceExpression e)
        {
            var bindings = new List<ExpressionBinding>();
            // row is null when the result is not a row type, and the bindings are then unnamed.
            // Arguments and row properties are matched by position.
            var row = e.ResultType.EdmType as RowType;
            for (int i = 0; i < e.Arguments.Count; i++)
                bindings.Add(new ExpressionBinding(e.Arguments[i].Accept(this), row != null ? row.Properties[i].Name : null));
            return new NewInstanceExpression(bindings);
        }

        /// <summary>
        /// A DbComparisonExpression carries only these six kinds, so the default stands for
        /// GreaterThanOrEquals.
        /// </summary>
        private SqlExpressionKind KindOf(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return SqlExpressionKind.Equals;
                case DbExpressionKind.NotEquals: return SqlExpressionKind.NotEquals;
                case DbExpressionKind.LessThan: return SqlExpressionKind.LessThan;
                case DbExpressionKind.LessThanOrEquals: return SqlExpressionKind.LessThanOrEquals;
                case DbExpressionKind.GreaterThan: return SqlExpressionKind.GreaterThan;
                default: return SqlExpressionKind.GreaterThanOrEquals;
            }
        }

        public override SqlExpression Visit(DbComparisonExpression e)
        {
            return VisitComparison(new ComparisonExpression(KindOf(e.ExpressionKind), e.Left.Accept(this), e.Right.Accept(this)));
        }

        public override SqlExpression Visit(DbAndExpression e)
        {
            return new CommandTreeNode(e.Left.Accept(this), e.Right.Accept(this));
        }

        public override SqlExpression Visit(DbOrExpression e)
        {
            return new OrExpression(e.Left.Accept(this), e.Right.Accept(this));
        }

        public override SqlExpression Visit(DbNotExpression e)
        {
            return new NegationExpression(e.Argument.Accept(this));
        }

        public override SqlExpression Visit(DbIsNullExpression e)
        {
            return new IsNullExpression(e.Argument.Accept(this), null);
        }

        public override SqlExpression Visit(DbNullExpression e)
        {
            // The NULL keeps its type so the writer can emit a typed NULL.
            int dbType;
            return new NullExpression(MapTypeUsage(e.ResultType, out dbType), dbType);
        }

        public override SqlExpression Visit(DbConstantExpression e)
        {
            int dbType;
            var constant = new ConstantExpression(e.Value, MapTypeUsage(e.ResultType, out dbType));
            constant.DatabaseSpecificType = dbType;
            return constant;
        }

        public override SqlExpression Visit(DbParameterReferenceExpression e)
        {
            int dbType;
            SqlPrimitiveKind kind = MapTypeUsage(e.ResultType, out dbType);
            // The counter moves for every reference, including repeats of the same name, before
            // the hook sees the position.
            int position = parameterPosition++;
            ResolveReturnTypeCode(e.ParameterName, ref position, ref kind);
            return new ParameterExpression(e.ParameterName, kind, dbType);
        }

        public override SqlExpression Visit(DbPropertyExpression e)
        {
            return new InstancePropertyExpression(e.Instance.Accept(this), e.Property.Name);
        }

        public override SqlExpression Visit(DbVariableReferenceExpression e)
        {
            return new VariableExpression(e.VariableName);
        }

        public override SqlExpression Visit(DbCastExpression e)
        {
            int dbType;
            SqlPrimitiveKind kind = MapTypeUsage(e.ResultType, out dbType);
            return new CastExpression(e.Argument.Accept(this), kind, dbType);
        }

        public override SqlExpression Visit(DbLikeExpression e)
        {
            return VisitLikeExpression(e.Argument.Accept(this), e.Pattern.Accept(this), e.Escape.Accept(this));
        }

        public override SqlExpression Visit(DbCaseExpression e) { return VisitCase(e); }
        public override SqlExpression Visit(DbUnionAllExpression e) { return VisitUnionAll(e); }
        public override SqlExpression Visit(DbFunctionExpression e) { return VisitFunction(e); }
        public override SqlExpression Visit(DbNewInstanceExpression e) { return VisitNewInstance(e); }

        // Kinds a DML statement does not hold.
        private SqlExpression Unsupported(DbExpression e)
        {
            throw new NotSupportedException(string.Format("The expression '{0}' is not supported in DML statements.", e.ExpressionKind));
        }

        /// <summary>
        /// The catch-all for expression kinds that have no overload of their own.
        /// </summary>
        public override SqlExpression Visit(DbExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbApplyExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbArithmeticExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbCrossJoinExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbDerefExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbDistinctExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbElementExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbExceptExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbFilterExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbEntityRefExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbRefKeyExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbGroupByExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbIntersectExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbIsEmptyExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbIsOfExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbJoinExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbLimitExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbOfTypeExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbProjectExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbQuantifierExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbRefExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbRelationshipNavigationExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbScanExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbSkipExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbSortExpression e) { return Unsupported(e); }
        public override SqlExpression Visit(DbTreatExpression e) { return Unsupported(e); }
    }
}
