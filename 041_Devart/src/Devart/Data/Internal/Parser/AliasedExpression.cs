/*
 * Pairs an SQL expression with an optional alias and derives a join condition from that pair. The
 * setters are protected, so outside subclasses the pair is fixed once it is constructed, and a
 * join condition always has a null alias.
 */
using System.Diagnostics;

namespace Devart.Data.Internal.Parser
{
  internal class AliasedExpression
  {
     #region Implementation...

    public AliasedExpression(Devart.Data.Expressions.SqlExpression expression, string alias)
    {
      this.Expression = expression;      
      this.Alias = alias;
    }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]      
		private Devart.Data.Expressions.SqlExpression expression;
		
    public Devart.Data.Expressions.SqlExpression Expression
		{
			get { return this.expression; }
			protected set { this.expression = value; }
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]      
		private string alias;
		
    public string Alias
		{
			get { return this.alias; }
			protected set { this.alias = value; }
		}
		#endregion
}

  internal class JoinCondition : AliasedExpression
	{
    public JoinCondition(Devart.Data.Expressions.SqlExpression expression)
      : base(expression, null)
		{
		}
	
    #region Implementation...

    /// <summary>
    /// Works only through a SqlJoin expression. For any other expression the getter returns null
    /// and the setter discards the value.
    /// </summary>
    public Devart.Data.Expressions.SqlExpression Condition
    {
      get
      {
        if (this.Expression is Devart.Data.Expressions.SqlJoin)
          return ((Devart.Data.Expressions.SqlJoin)this.Expression).Condition;
        else
          return null;
      }
      set
      {
        if (this.Expression is Devart.Data.Expressions.SqlJoin)
          ((Devart.Data.Expressions.SqlJoin)this.Expression).Condition = value;
      }
    }

		#endregion
	}
}
