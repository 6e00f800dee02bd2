/*
 * Recognises statement-level token sequences and several clause-level constructs, using one or two
 * tokens of lookahead to pick an alternative and then matching tokens or calling sub-rules. Every
 * rule follows the same shape: record expected tokens with Expect, choose an alternative, call
 * Match or a sub-rule with its follow set pushed, and return as soon as base.Failed is set. Rules
 * that return strings build them from captured text or token text only when Backtracking is 0.
 * ParseOrderByItem and ParseSelectClause also turn what they parse into Do and Raise calls on
 * parser events. Each rule reports and recovers from a RecognitionException itself, and in a
 * finally block releases the memo entry when it runs at Backtracking 0 in Recording state.
 */
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
	/// <summary>
	/// Chooses one of 18 alternatives from the first token alone. Any other first token records a
	/// failed expectation and fails, so the starting value of alternative is never used.
	/// </summary>
	public void ParseStatement()
	{
		ITokenStream tokens = (ITokenStream)Input;
		// The outer try pairs with a finally that runs on every exit, including the early returns
		// after a failed match, so the memo release at the end cannot be skipped.
		try
		{
			try
			{
				int alternative = 18;
				// The expectation list is exactly the set of first tokens that the switch below
				// accepts. With SkipExpectations set, null is passed instead and no array is
				// built.
				Expect(-1, SkipExpectations ? null : new int[] { 93, 164, 165, 166, 220, 221, 222, 223, 224, 226, 229, 230, 232, 233, 234, 236, 237, 238 }, true);
				switch (tokens.LA(1))
				{
					case 165:
						alternative = 1;
						break;
					case 93:
						alternative = 2;
						break;
					case 220:
						alternative = 3;
						break;
					case 166:
						alternative = 4;
						break;
					case 164:
						alternative = 5;
						break;
					case 221:
						alternative = 6;
						break;
					case 222:
						alternative = 7;
						break;
					case 223:
						alternative = 8;
						break;
					case 224:
						alternative = 9;
						break;
					case 226:
						alternative = 10;
						break;
					case 229:
						alternative = 11;
						break;
					case 230:
						alternative = 12;
						break;
					case 232:
						alternative = 13;
						break;
					case 233:
						alternative = 14;
						break;
					case 234:
						alternative = 15;
						break;
					case 236:
						alternative = 16;
						break;
					case 237:
						alternative = 17;
						break;
					case 238:
						alternative = 18;
						break;
					default:
						{
							// The two numbers are the decision and state arguments that ANTLR's
							// NoViableAltException takes for error reporting.
							NoViableAltException noViableAlt = new NoViableAltException("", 189, 0, tokens);
							MarkExpectation(-1, false);
							Fail(noViableAlt);
							return;
						}
				}
				switch (alternative)
				{
					case 1:
						{
							Match(tokens, 165, StatementFollow01);
							if (base.Failed) return;
							// After the leading 165, one more token from the set 148, 157 or 199
							// is accepted as a set rather than through Match. Any other token
							// fails with a MismatchedSetException built with a null set.
							int next = tokens.LA(1);
							if (next == 148 || next == 157 || next == 199)
							{
								// For an accepted set member, ColumnSetRecovery is called and then
								// the error-recovery and failure flags are cleared, so this
								// alternative ends with Failed false.
								RecordFollow(1, new TokenSet(new ulong[] { 2ul }));
								ColumnSetRecovery();
								base.ErrorRecovery = false;
								base.Failed = false;
							}
							else
							{
								MismatchedSetException mismatch = new MismatchedSetException((TokenSet)null, tokens);
								Fail(mismatch);
								return;
							}
							break;
						}
					case 2:
						Match(tokens, 93, StatementFollow02);
						if (base.Failed) return;
						Match(tokens, 199, StatementFollow03);
						if (base.Failed) return;
						break;
					case 3:
						Match(tokens, 220, StatementFollow04);
						if (base.Failed) return;
						Match(tokens, 148, StatementFollow05);
						if (base.Failed) return;
						break;
					case 4:
						{
							Match(tokens, 166, StatementFollow06);
							if (base.Failed) return;
							// This is the same set handling as the first alternative, but only 148
							// and 157 are accepted after 166; a 199 here fails.
							int next = tokens.LA(1);
							if (next == 148 || next == 157)
							{
								RecordFollow(1, new TokenSet(new ulong[] { 2ul }));
								ColumnSetRecovery();
								base.ErrorRecovery = false;
								base.Failed = false;
							}
							else
							{
								MismatchedSetException mismatch = new MismatchedSetException((TokenSet)null, tokens);
								Fail(mismatch);
								return;
							}
							break;
						}
					case 5:
						Match(tokens, 164, StatementFollow07);
						if (base.Failed) return;
						Match(tokens, 157, StatementFollow08);
						if (base.Failed) return;
						break;
					case 6:
						Match(tokens, 221, StatementFollow09);
						if (base.Failed) return;
						Match(tokens, 14, StatementFollow10);
						if (base.Failed) return;
						break;
					case 7:
						Match(tokens, 222, StatementFollow11);
						if (base.Failed) return;
						Match(tokens, 93, StatementFollow12);
						if (base.Failed) return;
						break;
					case 8:
						Match(tokens, 223, StatementFollow13);
						if (base.Failed) return;
						Match(tokens, 14, StatementFollow14);
						if (base.Failed) return;
						break;
					case 9:
						{
							Match(tokens, 224, StatementFollow15);
							if (base.Failed) return;
							Match(tokens, 168, StatementFollow16);
							if (base.Failed) return;
							// After 224 168, either a lone 225 or a parenthesised list of 68,
							// ParseConditionList and 69 must follow. The initial 2 is always
							// overwritten, or the rule returns before using it.
							int targetAlternative = 2;
							int next = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 68, 225 }, true);
							if (next == 225)
							{
								targetAlternative = 1;
							}
							else if (next == 68)
							{
								targetAlternative = 2;
							}
							else
							{
								NoViableAltException noViableAlt = new NoViableAltException("", 185, 0, tokens);
								MarkExpectation(-1, false);
								Fail(noViableAlt);
								return;
							}
							switch (targetAlternative)
							{
								case 1:
									Match(tokens, 225, StatementFollow17);
									if (base.Failed) return;
									break;
								case 2:
									Match(tokens, 68, StatementFollow18);
									if (base.Failed) return;
									((IRecognizer)this).PushFollow(StatementFollow19);
									ParseConditionList();
									RecordFollow(-1, StatementFollow19);
									FollowPointer--;
									if (base.Failed) return;
									Match(tokens, 69, StatementFollow20);
									if (base.Failed) return;
									break;
							}
							break;
						}
					case 10:
						{
							Match(tokens, 226, StatementFollow21);
							if (base.Failed) return;
							int next = tokens.LA(1);
							// Here the accepted set is the range 227 to 228, tested as bounds
							// rather than as separate values.
							if (next >= 227 && next <= 228)
							{
								RecordFollow(1, new TokenSet(new ulong[] { 2ul }));
								ColumnSetRecovery();
								base.ErrorRecovery = false;
								base.Failed = false;
							}
							else
							{
								MismatchedSetException mismatch = new MismatchedSetException((TokenSet)null, tokens);
								Fail(mismatch);
								return;
							}
							break;
						}
					case 11:
						Match(tokens, 229, StatementFollow22);
						if (base.Failed) return;
						break;
					case 12:
						Match(tokens, 230, StatementFollow23);
						if (base.Failed) return;
						Match(tokens, 231, StatementFollow24);
						if (base.Failed) return;
						break;
					case 13:
						Match(tokens, 232, StatementFollow25);
						if (base.Failed) return;
						Match(tokens, 231, StatementFollow26);
						if (base.Failed) return;
						break;
					case 14:
						Match(tokens, 233, StatementFollow27);
						if (base.Failed) return;
						Match(tokens, 231, StatementFollow28);
						if (base.Failed) return;
						break;
					case 15:
						Match(tokens, 234, StatementFollow29);
						if (base.Failed) return;
						Match(tokens, 235, StatementFollow30);
						if (base.Failed) return;
						break;
					case 16:
						Match(tokens, 236, StatementFollow31);
						if (base.Failed) return;
						((IRecognizer)this).PushFollow(StatementFollow32);
						ParseBooleanLiteral();
						RecordFollow(-1, StatementFollow32);
						FollowPointer--;
						if (base.Failed) return;
						break;
					case 17:
						Match(tokens, 237, StatementFollow33);
						if (base.Failed) return;
						Match(tokens, 231, StatementFollow34);
						if (base.Failed) return;
						((IRecognizer)this).PushFollow(StatementFollow35);
						ParseValueExpression();
						RecordFollow(-1, StatementFollow35);
						FollowPointer--;
						if (base.Failed) return;
						break;
					case 18:
						{
							// This alternative reads 238 239 68, then an object name whose
							// returned string is discarded, then an optional column-constraint
							// list, and finally 69.
							Match(tokens, 238, StatementFollow36);
							if (base.Failed) return;
							Match(tokens, 239, StatementFollow37);
							if (base.Failed) return;
							Match(tokens, 68, StatementFollow38);
							if (base.Failed) return;
							((IRecognizer)this).PushFollow(StatementFollow39);
							ParseObjectName();
							RecordFollow(-1, StatementFollow39);
							FollowPointer--;
							if (base.Failed) return;
							int listAlternative = 2;
							int next = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
							// A constraint list is present only when 95 follows the object name.
							// Otherwise, while recording, the skipped optional part is marked with
							// MarkExpectation(-1, true) and parsing goes straight to the closing
							// 69.
							if (next == 95)
							{
								listAlternative = 1;
							}
							else if (State == ParseState.Recording) MarkExpectation(-1, true);
							if (listAlternative == 1)
							{
								Match(tokens, 95, StatementFollow40);
								if (base.Failed) return;
								((IRecognizer)this).PushFollow(StatementFollow41);
								ParseColumnConstraint();
								RecordFollow(-1, StatementFollow41);
								FollowPointer--;
								if (base.Failed) return;
								// After the first constraint, the loop continues while the next
								// token is 95 or lies in 175 to 197. A 95 is consumed as an
								// optional separator, so constraints may also follow one another
								// directly. Example: for 95 C 95 C C 69, where the last C starts
								// with a token in 175 to 197, the loop runs twice, once with the
								// separator and once without, then exits on 69.
								while (true)
								{
									int loopAlternative = 2;
									int loopNext = tokens.LA(1);
									Expect(-1, SkipExpectations ? null : new int[] { 95, 175, 176, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197 }, true);
									if (loopNext == 95 || loopNext >= 175 && loopNext <= 197)
									{
										loopAlternative = 1;
									}
									else if (State == ParseState.Recording) MarkExpectation(-1, true);
									if (loopAlternative != 1)
									{
										break;
									}
									int separatorAlternative = 2;
									int separatorNext = tokens.LA(1);
									Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
									if (separatorNext == 95)
									{
										separatorAlternative = 1;
									}
									else if (State == ParseState.Recording) MarkExpectation(-1, true);
									if (separatorAlternative == 1)
									{
										Match(tokens, 95, StatementFollow42);
										if (base.Failed) return;
									}
									((IRecognizer)this).PushFollow(StatementFollow43);
									ParseColumnConstraint();
									RecordFollow(-1, StatementFollow43);
									FollowPointer--;
									if (base.Failed) return;
								}
							}
							// The closing 69 is required whether or not a constraint list was
							// parsed.
							Match(tokens, 69, StatementFollow44);
							if (base.Failed) return;
							break;
						}
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			// The memo entry is released only at the outermost backtracking level and while
			// recording.
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}

	/// <summary>
	/// Parses one or more items separated by 95, each being 30 followed by either 225, or 45 and a
	/// value expression. Example: for 30 45 e 95 30 225, two items are parsed, and the rule stops
	/// at the next token without consuming any terminator.
	/// </summary>
	public void ParseConditionList()
	{
		ITokenStream tokens = (ITokenStream)Input;
		try
		{
			try
			{
				Match(tokens, 30, ConditionListFollow01);
				if (base.Failed) return;
				int alternative = 2;
				int next = tokens.LA(1);
				// Unlike the optional parts elsewhere, the choice after 30 is mandatory: any token
				// other than 225 or 45 fails with NoViableAltException.
				Expect(-1, SkipExpectations ? null : new int[] { 45, 225 }, true);
				if (next == 225)
				{
					alternative = 1;
				}
				else if (next == 45)
				{
					alternative = 2;
				}
				else
				{
					NoViableAltException noViableAlt = new NoViableAltException("", 190, 0, tokens);
					MarkExpectation(-1, false);
					Fail(noViableAlt);
					return;
				}
				switch (alternative)
				{
					case 1:
						Match(tokens, 225, ConditionListFollow02);
						if (base.Failed) return;
						break;
					case 2:
						Match(tokens, 45, ConditionListFollow03);
						if (base.Failed) return;
						((IRecognizer)this).PushFollow(ConditionListFollow04);
						ParseValueExpression();
						RecordFollow(-1, ConditionListFollow04);
						FollowPointer--;
						if (base.Failed) return;
						break;
				}
				// A loop pass starts only when the next token is 95. The first token that is not
				// 95 ends the list without error and is left for the caller, which in
				// ParseStatement is then required to be 69.
				while (true)
				{
					int loopAlternative = 2;
					int loopNext = tokens.LA(1);
					Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
					if (loopNext == 95)
					{
						loopAlternative = 1;
					}
					else if (State == ParseState.Recording) MarkExpectation(-1, true);
					if (loopAlternative != 1)
					{
						break;
					}
					Match(tokens, 95, ConditionListFollow05);
					if (base.Failed) return;
					Match(tokens, 30, ConditionListFollow06);
					if (base.Failed) return;
					int itemAlternative = 2;
					int itemNext = tokens.LA(1);
					Expect(-1, SkipExpectations ? null : new int[] { 45, 225 }, true);
					if (itemNext == 225)
					{
						itemAlternative = 1;
					}
					else if (itemNext == 45)
					{
						itemAlternative = 2;
					}
					else
					{
						NoViableAltException noViableAlt = new NoViableAltException("", 191, 0, tokens);
						MarkExpectation(-1, false);
						Fail(noViableAlt);
						return;
					}
					switch (itemAlternative)
					{
						case 1:
							Match(tokens, 225, ConditionListFollow07);
							if (base.Failed) return;
							break;
						case 2:
							Match(tokens, 45, ConditionListFollow08);
							if (base.Failed) return;
							((IRecognizer)this).PushFollow(ConditionListFollow09);
							ParseValueExpression();
							RecordFollow(-1, ConditionListFollow09);
							FollowPointer--;
							if (base.Failed) return;
							break;
					}
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}

	/// <summary>
	/// Reads 240, ParseOrderByItem, ParseJoinClause and an optional ParseQualifierList, in that
	/// order. The whole sequence is bracketed by BeginClause and EndClause events, which are raised
	/// only at Backtracking 0.
	/// </summary>
	public void ParseSelectClause()
	{
		ITokenStream tokens = (ITokenStream)Input;
		// BeginClause is raised before the try, so it is raised even when the first Match then
		// fails.
		if (Backtracking == 0) Raise(ParserEvent.BeginClause, new object[] { (object)ClauseKind.Select });
		try
		{
			try
			{
				Match(tokens, 240, SelectClauseFollow01);
				if (base.Failed) return;
				((IRecognizer)this).PushFollow(SelectClauseFollow02);
				ParseOrderByItem();
				RecordFollow(-1, SelectClauseFollow02);
				FollowPointer--;
				if (base.Failed) return;
				((IRecognizer)this).PushFollow(SelectClauseFollow03);
				ParseJoinClause();
				RecordFollow(-1, SelectClauseFollow03);
				FollowPointer--;
				if (base.Failed) return;
				int alternative = 2;
				int next = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 255 }, true);
				// The qualifier list is optional and is taken only when the next token is 255.
				if (next == 255)
				{
					alternative = 1;
				}
				else if (State == ParseState.Recording) MarkExpectation(-1, true);
				if (alternative == 1)
				{
					((IRecognizer)this).PushFollow(SelectClauseFollow04);
					ParseQualifierList();
					RecordFollow(-1, SelectClauseFollow04);
					FollowPointer--;
					if (base.Failed) return;
				}
				if (Backtracking == 0)
				{
					// EndClause is raised only when every step above has succeeded.
					Raise(ParserEvent.EndClause, new object[0]);
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}

	/// <summary>
	/// Needs two tokens of lookahead because both alternatives begin with 242. A second token of 14
	/// selects ParseQualifiedName and 68 selects ParseParenthesizedName. Any other second token, or
	/// a first token other than 242, fails.
	/// </summary>
	public string ParseAliasedExpression()
	{
		ITokenStream tokens = (ITokenStream)Input;
		string result = null;
		string name = null;
		try
		{
			try
			{
				int alternative = 2;
				int next = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 242 }, true);
				if (next == 242)
				{
					int second = tokens.LA(2);
					// Index 1 records expectations for the second lookahead position, matching
					// MarkExpectation(1, false) on failure below.
					Expect(1, SkipExpectations ? null : new int[] { 14, 68 }, true);
					if (second == 68)
					{
						alternative = 2;
					}
					else if (second == 14)
					{
						alternative = 1;
					}
					else
					{
						NoViableAltException noViableAlt = new NoViableAltException("", 195, 1, tokens);
						MarkExpectation(1, false);
						Fail(noViableAlt);
						return result;
					}
				}
				else
				{
					NoViableAltException noViableAlt = new NoViableAltException("", 195, 0, tokens);
					MarkExpectation(-1, false);
					Fail(noViableAlt);
					return result;
				}
				switch (alternative)
				{
					case 1:
						((IRecognizer)this).PushFollow(AliasedExpressionFollow01);
						name = ParseQualifiedName();
						RecordFollow(-1, AliasedExpressionFollow01);
						FollowPointer--;
						if (base.Failed) return result;
						break;
					case 2:
						{
							((IRecognizer)this).PushFollow(AliasedExpressionFollow02);
							name = ParseParenthesizedName();
							RecordFollow(-1, AliasedExpressionFollow02);
							FollowPointer--;
							if (base.Failed) return result;
							int tiesAlternative = 2;
							int tiesNext = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 174 }, true);
							// An optional 174 241 pair after the parenthesised name is matched
							// here, outside that rule's capture, so its words are appended by hand
							// below.
							if (tiesNext == 174)
							{
								tiesAlternative = 1;
							}
							else if (State == ParseState.Recording) MarkExpectation(-1, true);
							if (tiesAlternative == 1)
							{
								Match(tokens, 174, AliasedExpressionFollow03);
								if (base.Failed) return result;
								Match(tokens, 241, AliasedExpressionFollow04);
								if (base.Failed) return result;
								if (Backtracking == 0)
								{
									// The suffix is built from the literal words "with" and
									// "ties", joined to name with a space separator. Example: a
									// name N becomes N with ties, whatever the source spelling of
									// the two tokens.
									name = BaseParser.JoinTokens(" ", new object[] { name, "with", "ties" });
								}
							}
							break;
						}
				}
				// result is assigned only at Backtracking 0, so a speculative pass always returns
				// null.
				if (Backtracking == 0)
				{
					result = name;
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
		// A caught exception falls through to here, so the method returns null unless the
		// assignment above ran.
		return result;
	}

	/// <summary>
	/// Matches 242 14 and an optional 174 241 pair, all between BeginCapture and EndCapture, so the
	/// returned text includes that pair when it is present. At Backtracking above 0 no capture is
	/// started and null is returned.
	/// </summary>
	public string ParseQualifiedName()
	{
		ITokenStream tokens = (ITokenStream)Input;
		string result = null;
		try
		{
			try
			{
				if (Backtracking == 0)
				{
					BeginCapture();
				}
				Match(tokens, 242, QualifiedNameFollow01);
				if (base.Failed) return result;
				Match(tokens, 14, QualifiedNameFollow02);
				if (base.Failed) return result;
				int alternative = 2;
				int next = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 174 }, true);
				if (next == 174)
				{
					alternative = 1;
				}
				else if (State == ParseState.Recording) MarkExpectation(-1, true);
				if (alternative == 1)
				{
					Match(tokens, 174, QualifiedNameFollow03);
					if (base.Failed) return result;
					Match(tokens, 241, QualifiedNameFollow04);
					if (base.Failed) return result;
				}
				if (Backtracking == 0)
				{
					EndCapture(true);
					result = GetCapturedText(true, true);
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
		return result;
	}

	/// <summary>
	/// Captures 242 68, a column list and 69 as one text. Unlike ParseQualifiedName it accepts no
	/// trailing 174 241; ParseAliasedExpression matches that pair after this rule returns.
	/// </summary>
	public string ParseParenthesizedName()
	{
		ITokenStream tokens = (ITokenStream)Input;
		string result = null;
		try
		{
			try
			{
				if (Backtracking == 0)
				{
					BeginCapture();
				}
				Match(tokens, 242, ParenthesizedNameFollow01);
				if (base.Failed) return result;
				Match(tokens, 68, ParenthesizedNameFollow02);
				if (base.Failed) return result;
				((IRecognizer)this).PushFollow(ParenthesizedNameFollow03);
				ParseColumnList();
				RecordFollow(-1, ParenthesizedNameFollow03);
				FollowPointer--;
				if (base.Failed) return result;
				Match(tokens, 69, ParenthesizedNameFollow04);
				if (base.Failed) return result;
				if (Backtracking == 0)
				{
					EndCapture(true);
					result = GetCapturedText(true, true);
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
		return result;
	}

	/// <summary>
	/// Skips an optional leading 151, then takes a string from ParseAliasList. At Backtracking 0 it
	/// asks the handler, through Do, to create a Columns expression from that string, and then
	/// raises SetExpression with the result.
	/// </summary>
	public void ParseOrderByItem()
	{
		ITokenStream tokens = (ITokenStream)Input;
		string aliases = null;
		try
		{
			try
			{
				int alternative = 2;
				int next = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 151 }, true);
				if (next == 151)
				{
					alternative = 1;
				}
				else if (State == ParseState.Recording) MarkExpectation(-1, true);
				if (alternative == 1)
				{
					// The 151 token adds nothing to the aliases string passed on.
					Match(tokens, 151, OrderByItemFollow01);
					if (base.Failed) return;
				}
				((IRecognizer)this).PushFollow(OrderByItemFollow02);
				// ParseAliasList returns null whenever it exits before assigning its result, so
				// aliases can be null here.
				aliases = ParseAliasList();
				RecordFollow(-1, OrderByItemFollow02);
				FollowPointer--;
				if (base.Failed) return;
				if (Backtracking == 0)
				{
					SqlExpression expression = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { (object)NodeKind.Columns, aliases });
					Raise(ParserEvent.SetExpression, new object[] { (object)NodeKind.Columns, expression });
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}

	/// <summary>
	/// Returns either the string from ParseObjectName, or the text of a single 30 token. In the
	/// first case an optional bracketed list may follow, and it does not change the returned
	/// string.
	/// </summary>
	public string ParseAliasList()
	{
		ITokenStream tokens = (ITokenStream)Input;
		string result = null;
		string name = null;
		try
		{
			try
			{
				int alternative = 2;
				int next = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 30, 34 }, true);
				// PredictToken is tested first, so a 30 takes the single-token alternative only
				// when it differs from PredictToken's value. A 34 is listed as expected but is
				// accepted only when it equals that prediction.
				if (next == PredictToken(1, new int[] { 30 }))
				{
					alternative = 1;
				}
				else if (next == 30)
				{
					alternative = 2;
				}
				else
				{
					NoViableAltException noViableAlt = new NoViableAltException("", 199, 0, tokens);
					MarkExpectation(-1, false);
					Fail(noViableAlt);
					return result;
				}
				switch (alternative)
				{
					case 1:
						{
							((IRecognizer)this).PushFollow(AliasListFollow01);
							name = ParseObjectName();
							RecordFollow(-1, AliasListFollow01);
							FollowPointer--;
							if (base.Failed) return result;
							int listAlternative = 2;
							int listNext = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 174 }, true);
							// The bracketed list is optional and is chosen only by a following
							// 174, the same token that ParseBracketedList matches first.
							if (listNext == 174)
							{
								listAlternative = 1;
							}
							else if (State == ParseState.Recording) MarkExpectation(-1, true);
							if (listAlternative == 1)
							{
								((IRecognizer)this).PushFollow(AliasListFollow02);
								ParseBracketedList();
								RecordFollow(-1, AliasListFollow02);
								FollowPointer--;
								if (base.Failed) return result;
							}
							break;
						}
					case 2:
						Match(tokens, 30, AliasListFollow03);
						if (base.Failed) return result;
						if (Backtracking == 0)
						{
							// TokenText(-1) reads the token just consumed by the Match above.
							name = TokenText(-1);
						}
						break;
				}
				if (Backtracking == 0)
				{
					result = name;
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
		return result;
	}

	/// <summary>
	/// Matches the fixed sequence 174 68, then ParseExpressionList3, then 69, and builds no result;
	/// any failing step returns at once.
	/// </summary>
	public void ParseBracketedList()
	{
		ITokenStream tokens = (ITokenStream)Input;
		try
		{
			try
			{
				Match(tokens, 174, BracketedListFollow01);
				if (base.Failed) return;
				Match(tokens, 68, BracketedListFollow02);
				if (base.Failed) return;
				((IRecognizer)this).PushFollow(BracketedListFollow03);
				ParseExpressionList3();
				RecordFollow(-1, BracketedListFollow03);
				FollowPointer--;
				if (base.Failed) return;
				Match(tokens, 69, BracketedListFollow04);
				if (base.Failed) return;
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}

	/// <summary>
	/// Both alternatives share the same tail: an optional 243 sort list, then a body from
	/// ParseAssignmentList, ParseSetExpression or ParseSelectClause2. Only the first alternative
	/// starts with ParseGroupingColumns.
	/// </summary>
	public void ParseJoinClause()
	{
		ITokenStream tokens = (ITokenStream)Input;
		try
		{
			try
			{
				int alternative = 2;
				int first = tokens.LA(1);
				Expect(-1, SkipExpectations ? null : new int[] { 68, 146, 153, 243 }, true);
				// A leading 68 is ambiguous, so the second token decides. A first token of 146,
				// 153 or 243 always selects the second alternative.
				if (first == 68)
				{
					int second = tokens.LA(2);
					Expect(1, SkipExpectations ? null : new int[] { 34, 68, 146 }, true);
					// PredictToken is checked before the plain 68 or 146 test, so when its value
					// is 68 or 146 the first alternative takes priority.
					if (second == PredictToken(2, new int[] { 68, 146 }))
					{
						alternative = 1;
					}
					else if (second == 68 || second == 146)
					{
						alternative = 2;
					}
					else
					{
						NoViableAltException noViableAlt = new NoViableAltException("", 204, 1, tokens);
						MarkExpectation(1, false);
						Fail(noViableAlt);
						return;
					}
				}
				else if (first == 146 || first == 153 || first == 243)
				{
					alternative = 2;
				}
				else
				{
					NoViableAltException noViableAlt = new NoViableAltException("", 204, 0, tokens);
					MarkExpectation(-1, false);
					Fail(noViableAlt);
					return;
				}
				switch (alternative)
				{
					case 1:
						{
							((IRecognizer)this).PushFollow(JoinClauseFollow01);
							ParseGroupingColumns();
							RecordFollow(-1, JoinClauseFollow01);
							FollowPointer--;
							if (base.Failed) return;
							int sortAlternative = 2;
							int sortNext = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 243 }, true);
							if (sortNext == 243)
							{
								sortAlternative = 1;
							}
							else if (State == ParseState.Recording) MarkExpectation(-1, true);
							if (sortAlternative == 1)
							{
								((IRecognizer)this).PushFollow(JoinClauseFollow02);
								ParseSortItems();
								RecordFollow(-1, JoinClauseFollow02);
								FollowPointer--;
								if (base.Failed) return;
							}
							int bodyAlternative = 3;
							// The body is chosen from the next token: 153 selects
							// ParseAssignmentList, 68 selects ParseSetExpression, and 146 is
							// settled by predicates. Example: a body starting with 68 goes
							// straight to ParseSetExpression without running any predicate.
							Expect(-1, SkipExpectations ? null : new int[] { 68, 146, 153 }, true);
							switch (tokens.LA(1))
							{
								case 153:
									bodyAlternative = 1;
									break;
								case 146:
									// For 146, TestSetAlternative runs first. If it fails and
									// SkipExpectations is set, the || short-circuits to
									// ParseSelectClause2 without running TestFifthAlternative.
									if (TestSetAlternative())
									{
										bodyAlternative = 2;
									}
									else if (SkipExpectations || TestFifthAlternative())
									{
										bodyAlternative = 3;
									}
									else
									{
										NoViableAltException noViableAlt = new NoViableAltException("", 201, 2, tokens);
										// While recording, state is restored from the memo entry
										// one level above the current backtracking level before
										// failing, instead of marking an expectation as the
										// default branch does.
										if (State == ParseState.Recording) RestoreState(Memo.Get(Backtracking + 1));
										Fail(noViableAlt);
										return;
									}
									break;
								case 68:
									bodyAlternative = 2;
									break;
								default:
									{
										NoViableAltException noViableAlt = new NoViableAltException("", 201, 0, tokens);
										MarkExpectation(-1, false);
										Fail(noViableAlt);
										return;
									}
							}
							switch (bodyAlternative)
							{
								case 1:
									((IRecognizer)this).PushFollow(JoinClauseFollow03);
									ParseAssignmentList();
									RecordFollow(-1, JoinClauseFollow03);
									FollowPointer--;
									if (base.Failed) return;
									break;
								case 2:
									((IRecognizer)this).PushFollow(JoinClauseFollow04);
									ParseSetExpression();
									RecordFollow(-1, JoinClauseFollow04);
									FollowPointer--;
									if (base.Failed) return;
									break;
								case 3:
									((IRecognizer)this).PushFollow(JoinClauseFollow05);
									ParseSelectClause2();
									RecordFollow(-1, JoinClauseFollow05);
									FollowPointer--;
									if (base.Failed) return;
									break;
							}
							break;
						}
					case 2:
						{
							// This alternative repeats the first one's tail without
							// ParseGroupingColumns. It uses its own predicate pair,
							// TestSetAlternative2 and TestSelectAlternative, and its own decision
							// number in NoViableAltException.
							int sortAlternative = 2;
							int sortNext = tokens.LA(1);
							Expect(-1, SkipExpectations ? null : new int[] { 243 }, true);
							if (sortNext == 243)
							{
								sortAlternative = 1;
							}
							else if (State == ParseState.Recording) MarkExpectation(-1, true);
							if (sortAlternative == 1)
							{
								((IRecognizer)this).PushFollow(JoinClauseFollow06);
								ParseSortItems();
								RecordFollow(-1, JoinClauseFollow06);
								FollowPointer--;
								if (base.Failed) return;
							}
							// Example: with first token 243, the sort list is parsed first and the
							// following token picks the body. With first token 153, the sort list
							// is skipped and ParseAssignmentList runs at once.
							int bodyAlternative = 3;
							Expect(-1, SkipExpectations ? null : new int[] { 68, 146, 153 }, true);
							switch (tokens.LA(1))
							{
								case 153:
									bodyAlternative = 1;
									break;
								case 146:
									if (TestSetAlternative2())
									{
										bodyAlternative = 2;
									}
									else if (SkipExpectations || TestSelectAlternative())
									{
										bodyAlternative = 3;
									}
									else
									{
										NoViableAltException noViableAlt = new NoViableAltException("", 203, 2, tokens);
										if (State == ParseState.Recording) RestoreState(Memo.Get(Backtracking + 1));
										Fail(noViableAlt);
										return;
									}
									break;
								case 68:
									bodyAlternative = 2;
									break;
								default:
									{
										NoViableAltException noViableAlt = new NoViableAltException("", 203, 0, tokens);
										MarkExpectation(-1, false);
										Fail(noViableAlt);
										return;
									}
							}
							switch (bodyAlternative)
							{
								case 1:
									((IRecognizer)this).PushFollow(JoinClauseFollow07);
									ParseAssignmentList();
									RecordFollow(-1, JoinClauseFollow07);
									FollowPointer--;
									if (base.Failed) return;
									break;
								case 2:
									((IRecognizer)this).PushFollow(JoinClauseFollow08);
									ParseSetExpression();
									RecordFollow(-1, JoinClauseFollow08);
									FollowPointer--;
									if (base.Failed) return;
									break;
								case 3:
									((IRecognizer)this).PushFollow(JoinClauseFollow09);
									ParseSelectClause2();
									RecordFollow(-1, JoinClauseFollow09);
									FollowPointer--;
									if (base.Failed) return;
									break;
							}
							break;
						}
				}
			}
			catch (RecognitionException exception)
			{
				((IRecognizer)this).ReportError(exception);
				((IRecognizer)this).Recover(tokens, exception);
			}
		}
		finally
		{
			// This is the same release as in the other rules, covering every exit from this
			// method, including recovered exceptions.
			if (Backtracking == 0 && State == ParseState.Recording) Memo.Release(Backtracking);
		}
	}
}
