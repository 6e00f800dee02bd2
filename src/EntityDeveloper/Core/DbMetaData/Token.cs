namespace Devart.Common
{
  // One token of SQL text: its kind, its code (a symbol or keyword code, 0 for others), its value
  // and where it lies in the text.
  internal class Token
  {
    public Token(TokenType type, int id, object value, int begin, int end)
    {
      Type = type;
      Id = id;
      Value = value;
      Begin = begin;
      End = end;
    }

    public TokenType Type { get; private set; }
    public int Id { get; private set; }
    public object Value { get; private set; }
    public int Begin { get; private set; }
    public int End { get; private set; }

    public override string ToString()
    {
      return Value == null ? string.Empty : Value.ToString();
    }
  }
}
