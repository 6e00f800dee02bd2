// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Lexer
{
  // Lexes one token at the parser's current position (moving it on) and returns the token's code.
  public delegate int LexerProc();
}
