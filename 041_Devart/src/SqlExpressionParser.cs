/*
 * Recognizes predicate-level pieces of a condition from an ANTLR token stream by recursive
 * descent, choosing each branch from the integer types of the next one to three tokens.
 * ParseOrExpression takes either an operand with a tail or a ParseComparisonExpression predicate,
 * and ParseComparisonExpression hands off to ParseBetween, ParseLike, ParseInPredicate or
 * ParseIsNull, which read their sub-expressions through ParseOrCondition, ParseInList and related
 * rules. Results reach the expression builder mainly as ParserEvent.CreateExpression events,
 * raised only when BacktrackingLevel is zero. Each rule brackets sub-rule calls with the shared
 * follow stack, stops on base.Failed, catches and recovers from RecognitionException itself, and
 * on exit commits BacktrackLog when BacktrackingLevel is zero and parseState is Collecting.
 */
using System.Collections.Generic;
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
    /// <summary>
    /// Recognizes one of two shapes, chosen from LA(1) alone. For 45 or 54–56 it reads an operand
    /// text, raises a Binary CreateExpression event, then parses either ParseComparisonTail2 (next
    /// token 57–59) or ParseBracketedExpression. For 44, 60, 61, 63 or 64 it parses a
    /// ParseComparisonExpression predicate, optionally followed by an additive tail. For example,
    /// LA(1)=55 takes the first shape, LA(1)=63 the second, and LA(1)=62 ends in a
    /// NoViableAltException for decision 18.
    /// </summary>
    public void ParseOrExpression() {
        ITokenStream tokens = (ITokenStream)Input;
        string operand = null;
        try {
            try {
                // The initial 2 never decides the branch: every path below either assigns
                // alternative or returns.
                int alternative = 2;
                // The whole decision rests on this one token type. LA only peeks, so the token
                // stays in the stream for the chosen sub-rule to consume.
                int lookahead = tokens.LA(1);
                // Takes part in the lookahead check even when SkipExpectations is set. In that case it gets a
                // null token list, so only the checks below decide the branch.
                this.Expect(-1, SkipExpectations ? null : new int[] { 44, 45, 54, 55, 56, 60, 61, 63, 64 }, true);
                // Example: 55 falls in 54–56 and picks branch 1; 61 falls in 60–61 and picks
                // branch 2.
                if (lookahead == 45 || (lookahead >= 54 && lookahead <= 56)) {
                    alternative = 1;
                } else if (lookahead == 44 || (lookahead >= 60 && lookahead <= 61) || (lookahead >= 63 && lookahead <= 64)) {
                    alternative = 2;
                } else {
                    // The exception is built and passed to ReportError but never thrown, so the
                    // catch block and its Recover call are skipped and the method simply returns,
                    // while the finally block still runs. Its arguments are an empty description,
                    // decision 18 and state 0.
                    RecognitionException noAlternative = new NoViableAltException("", 18, 0, tokens);
                    ClearExpected(-1, false);
                    ReportError(noAlternative);
                    return;
                }
                switch (alternative) {
                case 1:
                    ((IRecognizer)this).PushFollow(OrOperatorSet);
                    // The returned text is carried unchanged as the second element of the Binary
                    // CreateExpression event below.
                    operand = ParseOperandText();
                    this.RecordFollow(-1, OrOperatorSet);
                    FollowStackPointer--;
                    // The Failed check comes after the follow set is popped, so the stack is
                    // balanced even when the operand rule fails and this method returns early.
                    if (base.Failed) return;
                    // The operator event is raised only when BacktrackingLevel is zero. Passes with BacktrackingLevel above
                    // zero only test the input and have no effect on the expression builder.
                    if (BacktrackingLevel == 0) {
                        this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Binary, operand });
                    }
                    // Second decision, made on the token after the operand. 57–59 selects
                    // ParseComparisonTail2, the long list in isConcatenation selects
                    // ParseBracketedExpression, and anything else fails as decision 16. The 2
                    // assigned here is likewise always overwritten, unless the method returns
                    // first.
                    int tailAlternative = 2;
                    int tailLookahead = tokens.LA(1);
                    this.Expect(-1, SkipExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 57, 58, 59, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);
                    if (tailLookahead >= 57 && tailLookahead <= 59) {
                        tailAlternative = 1;
                    } else {
                        // Because || short-circuits, PredictToken runs only when every earlier
                        // test fails. Example: tailLookahead 12 is accepted by the second test and
                        // PredictToken is never called. Tail lookahead 80 fails the first six
                        // tests, so PredictToken(1, …) is called before the 80–92 range accepts
                        // it. Token 34, listed in the Expect call above, is not among the explicit
                        // values and can pass only through the PredictToken comparison.
                        bool isConcatenation = tailLookahead == 6
                            || tailLookahead == 12
                            || (tailLookahead >= 14 && tailLookahead <= 17)
                            || tailLookahead == 27
                            || tailLookahead == 30
                            || tailLookahead == 33
                            || tailLookahead == PredictToken(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 57, 58, 59, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 })
                            || (tailLookahead >= 41 && tailLookahead <= 44)
                            || tailLookahead == 62
                            || (tailLookahead >= 66 && tailLookahead <= 68)
                            || tailLookahead == 70
                            || tailLookahead == 75
                            || (tailLookahead >= 80 && tailLookahead <= 92);
                        if (isConcatenation) {
                            tailAlternative = 2;
                        } else {
                            // Reported directly, not thrown, as at the first decision, so no
                            // Recover runs and nothing after the operand is parsed.
                            RecognitionException noTailAlternative = new NoViableAltException("", 16, 0, tokens);
                            ClearExpected(-1, false);
                            ReportError(noTailAlternative);
                            return;
                        }
                    }
                    switch (tailAlternative) {
                    case 1:
                        ((IRecognizer)this).PushFollow(ComparisonSet);
                        // ParseComparisonTail2 tests the 57–59 range again on its own, so this
                        // branch and that rule agree on the entry tokens.
                        ParseComparisonTail2();
                        this.RecordFollow(-1, ComparisonSet);
                        FollowStackPointer--;
                        if (base.Failed) return;
                        break;
                    case 2:
                        ((IRecognizer)this).PushFollow(ConcatenationSet);
                        // The SqlExpression returned here is discarded; this branch keeps no value
                        // of its own.
                        ParseBracketedExpression();
                        this.RecordFollow(-1, ConcatenationSet);
                        FollowStackPointer--;
                        if (base.Failed) return;
                        break;
                    }
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(ComparisonOperandSet);
                    // The predicate rule is entered with its leading token still unread;
                    // ParseComparisonExpression makes its own one- or two-token decision.
                    ParseComparisonExpression();
                    this.RecordFollow(-1, ComparisonOperandSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    // Read after the predicate has returned, so it sees the token that follows the
                    // whole predicate, not the one that chose this branch.
                    int additiveLookahead = tokens.LA(1);
                    this.Expect(-1, SkipExpectations ? null : new int[] { 52, 53 }, true);
                    // The additive tail is optional and starts only with token 52 or 53. When it
                    // is absent, the mark is released only while parseState is ParseState.Collecting.
                    bool hasAdditiveTail = additiveLookahead >= 52 && additiveLookahead <= 53;
                    if (!hasAdditiveTail && parseState == ParseState.Collecting) ClearExpected(-1, true);
                    if (hasAdditiveTail) {
                        ((IRecognizer)this).PushFollow(AdditiveTailSet);
                        // Only one additive step is parsed here; this method does not look for a
                        // second 52 or 53 after it.
                        ParseAdditiveExpression();
                        this.RecordFollow(-1, AdditiveTailSet);
                        FollowStackPointer--;
                        if (base.Failed) return;
                    }
                    break;
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            // Cleanup on every exit path, including the early returns and caught errors, but only
            // when BacktrackingLevel is zero and parseState is ParseState.Collecting.
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Dispatches to one of four predicate rules. A leading 44 is not matched here, because
    /// ParseBetween, ParseLike and ParseInPredicate each match it themselves as an optional first
    /// token. So when LA(1) is 44 the choice moves to LA(2): 63 gives ParseBetween, 64 ParseLike,
    /// 60 ParseInPredicate. Without 44, LA(1) values 63, 64 and 60 choose the same rules, and 61
    /// chooses ParseIsNull. Example: 44 followed by 61 fails at state 1, since ParseIsNull expects
    /// its 44 only after token 61.
    /// </summary>
    public void ParseComparisonExpression() {
        ITokenStream tokens = (ITokenStream)Input;
        try {
            try {
                // Starts as 4, but every path assigns a value or returns, so 4 is never taken by
                // default.
                int alternative = 4;
                this.Expect(-1, SkipExpectations ? null : new int[] { 44, 60, 61, 63, 64 }, true);
                switch (tokens.LA(1)) {
                case 44:
                    // Offset 1 matches the second-token inspection, and the failure path below
                    // clears at the same offset 1.
                    this.Expect(1, SkipExpectations ? null : new int[] { 60, 63, 64 }, true);
                    switch (tokens.LA(2)) {
                    case 63:
                        alternative = 1;
                        break;
                    case 60:
                        alternative = 3;
                        break;
                    case 64:
                        alternative = 2;
                        break;
                    default:
                        // State 1 records that the failure is on the second token; the outer
                        // default uses state 0 for the first token. Like the other decision
                        // failures, it is reported, not thrown.
                        RecognitionException noNegatedAlternative = new NoViableAltException("", ExpectedTokenType, 1, tokens);
                        ClearExpected(1, false);
                        ReportError(noNegatedAlternative);
                        return;
                    }
                    break;
                case 63:
                    alternative = 1;
                    break;
                case 64:
                    alternative = 2;
                    break;
                case 60:
                    alternative = 3;
                    break;
                case 61:
                    alternative = 4;
                    break;
                default:
                    RecognitionException noAlternative = new NoViableAltException("", ExpectedTokenType, 0, tokens);
                    ClearExpected(-1, false);
                    ReportError(noAlternative);
                    return;
                }
                // Each sub-rule call is bracketed the same way: push its follow set, call it, pop
                // the set, decrement FollowStackPointer, then stop if base.Failed reports a failure. Keep the push and
                // pop paired or later error recovery uses the wrong follow set.
                switch (alternative) {
                case 1:
                    ((IRecognizer)this).PushFollow(BetweenSet);
                    ParseBetween();
                    this.RecordFollow(-1, BetweenSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(InSet);
                    ParseLike();
                    this.RecordFollow(-1, InSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                case 3:
                    ((IRecognizer)this).PushFollow(LikeSet);
                    ParseInPredicate();
                    this.RecordFollow(-1, LikeSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                case 4:
                    ((IRecognizer)this).PushFollow(IsNullSet);
                    ParseIsNull();
                    this.RecordFollow(-1, IsNullSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses one binary step: operand text from ParseOperandText, a Binary CreateExpression event
    /// carrying that text, then the right-hand side through ParseBracketedExpression. The event is
    /// raised between the two calls, so when BacktrackingLevel is zero the builder receives the
    /// operator before anything the right-hand side raises. If either call fails, the method
    /// returns at its Failed check after popping that call's follow set.
    /// </summary>
    public void ParseAdditiveExpression() {
        ITokenStream tokens = (ITokenStream)Input;
        string operand = null;
        try {
            try {
                ((IRecognizer)this).PushFollow(AdditiveOperandSet);
                operand = ParseOperandText();
                this.RecordFollow(-1, AdditiveOperandSet);
                FollowStackPointer--;
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Binary, operand });
                }
                ((IRecognizer)this).PushFollow(MultiplicativeSet);
                ParseBracketedExpression();
                this.RecordFollow(-1, MultiplicativeSet);
                FollowStackPointer--;
                if (base.Failed) return;
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts a token in 57–59 through set recovery, then parses a bracketed expression with an
    /// optional additive tail. For that token it passes a follow set at offset 1 to RecordFollow,
    /// calls ColumnSetRecovery, and then forces ErrorRecovery and Failed to false. The rule
    /// therefore continues to ParseBracketedExpression whatever those flags held after the recovery
    /// call. Any other LA(1) is reported as a MismatchedSetException with a null set, and the rule
    /// returns before parsing anything.
    /// </summary>
    public void ParseComparisonTail2() {
        ITokenStream tokens = (ITokenStream)Input;
        try {
            try {
                int current = tokens.LA(1);
                if (current >= 57 && current <= 59) {
                    this.RecordFollow(1, new TokenSet(new ulong[] { 0ul, 16ul }));
                    ColumnSetRecovery();
                    base.ErrorRecovery = false;
                    base.Failed = false;
                } else {
                    // Reported without throwing, so Recover is not called for this mismatch.
                    RecognitionException mismatch = new MismatchedSetException((TokenSet)null, tokens);
                    ReportError(mismatch);
                    return;
                }
                ((IRecognizer)this).PushFollow(ComparisonTailSet);
                ParseBracketedExpression();
                this.RecordFollow(-1, ComparisonTailSet);
                FollowStackPointer--;
                if (base.Failed) return;
                int additiveLookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 52, 53 }, true);
                bool hasAdditiveTail = additiveLookahead >= 52 && additiveLookahead <= 53;
                // With no tail, the decision mark is released only in ParseState.Collecting. This is the
                // same optional-tail rule used in ParseOrExpression.
                if (!hasAdditiveTail && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasAdditiveTail) {
                    ((IRecognizer)this).PushFollow(InnerTailSet);
                    // ParseAdditiveExpression is reached from here and from ParseOrExpression, and
                    // in both places it is guarded by the same 52–53 test.
                    ParseAdditiveExpression();
                    this.RecordFollow(-1, InnerTailSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses an optional 44, a required 60 and an IN list. When BacktrackingLevel is zero it
    /// raises an In CreateExpression event with the negation flag and whatever ParseInList
    /// returned, passed on as an object. Example: input starting 44 60 sets negated to true. Input
    /// starting with 60 leaves negated false, and in Collecting state the -1 expectation is
    /// cleared.
    /// </summary>
    public void ParseInPredicate() {
        ITokenStream tokens = (ITokenStream)Input;
        object values = null;
        bool negated = false;
        try {
            try {
                int lookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 44 }, true);
                bool hasNot = lookahead == 44;
                if (!hasNot && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasNot) {
                    Match(tokens, 44, NotBetweenSet);
                    if (base.Failed) return;
                    if (BacktrackingLevel == 0) {
                        // Set only when BacktrackingLevel is zero. In a checking pass it stays false, which is
                        // harmless because no event is raised there.
                        negated = true;
                    }
                }
                // Matched whether or not 44 was present. If 44 is followed by anything but 60,
                // this Match fails and no In event is raised.
                Match(tokens, 60, InKeywordSet);
                if (base.Failed) return;
                ((IRecognizer)this).PushFollow(InListSet);
                values = ParseInList();
                this.RecordFollow(-1, InListSet);
                FollowStackPointer--;
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    // Raised only after the list is parsed, so negated and values are both final
                    // when the builder sees them.
                    this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.In, negated, values });
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Decides whether an IN operand is one bracketed expression (alternative 1) or a parenthesized
    /// list (alternative 2); the input must start with 68. The choice can look three positions
    /// ahead. If the value PredictName gives for position 2 is 146, it is a single expression; if
    /// it is another listed value, it is a list; if it is 68, the same test moves to position 3. A
    /// third 68 falls to the syntactic predicates. Every early return and the catch path return
    /// null.
    /// </summary>
    public object ParseInList() {
        ITokenStream tokens = (ITokenStream)Input;
        object result = null;
        SqlExpression single = null;
        List<SqlExpression> list = null;
        try {
            try {
                int alternative = 2;
                int lookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 68 }, true);
                // Example: 68 followed by a position-2 value of 12 picks alternative 2; 68, 68,
                // then 146 picks alternative 1.
                if (lookahead == 68) {
                    this.Expect(1, SkipExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 146 }, true);
                    // Switches on the value PredictName returns for position 2, not on LA(2)
                    // directly. 34 appears among the case labels, although the first array passed
                    // here leaves it out and the second array holds it alone.
                    switch (this.PredictName(2, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 146 }, new int[] { 34 })) {
                    case 6:
                    case 12:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 27:
                    case 30:
                    case 33:
                    case 34:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 62:
                    case 66:
                    case 67:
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
                        alternative = 2;
                        break;
                    case 68:
                        // Same check one position further on, with Expect at offset 2 matching the
                        // ClearExpected(2, …) on this level's failure path.
                        this.Expect(2, SkipExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 146 }, true);
                        switch (this.PredictName(3, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 146 }, new int[] { 34 })) {
                        case 146:
                            alternative = 1;
                            break;
                        // Three 68 tokens in a row cannot be told apart by lookahead alone. The
                        // syntactic predicate TestQueryAlternative() is tried first, and when SkipExpectations is set branch 2 is
                        // taken without evaluating TestListAlternative().
                        case 68:
                            tokens.LA(4);
                            if (TestQueryAlternative()) {
                                alternative = 1;
                            } else if (SkipExpectations || TestListAlternative()) {
                                alternative = 2;
                            } else {
                                RecognitionException noPredicateAlternative = new NoViableAltException("", 22, 5, tokens);
                                // Unlike the other failure paths in this rule, this one restores
                                // parser state from the BacktrackLog entry one level above
                                // BacktrackingLevel, and only in Collecting state, instead of
                                // calling ClearExpected.
                                if (parseState == ParseState.Collecting) this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
                                ReportError(noPredicateAlternative);
                                // result is still null, so callers receive null for a failed
                                // decision; the same holds for the other early returns below.
                                return result;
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
                        case 34:
                        case 41:
                        case 42:
                        case 43:
                        case 44:
                        case 62:
                        case 66:
                        case 67:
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
                            alternative = 2;
                            break;
                        default:
                            // State 3 marks a failure at position 3, after 68 at position 2.
                            RecognitionException noThirdAlternative = new NoViableAltException("", 22, 3, tokens);
                            ClearExpected(2, false);
                            ReportError(noThirdAlternative);
                            return result;
                        }
                        break;
                    case 146:
                        alternative = 1;
                        break;
                    default:
                        // State 1: position 2 gave none of the listed values.
                        RecognitionException noSecondAlternative = new NoViableAltException("", 22, 1, tokens);
                        ClearExpected(1, false);
                        ReportError(noSecondAlternative);
                        return result;
                    }
                } else {
                    // Any first token other than 68 ends here, as decision 22, state 0.
                    RecognitionException noAlternative = new NoViableAltException("", 22, 0, tokens);
                    ClearExpected(-1, false);
                    ReportError(noAlternative);
                    return result;
                }
                switch (alternative) {
                case 1:
                    ((IRecognizer)this).PushFollow(TerminalSet);
                    // Alternative 1 keeps the single SqlExpression, and list stays null.
                    single = ParseBracketedExpression();
                    this.RecordFollow(-1, TerminalSet);
                    FollowStackPointer--;
                    if (base.Failed) return result;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(ListSet);
                    // Alternative 2 keeps the list, and single stays null, so the selection below
                    // falls through to list.
                    list = ParseParenthesizedExpressions();
                    this.RecordFollow(-1, ListSet);
                    FollowStackPointer--;
                    if (base.Failed) return result;
                    break;
                }
                // Only one of single or list is assigned, so a non-null single wins. When BacktrackingLevel is
                // above zero the result stays null even after a successful parse.
                if (BacktrackingLevel == 0) {
                    if (single != null) result = single; else result = list;
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        // Also reached after the catch, where result is still null.
        return result;
    }

    /// <summary>
    /// Matches 61, an optional 44 and, through ParseNullLiteral, token 62. When BacktrackingLevel
    /// is zero it then raises a Unary CreateExpression event carrying the formatted text, and it
    /// returns the same text. Example: for 61 44 62 the captured 44 token is passed to Format as
    /// the second argument; for 61 62 that argument is null.
    /// </summary>
    public string ParseIsNull() {
        ITokenStream tokens = (ITokenStream)Input;
        string exp = null;
        // Holds the 44 token object itself, taken with LT(1) just before Match consumes it. It
        // stays null when no 44 follows 61.
        Token2 not = null;
        try {
            try {
                Match(tokens, 61, IsKeywordSet);
                // If 61 does not match, exp is still null and the method returns null.
                if (base.Failed) return exp;
                int lookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 44 }, true);
                bool hasNot = lookahead == 44;
                if (!hasNot && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasNot) {
                    not = Input.LT(1);
                    Match(tokens, 44, NullLiteralSet);
                    if (base.Failed) return exp;
                }
                if (BacktrackingLevel == 0) {
                    // Built only when BacktrackingLevel is zero. Otherwise the method returns null even after a
                    // successful parse.
                    exp = BaseParser.Format(" {0} {1} ", new object[] { "is", not });
                }
                ((IRecognizer)this).PushFollow(NullExprSet);
                ParseNullLiteral();
                this.RecordFollow(-1, NullExprSet);
                FollowStackPointer--;
                if (base.Failed) return exp;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Unary, exp });
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return exp;
    }

    /// <summary>
    /// Matches exactly token 62, with NullKeywordSet as the follow set for recovery; it builds no
    /// value and raises no event.
    /// </summary>
    public void ParseNullLiteral() {
        ITokenStream tokens = (ITokenStream)Input;
        try {
            try {
                Match(tokens, 62, NullKeywordSet);
                if (base.Failed) return;
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses an optional 44, token 63, a lower bound, token 52 and an upper bound. Each bound is
    /// read by ParseOrCondition between EnterScope and ExitScope events named "nested". When
    /// BacktrackingLevel is zero, a Between CreateExpression event follows with the negation flag
    /// and both bounds. Example: 44 63 x 52 y gives not = true, lower from x and upper from y;
    /// without the 52 the Match fails and no Between event is raised.
    /// </summary>
    public void ParseBetween() {
        ITokenStream tokens = (ITokenStream)Input;
        SqlExpression lower = null;
        SqlExpression upper = null;
        bool not = false;
        try {
            try {
                int lookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 44 }, true);
                bool hasNot = lookahead == 44;
                if (!hasNot && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasNot) {
                    Match(tokens, 44, BetweenStartSet);
                    if (base.Failed) return;
                    if (BacktrackingLevel == 0) {
                        not = true;
                    }
                }
                Match(tokens, 63, BetweenAndSet);
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.EnterScope, new object[] { "nested" });
                }
                ((IRecognizer)this).PushFollow(BetweenLowSet);
                // If this call fails, the method returns before ExitScope, so the EnterScope
                // raised just above gets no matching ExitScope from this rule.
                lower = ParseOrCondition();
                this.RecordFollow(-1, BetweenLowSet);
                FollowStackPointer--;
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.ExitScope, new object[] { "nested" });
                }
                // Token 52 must follow the lower bound directly; the upper bound is parsed only
                // after it matches.
                Match(tokens, 52, BetweenKeywordSet);
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.EnterScope, new object[] { "nested" });
                }
                ((IRecognizer)this).PushFollow(BetweenHighSet);
                upper = ParseOrCondition();
                this.RecordFollow(-1, BetweenHighSet);
                FollowStackPointer--;
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.ExitScope, new object[] { "nested" });
                }
                if (BacktrackingLevel == 0) {
                    // Raised only after both ExitScope events, so the builder gets lower and upper
                    // once both nested scopes are closed.
                    this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Between, not, lower, upper });
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses an optional 44, token 64, a pattern, and an optional 65 with an escape expression.
    /// Each expression is read through ParseOrCondition inside a "nested" EnterScope/ExitScope
    /// pair. When BacktrackingLevel is zero it ends with a Like CreateExpression event carrying the
    /// negation flag, the pattern and the escape, which stays null when no 65 follows the pattern.
    /// </summary>
    public void ParseLike() {
        ITokenStream tokens = (ITokenStream)Input;
        SqlExpression pattern = null;
        SqlExpression escape = null;
        bool not = false;
        try {
            try {
                int lookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 44 }, true);
                bool hasNot = lookahead == 44;
                if (!hasNot && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasNot) {
                    Match(tokens, 44, LikeNotSet);
                    if (base.Failed) return;
                    if (BacktrackingLevel == 0) {
                        not = true;
                    }
                }
                Match(tokens, 64, LikeKeywordSet);
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.EnterScope, new object[] { "nested" });
                }
                ((IRecognizer)this).PushFollow(LikePatternSet);
                pattern = ParseOrCondition();
                this.RecordFollow(-1, LikePatternSet);
                FollowStackPointer--;
                if (base.Failed) return;
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.ExitScope, new object[] { "nested" });
                }
                // Read after the pattern has been parsed, so 65 is recognized only directly after
                // the pattern.
                int escapeLookahead = tokens.LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 65 }, true);
                bool hasEscape = escapeLookahead == 65;
                // As with the optional 44 above, a missing 65 clears the -1 expectation only in
                // Collecting state.
                if (!hasEscape && parseState == ParseState.Collecting) ClearExpected(-1, true);
                if (hasEscape) {
                    Match(tokens, 65, EscapeKeywordSet);
                    if (base.Failed) return;
                    if (BacktrackingLevel == 0) {
                        this.Raise(ParserEvent.EnterScope, new object[] { "nested" });
                    }
                    ((IRecognizer)this).PushFollow(EscapeSet);
                    escape = ParseOrCondition();
                    this.RecordFollow(-1, EscapeSet);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    if (BacktrackingLevel == 0) {
                        this.Raise(ParserEvent.ExitScope, new object[] { "nested" });
                    }
                }
                if (BacktrackingLevel == 0) {
                    this.Raise(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Like, not, pattern, escape });
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts 66 or 67 the same way ParseComparisonTail2 accepts 57–59. It passes an empty
    /// TokenSet to RecordFollow at offset 1, calls ColumnSetRecovery and resets ErrorRecovery and
    /// Failed. Any other token is reported as a MismatchedSetException. It parses nothing further
    /// and returns no value.
    /// </summary>
    public void ParseBooleanLiteral2() {
        ITokenStream tokens = (ITokenStream)Input;
        try {
            try {
                int current = tokens.LA(1);
                if (current >= 66 && current <= 67) {
                    this.RecordFollow(1, new TokenSet(new ulong[0]));
                    ColumnSetRecovery();
                    base.ErrorRecovery = false;
                    base.Failed = false;
                } else {
                    RecognitionException mismatch = new MismatchedSetException((TokenSet)null, tokens);
                    ReportError(mismatch);
                    return;
                }
            } catch (RecognitionException error) {
                ((IRecognizer)this).ReportError(error);
                ((IRecognizer)this).Recover(tokens, error);
            }
        } finally {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }
}
