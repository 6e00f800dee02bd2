namespace Devart.Common.Entity {
    internal class ParameterNode : UnaryNode {
        public ParameterNode(SqlExpressionKind kind, SqlExpression operand) 
            : base(kind, operand) {}
        
        public override void Accept(SqlTreeVisitor visitor) {
            visitor.Visit(this);
        }
        
        public override TResultType Accept<TResultType>(IEntityVisitor<TResultType> visitor) {
            return visitor.Visit(this);
        }
        
        public override SqlExpression Evaluate(IEntityEvaluator visitor) {
            return visitor.Accept(this);
        }
    }
}
