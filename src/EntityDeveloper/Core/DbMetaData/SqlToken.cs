namespace Devart.Common
{
  // Codes of the SQL symbols that the lexer returns as Token.Id; keyword codes start at 2001.
  internal enum SqlToken
  {
    None = 0,
    LPAREN = 1001,
    RPAREN,
    COMMA,
    PERIOD,
    SEMI,
    EQUALS,
    ASTERISK,
    PLUS,
    MINUS,
    SLASH,
    LESS,
    GREATER,
    COLON,
    PERCENT
  }
}
