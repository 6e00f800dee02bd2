/*
 * Splits SQL script text into statements for the DbScript runner, using a lexer built from the
 * SQLite keyword and token tables that skips whitespace. TryGetNextStatement reads tokens until a
 * terminator and reports each statement's start, length and line to the base class. It tracks
 * whether it is inside a block, so that a semicolon inside one does not end the statement. A slash
 * standing alone on its line also ends a statement. The command timeout comes from the
 * connection's console options when present.
 */
using System;
using System.IO;
using Devart.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
  [System.ComponentModel.ToolboxItem(true)]
  [System.ComponentModel.Designer("Devart.Data.SQLite.Design.SQLiteScriptDesigner, Devart.Data.SQLite.Design")]
  [ResourceKey("DbScript_Description")]
  internal class SQLiteScript : DbScript
  {
    private const int SlashTokenId = 1007;
    private const int SemicolonTokenId = 1010;
    private const int OrKeywordId = 2019;
    private const int CreateKeywordId = 2026;
    private const int BlockBeginId = 3001;
    private const int BlockObjectId = 3002;
    private const int BlockEndId = 3013;
    private const int NestedBeginId = 3014;

    /// <summary>
    /// Builds a script with no text and no connection; SQLiteDump supplies both later through
    /// SetScriptConnection and Open.
    /// </summary>
    public SQLiteScript()
      : this((string)null, null)
    {
    }

    public SQLiteScript(string scriptText)
      : this(scriptText, null)
    {
    }

    public SQLiteScript(string scriptText, SQLiteConnection connection)
      : base(new Lexer(scriptText, SQLiteKeywords.KeywordsList, SQLiteKeywords.Tokens, LexerBehavior.ExtendedQuotations | LexerBehavior.SkipWhitespaces))
    {
      this.SetScriptConnection(connection);
      this.ScriptText = scriptText;
    }

    public SQLiteScript(Stream input)
      : this(input, null)
    {
    }

    public SQLiteScript(TextReader input)
      : this(input, null)
    {
    }

    /// <summary>
    /// The stream is read through a StreamReader using SQLiteUtil's default encoding.
    /// </summary>
    public SQLiteScript(Stream input, SQLiteConnection connection)
      : base(new Lexer(new StreamReader(input, SQLiteUtil.GetDefaultEncoding()), SQLiteKeywords.KeywordsList, SQLiteKeywords.Tokens, LexerBehavior.ExtendedQuotations | LexerBehavior.SkipWhitespaces))
    {
      this.SetScriptConnection(connection);
    }

    public SQLiteScript(TextReader input, SQLiteConnection connection)
      : base(new Lexer(input, SQLiteKeywords.KeywordsList, SQLiteKeywords.Tokens, LexerBehavior.ExtendedQuotations | LexerBehavior.SkipWhitespaces))
    {
      this.SetScriptConnection(connection);
    }

    protected override void Dispose(Boolean disposing)
    {
      base.Dispose(disposing);
    }

    #region Properties

    /// <summary>
    /// Gets the connection used to connect to the database.
    /// </summary>
    public SQLiteConnection GetScriptConnection()
    {
      return (SQLiteConnection)base.Connection;
    }

    /// <summary>
    /// Sets the connection used to connect to the database.
    /// </summary>
    public void SetScriptConnection(SQLiteConnection value)
    {
      base.Connection = value;
    }

    /// <summary>
    /// Gets or sets a string value that contains the script.
    /// </summary>
    public override string ScriptText
    {
      get { return base.ScriptText; }
      set { base.ScriptText = value; }
    }

    #endregion

    #region Overrides

    protected override Boolean TryGetNextStatement(out SqlStatement statement)
    {
      // For a reader-backed lexer, BeginBlock is called at every statement start, and the value
      // that EndBlock returns at the terminator is passed on as the statement's varName.
      if (lexer.TextReader != null)
        lexer.BeginBlock();

      // The start token is peeked, not consumed, so its position marks where the statement text
      // begins.
      Token statementStartToken = lexer.PeekNextToken();
      bool inBlock = false;
      bool inNestedBlock = false;
      Token tok;

      do
      {
        tok = lexer.GetNextToken();

        if (tok.Id == NestedBeginId)
          inNestedBlock = true;

        // A statement ends at end of input, at a semicolon outside a block, or at a slash that
        // starts its line and is followed either by end of input or only by tokens on later lines.
        if (tok.Type == TokenType.XEOF ||
            (tok.Id == SemicolonTokenId && !inBlock) ||
            (tok.Id == SlashTokenId && tok.LineBegin == tok.StartPosition && (lexer.PeekNextToken().Type == TokenType.XEOF || (lexer.PeekNextToken().LineNumber > tok.LineNumber))))
        {
          // Empty statements, such as those between ";;", are not returned; the start moves past
          // the terminator and scanning goes on.
          if (statementStartToken.StartPosition < tok.StartPosition)
          {
            string varName = null;
            if (lexer.TextReader != null)
              varName = lexer.EndBlock(tok);
            statement = base.CreateSqlStatement(statementStartToken.StartPosition, tok.StartPosition - statementStartToken.StartPosition,
              statementStartToken.LineNumber, statementStartToken.LinePosition,
              varName,
              GetStatementType(statementStartToken));
            return true;
          }
          statementStartToken = lexer.PeekNextToken();
        }
        else
        {
          Token tokenPrev = lexer.PeekPreviousToken();
          Token tokenNext = lexer.PeekNextToken();

          // Inside a block only an END that closes no nested block lets the flag be recomputed
          if (!inBlock || (tok.Id == BlockEndId && !inNestedBlock))
          {
            // BlockBeginId opens a block at once; otherwise a block opens when the next token is
            // BlockObjectId and the current token is the statement's leading CREATE, or REPLACE
            // after OR in a statement that begins with CREATE; any other token clears the flag.
            if (tok.Id == BlockBeginId)
              inBlock = true;
            else if (tokenNext.Id == BlockObjectId)
              inBlock = (tok.Id == CreateKeywordId && tok.StartPosition == statementStartToken.StartPosition) ||
                        (string.Compare(tok.ToString(), "REPLACE", true) == 0 && tokenPrev.Id == OrKeywordId && statementStartToken.Id == CreateKeywordId);
            else
              inBlock = false;
          }

          // The END that closes a nested block clears only the nested flag, so the outer block
          // stays open.
          if (tok.Id == BlockEndId && inNestedBlock)
            inNestedBlock = false;
        }
      }
      while (tok.Type != TokenType.XEOF);

      // Reached only at end of input with no pending statement text.
      statement = null;
      return false;
    }

    protected override Int32 GetCommandTimeout()
    {
      // When the connection has a console, it is cast to ConnectionOptions2 to read
      // CommandTimeout; otherwise the base default is used.
      if (GetScriptConnection() != null && GetScriptConnection().Console != null)
        return ((ConnectionOptions2)GetScriptConnection().Console).CommandTimeout;

      return base.GetDefaultCommandTimeout();
    }
    #endregion
  }
}
