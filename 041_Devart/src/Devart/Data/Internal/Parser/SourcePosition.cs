/*
 * Value type holding a line and a column, compared member by member. Because it is a struct,
 * CopyFrom and Move change only the variable they are called on. Calling them on the static
 * readonly Empty changes a temporary copy, so Empty stays at zero.
 */
namespace Devart.Data.Internal.Parser
{
  internal struct SourcePosition
  {
    private int line;
    private int column;

    /// <summary>
    /// Represents a position that has line and column set to zero.
    /// </summary>
    public static readonly SourcePosition Empty;

    static SourcePosition()
    {
      Empty = new SourcePosition();
    }

    public SourcePosition(int line, int column)
    {
      this.line = line;
      this.column = column;
    }
    
    public int Line
    {
      get { return line; }
      set { line = value; }
    }
    
    public int Column
    {
      get { return column; }
      set { column = value; }
    }
    
    public void CopyFrom(SourcePosition position)
    {
      this.Line = position.Line;
      this.Column = position.Column;
    }
    
    /// <summary>
    /// Offsets may be negative, and no range check is made, so either value can drop below zero.
    /// </summary>
    public void Move(int lineOffset, int columnOffset)
    {
      this.Line = this.Line + lineOffset;
      this.Column = this.Column + columnOffset;
    }

    public static bool operator ==(SourcePosition left, SourcePosition right)
    {
      return ((left.Line == right.Line) && (left.Column == right.Column));
    }

    public static bool operator !=(SourcePosition left, SourcePosition right)
    {
      return (!(left == right));
    }

    public override bool Equals(object obj)
    {
      if (!(obj is SourcePosition))
      {
        return false;
      }
      SourcePosition other = (SourcePosition)obj;
      return ((other.Line == this.Line) && (other.Column == this.Column));
    }

    public override int GetHashCode()
    {
      // Uses the XOR of the two values, so (1,2) and (2,1) both hash to 3 while still comparing
      // unequal.
      return (line ^ column);
    }
  }
}
