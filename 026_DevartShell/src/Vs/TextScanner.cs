/*
 * Colorizes text one line at a time for the Visual Studio language service. SetSource supplies the
 * line, its start offset and its line index; each later scan call asks the buffer's lexer for the
 * next token. The scan fills the TokenInfo with the token's span, brace and parameter triggers,
 * and a type and color chosen from the lexer's numeric token kind. The lexer is looked up in the
 * buffer's user data on the first scan and then kept. Scans hold the lexer's SyncObject, and
 * SetSource must run before any scan because scanning reads the stored line.
 */
using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell.LanguageService;

namespace Devart.Shell.Vs
{
  public partial class TextScanner : IScanner
  {
    IVsTextLines textLines;

    ICodeLexer lexer;
    string sourceLine;
    /// <summary>
    /// Both position fields stay at -1 until SetSource supplies real values.
    /// </summary>
    int sourceOffset = -1;
    int lineIndex = -1;

    public TextScanner(IVsTextLines textBuffer, Microsoft.VisualStudio.Package.LanguageService ls)
    {
      textLines = textBuffer;
    }

    public object SyncObject
    {
      // Until a lexer has been found, callers lock on the scanner itself; after that, they lock on
      // the lexer's object, which is the object scanning uses.
      get { return lexer != null ? lexer.SyncObject : this; }
    }

    public bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
    {
      if (lexer == null)
      {
        // If the buffer carries no lexer yet, the scan returns false and the lookup is retried on
        // the next call.
        lexer = VsHelper.GetUserData(textLines, Constants.GuidColorizer) as ICodeLexer;
        if (lexer == null)
          return false;
      }

      lock (lexer.SyncObject)
      {
        // The line is finished once the offset reaches its length. For "a(b", the scan stops when
        // the offset reaches 3.
        if (sourceOffset >= sourceLine.Length)
          return false;

        tokenInfo.StartIndex = sourceOffset;
        // GetNextToken moves sourceOffset past the token and may update state, which the caller
        // carries from line to line. A negative result means no token was produced.
        int lexem = lexer.GetNextToken(ref state, sourceLine, ref sourceOffset, lineIndex);

        if (lexem < 0)
          return false;

        // EndIndex is inclusive: a token starting at 4 that leaves the offset at 7 spans columns 4
        // to 6.
        tokenInfo.EndIndex = sourceOffset - 1;
        tokenInfo.Trigger = TokenTriggers.None;

        // Triggers are chosen from the token's first character. '(' and ')' start or end parameter
        // help and brace matching, ',' moves to the next parameter, and '.' requests member
        // selection.
        switch (sourceLine[tokenInfo.StartIndex])
        {
          case '(':
            tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterStart;
            break;

          case ')':
            tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterEnd;
            break;

          case ',':
            tokenInfo.Trigger |= TokenTriggers.ParameterNext;
            break;

          case '.':
            tokenInfo.Trigger |= TokenTriggers.MemberSelect;
            break;
        }

        // Maps the lexer's numeric kinds to a token type and color. Any kind not listed, including
        // those grouped with default, is shown as plain text of unknown type.
        switch (lexem)
        {
          case 1:
            tokenInfo.Type = TokenType.Identifier;
            tokenInfo.Color = TokenColor.Identifier;
            break;

          case 5:
            tokenInfo.Type = TokenType.WhiteSpace;
            tokenInfo.Color = TokenColor.Text;
            break;

          case 3:
            tokenInfo.Type = TokenType.String;
            tokenInfo.Color = TokenColor.String;
            break;

          case 4:
            tokenInfo.Type = TokenType.Comment;
            tokenInfo.Color = TokenColor.Comment;
            break;

          case 14:
            tokenInfo.Type = TokenType.Delimiter;
            tokenInfo.Color = TokenColor.Text;
            break;

          case 7:
          case 9:
          case 10:
          case 16:
            tokenInfo.Type = TokenType.Keyword;
            tokenInfo.Color = TokenColor.Keyword;
            break;

          case 2:
          case 27:
          case 28:
            tokenInfo.Type = TokenType.Literal;
            tokenInfo.Color = TokenColor.Number;
            break;

          case 6:
          case 8:
          case 11:
          case 12:
          case 13:
          case 15:
          default:
            tokenInfo.Type = TokenType.Unknown;
            tokenInfo.Color = TokenColor.Text;
            break;
        }
        return true;
      }
    }

    public void SetSource(string source, int offset, int line)
    {
      sourceLine = source;
      sourceOffset = offset;
      lineIndex = line;
    }
  }
}
