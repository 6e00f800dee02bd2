// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Parsers
{
  // Token codes of the C# lexer (lexThrow: a token the parse skips).
  public enum CsLexerToken
  {
    lbrace = SyntaxParser.LexLBrace,
    rbrace = SyntaxParser.LexRBrace,
    lparen = SyntaxParser.LexLParen,
    rparen = SyntaxParser.LexRParen,
    semCol = SyntaxParser.LexSemicolon,
    comma = SyntaxParser.LexComma,
    dot = SyntaxParser.LexDot,
    lexThrow = SyntaxParser.LexSkip
  }
}
