/*
 * Defines a binary expression tree node whose trait can be switched to None or All, and which
 * hands visitors and resolvers this concrete type so their matching overloads run.
 */
namespace Devart.Common.Entity
{
  internal class FunctionExpression : EntityNode
  {
    public FunctionExpression(ExpressionTrait trait, TreeExpression left, TreeExpression right)
      : base(trait, left, right)
    {
    }

    public void ApplyNone()
    {
      Update(ExpressionTrait.None);
    }

    public void ApplyAll()
    {
      Update(ExpressionTrait.All);
    }

    /// <summary>
    /// Passing this as its concrete type selects the visitor's FunctionExpression overload.
    /// </summary>
    public override void Accept(IEntityVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
    {
      return visitor.Visit(this);
    }

    public override TreeExpression Resolve(IEntityResolver resolver)
    {
      return resolver.Resolve(this);
    }
  }
}
