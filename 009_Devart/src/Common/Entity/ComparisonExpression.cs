/*
 * A binary comparison node whose kind can be switched to None or All after construction, and which
 * routes itself to visitors and evaluators through their ComparisonExpression overloads.
 */
namespace Devart.Common.Entity
{
    internal class ComparisonExpression : BinaryNode
    {
        public ComparisonExpression(SqlExpressionKind kind, SqlExpression left, SqlExpression right)
            : base(kind, left, right)
        {

        }

        /// <summary>
        /// Calls the inherited SetKind with None, changing only the kind this node reports.
        /// </summary>
        public void SetNone()
        {
            this.SetKind(SqlExpressionKind.None);
        }

        public void SetAll()
        {
            this.SetKind(SqlExpressionKind.All);
        }

        public override void Accept(SqlTreeVisitor visitor)
        {
            visitor.Visit(this);
        }


        public override TResultType Accept<TResultType>(IEntityVisitor<TResultType> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// The evaluator's ComparisonExpression overload computes the result; this node only
        /// selects that overload.
        /// </summary>
        public override SqlExpression Evaluate(IEntityEvaluator visitor)
        {
            return visitor.Evaluate(this);
        }
    }
}
