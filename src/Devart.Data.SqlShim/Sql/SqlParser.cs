// Own code: turns the SQL text of a cloud provider command into the SQL node tree (select with where, order by
// and limit/offset; insert; update; delete; a stored procedure call), written from the node classes' callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Devart.Data.Expressions;

namespace Devart.Data.Internal.Parser
{
	/// <summary>
	/// Recursive descent over a token list. Precedence from loosest to tightest is OR, AND, NOT,
	/// one comparison or predicate, + - ||, * /, then primaries.
	/// </summary>
	internal sealed class SqlParser
	{
		private enum Kind { Word, QuotedName, String, Number, Parameter, Symbol, End }

		private struct Token
		{
			public Kind Kind;
			public string Text;
			public override string ToString() { return Text; }
		}

		private readonly List<Token> tokens = new List<Token>();
		private int pos;

		private SqlParser(string sql)
		{
			Tokenize(sql);
		}

		internal static SqlExpression Parse(string sql)
		{
			SqlParser p = new SqlParser(sql);
			SqlExpression result = p.ParseStatement();
			// One trailing semicolon is allowed. Any token after it, or after the statement,
			// throws.
			if (p.Peek.Kind == Kind.Symbol && p.Peek.Text == ";")
				p.pos++;
			if (p.Peek.Kind != Kind.End)
				throw new InvalidOperationException("Unexpected '" + p.Peek.Text + "' in SQL statement.");
			return result;
		}

		private void Tokenize(string s)
		{
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				// A "--" comment runs to the end of the line. The newline itself is then skipped
				// as whitespace.
				if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
				{
					while (i < s.Length && s[i] != '\n') i++;
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int st = i;
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$')) i++;
					Add(Kind.Word, s.Substring(st, i - st));
					continue;
				}
				// A leading dot starts a number, so ".5" is a number. Digits and dots are taken
				// together and are told apart only later, in ParsePrimary.
				if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
				{
					int st = i;
					while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
					Add(Kind.Number, s.Substring(st, i - st));
					continue;
				}
				if (c == '\'')
				{
					StringBuilder sb = new StringBuilder();
					i++;
					while (true)
					{
						if (i >= s.Length) throw new InvalidOperationException("Unterminated string literal in SQL statement.");
						if (s[i] == '\'')
						{
							// A doubled quote inside a literal is one quote, so 'it''s' gives
							// it's.
							if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
							i++;
							break;
						}
						sb.Append(s[i++]);
					}
					Add(Kind.String, sb.ToString());
					continue;
				}
				if (c == '"' || c == '[' || c == '`')
				{
					char close = c == '[' ? ']' : c;
					// Quoted names have no escape: the first closing character ends the name.
					int end = s.IndexOf(close, i + 1);
					if (end < 0) throw new InvalidOperationException("Unterminated quoted name in SQL statement.");
					Add(Kind.QuotedName, s.Substring(i + 1, end - i - 1));
					i = end + 1;
					continue;
				}
				// The ':' or '@' prefix is dropped from the parameter name. A lone ':' or '@'
				// falls through and becomes a symbol.
				if ((c == ':' || c == '@') && i + 1 < s.Length && (char.IsLetterOrDigit(s[i + 1]) || s[i + 1] == '_'))
				{
					int st = ++i;
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
					Add(Kind.Parameter, s.Substring(st, i - st));
					continue;
				}
				// A positional '?' parameter has null text.
				if (c == '?') { Add(Kind.Parameter, null); i++; continue; }
				// Two-character operators are matched first, so "<=" is not split into '<' and
				// '='.
				if (i + 1 < s.Length)
				{
					string two = s.Substring(i, 2);
					if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||")
					{
						Add(Kind.Symbol, two);
						i += 2;
						continue;
					}
				}
				Add(Kind.Symbol, c.ToString());
				i++;
			}
			// Accept and Expect never advance over End, and Name and ParsePrimary throw on it, so
			// pos never runs past the list.
			Add(Kind.End, "");
		}

		private void Add(Kind kind, string text)
		{
			tokens.Add(new Token { Kind = kind, Text = text });
		}

		private Token Peek { get { return tokens[pos]; } }

		private bool IsWord(string word)
		{
			return Peek.Kind == Kind.Word && string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase);
		}

		private bool AcceptWord(string word)
		{
			if (!IsWord(word))
				return false;
			pos++;
			return true;
		}

		private void ExpectWord(string word)
		{
			if (!AcceptWord(word))
				throw new InvalidOperationException(word.ToUpperInvariant() + " expected near '" + Peek.Text + "'.");
		}

		private bool AcceptSymbol(string symbol)
		{
			if (Peek.Kind != Kind.Symbol || Peek.Text != symbol)
				return false;
			pos++;
			return true;
		}

		private void ExpectSymbol(string symbol)
		{
			if (!AcceptSymbol(symbol))
				throw new InvalidOperationException("'" + symbol + "' expected near '" + Peek.Text + "'.");
		}

		/// <summary>
		/// Keywords are accepted too: any word or quoted name is taken.
		/// </summary>
		private string Name()
		{
			Token t = Peek;
			if (t.Kind != Kind.Word && t.Kind != Kind.QuotedName)
				throw new InvalidOperationException("A name expected near '" + t.Text + "'.");
			pos++;
			return t.Text;
		}

		private SqlExpression ParseStatement()
		{
			if (IsWord("select"))
				return ParseSelect();
			if (AcceptWord("insert"))
			{
				ExpectWord("into");
				SqlInsert insert = new SqlInsert();
				insert.Table = new SqlTable(Name());
				if (AcceptSymbol("("))
				{
					do insert.AddColumn(new SqlColumn { Name = Name() });
					while (AcceptSymbol(","));
					ExpectSymbol(")");
				}
				ExpectWord("values");
				ExpectSymbol("(");
				do insert.AddValue(ParseExpression());
				while (AcceptSymbol(","));
				ExpectSymbol(")");
				// The columns of the new row the statement returns (EF Core reads generated keys so).
				if (AcceptWord("returning"))
				{
					insert.Returning = new SqlSelect();
					do insert.Returning.AddColumn(new SqlColumn { Name = Name() });
					while (AcceptSymbol(","));
				}
				return insert;
			}
			if (AcceptWord("update"))
			{
				SqlUpdate update = new SqlUpdate();
				update.Table = new SqlTable(Name());
				ExpectWord("set");
				do
				{
					update.AddColumn(new SqlColumn { Name = Name() });
					ExpectSymbol("=");
					update.AddValue(ParseExpression());
				}
				while (AcceptSymbol(","));
				if (AcceptWord("where"))
					update.Where = ParseExpression();
				return update;
			}
			if (AcceptWord("delete"))
			{
				// FROM is optional after DELETE.
				AcceptWord("from");
				SqlDelete delete = new SqlDelete();
				delete.Table = new SqlTable(Name());
				if (AcceptWord("where"))
					delete.Where = ParseExpression();
				return delete;
			}
			if (AcceptWord("call") || AcceptWord("exec") || AcceptWord("execute"))
			{
				SqlStoredProcedure proc = new SqlStoredProcedure(new List<SqlExpression>());
				proc.Name = Name();
				bool parens = AcceptSymbol("(");
				// "p()", "p" at the end of the text, and "p;" all give an empty argument list.
				// Otherwise the arguments follow, with or without parentheses.
				if (!(parens && AcceptSymbol(")")) && Peek.Kind != Kind.End && !(Peek.Kind == Kind.Symbol && Peek.Text == ";"))
				{
					do proc.Arguments.Add(ParseExpression());
					while (AcceptSymbol(","));
					if (parens)
						ExpectSymbol(")");
				}
				return proc;
			}
			throw new InvalidOperationException("Unsupported SQL statement near '" + Peek.Text + "'.");
		}

		private SqlSelect ParseSelect()
		{
			ExpectWord("select");
			SqlSelect select = new SqlSelect();
			select.IsDistinct = AcceptWord("distinct");
			do select.AddColumn(ParseSelectColumn());
			while (AcceptSymbol(","));
			if (AcceptWord("from"))
			{
				SqlTable table = new SqlTable(Name());
				// A bare word is taken as the table alias unless it is a keyword. A quoted name
				// becomes an alias only after AS.
				if (AcceptWord("as") || (Peek.Kind == Kind.Word && !IsKeyword(Peek.Text)))
					table.Alias = Name();
				select.From = table;
				// This runs after FROM because the select list was parsed before the table was
				// known. Owner-qualified columns and expressions are left alone.
				foreach (SqlColumn column in select.Columns)
					if (column.TableName == null && !column.IsExpression)
						column.TableName = table.Name;
			}
			if (AcceptWord("where"))
				select.Where = ParseExpression();
			if (AcceptWord("group"))
			{
				ExpectWord("by");
				do select.AddGroupBy(ParseExpression());
				while (AcceptSymbol(","));
			}
			if (AcceptWord("having"))
				select.Having = ParseExpression();
			if (AcceptWord("order"))
			{
				ExpectWord("by");
				do
				{
					SqlExpression e = ParseExpression();
					bool asc = true;
					if (AcceptWord("desc"))
						asc = false;
					else
						AcceptWord("asc");
					select.AddOrderBy(e, asc);
				}
				while (AcceptSymbol(","));
			}
			// "LIMIT 10 OFFSET 20" and "LIMIT 20, 10" both give count 10 and offset 20. In the
			// comma form the first number is the offset.
			if (AcceptWord("limit"))
			{
				SqlExpression count = ParseExpression();
				SqlExpression offset = null;
				if (AcceptWord("offset"))
					offset = ParseExpression();
				else if (AcceptSymbol(","))
				{
					offset = count;
					count = ParseExpression();
				}
				select.Limit = new SqlLimit(count, offset);
			}
			return select;
		}

		/// <summary>
		/// Words that end a select item or a table name, so they are never taken as aliases; "from
		/// t where" has no alias.
		/// </summary>
		private static bool IsKeyword(string word)
		{
			switch (word.ToLowerInvariant())
			{
				case "where": case "order": case "group": case "having": case "limit": case "offset": case "join":
				case "inner": case "left": case "right": case "on": case "union": case "from": case "as":
					return true;
			}
			return false;
		}

		private SqlColumn ParseSelectColumn()
		{
			SqlColumn column;
			if (AcceptSymbol("*"))
				column = new SqlColumn { Name = "*" };
			else
			{
				SqlExpression e = ParseExpression();
				// A bare column keeps its own node, so it can still get a table name and an alias.
				// Any other expression is wrapped.
				column = e as SqlColumn;
				if (column == null)
					column = new SqlColumn { Expression = e };
			}
			if (AcceptWord("as") || (Peek.Kind == Kind.Word && !IsKeyword(Peek.Text)) || Peek.Kind == Kind.QuotedName)
				column.Alias = Name();
			return column;
		}

		private SqlExpression ParseExpression()
		{
			SqlExpression left = ParseAnd();
			while (AcceptWord("or"))
				left = new SqlBinary(BinaryOperation.Or, left, ParseAnd());
			return left;
		}

		private SqlExpression ParseAnd()
		{
			SqlExpression left = ParseNot();
			while (AcceptWord("and"))
				left = new SqlBinary(BinaryOperation.And, left, ParseNot());
			return left;
		}

		private SqlExpression ParseNot()
		{
			// NOT binds looser than comparisons, so "NOT a = 1" is NOT (a = 1).
			if (AcceptWord("not"))
				return new SqlUnary(UnaryOperation.Not, ParseNot());
			return ParsePredicate();
		}

		private SqlExpression ParsePredicate()
		{
			SqlExpression left = ParseAdditive();
			// Only one comparison is read. In "a = b = c" the second '=' is left and rejected by
			// Parse.
			if (Peek.Kind == Kind.Symbol)
			{
				BinaryOperation? op = null;
				switch (Peek.Text)
				{
					case "=": op = BinaryOperation.Equals; break;
					case "<>": case "!=": op = BinaryOperation.NotEquals; break;
					case ">": op = BinaryOperation.GreaterThan; break;
					case ">=": op = BinaryOperation.GreaterThanOrEquals; break;
					case "<": op = BinaryOperation.LessThan; break;
					case "<=": op = BinaryOperation.LessThanOrEquals; break;
				}
				if (op.HasValue)
				{
					pos++;
					return new SqlBinary(op.Value, left, ParseAdditive());
				}
			}
			if (AcceptWord("is"))
			{
				bool not = AcceptWord("not");
				ExpectWord("null");
				return new SqlUnary(not ? UnaryOperation.IsNotNull : UnaryOperation.IsNull, left);
			}
			// A NOT here must be followed by LIKE, IN or BETWEEN, and it wraps the result.
			bool negate = AcceptWord("not");
			SqlExpression result = null;
			if (AcceptWord("like"))
			{
				SqlExpression pattern = ParseAdditive();
				SqlExpression escape = AcceptWord("escape") ? ParseAdditive() : null;
				result = new SqlLike(left, pattern, escape);
			}
			else if (AcceptWord("in"))
			{
				ExpectSymbol("(");
				if (IsWord("select"))
					result = new SqlIn(left, null, ParseSelect());
				else
				{
					List<SqlExpression> list = new List<SqlExpression>();
					do list.Add(ParseAdditive());
					while (AcceptSymbol(","));
					result = new SqlIn(left, list, null);
				}
				ExpectSymbol(")");
			}
			else if (AcceptWord("between"))
			{
				// Bounds are parsed below the AND level, so the AND here is the separator and not
				// a logical AND.
				SqlExpression begin = ParseAdditive();
				ExpectWord("and");
				result = new SqlBetween(left, begin, ParseAdditive());
			}
			else if (negate)
				throw new InvalidOperationException("LIKE, IN or BETWEEN expected after NOT.");
			else
				return left;
			return negate ? new SqlUnary(UnaryOperation.Not, result) : result;
		}

		private SqlExpression ParseAdditive()
		{
			SqlExpression left = ParseMultiplicative();
			while (true)
			{
				if (AcceptSymbol("+")) left = new SqlBinary(BinaryOperation.Plus, left, ParseMultiplicative());
				else if (AcceptSymbol("-")) left = new SqlBinary(BinaryOperation.Minus, left, ParseMultiplicative());
				else if (AcceptSymbol("||")) left = new SqlBinary(BinaryOperation.Concat, left, ParseMultiplicative());
				else return left;
			}
		}

		private SqlExpression ParseMultiplicative()
		{
			SqlExpression left = ParsePrimary();
			while (true)
			{
				if (AcceptSymbol("*")) left = new SqlBinary(BinaryOperation.Multiply, left, ParsePrimary());
				else if (AcceptSymbol("/")) left = new SqlBinary(BinaryOperation.Divide, left, ParsePrimary());
				else return left;
			}
		}

		private SqlExpression ParsePrimary()
		{
			Token t = Peek;
			switch (t.Kind)
			{
				case Kind.String:
					pos++;
					return new SqlConstant(t.Text, SqlDataType.String);
				case Kind.Number:
					pos++;
					if (t.Text.IndexOf('.') >= 0)
						return new SqlConstant(decimal.Parse(t.Text, CultureInfo.InvariantCulture), SqlDataType.Decimal);
					// A value that fits in int becomes int, otherwise long. A literal beyond the
					// long range makes long.Parse throw OverflowException.
					long l = long.Parse(t.Text, CultureInfo.InvariantCulture);
					return new SqlConstant(l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l, SqlDataType.Integer);
				case Kind.Parameter:
					pos++;
					return new SqlParameter(t.Text);
				case Kind.Symbol:
					if (AcceptSymbol("("))
					{
						SqlExpression inner = IsWord("select") ? ParseSelect() : ParseExpression();
						ExpectSymbol(")");
						return inner;
					}
					// A minus before a numeric constant is folded into it, so "-5" is the constant
					// -5. "-2147483648" stays long because 2147483648 parsed as long.
					if (AcceptSymbol("-"))
					{
						SqlExpression arg = ParsePrimary();
						SqlConstant c = arg as SqlConstant;
						if (c != null && c.Value is int) { c.Value = -(int)c.Value; return c; }
						if (c != null && c.Value is long) { c.Value = -(long)c.Value; return c; }
						if (c != null && c.Value is decimal) { c.Value = -(decimal)c.Value; return c; }
						return new SqlUnary(UnaryOperation.Negate, arg);
					}
					break;
				case Kind.Word:
				case Kind.QuotedName:
					if (t.Kind == Kind.Word)
					{
						string w = t.Text.ToLowerInvariant();
						// null, true and false are recognized in any case. Quoted, they are column
						// names.
						if (w == "null") { pos++; return new SqlNull(); }
						if (w == "true" || w == "false") { pos++; return new SqlConstant(w == "true", SqlDataType.Boolean); }
					}
					pos++;
					// A name followed by "(" is a function call. A name followed by "." is
					// owner.column or owner.*.
					if (AcceptSymbol("("))
						return ParseFunction(t.Text);
					if (AcceptSymbol("."))
					{
						if (AcceptSymbol("*"))
							return new SqlColumn { Name = "*", OwnerAlias = t.Text };
						return new SqlColumn { Name = Name(), OwnerAlias = t.Text };
					}
					return new SqlColumn { Name = t.Text };
			}
			throw new InvalidOperationException("Unexpected '" + t.Text + "' in SQL statement.");
		}

		private SqlExpression ParseFunction(string name)
		{
			SqlAggregationType aggregation;
			// Names matching an aggregation type, in any case, become aggregates. COUNT(*) gets a
			// "*" column as its argument.
			if (Enum.TryParse(name, true, out aggregation))
			{
				SqlAggregateFunction f = new SqlAggregateFunction();
				f.AggregationType = aggregation;
				f.IsDistinct = AcceptWord("distinct");
				f.Argument = AcceptSymbol("*") ? new SqlColumn { Name = "*" } : ParseExpression();
				ExpectSymbol(")");
				return f;
			}
			List<SqlExpression> args = new List<SqlExpression>();
			// Other functions may take no arguments, as in f().
			if (!AcceptSymbol(")"))
			{
				do args.Add(ParseExpression());
				while (AcceptSymbol(","));
				ExpectSymbol(")");
			}
			return new SqlCoreFunction(name, args);
		}
	}
}
