/*
 * Parses a SQLite SELECT statement into the shared SelectStatement model and writes SQL text back
 * after that model is edited. The static entry points create an instance, store the lexer
 * behavior, source text and error mode, then hand off to the base MatchQuery. The overrides below
 * supply the lexer, skip WHERE/HAVING conditions, capture ALL/DISTINCT modifiers and accept a
 * trailing LIMIT/OFFSET clause. Modifier spans and the limit clause keep character positions into
 * _sourceQuery. BuildStatement then either patches that text in place at those positions or
 * regenerates the whole statement from the collections.
 */
namespace Devart.Data.SQLite
{
	using System;
	using System.Collections;
	using System.Text;

	using Devart.Common;

	internal sealed class SqliteSelectStatement : SelectStatement
	{
		private const LexerBehavior TryParseLexerBehavior = (LexerBehavior)79;
		private const LexerBehavior ParseLexerBehavior = (LexerBehavior)75;

		private const int TokenCloseBrace = 1008;
		private const int TokenOpenBrace = 1009;
		private const int TokenWhere = 2002;
		private const int TokenGroup = 2003;
		private const int TokenOrder = 2005;
		private const int TokenSkippedAtEnd1 = 2006;
		private const int TokenAll = 2008;
		private const int TokenDistinct = 2009;
		private const int TokenHaving = 2022;
		private const int TokenOffset = 3008;
		private const int TokenLimit = 3010;
		private const int TokenSkippedAtEnd2 = 3011;
		private const int TokenSkippedAtEnd3 = 3012;

		/// <summary>
		/// Per-instance list seeded with the LIMIT id. TryConsumeIgnoredId removes the id on its
		/// first match, so this instance absorbs LIMIT that way only once; later matches go to the
		/// base class.
		/// </summary>
		private ArrayList _ignoredTokenIds = new ArrayList(new int[]	{
				TokenLimit
			});

		/// <summary>
		/// Spans of the ALL/DISTINCT keywords found in or written into the query text; null when
		/// none exist. _props can be changed through Modifiers without touching these spans, and
		/// RebuildExpressions1 brings them back in line.
		/// </summary>
		private ArrayList _tempExprs1;
		private SelectModifier _props;
		private LimitClause _limit;
		private LexerBehavior _lexerBehaviour;
	
		public SqliteSelectStatement() : base("\"", "\"")
		{
		}
	
		/// <summary>
		/// Never throws on a parse error; res is assigned even when the result is false.
		/// </summary>
		public static bool TryParse(string source, ParserBehavior behavior, out SqliteSelectStatement res)
		{
			return TryParse(source, behavior, TryParseLexerBehavior, false, out res);
		}

		private static bool TryParse(string source, ParserBehavior behavior, LexerBehavior lb, bool throwOnError, out SqliteSelectStatement res)
		{
			res = new SqliteSelectStatement();
			res._lexerBehaviour = lb;
			res._sourceQuery = source;
			res._throwOnError = throwOnError;

			return res.MatchQuery(behavior);
		}
	
		public static SqliteSelectStatement Parse(string source, ParserBehavior behavior)
		{
			return ParseOrThrow(source, behavior, ParseLexerBehavior);
		}
	
		/// <summary>
		/// throwOnError is true here, so a false result from TryParse is treated as impossible and
		/// turned into an InvalidOperationException.
		/// </summary>
		internal static SqliteSelectStatement ParseOrThrow(string source, ParserBehavior behavior, LexerBehavior lb)
		{
			SqliteSelectStatement result;
			if (TryParse(source, behavior, lb, true, out result))
				return result;
	
			throw new InvalidOperationException("Result can not be false");
		}
	
		protected override object CreateLexer()
		{
			// The invariant decimal separator makes numeric literals lex the same whatever the
			// current culture is.
			return new Lexer(_sourceQuery, SQLiteKeywords.SymbolsTable, SQLiteKeywords.MultiSymbolsTable, _lexerBehaviour)
			{
				DecimalSeparator = System.Globalization.NumberFormatInfo.InvariantInfo.NumberDecimalSeparator
			};
		}
		
		protected override bool ParseStatementEnd(object oLexer)
		{
			Lexer lexer = (Lexer)oLexer;
	
			// An optional trailing semicolon is consumed first. If a token still follows, only the
			// listed ids are accepted; anything else reports "SelectStatement_EndExpected". An
			// empty current token means the statement ended cleanly.
			if (lexer.Current.Type == TokenType.Delimiter && lexer.Current.ToString() == ";")
				lexer.GetNextToken();
	
			if (lexer.Current.ToString() != String.Empty)
			{
				switch (lexer.Current.Id)
				{
					case TokenSkippedAtEnd1:
					case TokenHaving:
					case TokenSkippedAtEnd2:
					case TokenSkippedAtEnd3:
						lexer.GetNextToken();
						break;
						// limit
					case TokenOffset:
					case TokenLimit:
						// The lexer is positioned on OFFSET or LIMIT when LimitClause.Parse runs,
						// and the result is stored so the Limit property and BindQuery can use its
						// positions.
						_limit = LimitClause.Parse(lexer);
						lexer.GetNextToken();
						break;
					default:
						// if unknown token is found create error description
						return CreateErrorInfo("SelectStatement_EndExpected");
				}
			}
	
			return true;
		}

		protected override bool SkipToClauseEnd(object oLexer, bool isWhereRecognition)
		{
			Lexer lexer = (Lexer)oLexer;
			Token tok = lexer.Current;

			// Only acts when the current token is WHERE (or HAVING when isWhereRecognition is
			// false); otherwise returns true without moving. At parenthesis depth 0, HAVING,
			// OFFSET or LIMIT ends the condition. GROUP or ORDER ends it only when the next token
			// is "BY", compared case-insensitively. Example: "WHERE (a=1) ORDER BY x" raises the
			// depth to 1 at "(" and drops it to 0 at ")", then stops on ORDER.
			if (tok.Id == (isWhereRecognition ? TokenWhere : TokenHaving))
			{
				bool isStop = true;
				int brBalance = 0;
				string filler = string.Empty;

				tok = lexer.GetNextToken();
				while (isStop)
				{
					if (tok.Type == TokenType.EndMark)	// end of statement
						return true;

					TokenType type = tok.Type;
					if (type == TokenType.Delimiter)
					{
						if (tok.Id == TokenOpenBrace)
							brBalance++;
						else if (tok.Id == TokenCloseBrace)
							if (--brBalance < 0)
								return CreateErrorInfo("Error occurred while parsing condition: invalid parentheses count.");
					}
					else if (type == TokenType.Operator && brBalance == 0)
					{
						switch (tok.Id)
						{
							case TokenHaving:		// end of condition
							case TokenOffset:
							case TokenLimit:
								return true;
							case TokenGroup:
							case TokenOrder:
								filler = "BY";
								break;
						}
					}
					if ((filler.Length != 0) && (lexer.PeekNextToken().Value is string) && string.Compare(filler, (string)lexer.PeekNextToken().Value, true) == 0)
						// "GROUP BY", "ORDER BY" keywords processing
						return true;

					tok = lexer.GetNextToken();
				}
			}

			return true;
		}
	
		/// <summary>
		/// Every token id is accepted except LIMIT.
		/// </summary>
		protected override bool AcceptsTokenId(int tokenID)
		{
			return tokenID != TokenLimit;
		}
	
		/// <summary>
		/// Regenerates the statement from the model alone. Each list is joined by appending a comma
		/// after every item and then removing the last character, so columns a and b give "SELECT
		/// a,b". Columns use the AS keyword for aliases; GROUP BY and ORDER BY items use none.
		/// </summary>
		private void DbBindQuery()
		{
			StringBuilder build = new StringBuilder();
			build.Append("SELECT ");
			foreach (SelectColumn col in Columns)
				build.Append(col.ToString(AsKeyword) + ",");
			build.Remove(build.Length - 1, 1);
			build.Append(" FROM ");
			foreach (SelectTable tbl in Tables)
				build.Append(tbl.ToString() + ",");
			build.Remove(build.Length - 1, 1);
			if (Where != null && Where.Length != 0)
				build.Append(" WHERE " + Where);
			if (GroupBy.Count > 0)
			{
				build.Append(" GROUP BY ");
				foreach (SelectColumn gcol in GroupBy)
					build.Append(gcol.ToString(null) + ",");
				build.Remove(build.Length - 1, 1);
			}
			if (OrderBy.Count > 0)
			{
				build.Append(" ORDER BY ");
				foreach (SelectColumn ocol in OrderBy)
					build.Append(ocol.ToString(null) + ",");
				build.Remove(build.Length - 1, 1);
			}	
			if (Limit != null && Limit.Length > 0)
				build.Append(" " + Limit.ToString());
			_sourceQuery = build.ToString();
		}

		/// <summary>
		/// Edits the parsed text in place. move holds the net length change so far, so positions
		/// recorded during parsing can be shifted. loc is the current insertion point and starts at
		/// the end of the SELECT keyword. The sections are handled left to right, so each edit sees
		/// the shifts made by the edits before it.
		/// </summary>
		private void BindQuery()
		{
			StringBuilder strq = new StringBuilder(_sourceQuery);

			// vars
			int move = 0;
			int loc = SelectToken.EndPosition;

			// modify select options
			RebuildExpressions1(strq, ref move, ref loc);
			// A length change from the modifiers means the column list's stored prefix no longer
			// matches the text.
			if (move != 0)
				Columns.CollectionNode.ResetSqlPrefix();
			
			// modify columns
			RebuildCollection(Columns.CollectionNode, strq, ref move, ref loc, AsKeyword);

			// modify tables
			RebuildCollection(Tables.CollectionNode, strq, ref move, ref loc, " ");

			// modify where
			SelectStatement.RemoveExprCollection(m_addedWhereParams, m_WhereExprs, m_WhereNode, strq, ref move, ref loc, "WHERE");

			// update "group by" part
			RebuildCollection(GroupBy.CollectionNode, strq, ref move, ref loc, null);

			// modify having
			SelectStatement.RemoveExprCollection(m_addedHavingParams, m_HavingExprs, m_HavingNode, strq, ref move, ref loc, "HAVING");

			// update "order by" part
			RebuildCollection(OrderBy.CollectionNode, strq, ref move, ref loc, null);

			// limit
			if (Limit != null)
				Limit.Emit(strq, ref move);
			
			_sourceQuery = strq.ToString();
		}

		/// <summary>
		/// Handles four cases, chosen by whether _props is None and whether _tempExprs1 is null:
		/// nothing to do, remove every span, insert fresh text, or reconcile the existing spans.
		/// </summary>
		private void RebuildExpressions1(StringBuilder strq, ref int move, ref int baseLoc)
		{
			if ((_props == SelectModifier.None) && (_tempExprs1 == null))
				return;

			if ((_props == SelectModifier.None) && (_tempExprs1 != null))
			{	// remove all expressions from query 
				// Deletes in one cut from the start of the first span to the end of the last, then
				// moves the insertion point to where the cut began.
				int startLoc = ((ModifierSpan)_tempExprs1[0]).StartPosition;
				int endLoc = ((ModifierSpan)_tempExprs1[_tempExprs1.Count - 1]).EndPosition;

				strq.Remove(startLoc, (endLoc - startLoc));
				_tempExprs1 = null;

				move = move + (startLoc - endLoc);
				baseLoc = startLoc;
				return;
			}

			if ((_props != SelectModifier.None) && (_tempExprs1 == null))
			{	// re-create expressions collection
				_tempExprs1 = new ArrayList();
				string text = CreateExpressions1(_props, _tempExprs1);
				strq.Insert(baseLoc, text);

				// CreateExpressions1 returns positions relative to the generated text, so each
				// span is shifted by the point where that text was inserted.
				foreach (ModifierSpan exprs in _tempExprs1)
				{
					exprs.StartPosition += baseLoc;
					exprs.EndPosition += baseLoc;
				}

				// not forgit to change location vars
				move += text.Length;
				baseLoc += text.Length;
				return;
			}

			if ((_props != SelectModifier.None) && (_tempExprs1 != null))
			{	// update collection changes
				SelectModifier res = _props;
				// Spans whose flag is still set are kept, and their flags are cleared from res.
				// Spans whose flag is gone are removed. Whatever stays in res is inserted after
				// the last span. Example: parsed "SELECT ALL x" with _props set to Distinct
				// removes the ALL span and inserts " distinct".
				baseLoc = ((ModifierSpan)_tempExprs1[_tempExprs1.Count - 1]).EndPosition;
				for (int i = 0; i < _tempExprs1.Count; i++)
				{
					ModifierSpan exprs = (ModifierSpan)_tempExprs1[i];
					SelectModifier node = exprs.Keyword;

					if ((_props & node) != SelectModifier.None)
					{	// the node must be leaved as is without changes
						res &= ~node;
						continue;
					}

					// remove unneccesary nodes
					strq.Remove(exprs.StartPosition + move, (exprs.EndPosition - exprs.StartPosition));
					move -= exprs.EndPosition - exprs.StartPosition;
					baseLoc -= exprs.EndPosition - exprs.StartPosition;
					// Decrementing i keeps the loop on the element that shifted into the removed
					// slot.
					_tempExprs1.RemoveAt(i--);
				}

				if (res != SelectModifier.None)
				{	// insert into expressions one more node
					ArrayList newexprs = new ArrayList();

					// constants nodes
					string newStrNodes = CreateExpressions1(res, newexprs);

					// fix expression nodes locations
					foreach (ModifierSpan nodes in newexprs)
					{
						nodes.StartPosition += baseLoc;
						nodes.EndPosition += baseLoc;
					}

					_tempExprs1.AddRange(newexprs);

					// insert into source query item
					strq.Insert(baseLoc, newStrNodes);

					// fix "baseLoc" and "move" vars
					baseLoc += newStrNodes.Length;
					move += newStrNodes.Length;
				}

				// The Distinct property is set only when DISTINCT is the sole modifier.
				if (_props == SelectModifier.Distinct)
					Distinct = true;
			}

			return;
		}

		private static SelectModifier GetExpression1Prop(int tokenID)
		{
			SelectModifier prop = SelectModifier.None;

			switch (tokenID)
			{
				case TokenAll:
					prop = SelectModifier.All;
					break;
				case TokenDistinct:
					prop = SelectModifier.Distinct;
					break;
			}

			return prop;
		}

		/// <summary>
		/// Writes each keyword with a leading space and starts its span after that space. For
		/// All|Distinct the text is " all distinct", the ALL span is 1..4 and the DISTINCT span is
		/// 5..13. ALL is always written before DISTINCT.
		/// </summary>
		private static string CreateExpressions1(SelectModifier expr, ArrayList exprs)
		{
			StringBuilder build = new StringBuilder();

			if ((expr & SelectModifier.All) != SelectModifier.None)
			{
				ModifierSpan newNode = new ModifierSpan(SelectModifier.All);

				newNode.StartPosition = build.Length + 1;	// we do not need to count a space
				build.Append(" all");
				newNode.EndPosition = build.Length;

				exprs.Add(newNode);
			}

			if ((expr & SelectModifier.Distinct) != SelectModifier.None)
			{
				ModifierSpan newNode1 = new ModifierSpan(SelectModifier.Distinct);

				newNode1.StartPosition = build.Length + 1;	// we do not need to count a space
				build.Append(" distinct");
				newNode1.EndPosition = build.Length;

				exprs.Add(newNode1);
			}

			return build.ToString();
		}
	
		/// <summary>
		/// The Binded flag on the column node chooses between patching the parsed text and
		/// regenerating it from scratch.
		/// </summary>
		protected override bool BuildStatement()
		{
			if (Columns.CollectionNode.Node.Binded)
				BindQuery();
			else
				DbBindQuery();

			return true;
		}

		/// <summary>
		/// Records an ALL or DISTINCT token with the positions it holds in the source text and adds
		/// its flag to _props. Returns false for any other token so the caller can handle it.
		/// </summary>
		protected override bool TryAddModifier(object oToken)
		{
			SelectModifier node = GetExpression1Prop(((Token)oToken).Id);

			if (node != SelectModifier.None)
			{
				if (_tempExprs1 == null)
					_tempExprs1 = new ArrayList();

				// create a new node to be inserted into query expressions collection
				ModifierSpan exprs = new ModifierSpan(node);
				exprs.StartPosition = ((Token)oToken).StartPosition;
				exprs.EndPosition = ((Token)oToken).EndPosition;
				_tempExprs1.Add(exprs);

				// add expression property to query
				_props |= node;
				return true;
			}

			return false;
		}
	
		protected override bool TryConsumeIgnoredId(int tokenID)
		{
			if (_ignoredTokenIds.IndexOf(tokenID) != -1)
			{
				_ignoredTokenIds.Remove(tokenID);
				return true;
			}

			return base.TryConsumeIgnoredId(tokenID);
		}
	
		/// <summary>
		/// Assigning the same reference does nothing. An existing limit is cut out and the new one
		/// goes in the same place; otherwise the new one is appended. The stored end position is
		/// inclusive. Example: for a 20-character query, "LIMIT 5" is appended as " LIMIT 5", which
		/// gives StartPosition 21 and EndPosition 27.
		/// </summary>
		public LimitClause Limit
		{
			get { return _limit; }
			set
			{
				if (_limit != value)
				{
					if (_sourceQuery == null)
						_sourceQuery = String.Empty;

					// remove limit
					int locLimit;
					if (_limit != null)
					{
						locLimit = _limit.StartPosition;
						// The +1 matches the inclusive end position set below.
						_sourceQuery = _sourceQuery.Remove(_limit.StartPosition, _limit.EndPosition - _limit.StartPosition + 1);
					}
					else
					{
						// add limit to end
						if (_sourceQuery != String.Empty)
							locLimit = _sourceQuery.Length;
						else
							locLimit = 0;
					}

					if (value != null)
						// add new limit
						_sourceQuery = _sourceQuery.Insert(locLimit, " " + value.ToString());

					// save new limit
					_limit = value;
					if (_limit != null)
					{
						_limit.StartPosition = locLimit + 1;
						_limit.EndPosition = locLimit + value.ToString().Length;
					}
				}
			}
		}

		/// <summary>
		/// Setting this changes only the flags; the query text follows when BuildStatement runs
		/// RebuildExpressions1.
		/// </summary>
		internal SelectModifier Modifiers
		{
			get { return _props; }
			set { _props = value; }
		}
	
		/// <summary>
		/// Resets only the base state; the modifier flags, spans and limit held by this class are
		/// left as they are.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
		}

		protected override string AliasSeparator
		{
			get { return " AS "; }
		}

		/// <summary>
		/// Pairs a modifier flag with the start and end positions inherited from
		/// SelectStatementNode, so RebuildExpressions1 can remove or keep that keyword's text.
		/// </summary>
		private class ModifierSpan : SelectStatementNode
		{
			public readonly SelectModifier Keyword;

			public ModifierSpan(SelectModifier keyword)
			{
				this.Keyword = keyword;
			}
		}
		
		// ***************************************************
		private const string SY_ALL = "all";
		private const string SY_DISTINCT = "distinct";
		// ***************************************************
	}
}
