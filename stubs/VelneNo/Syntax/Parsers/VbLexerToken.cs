// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Parsers
{
  // Token codes of the Visual Basic lexer (LexThrow: a token the parse skips).
  public enum VbLexerToken
  {
    LBrace = SyntaxParser.LexLBrace,
    RBrace = SyntaxParser.LexRBrace,
    LParen = SyntaxParser.LexLParen,
    RParen = SyntaxParser.LexRParen,
    Comma = SyntaxParser.LexComma,
    Dot = SyntaxParser.LexDot,
    LexThrow = SyntaxParser.LexSkip
  }
}
