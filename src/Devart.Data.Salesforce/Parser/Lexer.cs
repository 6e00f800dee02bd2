// Own code: the scanner base of SqlTokenizer (LexerBase) and its tables (LexerTables), written from
// SqlTokenizer's overrides and calls: the rules of state 0 read names, numbers, quoted strings, comments and
// symbols; a name that the tables know is a keyword gets the keyword's token kind.
using System;
using System.Collections.Generic;

namespace Devart.Data.Internal.Parser
{
	// How far a number or a name can be read from a position.
	internal enum CharClass
	{
		None,
		Complete,
		Unterminated
	}

	// The source of the characters a scanner resolves an escape with.
	internal interface IScanContext
	{
		int NextChar();
	}

	internal sealed class LexerTables
	{
		// The texts the scanner uses: 0 closes a block comment, 1 opens one, 13 the characters that prefix a
		// typed literal.
		private readonly Dictionary<int, string> texts = new Dictionary<int, string>
		{
			{ 0, "*/" },
			{ 1, "/*" },
			{ 13, "NnXxBb" }
		};

		private readonly Dictionary<string, int> keywords = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<int> reserved = new HashSet<int>();

		private static LexerTables defaultTables;

		// The keywords with the token numbers the generated parser matches them by (recovered from its rules:
		// the Match calls and the follow sets and comments next to them), reserved where no name may take them.
		public LexerTables()
		{
			string[] reservedWords = { "SELECT", "FROM", "WHERE", "INSERT", "VALUES", "UPDATE", "SET", "DELETE", "ORDER",
				"BY", "UNION", "ALL", "INTERSECT", "EXCEPT", "DISTINCT", "JOIN", "INNER", "OUTER", "LEFT", "RIGHT", "FULL",
				"NOT", "IN", "IS", "NULL", "BETWEEN", "AND", "LIKE", "CASE", "WHEN", "THEN", "ELSE", "END" };
			int[] reservedTokens = { 146, 152, 198, 256, 153, 248, 249, 247, 243,
				151, 148, 57, 149, 150, 147, 157, 160, 158, 161, 162, 163,
				44, 60, 61, 62, 63, 52, 64, 75, 76, 77, 78, 79 };
			for (int i = 0; i < reservedWords.Length; i++)
				AddKeyword(reservedWords[i], reservedTokens[i], true);
			string[] words = { "ASC", "DESC", "ESCAPE", "TRUE", "FALSE", "RETURNING", "TOP", "AS" };
			int[] tokens = { 73, 74, 65, 66, 67, 255, 242, 100 };
			for (int i = 0; i < words.Length; i++)
				AddKeyword(words[i], tokens[i], false);
		}

		public static LexerTables GetDefault()
		{
			if (defaultTables == null)
				defaultTables = new LexerTables();
			return defaultTables;
		}

		public string GetText(int index)
		{
			string text;
			return texts.TryGetValue(index, out text) ? text : string.Empty;
		}

		public void AddKeyword(string word, int token, bool isReserved)
		{
			keywords[word] = token;
			if (isReserved)
				reserved.Add(token);
		}

		public int FindKeyword(string word)
		{
			int token;
			return keywords.TryGetValue(word, out token) ? token : -1;
		}

		public bool IsKeyword(int token)
		{
			return keywords.ContainsValue(token);
		}

		public bool IsReserved(int token)
		{
			return reserved.Contains(token);
		}

		// The kind of a character: 2 a letter, 4 a digit, 8 a quote, 16 white space, 26 '_', 27 '$' and '#',
		// 1 any other symbol.
		public int GetCharKind(char c)
		{
			if (char.IsLetter(c)) return 2;
			if (char.IsDigit(c)) return 4;
			if (c == '\'' || c == '"' || c == '`' || c == '[') return 8;
			if (char.IsWhiteSpace(c)) return 16;
			if (c == '_') return 26;
			if (c == '$' || c == '#') return 27;
			return 1;
		}

		public bool IsInClass(char c, int[] kinds)
		{
			int kind = GetCharKind(c);
			if (Array.IndexOf(kinds, kind) >= 0)
				return true;
			// Letters and digits are word characters too.
			return (kind == 2 || kind == 4) && (Array.IndexOf(kinds, 26) >= 0 || Array.IndexOf(kinds, 27) >= 0);
		}
	}

	internal abstract class LexerBase : TextScanner
	{
		public static LexerTables Tables;

		private string delimiter = ";";

		protected bool AllowEscapes { get; set; }

		protected IScanContext Context { get; set; }

		protected abstract int CommentTokenKind { get; }
		protected abstract int IdentifierTokenKind { get; }
		protected abstract int StringLiteralKind { get; }
		protected abstract int ReservedWordKind { get; }
		protected abstract int NumericLiteralKind { get; }

		// The text to scan, one line after another.
		public void SetText(string text)
		{
			Source = new LineList(new System.IO.StringReader(text ?? string.Empty));
			Reset();
		}

		public void SetSql(string sql)
		{
			SetText(sql);
		}

		protected void SetDelimiter(string value)
		{
			delimiter = value;
		}

		public string Delimiter { get { return delimiter; } }

		// Where the last token stands: its line, its first column and the column past it.
		public int CurrentLine { get { return LineIndex; } }
		public int TokenStartColumn { get { return TokenStart; } }
		public int TokenEndColumn { get { return Cursor; } }

		public virtual int ResolveEscapedChar(int character, List<int> excluded)
		{
			return character;
		}

		protected override void Initialize()
		{
			base.Initialize();
			AddRule(0, 'a', 'z', ScanName);
			AddRule(0, 'A', 'Z', ScanName);
			AddRule(0, '_', ScanName);
			AddRule(0, '0', '9', ScanNumber);
			AddRule(0, new[] { '\'', '"', '`', '[' }, ScanQuotedString);
			AddRule(0, '/', ScanBlockComment);
			AddRule(0, '-', ScanLineComment);
			AddRule(0, "()[],;.=<>!+*%&|^~:?@$#{}".ToCharArray(), ScanSymbol);
		}

		protected int GetCharKind(char c)
		{
			return Tables.GetCharKind(c);
		}

		// Whether the text at the cursor starts with the value; the cursor moves past it when it does.
		protected bool TryMatch(string value)
		{
			if (string.IsNullOrEmpty(value) || string.CompareOrdinal(Text, Cursor, value, 0, value.Length) != 0)
				return false;
			Cursor += value.Length;
			return true;
		}

		// A number or a name from the position: complete, cut at the line's end, or none.
		protected CharClass Classify(int position, bool allowDigits)
		{
			if (position >= Text.Length)
				return CharClass.None;
			char c = Text[position];
			if (!char.IsLetterOrDigit(c) && c != '_' && !(allowDigits && c == '.'))
				return CharClass.None;
			int end = position;
			while (end < Text.Length && (char.IsLetterOrDigit(Text[end]) || Text[end] == '_' || Text[end] == '.'))
				end++;
			return end == Text.Length ? CharClass.Unterminated : CharClass.Complete;
		}

		protected bool TryScanIdentifier(bool allowQuoted)
		{
			if (Cursor >= Text.Length)
				return false;
			char c = Text[Cursor];
			if (allowQuoted && GetCharKind(c) == 8)
			{
				ScanQuotedString();
				return true;
			}
			if (!char.IsLetter(c) && c != '_')
				return false;
			SkipIdentifier();
			return true;
		}

		// A word: a keyword's kind, else an identifier.
		protected int ScanWord(bool startsWithLetter, bool quoted)
		{
			int start = Cursor;
			SkipIdentifier();
			if (quoted || !startsWithLetter)
				return IdentifierTokenKind;
			int keyword = Tables.FindKeyword(Text.Substring(start, Cursor - start));
			return keyword >= 0 ? keyword : IdentifierTokenKind;
		}

		// The rest of a line continued from the one before.
		protected void ScanContinuedText(bool toLineEnd)
		{
			while (Cursor < Text.Length && !(Text[Cursor] == '\\' && Cursor == Text.Length - 1))
				Cursor++;
		}

		protected virtual int ScanBlockComment()
		{
			return ScanSymbol();
		}

		protected virtual int ScanNestedComment()
		{
			Cursor = Text.Length;
			return CommentTokenKind;
		}

		protected virtual int ScanLineComment()
		{
			if (TryMatch("--"))
			{
				Cursor = Text.Length;
				return CommentTokenKind;
			}
			return ScanSymbol();
		}

		// One character; a letter (a rule that gave way, as a typed literal's prefix before no quote) reads the word.
		protected virtual int ScanSymbol()
		{
			if (char.IsLetter(Text[Cursor]) || Text[Cursor] == '_')
				return ScanName();
			Cursor++;
			return Text[TokenStart];
		}

		protected virtual int ScanNumber()
		{
			SkipDigits();
			if (Cursor < Text.Length && Text[Cursor] == '.')
			{
				Cursor++;
				SkipDigits();
			}
			return NumericLiteralKind;
		}

		protected virtual int ScanName()
		{
			return ScanWord(true, false);
		}

		// The quote that closes the string at the cursor (the cursor moves past the opening one).
		protected virtual int ReadClosingQuote(out char constructedChar)
		{
			constructedChar = Text[Cursor];
			Cursor++;
			return constructedChar == '\'' ? StringLiteralKind : 2;
		}

		protected virtual int ScanQuotedString()
		{
			char quote;
			int kind = ReadClosingQuote(out quote);
			while (Cursor < Text.Length)
			{
				if (Text[Cursor] == quote)
				{
					Cursor++;
					if (Cursor < Text.Length && Text[Cursor] == quote)
					{
						Cursor++;
						continue;
					}
					break;
				}
				Cursor++;
			}
			return kind;
		}
	}
}
