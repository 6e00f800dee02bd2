// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax
{
  // The lexer of a parser: a state machine over source from currentPos. A lexer proc registered
  // for the current State (or for the State and the character at currentPos) lexes the next
  // token, else the scheme's rules do (LexDefault). ParseText colours one line with it; the
  // parse lexes the whole text and walks the tokens with Token, MoveNext and Expected.
  public abstract partial class SyntaxParser
  {
    // Token codes of the default rules; the skipped ones (LexSkip, comments, white space and
    // preprocessor lines) never reach the parse.
    public const int LexLBrace = 1, LexRBrace = 2, LexLParen = 3, LexRParen = 4, LexSemicolon = 5, LexComma = 6, LexDot = 7;
    public const int LexSkip = 201, LexComment = 202, LexWhitespace = 203, LexIdentifier = 204, LexKeyword = 205,
      LexNumber = 206, LexString = 207, LexSymbol = 208, LexPreprocessor = 209;
    private const int StateBlockComment = 1;

    private sealed class CodedToken : LexToken
    {
      public CodedToken(int start, Point position, int style, string text, int code) : base(start, position, style, text) { Code = code; }
      public int Code { get; private set; }
    }

    protected string source = string.Empty;
    protected int currentPos;
    protected Point prevPosition;
    private readonly Dictionary<int, LexerProc> stateProcs = new Dictionary<int, LexerProc>();
    private readonly Dictionary<long, LexerProc> charProcs = new Dictionary<long, LexerProc>();
    private List<int> lineStarts = new List<int> { 0 };
    private int lineBase;
    private bool lexerReady;
    private List<LexToken> parseTokens = new List<LexToken>();
    private LexToken lastToken;
    private int tokenIndex;

    public int State { get; set; }

    protected void EnsureLexer()
    {
      if (lexerReady)
        return;
      lexerReady = true;
      InitStyles();
      InitLexer();
    }

    protected virtual void InitLexer() { }

    // The styles of the default rules, in the order of the Lexer style constants.
    protected virtual void InitStyles()
    {
      if (Scheme.Styles.Count > 0)
        return;
      AddStyle("Whitespace", SystemColors.WindowText, SystemColors.Window, FontStyle.Regular, true);
      AddStyle("Identifiers", SystemColors.WindowText, SystemColors.Window, FontStyle.Regular, false);
      AddStyle("Reswords", Color.Blue, SystemColors.Window, FontStyle.Regular, false);
      AddStyle("Numbers", SystemColors.WindowText, SystemColors.Window, FontStyle.Regular, false);
      AddStyle("Strings", Color.Maroon, SystemColors.Window, FontStyle.Regular, false);
      AddStyle("Comments", Color.Green, SystemColors.Window, FontStyle.Regular, true);
      AddStyle("Symbols", SystemColors.WindowText, SystemColors.Window, FontStyle.Regular, false);
    }

    protected void AddStyle(string name, Color foreColor, Color backColor, FontStyle fontStyle, bool plainText)
    {
      Scheme.Styles.Add(new LexStyle(name, foreColor, backColor, fontStyle, plainText));
    }

    protected void RegisterLexerProc(int state, LexerProc proc) { stateProcs[state] = proc; }
    protected void RegisterLexerProc(int state, char ch, LexerProc proc) { charProcs[((long)state << 16) | ch] = proc; }

    // The (column, line) point of currentPos.
    protected Point CurrentPosition { get { return PositionOf(currentPos); } }

    private Point PositionOf(int offset)
    {
      int k = lineStarts.BinarySearch(offset);
      if (k < 0)
        k = ~k - 1;
      return new Point(offset - lineStarts[k], lineBase + k);
    }

    private void SetSource(string text, int firstLine, bool wholeText)
    {
      source = text ?? string.Empty;
      currentPos = 0;
      lineBase = firstLine;
      lineStarts = new List<int> { 0 };
      if (wholeText)
        for (int i = source.IndexOf('\n'); i >= 0; i = source.IndexOf('\n', i + 1))
          lineStarts.Add(i + 1);
    }

    private int NextToken()
    {
      LexerProc proc;
      if (stateProcs.TryGetValue(State, out proc))
        return proc();
      if (charProcs.TryGetValue(((long)State << 16) | source[currentPos], out proc))
        return proc();
      if (State == StateBlockComment)
        return LexCommentEnd();
      return LexDefault();
    }

    // Lexes from currentPos by the scheme: white space, comments, strings, numbers, words,
    // preprocessor lines and symbols.
    protected virtual int LexDefault()
    {
      char c = source[currentPos];
      if (char.IsWhiteSpace(c))
      {
        while (currentPos < source.Length && char.IsWhiteSpace(source[currentPos]))
          currentPos++;
        return LexWhitespace;
      }
      if (StartsWith(Scheme.LineComment))
        return LexDefine();
      if (StartsWith(Scheme.BlockCommentStart))
      {
        currentPos += Scheme.BlockCommentStart.Length;
        return LexCommentEnd();
      }
      if (Scheme.Quotes.IndexOf(c) >= 0)
      {
        for (currentPos++; currentPos < source.Length && source[currentPos] != c && source[currentPos] != '\n'; currentPos++)
          if (source[currentPos] == Scheme.EscapeChar && Scheme.EscapeChar != '\0')
            currentPos++;
        currentPos = Math.Min(currentPos + 1, source.Length);
        return LexString;
      }
      if (char.IsDigit(c))
      {
        while (currentPos < source.Length && (char.IsLetterOrDigit(source[currentPos]) || source[currentPos] == '.'))
          currentPos++;
        return LexNumber;
      }
      if (char.IsLetter(c) || Scheme.IdentifierChars.IndexOf(c) >= 0)
      {
        int start = currentPos;
        while (currentPos < source.Length && (char.IsLetterOrDigit(source[currentPos]) || Scheme.IdentifierChars.IndexOf(source[currentPos]) >= 0))
          currentPos++;
        return Scheme.Keywords.Contains(source.Substring(start, currentPos - start)) ? LexKeyword : LexIdentifier;
      }
      if (c == '#' && AtLineStart())
      {
        LexDefine();
        return LexPreprocessor;
      }
      currentPos++;
      switch (c)
      {
        case '{': return LexLBrace;
        case '}': return LexRBrace;
        case '(': return LexLParen;
        case ')': return LexRParen;
        case ';': return LexSemicolon;
        case ',': return LexComma;
        case '.': return LexDot;
        default: return LexSymbol;
      }
    }

    private bool AtLineStart()
    {
      for (int i = currentPos - 1; i >= 0 && source[i] != '\n'; i--)
        if (!char.IsWhiteSpace(source[i]))
          return false;
      return true;
    }

    // Lexes the rest of the line (a line comment or a preprocessor line).
    protected int LexDefine()
    {
      while (currentPos < source.Length && source[currentPos] != '\n' && source[currentPos] != '\r')
        currentPos++;
      return LexComment;
    }

    private int LexCommentEnd()
    {
      int end = string.IsNullOrEmpty(Scheme.BlockCommentEnd) ? -1 : source.IndexOf(Scheme.BlockCommentEnd, currentPos, StringComparison.Ordinal);
      State = end < 0 ? StateBlockComment : 0;
      currentPos = end < 0 ? source.Length : end + Scheme.BlockCommentEnd.Length;
      return LexComment;
    }

    private bool StartsWith(string value)
    {
      return !string.IsNullOrEmpty(value) && string.CompareOrdinal(source, currentPos, value, 0, value.Length) == 0;
    }

    // The index in Scheme.Styles of the style a token is painted with.
    protected virtual int GetLexerStyle(int token)
    {
      switch (token)
      {
        case LexIdentifier: return IdentifierStyle;
        case LexKeyword: case LexPreprocessor: return KeywordStyle;
        case LexNumber: return NumberStyle;
        case LexString: return StringStyle;
        case LexComment: return CommentStyle;
        case LexSkip: case LexWhitespace: return WhitespaceStyle;
        default: return token > 0 && token < LexSkip ? SymbolStyle : WhitespaceStyle;
      }
    }

    private static int StyleOf(int code)
    {
      switch (code)
      {
        case LexIdentifier: return IdentifierStyle;
        case LexKeyword: return KeywordStyle;
        case LexNumber: return NumberStyle;
        case LexString: return StringStyle;
        case LexComment: case LexPreprocessor: return CommentStyle;
        case LexSkip: case LexWhitespace: return WhitespaceStyle;
        default: return SymbolStyle;
      }
    }

    // Colours one line that starts in the given lexer state: colorData gets the style of each
    // character. Returns the state the next line starts in.
    public virtual int ParseText(int state, int line, string str, ref short[] colorData)
    {
      EnsureLexer();
      SetSource(str, line, false);
      State = state;
      if (colorData == null || colorData.Length < source.Length)
        colorData = new short[source.Length];
      int stalls = 0;
      while (currentPos < source.Length)
      {
        int start = currentPos, before = State;
        int token = NextToken();
        if (!Progress(start, before, ref stalls))
          continue;
        short style = (short)GetLexerStyle(token);
        for (int i = start; i < currentPos && i < colorData.Length; i++)
          colorData[i] = style;
      }
      return State;
    }

    // Whether the last token moved on; a token that only changed the state is let through a few times.
    private bool Progress(int start, int stateBefore, ref int stalls)
    {
      if (currentPos > start)
      {
        stalls = 0;
        return true;
      }
      if (State == stateBefore || ++stalls > 4)
        currentPos = start + 1;
      return currentPos > start;
    }

    // Starts lexing the whole text; the tokens are lexed as the parse asks for them, so the lexer
    // procs see the text in step with the parse.
    private void StartLexing(string text)
    {
      SetSource(text, 0, true);
      parseTokens = new List<LexToken>();
      tokenIndex = 0;
      lastToken = null;
    }

    // Lexes on until the significant token of the index is there; false at the end of the text.
    private bool EnsureToken(int index)
    {
      int stalls = 0;
      while (parseTokens.Count <= index && currentPos < source.Length)
      {
        int start = currentPos, before = State;
        int code = NextToken();
        if (!Progress(start, before, ref stalls))
          continue;
        currentPos = Math.Min(currentPos, source.Length);
        lastToken = new CodedToken(start, PositionOf(start), StyleOf(code), source.Substring(start, currentPos - start), code);
        if (!IsSkipped(lastToken))
          parseTokens.Add(lastToken);
      }
      return index < parseTokens.Count;
    }

    private static bool IsSkipped(LexToken token)
    {
      int code = ((CodedToken)token).Code;
      return code == LexSkip || code == LexComment || code == LexWhitespace || code == LexPreprocessor;
    }

    #region token cursor
    protected bool Eof { get { return !EnsureToken(tokenIndex); } }
    protected int Token { get { return Eof ? -1 : ((CodedToken)parseTokens[tokenIndex]).Code; } }
    protected string TokenString { get { return Eof ? string.Empty : parseTokens[tokenIndex].Text; } }
    protected Point TokenPosition { get { return Eof ? (parseTokens.Count == 0 ? Point.Empty : EndOf(parseTokens[parseTokens.Count - 1])) : parseTokens[tokenIndex].Position; } }

    // The tokens from the current one to the end.
    protected List<LexToken> RemainingTokens
    {
      get
      {
        EnsureToken(int.MaxValue - 1);
        return parseTokens.GetRange(Math.Min(tokenIndex, parseTokens.Count), Math.Max(0, parseTokens.Count - tokenIndex));
      }
    }

    protected void MoveNext()
    {
      if (Eof)
        return;
      prevPosition = TokenPosition;
      tokenIndex++;
    }

    protected void MoveToEnd()
    {
      EnsureToken(int.MaxValue - 1);
      if (parseTokens.Count > 0)
        prevPosition = parseTokens[parseTokens.Count - 1].Position;
      tokenIndex = parseTokens.Count;
    }

    // Takes the token when it is the expected one; else records a syntax error.
    protected bool Expected(int token)
    {
      if (Token == token)
      {
        MoveNext();
        return true;
      }
      SyntaxError(string.Format("Unexpected '{0}'", Eof ? "end of text" : TokenString));
      return false;
    }
    #endregion
  }
}
