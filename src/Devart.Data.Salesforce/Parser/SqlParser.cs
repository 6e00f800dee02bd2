// Own code: the front of the SQL parser that the command, the cache and the report filter use (SqlParser),
// written from their calls: the scanner's tokens are handed to the generated parser (SqlExpressionParser) as an
// ANTLR token stream, and the parser's events build the statement: BeginStatement picks the statement builder,
// CreateNode/AddNode pass its nodes, EndStatement finishes it; a nested query gets its own builder between
// EnterScope and ExitScope.
using System;
using System.Collections.Generic;
using System.Globalization;
using Antlr.Runtime;
using Devart.Data.Expressions;

namespace Devart.Data.Internal.Parser
{
	// A qualified name built part by part.
	internal sealed class QualifiedNameParts : List<string>
	{
	}

	internal sealed class SqlParser
	{
		private readonly LexerBase lexer;
		private readonly Stack<StatementBuilder> scopes = new Stack<StatementBuilder>();
		private StatementBuilder builder;
		private SqlExpression current;

		public SqlParser(LexerBase lexer)
		{
			this.lexer = lexer;
		}

		// A nested parser reads the same scanner.
		public SqlParser(SqlParser parser) : this(parser.lexer)
		{
		}

		public SqlExpression CurrentExpression { get { return current; } }

		public SqlExpression GetExpression()
		{
			return current;
		}

		// Parses one statement of the scanner's text; false when the text is not a statement the grammar reads.
		public bool ParseToken(bool completion)
		{
			current = null;
			builder = null;
			scopes.Clear();
			SqlExpressionParser parser = new SqlExpressionParser();
			parser.Input = new ParserInput(new ScannerTokenSource(lexer));
			parser.EventHandler = OnEvent;
			if (completion)
				parser.BeginCompletion();
			parser.ParseSqlStatement();
			if (current == null && builder != null && parser.Errors.Count == 0)
				current = builder.Build();
			return parser.Errors.Count == 0 && !parser.Failed && current != null;
		}

		public bool TryParseSelect(bool completion)
		{
			return ParseToken(completion) && current.Type == SqlExpressionType.Select;
		}

		private object OnEvent(ParserEvent parserEvent, object[] args)
		{
			switch (parserEvent)
			{
				case ParserEvent.BeginStatement:
					builder = CreateBuilder(args.Length > 0 ? (StatementKind)Convert.ToInt32(args[0]) : StatementKind.Select);
					return null;
				case ParserEvent.EndStatement:
					if (builder != null)
						current = builder.Build();
					return current;
				case ParserEvent.CreateNode:
					return Builder.CreateNode(args);
				case ParserEvent.AddNode:
					Builder.AddNode((NodeKind)args[0], args.Length > 1 ? args[1] as SqlExpression : null);
					return null;
				case ParserEvent.Modifier:
					SelectBuilder select = Builder as SelectBuilder;
					if (select != null && args.Length > 0)
						select.ApplyModifier((string)args[0]);
					return null;
				case ParserEvent.EnterScope:
					scopes.Push(builder);
					builder = new SelectBuilder();
					return null;
				case ParserEvent.ExitScope:
					SqlExpression nested = builder.Build();
					builder = scopes.Count > 0 ? scopes.Pop() : null;
					return nested;
				case ParserEvent.CurrentExpression:
					return Builder.Build();
				case ParserEvent.CreateExpression:
					return CreateExpression(args);
				default:
					return null;
			}
		}

		private StatementBuilder Builder
		{
			get
			{
				if (builder == null)
					builder = new SelectBuilder();
				return builder;
			}
		}

		private static StatementBuilder CreateBuilder(StatementKind kind)
		{
			switch (kind)
			{
				case StatementKind.Insert: return new InsertBuilder();
				case StatementKind.Update: return new UpdateBuilder();
				case StatementKind.Delete: return new DeleteBuilder();
				default: return new SelectBuilder();
			}
		}

		// The leaves the rules create directly: a column from its (qualified) name, a parameter from its name.
		private static SqlExpression CreateExpression(object[] args)
		{
			if (args.Length > 0 && args[0] is SqlExpressionType)
			{
				switch ((SqlExpressionType)args[0])
				{
					case SqlExpressionType.Column:
						return CreateColumn(args.Length > 1 ? args[1] : null);
					case SqlExpressionType.Parameter:
						// The rules pass the parameter's text with its mark (:name); the expression keeps the name.
						return new SqlParameter(args.Length > 1 ? ((string)args[1]).TrimStart(':', '@') : null);
					case SqlExpressionType.Constant:
						return CreateConstant((string)args[1]);
					case SqlExpressionType.Binary:
						return new SqlBinary((BinaryOperation)args[1], (SqlExpression)args[2], (SqlExpression)args[3]);
					case SqlExpressionType.Unary:
						return new SqlUnary((UnaryOperation)args[1], (SqlExpression)args[2]);
					case SqlExpressionType.AggregateFunction:
						SqlAggregateFunction aggregate = new SqlAggregateFunction();
						aggregate.AggregationType = (SqlAggregationType)Enum.Parse(typeof(SqlAggregationType), (string)args[1], true);
						aggregate.Argument = args.Length > 2 ? args[2] as SqlExpression : null;
						return aggregate;
					case SqlExpressionType.CoreFunction:
						return new SqlCoreFunction((string)args[1], (List<SqlExpression>)args[2]);
					case SqlExpressionType.Null:
						return new SqlNull();
					case SqlExpressionType.In:
						return new SqlIn((SqlExpression)args[1], (List<SqlExpression>)args[2], null);
					case SqlExpressionType.Between:
						return new SqlBetween((SqlExpression)args[1], (SqlExpression)args[2], (SqlExpression)args[3]);
					case SqlExpressionType.Like:
						return new SqlLike((SqlExpression)args[1], (SqlExpression)args[2], null);
				}
			}
			throw new NotSupportedException("The parser builds no expression of kind " + (args.Length > 0 ? args[0] : "(none)") + ".");
		}

		// A literal from its text: a quoted string, a whole or a decimal number, TRUE or FALSE; else its text.
		private static SqlConstant CreateConstant(string text)
		{
			if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
				return new SqlConstant(text.Substring(1, text.Length - 2).Replace("''", "'"), SqlDataType.String);
			long whole;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
				return new SqlConstant(whole, SqlDataType.Int64);
			decimal number;
			if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return new SqlConstant(number, SqlDataType.Decimal);
			bool boolean;
			if (bool.TryParse(text, out boolean))
				return new SqlConstant(boolean, SqlDataType.Boolean);
			return new SqlConstant(text);
		}

		private static SqlColumn CreateColumn(object name)
		{
			SqlColumn column = new SqlColumn();
			IList<string> parts = name as IList<string>;
			if (parts == null)
			{
				SqlExpression expression = name as SqlExpression;
				if (expression != null)
				{
					column.Expression = expression;
					return column;
				}
				parts = ((string)name ?? string.Empty).Split('.');
			}
			column.Name = ArgumentReader.CaseIdent(parts[parts.Count - 1]);
			if (parts.Count > 1)
				column.TableName = ArgumentReader.CaseIdent(parts[parts.Count - 2]);
			return column;
		}

		// The scanner's accepted tokens as ANTLR tokens; the end of the text is the end-of-file token.
		private sealed class ScannerTokenSource : ITokenSource
		{
			private readonly LexerBase lexer;

			public ScannerTokenSource(LexerBase lexer)
			{
				this.lexer = lexer;
			}

			public string SourceName { get { return "sql"; } }

			public string[] TokenNames { get { return new string[0]; } }

			// Comments and the empty token the scanner gives for white space at a line's end are passed over.
			public IToken NextToken()
			{
				while (true)
				{
					int type = lexer.ReadToken();
					if (type < 0 || lexer.IsAtEnd && type == 0)
						return new CommonToken(TokenTypes.EndOfFile, string.Empty);
					string text = lexer.TokenText;
					if (text.Length == 0 || text.StartsWith("--") || text.StartsWith("/*"))
					{
						if (lexer.IsAtEnd)
							return new CommonToken(TokenTypes.EndOfFile, string.Empty);
						continue;
					}
					SpanToken token = new SpanToken(lexer.Source, type, lexer.CurrentLine, lexer.TokenStartColumn, lexer.TokenEndColumn);
					token.Type = ParserTokenType(type, text);
					return token;
				}
			}

			// The scanner's kinds as the parser's token numbers: a keyword by the keyword table, any other word
			// a name (34), a quoted string 6, a number 15, a parameter (:name, @name, ?) 30, the symbols by the
			// numbers the rules match them with.
			private static int ParserTokenType(int type, string text)
			{
				if (string.IsNullOrEmpty(text))
					return type;
				char first = text[0];
				if (char.IsLetter(first) || first == '_')
				{
					int keyword = LexerBase.Tables.FindKeyword(text);
					return keyword >= 0 ? keyword : 34;
				}
				if (first == '"' || first == '[' || first == '`')
					return 34;
				if (first == '\'')
					return 6;
				if (char.IsDigit(first))
					return 15;
				if (first == ':' || first == '@' || first == '?')
					return 30;
				switch (text)
				{
					case "(": return 68;
					case ")": return 69;
					case ",": return 95;
					case ".": return 71;
					case "*": return 48;
					case "=": return 45;
					// Any other symbol (the rules read them by their text): a number past the parser's token numbers.
					default: return 0x10000 + first;
				}
			}
		}
	}
}
