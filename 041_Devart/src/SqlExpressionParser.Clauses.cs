using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
	/// <summary>
	/// Parses a parenthesized, comma-separated list of identifiers; each one becomes a Column
	/// expression wrapped in a GroupingColumns node and appended, in source order. An empty list is
	/// rejected because one identifier must follow the opening token.
	/// </summary>
	public void ParseGroupingColumns()
	{
		var add = default(string);
		try
		{
			Match(input, 68, GroupingStartFollow);
			if (failed)
				return ;

			PushFollow(IdentifierFollow2);
			add = ParseIdentifier();
			CheckFollow(-1, IdentifierFollow2);
			// Every PushFollow is balanced by this decrement; any path that skipped it would leave
			// the follow stack one level too deep for later recovery.
			_fsp--;

			if (failed)
				return ;
			if ( backtracking == 0 )
			{
				// Tree events fire only when backtracking is zero, so speculative passes read
				// tokens without building nodes that would later have to be discarded.
				SqlExpression column = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, add });
				SqlExpression node = this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.GroupingColumns, column });
				this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.GroupingColumns, node });
			}
			for ( ; ; )
			{
				int alt63 = 2;
				int LA63_0 = input.LA(1);
				// The comma is recorded as an expected token before the lookahead test, so
				// completion can offer it at this position. If the comma is absent while
				// collecting, the expectation is cleared again, so it does not leak into the next
				// rule.
				Expect(-1, noExpectations ? null : new int[] { 95 }, true);

				if ( LA63_0 == 95 )
				{
					alt63 = 1;
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt63 != 1)
					break;

				Match(input, 95, CommaFollow);
				if (failed)
					return ;

				PushFollow(CommaIdentifierFollow);
				add = ParseIdentifier();
				CheckFollow(-1, CommaIdentifierFollow);
				_fsp--;

				if (failed)
					return ;
				if ( backtracking == 0 )
				{
					SqlExpression column = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, add });
					SqlExpression node = this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.GroupingColumns, column });
					this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.GroupingColumns, node });
				}
			}

			Match(input, 69, GroupingEndFollow);
			if (failed)
				return ;
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally 
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Parses a column sequence, an optional direction clause that starts with token 151, and an
	/// optional trailing column sequence that starts with token 243.
	/// </summary>
	public void ParseSortItems()
	{
		try
		{
			Match(input, 243, SortStartFollow);
			if (failed)
				return ;

			PushFollow(SortItemFollow);
			ParseColumnSequence();
			CheckFollow(-1, SortItemFollow);
			_fsp--;

			if (failed)
				return ;

			int alt69 = 2;
			int LA69_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 151 }, true);

			if ( LA69_0 == 151 )
			{
				alt69 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt69 == 1)
			{
				Match(input, 151, SortDirectionFollow);
				if (failed)
					return ;

				int alt68 = 2;
				int LA68_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 30, 34 }, true);

				// The identifier path is checked before the plain token 30, so a token that can
				// also act as an identifier resolves to the identifier alternative first. Any
				// other token raises NoViableAlt and clears the expectations it recorded.
				if ( LA68_0 == IdentifierToken(1, new int[] { 30 }) )
				{
					alt68 = 1;
				}
				else if ( LA68_0 == 30 )
				{
					alt68 = 2;
				}
				else
				{
					NoViableAltException nvae =
						new NoViableAltException("", 206, 0, input);
					ClearExpected(-1, false);
					RaiseError(nvae);
					return ;
				}

				switch ( alt68 ) 
				{
					case 1 :
						PushFollow(SortAscFollow);
						ParseIdentifier();
						CheckFollow(-1, SortAscFollow);
						_fsp--;

						if (failed)
							return ;
						break;
					case 2 :
						Match(input, 30, SortDescFollow);
						if (failed)
							return ;
						break;
				}

				int alt70 = 2;
				int LA70_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 68 }, true);

				if ( LA70_0 == 68 )
				{
					// Token 68 alone is not enough here; the second token must also be an
					// identifier before the parenthesized list is taken. Otherwise 68 is left for
					// the caller, and the level-1 expectation is cleared.
					int LA70_1 = input.LA(2);
					Expect(1, noExpectations ? null : new int[] { 34 }, true);

					if ( LA70_1 == IdentifierToken(2, new int[0]) )
					{
						alt70 = 1;
					}
					else if (parseState == ParseState.Collecting) ClearExpected(1, true);
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt70 == 1)
				{
					PushFollow(SortNullsFollow);
					ParseParenthesizedQuotedList();
					CheckFollow(-1, SortNullsFollow);
					_fsp--;

					if (failed)
						return ;
				}
			}

			int alt71 = 2;
			int LA71_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 243 }, true);

			if ( LA71_0 == 243 )
			{
				alt71 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt71 == 1)
			{
				Match(input, 243, SortTailFollow);
				if (failed)
					return ;

				PushFollow(SortTailItemFollow);
				ParseColumnSequence();
				CheckFollow(-1, SortTailItemFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally 
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Every part after ParseJoinClause2 is optional and is selected by a single token of
	/// lookahead: 198 for the statement and 219 for the bracket list.
	/// </summary>
	public void ParseSelectClause2()
	{
		try
		{
			Match(input, 146, JoinStartFollow);
			if (failed)
				return ;

			PushFollow(JoinSourceFollow);
			ParseExpressionList2();
			CheckFollow(-1, JoinSourceFollow);
			_fsp--;

			if (failed)
				return ;
			PushFollow(JoinConditionFollow);
			ParseJoinClause2();
			CheckFollow(-1, JoinConditionFollow);
			_fsp--;

			if (failed)
				return ;

			int alt138 = 2;
			int LA138_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 198 }, true);

			if (LA138_0 == 198)
			{
				alt138 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt138 == 1)
			{
				PushFollow(JoinKindFollow);
				ParseExpressionStatement();
				CheckFollow(-1, JoinKindFollow);
				_fsp--;

				if (failed)
					return ;
			}

			int alt139 = 2;
			int LA139_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 219 }, true);

			if (LA139_0 == 219)
			{
				alt139 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt139 == 1)
			{
				PushFollow(JoinTailFollow);
				ParseBracketList();
				CheckFollow(-1, JoinTailFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Requires token 152, an opening 68, exactly one of three nested forms chosen by 240, 248 or
	/// 247, a closing 69, and a typed name. An alias column list follows only when the next token
	/// is another 68.
	/// </summary>
	public void ParseJoinClause2()
	{
		try
		{
			Match(input, 152, ValueStartFollow);
			if (failed)
				return ;
			Match(input, 68, ValueOpenFollow);
			if (failed)
				return ;

			int alt140 = 3;
			Expect(-1, noExpectations ? null : new int[] { 240, 247, 248 }, true);
			switch (input.LA(1))
			{
				case 240:
					alt140 = 1;
					break;
				case 248:
					alt140 = 2;
					break;
				case 247:
					alt140 = 3;
					break;
				default:
					{
						NoViableAltException nvae =
							new NoViableAltException("", 212, 0, input);
						ClearExpected(-1, false);
						RaiseError(nvae);
						return ;
					}
			}

			switch (alt140)
			{
				case 1 :
					PushFollow(ValueOperandFollow);
					ParseSelectClause();
					CheckFollow(-1, ValueOperandFollow);
					_fsp--;

					if (failed)
						return ;
					break;
				case 2 :
					PushFollow(ValueFunctionFollow);
					ParseNestedQuery();
					CheckFollow(-1, ValueFunctionFollow);
					_fsp--;

					if (failed)
						return ;
					break;
				case 3 :
					PushFollow(ValueCastFollow);
					ParseNestedValues();
					CheckFollow(-1, ValueCastFollow);
					_fsp--;

					if (failed)
						return ;
					break;
			}

			Match(input, 69, ValueCloseFollow);
			if (failed)
				return ;
			PushFollow(ValueTypeFollow);
			ParseTypedQuotedName();
			CheckFollow(-1, ValueTypeFollow);
			_fsp--;

			if (failed)
				return ;

			int alt141 = 2;
			int LA141_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 68 }, true);

			if (LA141_0 == 68)
			{
				alt141 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt141 == 1)
			{
				PushFollow(ValueAliasFollow);
				ParseAliasColumnList();
				CheckFollow(-1, ValueAliasFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// One or more column items separated by token 95. Reading stops at the first token that is not
	/// a comma, and the caller sees that token.
	/// </summary>
	public void ParseColumnSequence()
	{
		try
		{
			PushFollow(ColumnSeqFollow);
			ParseColumnItem();
			CheckFollow(-1, ColumnSeqFollow);
			_fsp--;

			if (failed)
				return ;

			for ( ; ; )
			{
				int alt91 = 2;
				int LA91_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 95 }, true);

				if (LA91_0 == 95)
				{
					alt91 = 1;
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt91 != 1)
					break;

				Match(input, 95, ColumnSeqCommaFollow);
				if (failed)
					return ;
				PushFollow(ColumnSeqItemFollow);
				ParseColumnItem();
				CheckFollow(-1, ColumnSeqItemFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	public void ParseColumnItem()
	{
		try
		{
			PushFollow(ColumnItemFollow);
			ParseColumnExpression();
			CheckFollow(-1, ColumnItemFollow);
			_fsp--;

			if (failed)
				return ;

			int alt92 = 2;
			int LA92_0 = input.LA(1);
			// The alias is optional. It starts either with token 100 or with any identifier that
			// is not 100, which is why both tokens are listed as expected.
			Expect(-1, noExpectations ? null : new int[] { 34, 100 }, true);

			if (LA92_0 == IdentifierToken(1, new int[] { 100 }) || LA92_0 == 100)
			{
				alt92 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt92 == 1)
			{
				PushFollow(ColumnAliasFollow);
				ParseTypedQuotedName();
				CheckFollow(-1, ColumnAliasFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Chooses among four forms: token 244 alone, a star column (48), a prefix token 245 or 246
	/// followed by 71 and 48, or a general operand. Forms that share a prefix are told apart by
	/// looking up to three tokens ahead.
	/// </summary>
	public void ParseColumnExpression()
	{
		try
		{
			int alt216 = 4;
			Expect(-1, noExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 48, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 244, 245, 246 }, true);
			// Identifier-like tokens are mapped to 34, so keywords that double as names reach the
			// 34 branch unless they are in the listed set.
			switch (LookaheadToken(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 48, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 244, 245, 246 }, new int[] { 34 }))
			{
				case 244:
					alt216 = 1;
					break;
				case 34:
					{
						int LA216_2 = input.LA(2);
						Expect(1, noExpectations ? null : new int[] { 10, 34, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 60, 61, 63, 64, 68, 69, 71, 95, 100, 146, 151, 152, 153, 198, 219, 243 }, true);
						// The pattern name, then 71, then 48 is a qualified star and is taken as
						// form 2. If an identifier follows 71 instead, the input is treated as a
						// dotted operand and taken as form 4.
						if (LA216_2 == 71)
						{
							int LA216_6 = input.LA(3);
							Expect(2, noExpectations ? null : new int[] { 34, 48 }, true);
							if (LA216_6 == IdentifierToken(3, new int[] { 48 }))
							{
								alt216 = 4;
							}
							else if (LA216_6 == 48)
							{
								alt216 = 2;
							}
							else
							{
								NoViableAltException nvae =
									new NoViableAltException("", 216, 6, input);
								ClearExpected(2, false);
								RaiseError(nvae);
								return ;
							}
						}
						else
						{
							// A lone name is accepted as an operand only when the next token can
							// end a column: end of input, FROM, an operator, a paren, a comma, or
							// a clause keyword. Anything else is an error here, not later.
							bool isColumnEnd =
								LA216_2 == -1 || LA216_2 == 10 ||
								LA216_2 == IdentifierToken(2, new int[] { -1, 10, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 60, 61, 63, 64, 68, 69, 71, 95, 100, 146, 151, 152, 153, 198, 219, 243 }) ||
								(LA216_2 >= 42 && LA216_2 <= 56) || (LA216_2 >= 60 && LA216_2 <= 61) ||
								(LA216_2 >= 63 && LA216_2 <= 64) || (LA216_2 >= 68 && LA216_2 <= 69) ||
								LA216_2 == 95 || LA216_2 == 100 || LA216_2 == 146 ||
								(LA216_2 >= 151 && LA216_2 <= 153) ||
								LA216_2 == 198 || LA216_2 == 219 || LA216_2 == 243;

							if (isColumnEnd)
							{
								alt216 = 4;
							}
							else
							{
								NoViableAltException nvae =
									new NoViableAltException("", 216, 2, input);
								ClearExpected(1, false);
								RaiseError(nvae);
								return ;
							}
						}
					}
					break;
				case 48:
					alt216 = 2;
					break;
				case 245:
				case 246:
					{
						int LA216_4 = input.LA(2);
						Expect(1, noExpectations ? null : new int[] { 71 }, true);
						if (LA216_4 == 71)
						{
							int LA216_7 = input.LA(3);
							Expect(2, noExpectations ? null : new int[] { 34, 48 }, true);
							// The pattern 245 or 246, then 71, then 48 is the prefixed star, form
							// 3. If an identifier follows 71 instead, the prefix is treated as
							// part of an operand.
							if (LA216_7 == 48)
							{
								alt216 = 3;
							}
							else if (LA216_7 == IdentifierToken(3, new int[] { 48 }))
							{
								alt216 = 4;
							}
							else
							{
								NoViableAltException nvae =
									new NoViableAltException("", 216, 7, input);
								ClearExpected(2, false);
								RaiseError(nvae);
								return ;
							}
						}
						else
						{
							NoViableAltException nvae =
								new NoViableAltException("", 216, 4, input);
							ClearExpected(1, false);
							RaiseError(nvae);
							return ;
						}
					}
					break;
				case 6:
				case 12:
				case 14:
				case 15:
				case 16:
				case 17:
				case 27:
				case 30:
				case 33:
				case 41:
				case 42:
				case 43:
				case 44:
				case 62:
				case 66:
				case 67:
				case 68:
				case 70:
				case 75:
				case 80:
				case 81:
				case 82:
				case 83:
				case 84:
				case 85:
				case 86:
				case 87:
				case 88:
				case 89:
				case 90:
				case 91:
				case 92:
					alt216 = 4;
					break;
				default:
					{
						NoViableAltException nvae =
							new NoViableAltException("", 216, 0, input);
						ClearExpected(-1, false);
						RaiseError(nvae);
						return ;
					}
			}

			switch (alt216)
			{
				case 1 :
					Match(input, 244, ExprStartFollow);
					if (failed)
						return ;
					break;
				case 2 :
					PushFollow(ExprOperandFollow);
					ParseStarColumn();
					CheckFollow(-1, ExprOperandFollow);
					_fsp--;

					if (failed)
						return ;
					break;
				case 3 :
					if (input.LA(1) >= 245 && input.LA(1) <= 246)
					{
						// Tokens 245 and 246 are matched as a set by consuming them directly.
						// Clearing errorRecovery and failed here mirrors a successful Match.
						ExpectSet(1, new TokenSet(new ulong[] { 0ul, 128ul }));
						ConsumeToken();
						errorRecovery = false;
						failed = false;
					}
					else
					{
						MismatchedSetException mse =
							new MismatchedSetException((TokenSet)null, input);
						RaiseError(mse);
						return ;
					}

					Match(input, 71, ExprOpenFollow);
					if (failed)
						return ;
					Match(input, 48, ExprCloseFollow);
					if (failed)
						return ;
					break;
				case 4 :
					PushFollow(ExprTailFollow);
					ParseOperand4();
					CheckFollow(-1, ExprTailFollow);
					_fsp--;

					if (failed)
						return ;
					break;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Parses either a prefix token 245 or 246 followed by 71 and a name, or a full logical
	/// expression. Either form may be followed by a comparison tail when the next token is an
	/// operator in 42-56, 60-61 or 63-64.
	/// </summary>
	public void ParseOperand4()
	{
		try
		{
			int alt217 = 2;
			int LA217_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 245, 246 }, true);

			// Seeing 245 or 246 always selects the prefixed form. A bare 245 or 246 used as an
			// operand therefore fails at the 71 match instead of falling through to
			// ParseLogicalExpression.
			if (LA217_0 >= 245 && LA217_0 <= 246)
			{
				alt217 = 1;
			}
			else
			{
				bool isOperand =
					LA217_0 == 6 || LA217_0 == 12 ||
					(LA217_0 >= 14 && LA217_0 <= 17) ||
					LA217_0 == 27 || LA217_0 == 30 || LA217_0 == 33 ||
					LA217_0 == IdentifierToken(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 245, 246 }) ||
					(LA217_0 >= 41 && LA217_0 <= 44) || LA217_0 == 62 ||
					(LA217_0 >= 66 && LA217_0 <= 68) ||
					LA217_0 == 70 || LA217_0 == 75 ||
					(LA217_0 >= 80 && LA217_0 <= 92);

				if (isOperand)
				{
					alt217 = 2;
				}
				else
				{
					NoViableAltException nvae =
						new NoViableAltException("", 217, 0, input);
					ClearExpected(-1, false);
					RaiseError(nvae);
					return ;
				}
			}

			switch (alt217)
			{
				case 1 :
					if (input.LA(1) >= 245 && input.LA(1) <= 246)
					{
						ExpectSet(1, new TokenSet(new ulong[] { 0ul, 128ul }));
						ConsumeToken();
						errorRecovery = false;
						failed = false;
					}
					else
					{
						MismatchedSetException mse =
							new MismatchedSetException((TokenSet)null, input);
						RaiseError(mse);
						return ;
					}

					Match(input, 71, OperandOpenFollow);
					if (failed)
						return ;
					Match(input, 34, OperandCloseFollow);
					if (failed)
						return ;
					break;
				case 2 :
					PushFollow(OperandNameFollow);
					ParseLogicalExpression();
					CheckFollow(-1, OperandNameFollow);
					_fsp--;

					if (failed)
						return ;
					break;
			}

			int alt218 = 2;
			int LA218_0 = input.LA(1);
			Expect(-1, noExpectations ? null : new int[] { 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 60, 61, 63, 64 }, true);

			bool hasTail =
				(LA218_0 >= 42 && LA218_0 <= 56) ||
				(LA218_0 >= 60 && LA218_0 <= 61) ||
				(LA218_0 >= 63 && LA218_0 <= 64);

			if (hasTail)
			{
				alt218 = 1;
			}
			else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

			if (alt218 == 1)
			{
				PushFollow(OperandTailFollow);
				ParseComparisonTail();
				CheckFollow(-1, OperandTailFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

	/// <summary>
	/// Requires token 153 followed by one or more parenthesized value lists separated by commas.
	/// </summary>
	public void ParseAssignmentList()
	{
		try
		{
			Match(input, 153, AssignStartFollow);
			if (failed)
				return ;

			PushFollow(AssignTargetFollow);
			ParseValueList();
			CheckFollow(-1, AssignTargetFollow);
			_fsp--;

			if (failed)
				return ;

			for ( ; ; )
			{
				int alt86 = 2;
				int LA86_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 95 }, true);

				if (LA86_0 == 95)
				{
					alt86 = 1;
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt86 != 1)
					break;

				Match(input, 95, AssignCommaFollow);
				if (failed)
					return ;
				PushFollow(AssignValueFollow);
				ParseValueList();
				CheckFollow(-1, AssignValueFollow);
				_fsp--;

				if (failed)
					return ;
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}

#if SALESFORCE_PARSER_COPIES // left out: ParseValueList is built from SqlExpressionParser.DmlAndPredicates.cs (the fuller copy)
	/// <summary>
	/// Each value becomes a ValueList node appended in order. The list is always parenthesized and
	/// holds at least one value, so "()" fails at ParseValueExpression.
	/// </summary>
	public void ParseValueList()
	{
		SqlExpression add = null;
		try
		{
			Match(input, 68, ParamStartFollow);
			if (failed)
				return ;

			PushFollow(ParamNameFollow);
			add = ParseValueExpression();
			CheckFollow(-1, ParamNameFollow);
			_fsp--;

			if (failed)
				return ;
			if ( backtracking == 0 )
			{
				SqlExpression node = this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.ValueList, add });
				this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.ValueList, node });
			}

			for ( ; ; )
			{
				int alt87 = 2;
				int LA87_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 95 }, true);

				if (LA87_0 == 95)
				{
					alt87 = 1;
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt87 != 1)
					break;

				Match(input, 95, ParamCommaFollow);
				if (failed)
					return ;
				PushFollow(ParamValueFollow);
				add = ParseValueExpression();
				CheckFollow(-1, ParamValueFollow);
				_fsp--;

				if (failed)
					return ;
				if ( backtracking == 0 )
				{
					SqlExpression node = this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.ValueList, add });
					this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.ValueList, node });
				}
			}

			Match(input, 69, ParamEndFollow);
			if (failed)
				return ;
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}
#endif

	/// <summary>
	/// The QualifierList node is created as soon as token 255 matches, before any identifier is
	/// read. As a result, a list that fails after the keyword still leaves an empty node behind
	/// when backtracking is zero.
	/// </summary>
	public void ParseQualifierList()
	{
		var add = default(string);
		try
		{
			Match(input, 255, QualifierStartFollow);
			if (failed)
				return ;
			if ( backtracking == 0 )
			{
				this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.QualifierList });
			}

			PushFollow(QualifierNameFollow);
			add = ParseIdentifier();
			CheckFollow(-1, QualifierNameFollow);
			_fsp--;

			if (failed)
				return ;
			if ( backtracking == 0 )
			{
				SqlExpression column = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, add });
				// Unlike grouping columns, each column is appended directly without a wrapping
				// node.
				this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.QualifierList, column });
			}

			for ( ; ; )
			{
				int alt88 = 2;
				int LA88_0 = input.LA(1);
				Expect(-1, noExpectations ? null : new int[] { 95 }, true);

				if (LA88_0 == 95)
				{
					alt88 = 1;
				}
				else if (parseState == ParseState.Collecting) ClearExpected(-1, true);

				if (alt88 != 1)
					break;

				Match(input, 95, QualifierCommaFollow);
				if (failed)
					return ;

				PushFollow(QualifierItemFollow);
				add = ParseIdentifier();
				CheckFollow(-1, QualifierItemFollow);
				_fsp--;

				if (failed)
					return ;
				if ( backtracking == 0 )
				{
					SqlExpression column = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, add });
					this.Do<SqlExpression>(ParserEvent.AppendNode, new object[] { NodeKind.QualifierList, column });
				}
			}
		}
		catch (RecognitionException e_)
		{
			ReportError(e_);
			Recover(input, e_);
		}
		finally 
		{
			// do for sure before leaving
			if (backtracking == 0 && parseState == ParseState.Collecting) expectations.Commit(backtracking);
		}
		return ;
	}
}
