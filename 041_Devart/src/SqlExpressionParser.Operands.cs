/*
 * Recursive-descent rules for SQL expression operands: plain and qualified names, parameter
 * tokens, name chains, parenthesized lists, literals, sort direction, CASE expressions and
 * function calls. Every rule follows one pattern: peek at LA(1), register the expected token types
 * with ExpectTokens for completion mode, pick an alternative, then Match tokens or call a
 * sub-rule. Each sub-rule call is wrapped in PushFollow/ExitFollow plus a manual
 * followingStackPointer decrement, and the rule returns as soon as `failed` is set. Semantic
 * actions run only when backtracking is zero, so speculative passes build no expressions and fire
 * no events. A RecognitionException is reported and recovered inside the rule, and the finally
 * block pops the expectations stack in completion mode.
 */
using System.Collections.Generic;

using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
	/// <summary>
	/// Parses one operand. Token 27 or 30 becomes a Parameter expression carrying that token's
	/// text. Otherwise ParseQualifiedName2 supplies a name that becomes a Column expression.
	/// Returns null after an error or while backtracking.
	/// </summary>
	public SqlExpression ParseOperand3()
	{
		SqlExpression expr = null;
		Token2 parameterToken = null;
		NameParts name = null;

		try
		{
			try
			{
				int alt = 2;
				int la = input.LA(1);
				// Type 34 is listed as expected but is not tested directly here; it is the first
				// token ParseQualifiedName2 matches in the name branch.
				ExpectTokens(-1, suppressExpected ? null : new int[] { 27, 30, 34 }, true);
				if (la == 27 || la == 30)
				{
					alt = 1;
				}
				else if (la == ExpectedMatch(1, new int[] { 27, 30 }))
				{
					alt = 2;
				}
				else
				{
					// No alternative applies: the expectations are closed with false and the error
					// is reported, so null is returned and no input is consumed.
					NoViableAltException nvae = new NoViableAltException("", 34, 0, input);
					EndExpectations(-1, false);
					ReportException(nvae);
					return expr;
				}

				switch (alt)
				{
					case 1:
					{
						// The same lookahead is tested again, this time to choose which of the two
						// token types to match.
						int innerAlt = 2;
						int innerLa = input.LA(1);
						ExpectTokens(-1, suppressExpected ? null : new int[] { 27, 30 }, true);
						if (innerLa == 30)
						{
							innerAlt = 1;
						}
						else if (innerLa == 27)
						{
							innerAlt = 2;
						}
						else
						{
							NoViableAltException nvae = new NoViableAltException("", 33, 0, input);
							EndExpectations(-1, false);
							ReportException(nvae);
							return expr;
						}

						switch (innerAlt)
						{
							case 1:
								// The token is captured with LT(1) before Match consumes it, so
								// its Text is still available when the Parameter expression is
								// built.
								parameterToken = input.LT(1);
								Match(input, 30, ExpressionEndFollow);
								if (failed) return expr;
								break;
							case 2:
								parameterToken = input.LT(1);
								Match(input, 27, ParenthesisEndFollow);
								if (failed) return expr;
								break;
						}
						break;
					}
					case 2:
						// PushFollow, ExitFollow and the followingStackPointer decrement must stay
						// together; dropping the decrement would leave a stale follow set that
						// later error recovery would use.
						PushFollow(NamedOperandFollow);
						name = ParseQualifiedName2();
						ExitFollow(-1, NamedOperandFollow);
						followingStackPointer--;
						if (failed) return expr;
						break;
				}

				// After a successful parse exactly one of name or parameterToken is set, so at
				// most one CreateExpression call is made.
				if (backtracking == 0)
				{
					if (name != null)
						expr = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
					else if (parameterToken != null)
						expr = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Parameter, parameterToken.Text });
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			// Runs on every early return as well, so each rule invocation pops its own
			// expectations entry in completion mode.
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return expr;
	}

	/// <summary>
	/// Matches token 34, optionally followed by 71 and a second 34, and returns a NameParts with
	/// one or two entries. For example, the tokens 34 71 34 give two entries, the first token's
	/// text and then the second's. Returns null while backtracking or after a failed match.
	/// </summary>
	public NameParts ParseQualifiedName2()
	{
		NameParts name = null;
		Token2 first = null;
		Token2 second = null;

		try
		{
			try
			{
				first = input.LT(1);
				Match(input, 34, IdentifierFollow);
				if (failed) return name;

				int alt = 2;
				int la = input.LA(1);
				// In completion mode, a missing 71 closes the optional branch with
				// EndExpectations(-1, true), and the name keeps a single part.
				ExpectTokens(-1, suppressExpected ? null : new int[] { 71 }, true);
				if (la == 71)
				{
					alt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (alt == 1)
				{
					Match(input, 71, DotFollow);
					if (failed) return name;
					second = input.LT(1);
					Match(input, 34, QualifiedNameFollow);
					if (failed) return name;
				}

				// first is set whenever the first Match succeeds; second is set only when the
				// optional branch ran, so the null checks leave a one-part name when that branch
				// was skipped.
				if (backtracking == 0)
				{
					name = new NameParts();
					if (first != null) name.Add(first.Text);
					if (second != null) name.Add(second.Text);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return name;
	}

	/// <summary>
	/// Consumes token 71 and then a full name chain. This rule and ParseNameChain call each other,
	/// so every further 71 adds one level of recursion. Builds no value.
	/// </summary>
	public void ParseTrailingNameSegment()
	{
		try
		{
			try
			{
				Match(input, 71, OrderItemFollow);
				if (failed) return;
				PushFollow(ExpressionListFollow);
				ParseNameChain();
				ExitFollow(-1, ExpressionListFollow);
				followingStackPointer--;
				if (failed) return;
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Matches token 34, then optionally a parenthesized list. The choice comes from State.Predict
	/// over the input, not from a single-token test, so the initial alt value of 2 is always
	/// overwritten.
	/// </summary>
	public void ParseNameItem()
	{
		try
		{
			try
			{
				Match(input, 34, AliasFollow);
				if (failed) return;

				int alt = 2;
				alt = State.Predict(input);
				if (alt == 1)
				{
					PushFollow(CastOperandFollow);
					ParseParenthesizedList2();
					ExitFollow(-1, CastOperandFollow);
					followingStackPointer--;
					if (failed) return;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Parses one name item and, when 71 follows, hands the rest to ParseTrailingNameSegment. For
	/// example, 34 71 34 71 34 leads to three ParseNameItem calls, nested two levels deep through
	/// the trailing segment.
	/// </summary>
	public void ParseNameChain()
	{
		try
		{
			try
			{
				PushFollow(NameChainFollow);
				ParseNameItem();
				ExitFollow(-1, NameChainFollow);
				followingStackPointer--;
				if (failed) return;

				// An absent 71 ends the chain normally; in completion mode the optional element is
				// closed with EndExpectations(-1, true).
				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 71 }, true);
				if (la == 71)
				{
					alt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (alt == 1)
				{
					PushFollow(NameChainTailFollow);
					ParseTrailingNameSegment();
					ExitFollow(-1, NameChainTailFollow);
					followingStackPointer--;
					if (failed) return;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Requires 71 first, then a name item, and recurses into itself while another 71 follows. It
	/// therefore consumes one or more 71-item pairs, with one stack frame per pair.
	/// </summary>
	public void ParseDottedChain()
	{
		try
		{
			try
			{
				Match(input, 71, DottedChainFollow);
				if (failed) return;
				PushFollow(DottedSegmentFollow);
				ParseNameItem();
				ExitFollow(-1, DottedSegmentFollow);
				followingStackPointer--;
				if (failed) return;

				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 71 }, true);
				if (la == 71)
				{
					alt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (alt == 1)
				{
					PushFollow(DottedChainTailFollow);
					ParseDottedChain();
					ExitFollow(-1, DottedChainTailFollow);
					followingStackPointer--;
					if (failed) return;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Matches 68, an optional expression list, and then 69. When the token after 68 does not start
	/// a list, the list is skipped and 69 must follow at once, so an empty pair is accepted.
	/// </summary>
	public void ParseParenthesizedList2()
	{
		try
		{
			try
			{
				Match(input, 68, ParenthesisOpenFollow);
				if (failed) return;

				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);
				// The explicit tests use ranges, for example 14 through 17, 41 through 44, 66
				// through 68 and 80 through 92, together with the ExpectedMatch comparison.
				bool startsList = la == 6 || la == 12 || (la >= 14 && la <= 17) || la == 27 || la == 30 || la == 33
					|| la == ExpectedMatch(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 })
					|| (la >= 41 && la <= 44) || la == 62 || (la >= 66 && la <= 68) || la == 70 || la == 75 || (la >= 80 && la <= 92);
				if (startsList)
				{
					alt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (alt == 1)
				{
					PushFollow(ParenthesisContentFollow);
					ParseExpressionList();
					ExitFollow(-1, ParenthesisContentFollow);
					followingStackPointer--;
					if (failed) return;
				}

				// The closing 69 is required on both paths, so a missing close reports an error
				// even when the list was parsed.
				Match(input, 69, ParenthesisCloseFollow);
				if (failed) return;
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Chooses one of five alternatives from LA(1) and returns GetTokenText(-1), the text of the
	/// last consumed token. For example, a lookahead of 66 selects alternative 3 and returns the
	/// text of whatever token ParseBooleanLiteral2 consumed last. Returns null after an error or
	/// while backtracking.
	/// </summary>
	public string ParseLiteralText()
	{
		string text = null;

		try
		{
			try
			{
				// The initial value 5 is always replaced: each listed token type sets alt, and the
				// default case returns early.
				int alt = 5;
				ExpectTokens(-1, suppressExpected ? null : new int[] { 6, 12, 14, 15, 16, 17, 62, 66, 67 }, true);
				switch (input.LA(1))
				{
					case 6:
					case 15:
					case 17:
						alt = 1;
						break;
					case 12:
					case 14:
						alt = 2;
						break;
					case 66:
					case 67:
						alt = 3;
						break;
					case 16:
						alt = 4;
						break;
					case 62:
						alt = 5;
						break;
					default:
						// Unlike the sibling rules, the decision number passed here is
						// ExpectedTokenType, not a literal.
						NoViableAltException nvae = new NoViableAltException("", ExpectedTokenType, 0, input);
						EndExpectations(-1, false);
						ReportException(nvae);
						return text;
				}

				switch (alt)
				{
					case 1:
						PushFollow(LiteralValueFollow);
						ParseNullOrTextLiteral();
						ExitFollow(-1, LiteralValueFollow);
						followingStackPointer--;
						if (failed) return text;
						break;
					case 2:
						PushFollow(BooleanValueFollow);
						ParseBooleanLiteral();
						ExitFollow(-1, BooleanValueFollow);
						followingStackPointer--;
						if (failed) return text;
						break;
					case 3:
						PushFollow(NumericValueFollow);
						ParseBooleanLiteral2();
						ExitFollow(-1, NumericValueFollow);
						followingStackPointer--;
						if (failed) return text;
						break;
					case 4:
						Match(input, 16, NullValueFollow);
						if (failed) return text;
						break;
					case 5:
						Match(input, 62, TextValueFollow);
						if (failed) return text;
						break;
				}

				if (backtracking == 0)
				{
					text = GetTokenText(-1);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return text;
	}

	/// <summary>
	/// Consumes one token of type 6, 15 or 17 as a set match. On success it clears errorRecovery
	/// and failed. Any other token reports a MismatchedTokenException and returns without consuming
	/// input.
	/// </summary>
	public void ParseNullOrTextLiteral()
	{
		try
		{
			try
			{
				if (input.LA(1) == 6 || input.LA(1) == 15 || input.LA(1) == 17)
				{
					ExpectSet(1, new TokenSet(new ulong[0]));
					ConsumeToken();
					errorRecovery = false;
					failed = false;
				}
				else
				{
					MismatchedTokenException mte = new MismatchedTokenException(TokenTypes.Invalid, input);
					ReportException(mte);
					return;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Accepts token 6, 15 or 17 through ParseNullOrTextLiteral, or matches token 30 directly.
	/// Anything else reports no viable alternative.
	/// </summary>
	public void ParseTextOrTrueLiteral()
	{
		try
		{
			try
			{
				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 6, 15, 17, 30 }, true);
				bool isLiteral = la == 6 || la == 15 || la == 17;
				if (isLiteral)
				{
					alt = 1;
				}
				else if (la == 30)
				{
					alt = 2;
				}
				else
				{
					NoViableAltException nvae = new NoViableAltException("", 41, 0, input);
					EndExpectations(-1, false);
					ReportException(nvae);
					return;
				}

				switch (alt)
				{
					case 1:
						PushFollow(SignedLiteralFollow);
						ParseNullOrTextLiteral();
						ExitFollow(-1, SignedLiteralFollow);
						followingStackPointer--;
						if (failed) return;
						break;
					case 2:
						Match(input, 30, ClosingParenFollow);
						if (failed) return;
						break;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Consumes one token of type 12 or 14 as a set match. Any other token is reported as
	/// mismatched, and nothing is consumed.
	/// </summary>
	public void ParseBooleanLiteral()
	{
		try
		{
			try
			{
				if (input.LA(1) == 12 || input.LA(1) == 14)
				{
					ExpectSet(1, new TokenSet(new ulong[0]));
					ConsumeToken();
					errorRecovery = false;
					failed = false;
				}
				else
				{
					MismatchedTokenException mte = new MismatchedTokenException(TokenTypes.Invalid, input);
					ReportException(mte);
					return;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Accepts token 12 or 14 through ParseBooleanLiteral, or token 30 matched directly. Any other
	/// token reports no viable alternative.
	/// </summary>
	public void ParseBooleanOrBrace()
	{
		try
		{
			try
			{
				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 12, 14, 30 }, true);
				if (la == 12 || la == 14)
				{
					alt = 1;
				}
				else if (la == 30)
				{
					alt = 2;
				}
				else
				{
					NoViableAltException nvae = new NoViableAltException("", 42, 0, input);
					EndExpectations(-1, false);
					ReportException(nvae);
					return;
				}

				switch (alt)
				{
					case 1:
						PushFollow(BooleanOperandFollow);
						ParseBooleanLiteral();
						ExitFollow(-1, BooleanOperandFollow);
						followingStackPointer--;
						if (failed) return;
						break;
					case 2:
						Match(input, 30, BooleanCloseFollow);
						if (failed) return;
						break;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
	}

	/// <summary>
	/// Requires token 73 or 74 and returns true only when 73 was matched. A false result also comes
	/// from an error or from a backtracking pass, where the assignment is skipped. So false alone
	/// does not show that 74 was read.
	/// </summary>
	public bool TryParseSortDirection()
	{
		bool ascending = false;
		Token2 ascendingToken = null;

		try
		{
			try
			{
				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 73, 74 }, true);
				if (la == 73)
				{
					alt = 1;
				}
				else if (la == 74)
				{
					alt = 2;
				}
				else
				{
					NoViableAltException nvae = new NoViableAltException("", 43, 0, input);
					EndExpectations(-1, false);
					ReportException(nvae);
					return ascending;
				}

				switch (alt)
				{
					case 1:
						// Only the 73 branch captures its token; the non-null check below turns
						// that into the result.
						ascendingToken = input.LT(1);
						Match(input, 73, AscendingFollow);
						if (failed) return ascending;
						break;
					case 2:
						Match(input, 74, DescendingFollow);
						if (failed) return ascending;
						break;
				}

				if (backtracking == 0)
				{
					ascending = ascendingToken != null;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return ascending;
	}

	/// <summary>
	/// Parses 75, an optional subject, one or more WHEN pairs (76 condition 77 result), an optional
	/// 78 else part, and the closing 79. Builds a Case expression from the subject, the parallel
	/// condition and result lists, and the else result. An absent subject or else part is passed as
	/// null.
	/// </summary>
	public SqlExpression ParseCaseExpression()
	{
		SqlExpression expr = null;
		SqlExpression subject = null;
		SqlExpression elseResult = null;
		SqlExpression item = null;
		List<SqlExpression> whenConditions = new List<SqlExpression>();
		List<SqlExpression> thenResults = new List<SqlExpression>();

		try
		{
			try
			{
				Match(input, 75, CaseStartFollow);
				if (failed) return expr;

				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 62, 66, 67, 68, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);
				// Decides whether a subject expression comes before the first 76. When none of
				// these start tokens is present, parsing goes straight to the WHEN loop.
				bool hasSubject = la == 6 || la == 12 || (la >= 14 && la <= 17) || la == 27 || la == 30 || la == 33
					|| la == ExpectedMatch(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 62, 66, 67, 68, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 })
					|| (la >= 41 && la <= 43) || la == 62 || (la >= 66 && la <= 68) || la == 75 || (la >= 80 && la <= 92);
				if (hasSubject)
				{
					alt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (alt == 1)
				{
					// Each nested expression is bracketed by an EnterScope notification and an
					// ExitScope call, and the ExitScope result is taken as that expression. Every
					// enter therefore needs a matching exit at the same backtracking level.
					if (backtracking == 0)
					{
						Notify(ParserEvent.EnterScope, new object[] { "nested" });
					}
					PushFollow(CaseSubjectFollow);
					ParseNestedExpression();
					ExitFollow(-1, CaseSubjectFollow);
					followingStackPointer--;
					if (failed) return expr;
					if (backtracking == 0)
					{
						subject = Do<SqlExpression>(ParserEvent.ExitScope, new object[] { "nested" });
					}
				}

				// whenCount counts completed pairs. whenConditions[i] and thenResults[i] come from
				// the same pass, so the two lists stay the same length and pair by index.
				int whenCount = 0;
				while (true)
				{
					int whenAlt = 2;
					int whenLa = input.LA(1);
					ExpectTokens(-1, suppressExpected ? null : new int[] { 76 }, true);
					if (whenLa == 76)
					{
						whenAlt = 1;
					}
					else if (parseMode == ParseState.Completion)
					{
						EndExpectations(-1, true);
					}

					if (whenAlt == 1)
					{
						Match(input, 76, CaseWhenFollow);
						if (failed) return expr;
						if (backtracking == 0)
						{
							Notify(ParserEvent.EnterScope, new object[] { "nested" });
						}
						PushFollow(CaseWhenConditionFollow);
						ParseSearchCondition();
						ExitFollow(-1, CaseWhenConditionFollow);
						followingStackPointer--;
						if (failed) return expr;
						if (backtracking == 0)
						{
							item = Do<SqlExpression>(ParserEvent.ExitScope, new object[] { "nested" });
							whenConditions.Add(item);
						}
						// The scope for the THEN result is entered before token 77 is matched, so
						// the result's scope spans the 77 token.
						if (backtracking == 0)
						{
							Notify(ParserEvent.EnterScope, new object[] { "nested" });
						}
						Match(input, 77, CaseThenFollow);
						if (failed) return expr;
						PushFollow(CaseThenResultFollow);
						ParseNestedExpression();
						ExitFollow(-1, CaseThenResultFollow);
						followingStackPointer--;
						if (failed) return expr;
						if (backtracking == 0)
						{
							item = Do<SqlExpression>(ParserEvent.ExitScope, new object[] { "nested" });
							thenResults.Add(item);
						}
					}
					else
					{
						// With no 76 left, the loop ends once at least one pair has been read.
						// With zero pairs, a backtracking pass just sets failed, and a normal pass
						// reports an EarlyExitException, so a CASE with no WHEN is rejected.
						if (whenCount >= 1)
						{
							break;
						}
						if (backtracking > 0)
						{
							failed = true;
							return expr;
						}
						EarlyExitException eee = new EarlyExitException(45, input);
						ReportException(eee);
						return expr;
					}
					whenCount++;
				}

				// The else part is optional; when it is absent, elseResult stays null in the
				// created expression.
				int elseAlt = 2;
				int elseLa = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 78 }, true);
				if (elseLa == 78)
				{
					elseAlt = 1;
				}
				else if (parseMode == ParseState.Completion)
				{
					EndExpectations(-1, true);
				}

				if (elseAlt == 1)
				{
					Match(input, 78, CaseElseFollow);
					if (failed) return expr;
					if (backtracking == 0)
					{
						Notify(ParserEvent.EnterScope, new object[] { "nested" });
					}
					PushFollow(CaseElseResultFollow);
					ParseNestedExpression();
					ExitFollow(-1, CaseElseResultFollow);
					followingStackPointer--;
					if (failed) return expr;
					if (backtracking == 0)
					{
						elseResult = Do<SqlExpression>(ParserEvent.ExitScope, new object[] { "nested" });
					}
				}

				Match(input, 79, CaseEndFollow);
				if (failed) return expr;

				if (backtracking == 0)
				{
					// The arguments are passed in the order type, subject, conditions, results,
					// else; whatever handles CreateExpression depends on this order.
					expr = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Case, subject, whenConditions, thenResults, elseResult });
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return expr;
	}

	/// <summary>
	/// Parses a call in one of two forms. Token 80 or 81 is followed by 68, an aggregate argument
	/// or identifier list, and 69. Token 82 through 92 starts a function name with an optional
	/// suffix that begins with 98. Returns inner, which is set by ParseAggregateArgument or
	/// ParseFunctionName; the identifier-list path leaves it null.
	/// </summary>
	public SqlExpression ParseFunctionCall()
	{
		SqlExpression expr = null;
		SqlExpression inner = null;

		// Fires before the try block and before any lookahead check, using the text of the
		// upcoming token, so it runs even when that token does not start either form.
		if (backtracking == 0)
			Notify(ParserEvent.CreateExpression, new object[] { SqlExpressionType.AggregateFunction, GetTokenText(1) });

		try
		{
			try
			{
				int alt = 2;
				int la = input.LA(1);
				ExpectTokens(-1, suppressExpected ? null : new int[] { 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);
				if (la >= 80 && la <= 81)
				{
					alt = 1;
				}
				else if (la >= 82 && la <= 92)
				{
					alt = 2;
				}
				else
				{
					NoViableAltException nvae = new NoViableAltException("", 49, 0, input);
					EndExpectations(-1, false);
					ReportException(nvae);
					return expr;
				}

				switch (alt)
				{
					case 1:
					{
						// The lookahead is checked again before the set match; a mismatch reports
						// an error and returns without consuming input.
						if (input.LA(1) >= 80 && input.LA(1) <= 81)
						{
							ExpectSet(1, new TokenSet(new ulong[] { 0UL, 16UL }));
							ConsumeToken();
							errorRecovery = false;
							failed = false;
						}
						else
						{
							MismatchedTokenException mte = new MismatchedTokenException(TokenTypes.Invalid, input);
							ReportException(mte);
							return expr;
						}

						Match(input, 68, AggregateOpenFollow);
						if (failed) return expr;

						int argumentAlt = 2;
						int argumentLa = input.LA(1);
						ExpectTokens(-1, suppressExpected ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 48, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);
						// Token 48 is tested first and selects ParseAggregateArgument. Only
						// otherwise is the list start set tested, and if that also fails, no
						// viable alternative is reported.
						if (argumentLa == 48)
						{
							argumentAlt = 1;
						}
						else
						{
							bool startsList = argumentLa == 6 || argumentLa == 12 || (argumentLa >= 14 && argumentLa <= 17) || argumentLa == 27 || argumentLa == 30 || argumentLa == 33
								|| argumentLa == ExpectedMatch(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 48, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 })
								|| (argumentLa >= 41 && argumentLa <= 44) || argumentLa == 62 || (argumentLa >= 66 && argumentLa <= 68) || argumentLa == 70 || argumentLa == 75 || (argumentLa >= 80 && argumentLa <= 92);
							if (startsList)
							{
								argumentAlt = 2;
							}
							else
							{
								NoViableAltException nvae = new NoViableAltException("", 47, 0, input);
								EndExpectations(-1, false);
								ReportException(nvae);
								return expr;
							}
						}

						switch (argumentAlt)
						{
							case 1:
								PushFollow(AggregateArgumentFollow);
								inner = ParseAggregateArgument();
								ExitFollow(-1, AggregateArgumentFollow);
								followingStackPointer--;
								if (failed) return expr;
								break;
							case 2:
								PushFollow(AggregateExpressionFollow);
								ParseIdentifierList();
								ExitFollow(-1, AggregateExpressionFollow);
								followingStackPointer--;
								if (failed) return expr;
								break;
						}

						Match(input, 69, AggregateCloseFollow);
						if (failed) return expr;
						break;
					}
					case 2:
					{
						PushFollow(FunctionNameFollow);
						inner = ParseFunctionName();
						ExitFollow(-1, FunctionNameFollow);
						followingStackPointer--;
						if (failed) return expr;

						// The suffix is optional and is taken only when token 98 follows the
						// function name; otherwise completion mode closes the expectation.
						int suffixAlt = 2;
						int suffixLa = input.LA(1);
						ExpectTokens(-1, suppressExpected ? null : new int[] { 98 }, true);
						if (suffixLa == 98)
						{
							suffixAlt = 1;
						}
						else if (parseMode == ParseState.Completion)
						{
							EndExpectations(-1, true);
						}

						if (suffixAlt == 1)
						{
							PushFollow(FunctionArgumentsFollow);
							ParseFunctionSuffix();
							ExitFollow(-1, FunctionArgumentsFollow);
							followingStackPointer--;
							if (failed) return expr;
						}
						break;
					}
				}

				// While backtracking, expr stays null even though inner may have been produced.
				if (backtracking == 0)
				{
					expr = inner;
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
			}
		}
		finally
		{
			if (backtracking == 0 && parseMode == ParseState.Completion)
				expectations.Pop(backtracking);
		}
		return expr;
	}
}
