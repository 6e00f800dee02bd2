// Own code: the script and statement lexer of the internal SQLite classes (Lexer, Token, TokenType) and its
// keyword tables (SQLiteKeywords), written from SQLiteScript, SqliteSelectStatement, LimitClause (in
// LimitClause.cs) and SqliteHelper. Token ids: symbols 1000 + their place in Lexer.Symbols, words of the
// first table 2000 + their place, words of the second table 3000 + their place; the ids the callers test are
// listed at their top.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Devart.Common
{
	internal enum TokenType
	{
		Unknown,
		Identifier,
		Keyword,
		// The clause words of a statement are its operators.
		Operator = Keyword,
		Delimiter,
		Variable,
		Int_Constant,
		Float_Constant,
		String,
		// The end of the text.
		XEOF,
		Eos = XEOF,
		EndMark = XEOF
	}

	internal partial class Token
	{
		public Token(TokenType type, int id, object value, string text, int startPosition, int endPosition, int lineNumber, int lineBegin)
		{
			Type = type;
			Id = id;
			Value = value;
			Text = text;
			StartPosition = startPosition;
			EndPosition = endPosition;
			LineNumber = lineNumber;
			LineBegin = lineBegin;
		}

		public TokenType Type { get; private set; }
		public int Id { get; private set; }
		// The word, name (without quotes), number or symbol.
		public object Value { get; private set; }
		public string Text { get; private set; }
		public int StartPosition { get; private set; }
		// The position after the token.
		public int EndPosition { get; private set; }
		public int LineNumber { get; private set; }
		// The position the token's line begins at.
		public int LineBegin { get; private set; }
		public int LinePosition { get { return StartPosition - LineBegin + 1; } }

		public override string ToString()
		{
			return Text;
		}
	}

	internal partial class Lexer
	{
		internal static readonly string[] Symbols = { "+", "-", "*", "%", "=", "<", ">", "/", ")", "(", ";", ",", ".", "|", "&", "~", "!", ":", "<=", ">=", "<>", "!=", "==", "||", "<<", ">>" };

		private readonly string[] words1;
		private readonly string[] words2;
		private readonly LexerBehavior behavior;
		private TextReader reader;
		private string text;
		private readonly List<Token> tokens = new List<Token>();
		private int index = -1;
		private int scanPosition;
		private int line = 1;
		private int lineBegin;
		private int blockStart;

		public Lexer(string text, string[] words1, string[] words2, LexerBehavior behavior)
		{
			this.text = text ?? string.Empty;
			this.words1 = words1;
			this.words2 = words2;
			this.behavior = behavior;
		}

		public Lexer(TextReader reader, string[] words1, string[] words2, LexerBehavior behavior)
			: this((string)null, words1, words2, behavior)
		{
			this.reader = reader;
		}

		public string DecimalSeparator { get; set; }

		// Starts again on another text, or on a reader's text when a reader is given.
		internal void Reset(string newText, TextReader newReader)
		{
			text = newText ?? string.Empty;
			reader = newReader;
			tokens.Clear();
			index = -1;
			scanPosition = 0;
			line = 1;
			lineBegin = 0;
			blockStart = 0;
		}

		public TextReader TextReader { get { return reader; } }

		// The current token: the one GetNextToken gave last.
		public Token Current
		{
			get { return index >= 0 && index < tokens.Count ? tokens[index] : new Token(TokenType.Unknown, 0, string.Empty, string.Empty, 0, 0, 1, 0); }
		}

		public Token GetNextToken()
		{
			Token next = Peek(index + 1);
			if (index + 1 < tokens.Count)
				index++;
			return next;
		}

		public Token PeekNextToken()
		{
			return Peek(index + 1);
		}

		public Token PeekPreviousToken()
		{
			return index > 0 ? tokens[index - 1] : Current;
		}

		// A block of the text read from the reader: from the start of the next token to the end token given.
		public void BeginBlock()
		{
			blockStart = PeekNextToken().StartPosition;
		}

		public string EndBlock(Token end)
		{
			return Text.Substring(blockStart, end.StartPosition - blockStart);
		}

		private string Text
		{
			get
			{
				if (text.Length == 0 && reader != null)
					text = reader.ReadToEnd();
				return text;
			}
		}

		private Token Peek(int at)
		{
			while (tokens.Count <= at && (tokens.Count == 0 || tokens[tokens.Count - 1].Type != TokenType.XEOF))
				tokens.Add(Scan());
			return tokens[Math.Min(at, tokens.Count - 1)];
		}

		private Token Scan()
		{
			string s = Text;
			SkipBlanks(s);
			int start = scanPosition;
			if (start >= s.Length)
				return Make(TokenType.XEOF, 0, string.Empty, start);
			char c = s[start];
			if (char.IsLetter(c) || c == '_')
			{
				while (scanPosition < s.Length && (char.IsLetterOrDigit(s[scanPosition]) || s[scanPosition] == '_' || s[scanPosition] == '$'))
					scanPosition++;
				string word = s.Substring(start, scanPosition - start);
				int id = Find(words1, word);
				if (id >= 0)
					return Make(TokenType.Keyword, 2000 + id, word, start);
				id = Find(words2, word);
				if (id >= 0)
					return Make(TokenType.Keyword, 3000 + id, word, start);
				return Make(TokenType.Identifier, 0, word, start);
			}
			if (char.IsDigit(c) || (c == '.' && start + 1 < s.Length && char.IsDigit(s[start + 1])))
			{
				bool real = false;
				while (scanPosition < s.Length && (char.IsDigit(s[scanPosition]) || s[scanPosition] == '.' || char.IsLetter(s[scanPosition])))
				{
					if (!char.IsDigit(s[scanPosition]))
						real = true;
					scanPosition++;
				}
				return Make(real ? TokenType.Float_Constant : TokenType.Int_Constant, 0, s.Substring(start, scanPosition - start), start);
			}
			if (c == '\'' )
				return Quoted(s, '\'', '\'', TokenType.String);
			if (c == '"')
				return Quoted(s, '"', '"', TokenType.Identifier);
			if ((behavior & LexerBehavior.ExtendedQuotations) != 0 && (c == '[' || c == '`'))
				return Quoted(s, c, c == '[' ? ']' : '`', TokenType.Identifier);
			if (c == '@' || c == '?' || c == '$')
			{
				scanPosition++;
				return Make(TokenType.Variable, 0, c.ToString(), start);
			}
			for (int length = 2; length >= 1; length--)
				if (start + length <= s.Length)
				{
					int id = Array.IndexOf(Symbols, s.Substring(start, length));
					if (id >= 0)
					{
						scanPosition += length;
						return Make(TokenType.Delimiter, 1000 + id, Symbols[id], start);
					}
				}
			scanPosition++;
			return Make(TokenType.Unknown, 0, c.ToString(), start);
		}

		// A quoted string or name; a doubled closing quote stands for itself.
		private Token Quoted(string s, char open, char close, TokenType type)
		{
			int start = scanPosition++;
			StringBuilder value = new StringBuilder();
			while (scanPosition < s.Length)
			{
				char c = s[scanPosition++];
				if (c == close)
				{
					if (scanPosition < s.Length && s[scanPosition] == close && open == close)
					{
						value.Append(c);
						scanPosition++;
						continue;
					}
					break;
				}
				if (c == '\n')
				{
					line++;
					lineBegin = scanPosition;
				}
				value.Append(c);
			}
			return Make(type, 0, value.ToString(), start);
		}

		// White space and comments (-- to the end of the line, /* */).
		private void SkipBlanks(string s)
		{
			while (scanPosition < s.Length)
			{
				char c = s[scanPosition];
				if (c == '\n')
				{
					line++;
					lineBegin = ++scanPosition;
				}
				else if (char.IsWhiteSpace(c))
					scanPosition++;
				else if (c == '-' && scanPosition + 1 < s.Length && s[scanPosition + 1] == '-')
				{
					while (scanPosition < s.Length && s[scanPosition] != '\n')
						scanPosition++;
				}
				else if (c == '/' && scanPosition + 1 < s.Length && s[scanPosition + 1] == '*')
				{
					int end = s.IndexOf("*/", scanPosition + 2, StringComparison.Ordinal);
					end = end < 0 ? s.Length : end + 2;
					for (int i = scanPosition; i < end; i++)
						if (s[i] == '\n')
						{
							line++;
							lineBegin = i + 1;
						}
					scanPosition = end;
				}
				else
					break;
			}
		}

		private Token Make(TokenType type, int id, object value, int start)
		{
			return new Token(type, id, value, Text.Substring(start, scanPosition - start), start, scanPosition, line, lineBegin);
		}

		private static int Find(string[] words, string word)
		{
			if (words == null)
				return -1;
			for (int i = 0; i < words.Length; i++)
				if (string.Equals(words[i], word, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}
	}
}

namespace Devart.Data.SQLite
{
	internal static class SQLiteKeywords
	{
		// Ids 2000 + place: WHERE 2002, GROUP 2003, ORDER 2005, ALL 2008, DISTINCT 2009, OR 2019, HAVING 2022,
		// CREATE 2026; FOR (2006) is skipped at the end of a select statement.
		internal static readonly string[] KeywordsList =
		{
			"SELECT", "FROM", "WHERE", "GROUP", "BY", "ORDER", "FOR", "AS", "ALL", "DISTINCT",
			"INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE", "JOIN", "ON", "AND", "OR",
			"NOT", "NULL", "HAVING", "UNION", "IN", "IS", "CREATE", "TABLE", "DROP", "ALTER",
			"INDEX", "VIEW", "LIKE", "BETWEEN", "EXISTS", "INNER", "LEFT", "OUTER", "CROSS", "DESC",
			"ASC", "PRIMARY", "KEY", "REFERENCES", "FOREIGN", "DEFAULT", "UNIQUE", "CHECK", "CONSTRAINT", "INTERSECT",
			"EXCEPT", "NATURAL", "USING", "COLLATE", "REPLACE"
		};

		// Ids 3000 + place: BEGIN 3001, TRIGGER 3002, OFFSET 3008, LIMIT 3010, END 3013, CASE 3014; NOWAIT (3011)
		// and SKIP (3012) are skipped at the end of a select statement.
		internal static readonly string[] Tokens =
		{
			"PRAGMA", "BEGIN", "TRIGGER", "ATTACH", "DETACH", "VACUUM", "ANALYZE", "REINDEX", "OFFSET", "ESCAPE",
			"LIMIT", "NOWAIT", "SKIP", "END", "CASE", "WHEN", "THEN", "ELSE", "EXPLAIN", "AUTOINCREMENT",
			"GLOB", "REGEXP", "MATCH", "TEMP", "TEMPORARY", "VIRTUAL", "INSTEAD", "OF", "BEFORE", "AFTER",
			"EACH", "ROW", "COMMIT", "ROLLBACK", "TRANSACTION", "SAVEPOINT", "RELEASE", "IF", "CAST", "RAISE"
		};

		internal static readonly string[] SymbolsTable = KeywordsList;
		internal static readonly string[] MultiSymbolsTable = Tokens;

		// Every word of both tables, upper case; a name among them is quoted.
		internal static readonly Hashtable ReservedWords = MakeReservedWords();

		private static Hashtable MakeReservedWords()
		{
			Hashtable words = new Hashtable();
			foreach (string word in KeywordsList)
				words[word] = word;
			foreach (string word in Tokens)
				words[word] = word;
			return words;
		}
	}
}
