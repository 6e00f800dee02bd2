/*
 * Adapts a lexer attached to a text buffer to the language service's per-line scanning interface.
 * SetSource stores the line text, start offset and line index. Each scan call then asks the lexer
 * for the next token, advances the offset and fills in the token's span, brace and parameter
 * triggers, type and color. The lexer is looked up lazily from the buffer's user data, and
 * scanning reports no tokens until it is present.
 */
using System;
using Devart.Shell.LanguageService;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.Shell.Vs
{
	public class TextScanner: IScanner
	{
		IVsTextLines textLines;
		ICodeLexer lexer;
		string sourceLine;
		int sourceOffset = -1;
		int lineIndex = -1;

		public TextScanner(IVsTextLines textBuffer, Microsoft.VisualStudio.Package.LanguageService ls)
		{
			this.textLines = textBuffer;
		}

		public object SyncObject
		{
			// Until the lexer is found, the scanner locks on itself. After that, callers share the
			// lexer's own lock.
			get {return (lexer != null) ? lexer.SyncObject : this; }
		}
		

		public bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
		{
			// The lexer is looked up on every call until the colorizer has been stored in the
			// buffer's user data. Until then, each call returns false.
			if(lexer == null)
			{
				lexer = VsHelper.GetUserData(textLines, Constants.GuidColorizer) as ICodeLexer;
				if(lexer == null)
					return false;
			}
			
			lock(lexer.SyncObject)
			{
				// SetSource must be called before scanning, because sourceLine is read here. An
				// offset at or past the line's end means the line is exhausted.
				if(sourceOffset >= sourceLine.Length)
					return false;
				tokenInfo.StartIndex = sourceOffset;

				int tokenType = lexer.GetNextToken(ref state, sourceLine, ref sourceOffset, lineIndex);
				if(tokenType < 0)
					return false;
				// GetNextToken moves sourceOffset past the token, so the inclusive end is one
				// less. For a token starting at 4 that leaves the offset at 7, EndIndex is 6.
				tokenInfo.EndIndex = sourceOffset - 1;
				tokenInfo.Trigger = TokenTriggers.None;
				// Triggers depend only on the token's first character, so a multi-character token
				// starting with '.' still gets MemberSelect.
				switch(sourceLine[tokenInfo.StartIndex])
				{
					case '(':
						tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterStart; break; 
					case ')':
						tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterEnd; break; 
					case ',':
						tokenInfo.Trigger |= TokenTriggers.ParameterNext; break; 
					case '.':
						tokenInfo.Trigger |= TokenTriggers.MemberSelect; break; 
				}

				// Maps the lexer's numeric token codes onto Visual Studio token types and colors.
				// Any code not listed is shown as plain Unknown text.
				switch(tokenType)
				{
					case 4:
						tokenInfo.Type = TokenType.Comment;
						tokenInfo.Color = TokenColor.Comment;
						break;
					case 14:
						tokenInfo.Type = TokenType.Delimiter;
						tokenInfo.Color = TokenColor.Text;
						break;
					case 1:
						tokenInfo.Type = TokenType.Identifier;
						tokenInfo.Color = TokenColor.Identifier;
						break;
					case 2:
					case 27:
					case 28:
						tokenInfo.Type = TokenType.Literal;
						tokenInfo.Color = TokenColor.Number;
						break;
					case 3:
						tokenInfo.Type = TokenType.String;
						tokenInfo.Color = TokenColor.String;
						break;
					case 7:
					case 9:
					case 10:
					case 16:
						tokenInfo.Type = TokenType.Keyword;
						tokenInfo.Color = TokenColor.Keyword;
						break;
					case 5:
						tokenInfo.Type = TokenType.WhiteSpace;
						tokenInfo.Color = TokenColor.Text;
						break;
					default:
						tokenInfo.Type = TokenType.Unknown;
						tokenInfo.Color = TokenColor.Text;
						break;
				}
				return true;
			}
		}

		/// <summary>
		/// Resets the scan position for a new line. The line index is passed through to the lexer
		/// on every token request.
		/// </summary>
		public void SetSource(string source, int offset, int line)
		{
			this.sourceLine = source;
			this.sourceOffset = offset;
			this.lineIndex = line;
		}

	}
}
