/*
 * SQL lexer on LexerBase that adds rules for variables, dotted numbers, prefixed words, bracket
 * quotes, labels, line continuations and nestable block comments. The Begin override splits the
 * block-comment depth from the high 16 bits of the incoming state before calling LexerBase.Begin
 * and packs it back afterwards, so the depth survives from one line to the next. Rules that stop
 * at a line end set State, so the next line resumes inside the comment, string or continued text.
 */
using System;
using System.Collections.Generic;

namespace Devart.Data.Internal.Parser
{
  internal class SqlTokenizer : LexerBase
	{
    #region Keywords and tokens support...
    
		private TokenRule variableRule;
		private TokenRule dotRule;
		private TokenRule prefixRule;
    /// <summary>
    /// Nesting depth of block comments. UnpackNesting sets it from the state at each Begin, and
    /// PackNesting writes it back.
    /// </summary>
    private int commentDepth;

    static SqlTokenizer()
    {
      // Tables is static on LexerBase, so this one assignment serves every instance and runs
      // before the first SqlTokenizer is built.
      LexerBase.Tables = LexerTables.GetDefault();
    }

    private bool AtLineContinuation
    {
      get { return Cursor == Text.Length - 1 && Text[Cursor] == '\\'; }
    }
    
    public SqlTokenizer()
			: base()
		{
      AllowEscapes = true;
			this.SetDelimiter(";");
		}

    public sealed override int ResolveEscapedChar(int character, List<int> excluded)
    {
      if (character == '\"' && Context != null)
      {
        int constructedChar = Context.NextChar();
        // Returns the character from Context when it is '#', or when it is a keyword that is
        // neither reserved nor in excluded; otherwise the quote stays. excluded must be sorted
        // ascending for BinarySearch. Any other input character, or a null Context, passes through
        // unchanged.
        return !(constructedChar != '#' && (!Tables.IsKeyword(constructedChar) || (excluded != null && excluded.BinarySearch(constructedChar) >= 0 || Tables.IsReserved(constructedChar)))) ?
          constructedChar :
          '\"';
      }

      return character;
    }
    
    protected sealed override bool AcceptToken(int token)
    {
      // Rejects kinds 7, 5, 0x17 and 0x1a. ScanSymbol turns a '$' without a recognised name into
      // kind 7, so that text is dropped as well.
      return !((
        (((token == 7) || (token == 5)) || (token == 0x17)) ||
        (token == 0x1a)
        ));
    }
  	
    public sealed override int Begin(
      int state,
      int lineIndex,
      string text,
      ref int position,
      ref int tokenLength,
      ref int token)
    {
      // Example: a state of 0x00020001 sets commentDepth to 2 and passes 1 to the base lexer. The
      // result then gets the depth back in its high word.
      this.UnpackNesting(ref state);
      int result = base.Begin(state, lineIndex, text, ref position, ref tokenLength, ref token);
      this.PackNesting(ref result);

      return result;
    }
  	
    protected sealed override int CommentTokenKind
    {
      get { return 4; }
    }
  	
    protected sealed override int IdentifierTokenKind
    {
      get { return 0x10; }
    }
  	
    protected sealed override int StringLiteralKind
    {
      get { return 0x40; }
    }
  	
    protected sealed override int ReservedWordKind
    {
      get { return 0x900; }
    }

    protected sealed override int NumericLiteralKind
    {
      get { return 0x400; }
    }
    
    protected sealed override void Initialize()
    {
      base.Initialize();
      this.variableRule = new TokenRule(this.ScanVariable);
			this.dotRule = new TokenRule(this.ScanDot);
			this.prefixRule = new TokenRule(this.ScanPrefixedWord);

			this.AddRule(0, '@', this.variableRule);
			this.AddRule(0, '.', this.dotRule);
			this.AddRule(0, Tables.GetText(13).ToCharArray(), this.prefixRule);
      this.AddRule(15, new TokenRule(this.ScanContinuation));
    }
  	
    protected sealed override int ScanBlockComment()
    {
      // Only the marker at table entry 1 opens a nestable comment. Anything else is scanned as an
      // ordinary symbol.
      if (this.TryMatch(Tables.GetText(1)))
      {
        commentDepth = 1;
        return this.ScanNestedComment();
      }
      else
        return this.ScanSymbol();
    }

    protected sealed override int ScanNestedComment()
    {
      string containsWord = Tables.GetText(1);
      string constructedChar = Tables.GetText(0);

      while (commentDepth > 0 && Cursor < Text.Length)
      {
        if (
          (Cursor + containsWord.Length <= Text.Length) && 
          (string.Compare(containsWord, 0, Text, Cursor, containsWord.Length, StringComparison.CurrentCulture) == 0)
        )
        {
          Cursor += containsWord.Length;
          commentDepth++;

          return this.ScanNestedComment();
        }
        // The marker at table entry 0 lowers the depth, and the loop stops right after the marker
        // that brings it to zero.
        if (
          (Cursor + constructedChar.Length <= Text.Length) &&
          (string.Compare(constructedChar, 0, Text, Cursor, constructedChar.Length) == 0)
        )
        {
          commentDepth--;
          Cursor += constructedChar.Length;
        }
        else
          Cursor++;
      }

      // Running out of text with comments still open sets State to 1, so the next line resumes in
      // the comment. The return value equals CommentTokenKind.
      if (commentDepth > 0)
        State = 1;
      else
        State = 0;

      return 4;
    }

    protected sealed override int ScanSymbol()
    {
      int token = base.ScanSymbol();
      if (
        (Cursor < Text.Length) &&
        !char.IsWhiteSpace(Text[Cursor])
      )
      {
        if (
          (Text[TokenStart] == ':') &&
          (Text[Cursor] == ':')
        )
        {        
          Cursor++;

          return 251;
        }
        if (Text[TokenStart] == '@')
        {
          if (Text[Cursor] == '@')
            Cursor++;
        }
        else if (Text[TokenStart] == '$')
        {
          int subToken = this.ScanName();

          // After '$', only the four listed name kinds are kept; anything else becomes kind 7,
          // which AcceptToken discards.
          if (subToken != 0xf4 && subToken != 0xfc && subToken != 0xfe && subToken != 0xfd)
          {
            token = 7;

            return token;
          }
          else
            token = subToken;
        }
      }

      return token;
    }
  	
    private bool IsWordChar(char character)
    {
      return Tables.IsInClass(character, new int[] { 26, 27 });
    }

    private int ScanPrefixedWord()
    {
      int ignoreUntil = Cursor++;
      if (Cursor < Text.Length && GetCharKind(Text[Cursor]) == 8)
        Cursor++;

      CharClass identState = CharClass.None;
      identState = this.Classify(Cursor, true);
      // Gives kind 0x1d when a complete word of kind 2 or 0x21 follows the prefix, or when nothing
      // word-like follows. Every other case rewinds to the prefix and scans it as a symbol.
      if (identState == CharClass.Complete)
      {
        int tokID = this.ScanWord(GetCharKind(Text[Cursor]) == 2, false);
        if (tokID == 2 || tokID == 0x21)
        {
          return 0x1d;
        }
      }
      else if ((identState == CharClass.None) && ((Cursor == Text.Length) || ((Cursor < Text.Length) && !this.IsWordChar(Text[Cursor]))))
      {
        return 0x1d;
      }

      Cursor = ignoreUntil;
      return this.ScanSymbol();
    }
  	
    protected sealed override int ScanNumber()
    {
      CharClass states = this.Classify(Cursor, true);
      if (states == CharClass.Complete || states == CharClass.Unterminated)
      {
        int id = base.ScanNumber();
        // An unterminated number followed by a final backslash consumes it and switches to state
        // 15, whose fallback rule is ScanContinuation, so the number carries on the next line.
        if (states == CharClass.Unterminated && AtLineContinuation)
        {
          Cursor++;
          State = 0xf;
        }

        return id;
      }
      else
        return this.ScanName();
    }

    private int ScanContinuation()
    {
      int currentOffset = Cursor;

      // If nothing is consumed, the state goes back to 0 and the text is scanned as a name. A
      // further trailing backslash keeps state 15 for another line.
      this.ScanContinuedText(true);
      if (Cursor == currentOffset)
      {
        State = 0;
        return this.ScanName();
      }
      else
      {
        if (!AtLineContinuation)
          State = 0;
        else
          Cursor++;

        return 0x1c;
      }
    }

    protected sealed override int ScanName()
    {
      int token = base.ScanName();
      // A non-reserved keyword or kind-1 name followed by a lone ':' becomes a label (kind 6).
      // ':=' and '::' do not count, and SkipLabelColon gives that colon back.
      return ((Tables.IsKeyword(token) || (token == 1)) && !Tables.IsReserved(token) && this.SkipLabelColon()) ?
        6 :
        token;
    }

    protected sealed override int ReadClosingQuote(out char constructedChar)
    {
      int tokID = base.ReadClosingQuote(out constructedChar);
      if (tokID == 2 && constructedChar == '[')
        constructedChar = ']';
      
      return tokID;
    }

    protected sealed override int ScanQuotedString()
    {
      bool bSpot = false;
      bool bDummy = false;
      char constructedChar;

      int tokID = this.ReadClosingQuote(out constructedChar);
      // A quote directly followed by another quote is escaped and does not end the string.
      // Example: in ab''c' the doubled quote is passed over and the last quote ends it, because
      // the loop stops on the first character after a lone quote.
      for (; Cursor < Text.Length; Cursor++)
      {
        bDummy = false;
        if (bSpot)
        {
          bDummy = (Text[Cursor] == constructedChar);
          if (!bDummy)
          {
            break;
          }
        }
        bSpot = ((Text[Cursor] == constructedChar) && !bDummy);
      }
      // With no closing quote on this line, State keeps the quote kind, so the string continues on
      // the next line.
      if (!bSpot)
        State = tokID;
      else
        State = 0;

      return 13;
    }
		
		private int ScanVariable()
    {
      int start = Cursor;
      // Gives kind 22 for '@name' and 23 for '@@name'. Without an identifier after the signs, the
      // cursor returns to '@' and it is scanned as a symbol.
      int tokenId = 22;
      if (++Cursor < Text.Length && Text[Cursor] == '@')
      {
        Cursor++;
        tokenId = 23;
      }
      
      if (!this.TryScanIdentifier(false))
      {
        Cursor = start;
        tokenId = this.ScanSymbol();
      }

      return tokenId;
    }

    private int ScanDot()
    {
      if ((Cursor + 1) < Text.Length && char.IsDigit(Text[Cursor + 1]))
        return this.ScanNumber();
      else
        return this.ScanSymbol();
    }

    private bool SkipLabelColon()
    {
      if (Cursor < Text.Length && Text[Cursor] == ':')
        Cursor++;
      else
        return false;

      if (
        Cursor >= Text.Length ||
        Text[Cursor] != '=' && Text[Cursor] != ':'
      )
        return true;
      else
      {
        Cursor--;
        return false;
      }
    }

    /// <summary>
    /// Extracts the comment nesting level from the high word of the state.
    /// </summary>
    private void UnpackNesting(ref int state)
    {
      commentDepth = (state >> 16) & 0xffff;
      state &= 0xffff;
    }

    /// <summary>
    /// Stores the comment nesting level into the high word of the token.
    /// </summary>
    private void PackNesting(ref int token)
    {      
      token &= 0xffff;
      token |= (commentDepth << 16);
    }
    #endregion
	}
}
