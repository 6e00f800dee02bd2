/*
 * Base DML tree node that holds one ExpressionBinding, set by the constructor and replaceable
 * through Expression.
 */
namespace Devart.Common.Entity
{
    internal abstract class DmlBinding : DmlTreeNode
    {
        private ExpressionBinding expression;

		public DmlBinding(ExpressionBinding expression)
		{
			this.Expression = expression;
		}

		public ExpressionBinding Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				this.expression = value;
			}
		}
	}
}
