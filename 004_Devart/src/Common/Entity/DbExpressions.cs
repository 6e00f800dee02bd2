/*
 * Defines two single-argument expression nodes that use double dispatch: each Accept and Evaluate
 * call hands the node itself back, so the visitor or resolver picks the overload for its concrete
 * type.
 */
using System.Data.Metadata.Edm;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Common.CommandTrees.ExpressionBuilder;

namespace Devart.Common.Entity
{
	internal class AliasNode : ExpressionNode 
	{
		public AliasNode(ExpressionTrait resultType, TreeExpression argument) : base(resultType, argument) { }
		/// <summary>
		/// Passing this selects the AliasNode overload of Visit at compile time.
		/// </summary>
		public override void Accept(IEntityVisitor visitor)
		{
			visitor.Visit(this);
		}
		public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
		{
			return visitor.Visit(this);
		}
		/// <summary>
		/// The resolver's Bind overload for AliasNode produces the result.
		/// </summary>
		public override TreeExpression Evaluate(IEntityResolver binder)
		{
			return binder.Bind(this);
		}
	}
	internal class BindingNode : ExpressionNode
	{
		public BindingNode(ExpressionTrait resultType, TreeExpression argument) : base(resultType, argument) { }
		public override void Accept(IEntityVisitor visitor)
		{
			visitor.Visit(this);
		}
		public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
		{
			return visitor.Visit(this);
		}
		public override TreeExpression Evaluate(IEntityResolver binder)
		{
			return binder.Bind(this);
		}
	}
}
