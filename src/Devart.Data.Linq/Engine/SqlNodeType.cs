namespace Devart.Data.Linq.Engine
{
  // The kinds of nodes of a SQL expression tree. Several kinds have more than one name (the spellings the
  // providers use).
  public enum SqlNodeType
  {
    Add, Sub, Mul, Div, Mod, Concat, BitAnd, BitOr, BitXor, Negate, UnarPlus, Not,
    EQ, NE, EQ2V, NotEQ2V, LT, LE, GT, GE, And, Or, Like, NotLike, Is, IsNull, IsNotNull,
    Column, Member, Value, Convert, FunctionCall, Case, DATALENGTH, BinaryLength, LongCount, Count, Select, AnyNode, Coalesce, New,
    Subtract = Sub,
    Multiply = Mul,
    Divide = Div,
    Modulo = Mod,
    Negation = Negate,
    Equals = EQ,
    NotEquals = NE,
    GreaterThan = GT,
    GreatorThan = GT,
    LessThan = LT
  }
}
