/*
 * Line-oriented scanner that reads tokens from a LineList one line at a time, driven by a rule
 * table for each lexical state. Each RuleTable maps characters to TokenRule callbacks, and setting
 * State swaps the active table. Begin skips characters that have no rule and invokes the first
 * matching rule, which moves Cursor to the token's end and may change State. Advance repeats this
 * across lines and returns -1 once the source is used up. Save and Restore keep a stack of
 * snapshots, which is how Peek and Lookahead read ahead without moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Devart.Data.Internal.Parser
{
	internal class TextScanner
  {
    #region Implementation...
  	
    public TextScanner()
      : base()
    {
      scanners = new List<SavedState>();
      rootTable = new Hashtable();
      // Initialize is virtual and runs here, before any subclass constructor body, so overrides
      // see only fields already set by this class and by initializers.
      this.Initialize();
    }

    public virtual string TokenText
    {
      get
      {
        // Covers TokenStart up to Cursor, clipped to the line end. It is empty when there is no
        // current line or the token starts past its end.
        return Text != null && TokenStart < Text.Length ?
          Text.Substring(TokenStart, Math.Min(Cursor, Text.Length) - TokenStart) :
          String.Empty;
      }
    }
    
    public virtual bool IsAtEnd
    {
      // -1 is the token value that Advance sets when no further non-empty line exists.
      get { return scanToken == -1 || source == null || LineIndex >= source.Count; }
    }
  	
    public virtual LineList Source
    {
      get
      {
        return source;
      }
      set
      {
        if (this.source != value)
        {
          source = value;
        }
      }
    }
  	
    public virtual String[] Lines
    {
      get
      {
        if (this.source == null)
          return null;

        String[] commandArray = new String[this.source.Count];
        this.source.CopyTo(commandArray, 0);
        return commandArray;
      }
      set
      {
        // Assigning Lines fills one private buffer and makes it the Source, replacing any list
        // assigned before. The getter returns a copy.
        if (this.linesBuffer == null)
          this.linesBuffer = new LineList();

        this.source = this.linesBuffer;
        this.source.Clear();
        foreach (String st in value)
          this.source.Add(st);
      }
    }
  	
    public virtual int TokenType
    {
      get
      {
        return scanToken;
      }
      set
      {
        if (scanToken != value)
        {
          scanToken = value;
        }
      }
    }

    public virtual int State
    {
      get
      {
        return scanState;
      }
      set
      {
        if (scanState != value)
        {
          scanState = value;
          // Switches the rule table used by Begin at once; a state with no rules gets a new empty
          // table.
          UpdateRules();
        }
      }
    }

    public TokenRule GetRule(char character)
    {
      return scanner.Find(character);
    }
  	
    public virtual int Begin(int state, int lineIndex, string text, ref int position, ref int tokenLength, ref int token)
    {
      State = state;

      LineIndex = lineIndex;
      Text = text;
      int length = text.Length;

      TokenRule scannerRule = null;

      // skip the characters that have no rule in the current state
      while (position < length)
      {
        // Characters with no rule and no fallback in this state are stepped over without producing
        // a token.
        scannerRule = scanner.Find(text[position]);
        if (scannerRule == null)
        {
          position++;
        } 
        else
        {
          break;
        }
      }

      // tokenized successfully
      if (scannerRule != null)
      {
        // The rule reads from Cursor and leaves it after the token, so tokenLength is the count
        // consumed. If nothing matched, position ends at the line length and token is left
        // unchanged.
        Cursor = position;
        TokenStart = position;
        token = scannerRule.Invoke();
        tokenLength = Cursor - position;
      }

      // The rule may have changed State, and the new value is what gets returned.
      return State;
    }
  	
    public virtual int ReadToken()
    {      
      return ReadAcceptedToken();
    }
  	
    public virtual int PeekToken()
    {
      // Snapshot and restore around the read so the scanner ends where it started, even if
      // ReadToken throws.
      Save();
      try
      {
        return ReadToken();
      }
      finally
      {
        Restore();
      }
    }

    public virtual int PeekToken(out string text)
    {
      Save();
      try
      {
        int tokenTag = ReadToken();
        text = TokenText;
        return tokenTag;
      }
      finally
      {
        Restore();
      }
    }

    public virtual int ReadToken(out string text)
    {
      int tokenTag = ReadToken();
      text = TokenText;
      return tokenTag;
    }
  	
    public virtual void Reset()
    {
      Seek(0, 0, 0);
    }
  	
    public virtual void Seek(int lineIndex, int position, int state)
    {
      this.LineIndex = lineIndex;
      // Resetting the token to 0 makes IsAtEnd false again after an earlier end of input.
      this.scanToken = 0;
      this.TokenStart = position;
      this.Cursor = position;
      this.State = state;
      LoadLine(lineIndex);
    }
  	
    public virtual int Advance()
    {
      TokenStart = Cursor;
      if ((Text == null || Cursor >= Text.Length) && !LoadNextLine())
        scanToken = -1;
      else
      {
        int cachedLength = 0;
        // Begin advances TokenStart past skipped characters. A subclass may return a state with
        // extra bits (SqlTokenizer packs its comment depth into the high word), which is stored
        // as-is and passed back on the next call.
        State = Begin(scanState, LineIndex, Text, ref TokenStart, ref cachedLength, ref scanToken);
        Cursor = TokenStart + cachedLength;
        // The rest of the line had no rule, so the search continues on the next line.
        if (TokenStart >= Text.Length)
          return Advance();
      }

      return scanToken;
    }

    public virtual int Advance(out string text)
    {
      int tokenTag = Advance();
      text = TokenText;
      return tokenTag;
    }

    public virtual int Lookahead()
    {
      Save();
      try
      {
        return Advance();
      }
      finally
      {
        Restore();
      }
    }
    
    public virtual int Lookahead(out string text)
    {
      Save();
      int retVal;
      try
      {
        retVal = Advance();
        text = TokenText;
      }
      finally
      {
        Restore();
      }
      return retVal;
    }
  	
    public virtual void Save()
    {
      SavedState scannerState = new SavedState();
      scannerState.LineIndex = LineIndex;
      scannerState.TokenType = scanToken;
      scannerState.TokenStart = TokenStart;
      scannerState.Cursor = Cursor;
      scannerState.State = scanState;

      // Snapshots form a stack, so each Save needs a matching Restore or PopState, in reverse
      // order.
      scanners.Add(scannerState);
    }
  	
    public virtual void Restore()
    {
      PopState(true);
    }
  	
    /// <summary>
    /// PopState(false) drops the latest snapshot and keeps the current position, committing a
    /// lookahead. PopState(true) returns to it. With no snapshot it does nothing.
    /// </summary>
    public virtual void PopState(bool restore)
    {
      if (scanners.Count > 0)
      {
        if (restore)
        {
          SavedState prevState = scanners[scanners.Count - 1];
          LineIndex = prevState.LineIndex;
          scanToken = prevState.TokenType;
          TokenStart = prevState.TokenStart;
          Cursor = prevState.Cursor;
          State = prevState.State;
          // The line text is reloaded because reading ahead may have moved Text to a later line.
          LoadLine(LineIndex);
        }
        scanners.RemoveAt(scanners.Count - 1);
      }
    }

    protected virtual void SkipWhitespace()
    {      
      // The current character is always skipped, then any following characters with codes 0 to 32.
      // The other Skip helpers also pass over their first character unconditionally.
      Cursor++;
      int bufferLength = Text.Length;
      while (Cursor < bufferLength)
      {
        char character = Text[Cursor];
        if (character >= (char)0 && character <= 32)
          Cursor++;
        else
          break;
      }
    }
  	
    protected virtual void SkipIdentifier()
    {
      Cursor++;
      int bufferLength = Text.Length;
      while (Cursor < bufferLength)
      {
        char character = Text[Cursor];
        if ((character >= 'a' && character <= 'z') ||
          (character >= 'A' && character <= 'Z') ||
          (character >= '0' && character <= '9') ||
          character == '_' ||
          (character >= 192 && character <= 590) ||
          (character >= 223 && character <= 687))
          Cursor++;
        else
          break;
      }
    }
  	
    protected virtual void SkipDigits()
    {
      Cursor++;
      int bufferLength = Text.Length;
      while (Cursor < bufferLength)
      {
        char character = Text[Cursor];
        if (character >= '0' && character <= '9')
          Cursor++;
        else
          break;
      }
    }
  	
    protected void AddRule(int state, TokenRule rule)
    {
      // Without a character list, the rule becomes the state's fallback for any character that has
      // no rule of its own, and a later call replaces it.
      this.GetRuleTable(state).Fallback = rule;
    }
  	
    protected void AddRule(int state, char[] characters, TokenRule rule)
    {
      this.GetRuleTable(state).Add(characters, rule);
    }
  	
    protected void AddRule(int state, char character, TokenRule rule)
    {
      this.AddRule(state, new char[] { character }, rule);
    }
  	
    protected void AddRule(int state, char first, char last, TokenRule rule)
    {
      // Both ends are included: 'a' to 'c' registers a, b and c.
      char[] chArray1 = new char[(last - first) + 1];
      for (char ch = first; ch <= last; ch++)
        chArray1[ch - first] = ch;

      this.AddRule(state, chArray1, rule);
    }
  	
    protected char CurrentChar()
    {
      return (Cursor < Text.Length) ? Text[Cursor] : '\0';
    }
    #endregion

    #region ScannerTable

    private Hashtable rootTable;
    private RuleTable scanner;
    private IList<SavedState> scanners;
    private int scanState;     // lexical state
    private int scanToken;     // type of the last token found
    protected int LineIndex;   // index of the current line of the source
    protected int TokenStart;  // start of the token found
    protected int Cursor;      // current offset into the line to start scanning the next token
    protected string Text;     // text of the current line

    private LineList source;
    private LineList linesBuffer;

    protected virtual void Initialize()
    {
      // All state tables are dropped, so rules must be added after this call. UpdateRules then
      // installs a fresh empty table for the current state.
      rootTable.Clear();
      UpdateRules();
    }
    
    protected virtual void UpdateRules()
    {
      scanner = this.GetRuleTable(State);	      
    }
  	
    protected virtual void LoadLine(int index)
    {
      // An index outside the source, or a missing source, leaves Text null.
      Text = (source != null && index >= 0 && index < source.Count) ?
        source.GetLine(index) :
        null;
    }
  	
  	protected virtual bool LoadNextLine()
    {
      Cursor = 0;
      TokenStart = 0;
      Text = null;

      // Empty lines are passed over, with OnLineSkipped called for each one inside the source.
      // Running past the last line leaves LineIndex at source.Count, which IsAtEnd treats as the
      // end.
      while (source != null && LineIndex < source.Count)
      {
        LineIndex++;
        
        this.LoadLine(LineIndex);
        if (!String.IsNullOrEmpty(Text))
        {
          // the line is not empty, stop taking new lines
          //
          break;
        }
        else if (LineIndex < source.Count)
          OnLineSkipped();
      }

      return Text != null && Text != String.Empty;
    }
  	
  	protected virtual void OnLineSkipped()
    {
    }
  	
  	protected virtual bool AcceptToken(int token)
    {
      return true;
    }
  	
  	protected virtual int ReadAcceptedToken()
    {
      // skip the tokens that are not accepted, quitting at the end of the source
      //
      int token = Advance();
      // Rejected tokens are skipped. At the end of the source the -1 from Advance is returned even
      // though AcceptToken was not asked.
      for (; !IsAtEnd && !AcceptToken(token); token = Advance())
      {
      }

      return token;
    }
    
    #endregion

    #region Scanner Nested Classes

    private class RuleTable
    {
      // for chars < 64, we can use an array directly
      private TokenRule[] table;

      // for chars >= 64, we use a hashtable
      private Hashtable otherScanner;

      private TokenRule fallback;   // rule for any other char

      /// <summary>
      /// Highest character code registered. Lookups above it skip the hashtable and go straight to
      /// the fallback.
      /// </summary>
      private ushort maxChar = 0;

      public RuleTable()
      {
        table = new TokenRule[64];
      }

      public void Add(char[] characters, TokenRule rule)
      {
        foreach (char character in characters)
        {
          ushort character2 = (ushort)character;
          if (character2 < 64)
          {
            table[character2] = rule;
          }
          else
          {
            if (otherScanner == null)
              otherScanner = new Hashtable();
            otherScanner[character] = rule;
          }
          maxChar = Math.Max(maxChar, character2);
        }
      }

      public TokenRule Find(char character)
      {
        TokenRule retVal = null;
        ushort code = (ushort)character;
        // Codes below 64 index the array, and higher codes up to maxChar use the hashtable. A miss
        // in either returns the fallback, which may be null.
        if (code < 64)
          retVal = table[code];
        else if (code <= maxChar)
        {
          retVal = (TokenRule)otherScanner[character];
        }

        if (retVal == null)
          retVal = fallback;

        return retVal;
      }
      
      public void Clear()
      {
        otherScanner.Clear();
      }
      
      public Hashtable HighRules
      {
        get { return otherScanner; }
      }
      
      public TokenRule Fallback
      {
        get { return fallback; }
        set { fallback = value; }
      }
    }
    
    /// <summary>
    /// This class holds the state of the scanner
    /// corresponding to a position in the consumed stream.
    /// </summary>
    protected internal class SavedState
    {
      public int LineIndex;
      public int TokenType;
      public int TokenStart;
      public int Cursor;
      public int State;
    }

    #endregion

    #region Scanner Nested Class Functions

    /// <summary>
    /// Tables are created on first request, so any state number is valid and starts with no rules.
    /// </summary>
    private TextScanner.RuleTable GetRuleTable(int state)
    {
      // try to find the hash table for the state first
      TextScanner.RuleTable retVal = (TextScanner.RuleTable)rootTable[state];
      if (retVal == null)
      {
        retVal = new RuleTable();
        rootTable[state] = retVal;
      }

      return retVal;
    }

    #endregion
  }

  /// <summary>
  /// List of source lines that records which line breaks were a single character rather than
  /// NewLine, so Text can rebuild the original layout.
  /// </summary>
  [System.Reflection.DefaultMember("Item")]
  internal class LineList : List<string>
  {
    #region Implementation...

    /// <summary>
    /// Indices of lines whose following break was one character. They are added in ascending order,
    /// so BinarySearch works, and the field is null when every break was CRLF.
    /// </summary>
    private List<int> multiLineComments;
    private string sourceLineBreak = "\r\n";

    public LineList()
    {
    }

    public LineList(System.IO.TextReader reader)
    {
      string st;
      while ((st = reader.ReadLine()) != null)
        Add(st);
    }
    
    public virtual String Text
    {
      get
      {
        StringBuilder buffer = new StringBuilder();
        for (int i = 0; i < Count; i++)
        {
          buffer.Append(this.GetLine(i));
          if (this.multiLineComments != null && multiLineComments.BinarySearch(i) > -1)
            buffer.Append('\n');
          else
            buffer.Append(this.sourceLineBreak);
        }

        // The break after the last line is removed again, using the length it was given.
        int lastBreakLength = (Count > 0 && this.multiLineComments != null && multiLineComments.BinarySearch(Count - 1) > -1) ?
          1 :
          this.sourceLineBreak.Length;
        if (Count > 0)
          buffer.Remove(buffer.Length - lastBreakLength, lastBreakLength);

        return buffer.ToString();
      }
      set
      {
        this.Clear();
        this.multiLineComments = null;
        if (value != null && value != String.Empty)
        {
          System.IO.StringReader reader = new System.IO.StringReader(value);
          int index = 0;
          int length = value.Length;
          int lineNum = 0;
          string line;

          while ((line = reader.ReadLine()) != null)
          {
            Add(line);
            index += line.Length;
            // A break is inspected only while at least two characters remain, so a
            // single-character break at the very end is not recorded.
            if ((index + 1) < length)
            {
              if (value[index] != '\r' || value[index + 1] != '\n')
              {
                index++;
                if (multiLineComments == null)
                  multiLineComments = new List<int>();
                multiLineComments.Add(lineNum);
              }
              else
                index += 2;
            }

            lineNum++;
          }

          // When the last line read is empty, one more empty line is appended.
          if (Count == 0 || String.IsNullOrEmpty(this.GetLine(Count - 1)))
            Add(String.Empty);
        }
      }
    }
    
    public String NewLine
    {
      get
      {
        return sourceLineBreak;
      }
      set
      {
        if (sourceLineBreak != value)
        {
          sourceLineBreak = value;
        }
      }
    }
  	
    public String GetLine(int index)
    {
      return base[index];
    }
  	
    public void SetLine(int index, string line)
    {
      base[index] = line;
    }
  	
    public IList<int> LineBreaks
    {
      get { return multiLineComments; }
    }

    public bool IsEmpty
    {
      get { return Count == 0 || (Count == 1 && String.IsNullOrEmpty(this.GetLine(0))); }
    }

    public int GetLineLength(int index)
    {
      return this.GetLine(index).Length;
    }

    /// <summary>
    /// Takes the column first. The offset is the lengths and break lengths of all earlier lines
    /// plus the column clamped to the line's length. Example: lines "ab" and "cd" with CRLF give
    /// GetOffset(1, 1) = 2 + 2 + 1 = 5.
    /// </summary>
    public int GetOffset(int column, int line)
    {
      int lineCount = Count;
      int parsingPosition = 0;
      for (int i = 0; i < line; i++)
      {
        int breakLineLength = (this.multiLineComments != null && this.multiLineComments.BinarySearch(i) > -1) ?
          1 :
          this.sourceLineBreak.Length;
        // Lines past the end add only their break length.
        parsingPosition += (i < lineCount ? this[i].Length : 0) + breakLineLength;
      }

      if (line < lineCount)
        parsingPosition += Math.Min(column, this[line].Length);

      return parsingPosition;
    }
    #endregion
  }
}
