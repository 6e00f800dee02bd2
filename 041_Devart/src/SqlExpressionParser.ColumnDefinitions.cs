using System;
using System.IO;
using Antlr.Runtime;
using Devart.Data.Internal.Parser;
using Devart.Data.Expressions;

internal partial class SqlExpressionParser : BaseParser
{
	/// <summary>
	/// Returns the join kind in lower case, or "inner" when no explicit kind keyword precedes the
	/// join keyword. Returns null when matching fails or while backtracking.
	/// </summary>
	public string ParseJoinType()
	{
		string join = null;
		Token2 jt = null;

		try
		{
			try
			{
				if (NextIs(160, 163))
				{
					// The token is read before ExpectTokens so that the branch choice uses the
					// actual next token.
					int next = Input.LA(1);
					ExpectTokens(-1, SkipExpectations ? null : TokenRange(160, 163), true);
					if (next == 160)
					{
						jt = Input.LT(1);
						Match(Input, 160, FollowJoinInner);
						if (Failed) return join;
					}
					else if (next >= 161 && next <= 163)
					{
						ExpectTokens(-1, SkipExpectations ? null : TokenRange(161, 163), true);
						switch (Input.LA(1))
						{
						case 161:
							jt = Input.LT(1);
							Match(Input, 161, FollowJoinLeft);
							break;
						case 162:
							jt = Input.LT(1);
							Match(Input, 162, FollowJoinRight);
							break;
						case 163:
							jt = Input.LT(1);
							Match(Input, 163, FollowJoinFull);
							break;
						default:
							FailDecision(145, 0, -1);
							return join;
						}
						if (Failed) return join;

						// The optional keyword after a left, right or full kind is matched but
						// ignored, so both spellings return the same kind.
						if (NextIs(158, 158))
						{
							Match(Input, 158, FollowJoinOuter);
							if (Failed) return join;
						}
					}
					else
					{
						FailDecision(147, 0, -1);
						return join;
					}

					// A modifier in 164..167 is allowed only after an explicit join kind, never
					// directly before the join keyword.
					if (NextIs(164, 167))
					{
						PushFollow(FollowJoinModifier);
						ParseOptionalModifier();
						PopFollowSet(FollowJoinModifier);
						if (Failed) return join;
					}
				}

				Match(Input, 157, FollowJoinKeyword);
				if (Failed) return join;
				if (Backtracking == 0)
				{
					// jt is set only when a kind keyword was matched, so a null token means the
					// bare join keyword and defaults to "inner".
					ParserToken token = (object)jt as ParserToken;
					join = (token != null) ? token.Text.ToLowerInvariant() : "inner";
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
		return join;
	}

	public void ParseOptionalModifier()
	{
		try
		{
			try
			{
				MatchTokenRange(164, 167, new TokenSet(new ulong[0]));
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseParenthesizedList()
	{
		try
		{
			try
			{
				Match(Input, 68, FollowParenthesizedList1);
				if (Failed) return;
				Match(Input, 34, FollowParenthesizedList2);
				if (Failed) return;
				Match(Input, 168, FollowParenthesizedList3);
				if (Failed) return;
				Match(Input, 34, FollowParenthesizedList4);
				if (Failed) return;
				Match(Input, 60, FollowParenthesizedList5);
				if (Failed) return;
				Match(Input, 68, FollowParenthesizedList6);
				if (Failed) return;
				Match(Input, 34, FollowParenthesizedList7);
				if (Failed) return;
				// Extra elements are each introduced by 95; the list holds at least one 34 and
				// ends with two closing 69 tokens.
				while (NextIs(95, 95))
				{
					Match(Input, 95, FollowParenthesizedList8);
					if (Failed) return;
					Match(Input, 34, FollowParenthesizedList9);
					if (Failed) return;
				}
				Match(Input, 69, FollowParenthesizedList10);
				if (Failed) return;
				Match(Input, 69, FollowParenthesizedList11);
				if (Failed) return;
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseNamedDefinition()
	{
		try
		{
			try
			{
				Match(Input, 68, FollowNamedDefinition1);
				if (Failed) return;
				Match(Input, 34, FollowNamedDefinition2);
				if (Failed) return;
				Match(Input, 168, FollowNamedDefinition3);
				if (Failed) return;
				Match(Input, 34, FollowNamedDefinition4);
				if (Failed) return;
				Match(Input, 60, FollowNamedDefinition5);
				if (Failed) return;
				Match(Input, 68, FollowNamedDefinition6);
				if (Failed) return;
				PushFollow(FollowNamedDefinition7);
				ParseQuotedList();
				PopFollowSet(FollowNamedDefinition7);
				if (Failed) return;
				Match(Input, 69, FollowNamedDefinition8);
				if (Failed) return;
				Match(Input, 69, FollowNamedDefinition9);
				if (Failed) return;
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseBracketedClause()
	{
		try
		{
			try
			{
				Match(Input, 169, FollowBracketedClause1);
				if (Failed) return;
				if (NextIs(170, 170))
				{
					Match(Input, 170, FollowBracketedClause2);
					if (Failed) return;
				}
				Match(Input, 68, FollowBracketedClause3);
				if (Failed) return;
				PushFollow(FollowBracketedClause4);
				ParseExpression();
				PopFollowSet(FollowBracketedClause4);
				if (Failed) return;
				// One optional token in 171..172 may follow the first expression; if it is present
				// but cannot be matched, the rule returns without raising.
				if (NextIs(171, 172))
				{
					if (!MatchTokenRange(171, 172, new TokenSet(new ulong[0])))
						return;
				}
				Match(Input, 69, FollowBracketedClause5);
				if (Failed) return;
				// The second parenthesized expression appears only when introduced by 173.
				if (NextIs(173, 173))
				{
					Match(Input, 173, FollowBracketedClause6);
					if (Failed) return;
					Match(Input, 68, FollowBracketedClause7);
					if (Failed) return;
					PushFollow(FollowBracketedClause8);
					ParseExpression();
					PopFollowSet(FollowBracketedClause8);
					if (Failed) return;
					Match(Input, 69, FollowBracketedClause9);
					if (Failed) return;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseColumnDefinitionList()
	{
		try
		{
			try
			{
				int alt;
				ExpectTokens(-1, SkipExpectations ? null : new int[] { 68, 174, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197 }, true);
				int next = Input.LA(1);
				// Chooses among three forms by the first token: 174 followed by a name list, a
				// parenthesized group, or a bare operand list.
				if (next == 174)
				{
					alt = 1;
				}
				else if (next == 68)
				{
					alt = 2;
				}
				else if (next >= 180 && next <= 197)
				{
					alt = 3;
				}
				else
				{
					FailDecision(155, 0, -1);
					return;
				}

				switch (alt)
				{
				case 1:
					Match(Input, 174, FollowColumnDefinitionList1);
					if (Failed) return;
					PushFollow(FollowColumnDefinitionList2);
					ParseNameList();
					PopFollowSet(FollowColumnDefinitionList2);
					if (Failed) return;
					break;
				case 2:
					Match(Input, 68, FollowColumnDefinitionList3);
					if (Failed) return;
					int inner = Input.LA(1);
					ExpectTokens(-1, SkipExpectations ? null : new int[] { 175, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197 }, true);
					// Inside the parentheses either an operand list or the single token 175 is
					// allowed; the closing 69 is required after both.
					if (inner >= 180 && inner <= 197)
					{
						PushFollow(FollowColumnDefinitionList4);
						ParseExpressionList3();
						PopFollowSet(FollowColumnDefinitionList4);
						if (Failed) return;
					}
					else if (inner == 175)
					{
						Match(Input, 175, FollowColumnDefinitionList5);
						if (Failed) return;
					}
					else
					{
						FailDecision(154, 0, -1);
						return;
					}
					Match(Input, 69, FollowColumnDefinitionList6);
					if (Failed) return;
					break;
				case 3:
					PushFollow(FollowColumnDefinitionList7);
					ParseExpressionList3();
					PopFollowSet(FollowColumnDefinitionList7);
					if (Failed) return;
					break;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseNameList()
	{
		try
		{
			try
			{
				Match(Input, 68, FollowNameList1);
				if (Failed) return;
				PushFollow(FollowNameList2);
				ParseColumnConstraint();
				PopFollowSet(FollowNameList2);
				if (Failed) return;
				while (NextIs(95, 95))
				{
					Match(Input, 95, FollowNameList3);
					if (Failed) return;
					PushFollow(FollowNameList4);
					ParseColumnConstraint();
					PopFollowSet(FollowNameList4);
					if (Failed) return;
				}
				Match(Input, 69, FollowNameList5);
				if (Failed) return;
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseColumnConstraint()
	{
		try
		{
			try
			{
				// An optional leading 176 may precede any of the constraint alternatives below.
				if (NextIs(176, 176))
				{
					Match(Input, 176, FollowColumnConstraint1);
					if (Failed) return;
				}

				int alt;
				ExpectTokens(-1, SkipExpectations ? null : new int[] { 175, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197 }, true);
				int next = Input.LA(1);
				// Token 177 begins two alternatives, so a second token of lookahead decides
				// between them: 45 selects the named form and 68 the parenthesized form.
				if (next == 177)
				{
					int second = Input.LA(2);
					ExpectTokens(1, SkipExpectations ? null : new int[] { 45, 68 }, true);
					if (second == 45)
					{
						alt = 2;
					}
					else if (second == 68)
					{
						alt = 1;
					}
					else
					{
						FailDecision(158, 1, 1);
						return;
					}
				}
				else if (next == 178)
				{
					alt = 3;
				}
				else if (next == 175)
				{
					alt = 4;
				}
				else if (next == 179)
				{
					alt = 5;
				}
				else if (next >= 180 && next <= 197)
				{
					alt = 6;
				}
				else
				{
					FailDecision(158, 0, -1);
					return;
				}

				switch (alt)
				{
				case 1:
					Match(Input, 177, FollowColumnConstraint2);
					if (Failed) return;
					PushFollow(FollowColumnConstraint3);
					ParseParenthesizedExpressions();
					PopFollowSet(FollowColumnConstraint3);
					if (Failed) return;
					break;
				case 2:
					Match(Input, 177, FollowColumnConstraint4);
					if (Failed) return;
					Match(Input, 45, FollowColumnConstraint5);
					if (Failed) return;
					PushFollow(FollowColumnConstraint6);
					ParseName();
					PopFollowSet(FollowColumnConstraint6);
					if (Failed) return;
					break;
				case 3:
					Match(Input, 178, FollowColumnConstraint7);
					if (Failed) return;
					break;
				case 4:
					Match(Input, 175, FollowColumnConstraint8);
					if (Failed) return;
					break;
				case 5:
					Match(Input, 179, FollowColumnConstraint9);
					if (Failed) return;
					break;
				case 6:
					PushFollow(FollowColumnConstraint10);
					ParseOperand2();
					PopFollowSet(FollowColumnConstraint10);
					if (Failed) return;
					break;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseExpressionList3()
	{
		try
		{
			try
			{
				PushFollow(FollowExpressionList1);
				ParseOperand2();
				PopFollowSet(FollowExpressionList1);
				if (Failed) return;
				// The loop continues on either "," followed by an operand or on a bare operand
				// token, so operands may be separated by commas or simply listed one after
				// another.
				while (true)
				{
					bool more = false;
					int next = Input.LA(1);
					ExpectTokens(-1, SkipExpectations ? null : new int[] { 95, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197 }, true);
					// A comma alone does not continue the list; the token after it must also be an
					// operand in 180..197. Otherwise the comma is left for the enclosing rule.
					if (next == 95)
					{
						int afterComma = Input.LA(2);
						ExpectTokens(1, SkipExpectations ? null : TokenRange(180, 197), true);
						if (afterComma >= 180 && afterComma <= 197)
							more = true;
						else if (State == ParseState.Completion)
							NoteDecision(1, true);
					}
					else if (next >= 180 && next <= 197)
					{
						more = true;
					}
					else if (State == ParseState.Completion)
					{
						NoteDecision(-1, true);
					}

					if (!more)
						break;

					// The comma is optional here because the lookahead above also accepts an
					// operand with no comma.
					if (NextIs(95, 95))
					{
						Match(Input, 95, FollowExpressionList2);
						if (Failed) return;
					}
					PushFollow(FollowExpressionList3);
					ParseOperand2();
					PopFollowSet(FollowExpressionList3);
					if (Failed) return;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseOperand2()
	{
		try
		{
			try
			{
				MatchTokenRange(180, 197, new TokenSet(new ulong[0]));
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseExpressionStatement()
	{
		string name = null;
		try
		{
			try
			{
				Match(Input, 198, FollowExpressionStatement1);
				if (Failed) return;
				PushFollow(FollowExpressionStatement2);
				name = ParseName();
				PopFollowSet(FollowExpressionStatement2);
				if (Failed) return;
				// The statement node is built and added only on a real pass. While backtracking,
				// no node is created and nothing is raised.
				if (Backtracking == 0)
				{
					SqlExpression statement = this.Do<SqlExpression>(ParserEvent.Create, new object[] { NodeKind.Statement, name });
					RaiseEvent(ParserEvent.Add, new object[] { NodeKind.Statement, statement });
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

#if SALESFORCE_PARSER_COPIES // left out: ParseAssignment is built from SqlExpressionParser.DmlAndPredicates.cs (the fuller copy)
	public void ParseAssignment()
	{
		try
		{
			try
			{
				Match(Input, 199, FollowAssignment1);
				if (Failed) return;
				Match(Input, 94, FollowAssignment2);
				if (Failed) return;
				// The token 57 after the assignment marker is optional and consumed without effect
				// on the nodes built.
				if (NextIs(57, 57))
				{
					Match(Input, 57, FollowAssignment3);
					if (Failed) return;
				}
				PushFollow(FollowAssignment4);
				ParseExpressionItems();
				PopFollowSet(FollowAssignment4);
				if (Failed) return;
				// The type suffix is optional; ParseTypeName needs 174 followed by a token in
				// 200..201.
				if (NextIs(174, 174))
				{
					PushFollow(FollowAssignment5);
					ParseTypeName();
					PopFollowSet(FollowAssignment5);
					if (Failed) return;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}
#endif

	public void ParseTypeName()
	{
		try
		{
			try
			{
				Match(Input, 174, FollowTypeName1);
				if (Failed) return;
				MatchTokenRange(200, 201, new TokenSet(new ulong[] { 2ul }));
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseExpressionItems()
	{
		SqlExpression item = null;
		try
		{
			try
			{
				PushFollow(FollowExpressionItems1);
				item = ParseSqlExpressionItem();
				PopFollowSet(FollowExpressionItems1);
				if (Failed) return;
				// Each item is added as soon as it is parsed, so items already reported stay added
				// if a later item fails.
				if (Backtracking == 0)
				{
					RaiseEvent(ParserEvent.Add, new object[] { NodeKind.Expression, item });
				}
				while (NextIs(95, 95))
				{
					Match(Input, 95, FollowExpressionItems2);
					if (Failed) return;
					PushFollow(FollowExpressionItems3);
					item = ParseSqlExpressionItem();
					PopFollowSet(FollowExpressionItems3);
					if (Failed) return;
					if (Backtracking == 0)
					{
						RaiseEvent(ParserEvent.Add, new object[] { NodeKind.Expression, item });
					}
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public SqlExpression ParseSqlExpressionItem()
	{
		SqlExpression result = null;
		SqlExpression expression = null;
		try
		{
			try
			{
				PushFollow(FollowSqlExpressionItem1);
				expression = ParseExpression();
				PopFollowSet(FollowSqlExpressionItem1);
				if (Failed) return result;
				// Returns null on failure or while backtracking; callers must accept a null item.
				if (Backtracking == 0)
				{
					result = this.Do<SqlExpression>(ParserEvent.Create, new object[] { NodeKind.Expression, expression });
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
		return result;
	}

	public void ParseParenthesizedSource()
	{
		try
		{
			try
			{
				Match(Input, 68, FollowParenthesizedSource1);
				if (Failed) return;
				PushFollow(FollowParenthesizedSource2);
				ParseIdentifierList();
				PopFollowSet(FollowParenthesizedSource2);
				if (Failed) return;
				Match(Input, 69, FollowParenthesizedSource3);
				if (Failed) return;
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public void ParseIdentifierList()
	{
		try
		{
			try
			{
				PushFollow(FollowIdentifierList1);
				ParseIdentifier();
				PopFollowSet(FollowIdentifierList1);
				if (Failed) return;
				while (NextIs(95, 95))
				{
					Match(Input, 95, FollowIdentifierList2);
					if (Failed) return;
					PushFollow(FollowIdentifierList3);
					ParseIdentifier();
					PopFollowSet(FollowIdentifierList3);
					if (Failed) return;
				}
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
	}

	public string ParseIdentifier()
	{
		string name = null;
		try
		{
			try
			{
				PushFollow(FollowIdentifier1);
				name = ParseName();
				PopFollowSet(FollowIdentifier1);
				if (Failed) return name;
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				Recover(Input, e);
			}
		}
		finally
		{
			CompleteRule();
		}
		return name;
	}

	/// <summary>
	/// Tests whether the next token lies in [first, last] without consuming it. The candidate range
	/// is recorded as expected either way, so completion can offer the optional tokens at this
	/// position. In completion mode a miss is noted as a decision at the current token.
	/// </summary>
	private bool NextIs(int first, int last)
	{
		int next = Input.LA(1);
		ExpectTokens(-1, SkipExpectations ? null : TokenRange(first, last), true);
		if (next >= first && next <= last)
			return true;
		if (State == ParseState.Completion)
			NoteDecision(-1, true);
		return false;
	}

	/// <summary>
	/// Consumes the next token only if it lies in [first, last]; otherwise raises a mismatch error
	/// and returns false. On success the failure and error-recovery flags are cleared, so a caller
	/// that ignores the result still sees Failed as false.
	/// </summary>
	private bool MatchTokenRange(int first, int last, TokenSet follow)
	{
		if (Input.LA(1) >= first && Input.LA(1) <= last)
		{
			ExpectFollow(1, follow);
			ColumnSetRecovery();
			ErrorRecovery = false;
			Failed = false;
			return true;
		}
		RaiseError(new MismatchedSetException((TokenSet)null, Input));
		return false;
	}

	/// <summary>
	/// Records the failed decision at the given lookahead offset for completion before raising, so
	/// the expected-token list survives the error.
	/// </summary>
	private void FailDecision(int decision, int stateNumber, int offset)
	{
		NoViableAltException nvae = new NoViableAltException("", decision, stateNumber, Input);
		NoteDecision(offset, false);
		RaiseError(nvae);
	}

	/// <summary>
	/// Must pair with each PushFollow; the follow set is recorded as expected before the stack
	/// pointer drops, so completion sees what may follow the sub-rule.
	/// </summary>
	private void PopFollowSet(TokenSet follow)
	{
		ExpectFollow(-1, follow);
		FollowPointer--;
	}

	/// <summary>
	/// Expectations gathered during the rule are kept only on a real pass, not while backtracking,
	/// and only in completion mode.
	/// </summary>
	private void CompleteRule()
	{
		if (Backtracking == 0 && State == ParseState.Completion)
			Expectations.Commit(Backtracking);
	}

	/// <summary>
	/// Returns every token type from first to last inclusive; for example TokenRange(180, 197)
	/// yields 18 values, 180 through 197. A range with last below first gives a negative array
	/// length and throws.
	/// </summary>
	private static int[] TokenRange(int first, int last)
	{
		int[] tokens = new int[last - first + 1];
		for (int i = 0; i < tokens.Length; i++)
			tokens[i] = first + i;
		return tokens;
	}
}
