namespace Devart.Common
{
  // The kinds of tokens the lexer reads from SQL text.
  internal enum TokenType
  {
    Empty,
    EOF,
    Symbol,
    KeywordValue,
    Identifier,
    Integer,
    Number,
    String
  }

  [System.Flags]
  internal enum LexerBehavior
  {
    None = 0,
    IgnoreCase = 1
  }
}
