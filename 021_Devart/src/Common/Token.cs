/*
 * Holds one lexical token: its kind, its value, its start and end character offsets, and the start
 * offset and number of the line it ends on. Columns are found by subtracting a line's start offset
 * from an absolute offset. MultiLineToken adds the line where the value ends and reports its
 * end-line data from that line.
 */
using System;

namespace Devart.Common
{
  internal partial class Token
  {
    public Token(TokenType type, object value, int linePosition, int begin, int end, int endLineBegin, int endLineNumber)
    {
      Type = type;
      _value = value;
      _linePosition = linePosition;
      Begin = begin;
      End = end;
      _endLineBegin = endLineBegin;
      _endLineNumber = endLineNumber;
    }
    
    /// <summary>
    /// Empty holds an empty string and EOF holds null, yet ToString returns String.Empty for both.
    /// </summary>
    public static readonly Token Empty = new Token(TokenType.Empty, "", 0, 0, 0, 0, 0);
    public static readonly Token EOF = new Token(TokenType.EOF, null, 0, 0, 0, 0, 0);

    public override string ToString()
    {
      if (_value == null)
        return String.Empty;

      return _value.ToString();
    }

    public readonly int _linePosition;
    public readonly TokenType Type;
    public readonly object _value;

    //Token Dependencies
    public readonly int Begin;
    public readonly int End;
    public readonly int _endLineBegin;
    public readonly int _endLineNumber;

    /// <summary>
    /// Derived from Begin and the end line's start, not from _linePosition; Begin 25 with
    /// _endLineBegin 20 gives 5. It is not virtual, so MultiLineToken keeps this base result.
    /// </summary>
    public int LinePosition { get { return Begin - _endLineBegin; } }
    public virtual int EndLineBegin { get { return _endLineBegin; } }
    public virtual int EndLineNumber { get { return _endLineNumber; } }
    public virtual int EndLinePosition { get { return End - _endLineBegin; } }
  }

  internal class MultiLineToken : Token
  {
    public MultiLineToken(TokenType type, object value, int linePosition, int begin, int end,
      int endLineBegin, int endLineNumber, int valueEndLineBegin, int valueEndLineNumber)
      : base(type, value, linePosition, begin, end, endLineBegin, endLineNumber)
    {
      _valueEndLineBegin = valueEndLineBegin;
      _valueEndLineNumber = valueEndLineNumber;
    }

    public override int EndLineBegin { get { return _valueEndLineBegin; } }
    public override int EndLineNumber { get { return _valueEndLineNumber; } }
    /// <summary>
    /// With End 40 and _valueEndLineBegin 30, this returns 10.
    /// </summary>
    public override int EndLinePosition { get { return End - _valueEndLineBegin; } }

    private readonly int _valueEndLineNumber;
    private readonly int _valueEndLineBegin;
  }
}
