/*
 * Recognizes the query part of a SQL expression grammar: select heads with an optional quantifier,
 * a column list, optional source/filter-style clauses, operator-joined query combinations, guarded
 * trailing clauses and single select columns. Every rule reads lookahead with LA, passes its
 * candidate tokens to Expect unless SkipExpectations is set, picks an alternative, and calls
 * sub-rules between PushFollow and RecordFollow plus a FollowStackPointer decrement. Semantic work
 * runs only when BacktrackingLevel is zero: Raise sends BeginStatement, Modifier and AddNode, and
 * Do requests CreateNode, CreateExpression and CurrentExpression. Each rule reports and recovers a
 * RecognitionException locally, and each finally commits BacktrackLog at level zero while
 * parseState is Collecting. ParseQueryExpression and ParseSetExpression frame a statement, and
 * ParseCombinedQuery re-enters ParseQueryExpression for every joining operator.
 */
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
    /// <summary>
    /// Returns the alias text only when BacktrackingLevel is zero; in every other case, including a recognition
    /// error, the result stays null.
    /// </summary>
    public string ParseAlias()
    {
        // res is assigned only as the last step of a full match, so a failed match, a recovered
        // exception and a speculative pass all return null.
        string res = null;
        string name = null;

        try
        {
            // alt34 starts at 2, the branch without a leading name; only the two-token check below
            // can switch it to 1.
            int alt34 = 2;
            int LA34_0 = ((ITokenStream)Input).LA(1);
            // With SkipExpectations set, null is passed and no array is allocated; otherwise token
            // 34 is registered for offset -1 before the decision is made.
            this.Expect(-1, SkipExpectations ? null : new int[] { 34 }, true);

            // The name branch needs two conditions: the first token equals what PredictToken(1,
            // ...) returns, and the second token is 71. For example, lookahead "X 71 34" takes the
            // name branch when PredictToken returns X, while "X 34" leaves alt34 at 2 and goes
            // straight to the required token 34.
            if (LA34_0 == PredictToken(1, new int[0]))
            {
                int LA34_1 = ((ITokenStream)Input).LA(2);
                // This Expect uses offset 1 because it describes the second token; the matching
                // ClearExpected(1, true) below uses the same offset when that token is not 71.
                this.Expect(1, SkipExpectations ? null : new int[] { 71 }, true);
                if (LA34_1 == 71)
                    alt34 = 1;
                else if (parseState == ParseState.Collecting)
                    ClearExpected(1, true);
            }
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            // When alt34 is 1, the name parsed here is joined in front of the text returned by
            // GetTokenText(-1), so both parts end up in res.
            if (alt34 == 1)
            {
                ((IRecognizer)this).PushFollow(AliasFollow01);
                // ParseObjectName consumes the name and, by the alternative test above, the 71
                // that follows it, leaving token 34 as the next token for the Match below.
                name = ParseObjectName();
                this.RecordFollow(-1, AliasFollow01);
                FollowStackPointer--;
                // Each sub-rule call is wrapped by a push and by a pop with FollowStackPointer decremented, and
                // the method returns as soon as base.Failed is set. Keep this order in every call site
                // so the counters stay balanced.
                if (base.Failed) return res;
            }

            // Token 34 is required on both branches; when it is missing, Match sets Failed and the
            // method returns the still-null res.
            Match((ITokenStream)Input, 34, AliasFollow02);
            if (base.Failed) return res;

            // With no name, string.Concat treats the null as empty, so res holds only the text
            // from GetTokenText(-1).
            if (BacktrackingLevel == 0)
                res = string.Concat(name, GetTokenText(-1));
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            // The finally block runs on every exit, including the early returns after Failed, so
            // the commit happens once per top-level call and never during a nested speculative
            // attempt.
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        // After a recovered RecognitionException control reaches here with res still null, because
        // the assignment is the final statement of the try block.
        return res;
    }

    /// <summary>
    /// Parses a select head in fixed order: required token 146, an optional quantifier, an optional
    /// ParseAliasedExpression part introduced by token 242, then the mandatory column list. It
    /// returns nothing; its results leave only through events raised here and in the sub-rules.
    /// </summary>
    public void ParseSelectClause3()
    {
        bool distinct = false;

        try
        {
            // Token 146 must come first; if it is absent the method returns before any quantifier
            // or column is examined, and the caller sees Failed.
            Match((ITokenStream)Input, 146, SelectClause3Follow01);
            if (base.Failed) return;

            int alt35 = 2;
            int LA35_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 57, 147 }, true);
            // Both tokens ParseDistinctQuantifier accepts open the optional quantifier, so that
            // rule never meets a token it cannot handle when called from here; any other token
            // skips it and leaves distinct false.
            if (LA35_0 == 57 || LA35_0 == 147)
                alt35 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt35 == 1)
            {
                ((IRecognizer)this).PushFollow(SelectClause3Follow02);
                distinct = ParseDistinctQuantifier();
                this.RecordFollow(-1, SelectClause3Follow02);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            // Example: "146 57 ..." consumes 57 but raises nothing, because
            // ParseDistinctQuantifier returns false for 57; "146 147 ..." raises Modifier with
            // "distinct". At a backtracking level above zero nothing is raised either way.
            if (BacktrackingLevel == 0)
            {
                if (distinct)
                    this.Raise(ParserEvent.Modifier, new object[] { "distinct" });
            }

            int alt36 = 2;
            int LA36_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 242 }, true);
            // A single lookahead of 242 decides the optional part; no predicate or second token is
            // consulted.
            if (LA36_0 == 242)
                alt36 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt36 == 1)
            {
                ((IRecognizer)this).PushFollow(SelectClause3Follow03);
                ParseAliasedExpression();
                this.RecordFollow(-1, SelectClause3Follow03);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            ((IRecognizer)this).PushFollow(j0);
            // The column list is not optional: it runs after the optional parts on every
            // successful path, so a select head needs at least one expression after them.
            ParseExpressionList2();
            this.RecordFollow(-1, j0);
            FollowStackPointer--;
            if (base.Failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Returns true only for token 147 and only when BacktrackingLevel is zero. Token 57 and any failed match
    /// return false.
    /// </summary>
    public bool ParseDistinctQuantifier()
    {
        // res stays false for token 57, for any failed match and whenever BacktrackingLevel is
        // above zero.
        bool res = false;

        try
        {
            int alt38 = 2;
            int LA38_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 57, 147 }, true);

            // Exactly two tokens are viable, and each maps to its own alternative; the starting
            // value of alt38 is overwritten on both paths.
            if (LA38_0 == 57)
            {
                alt38 = 1;
            }
            else if (LA38_0 == 147)
            {
                alt38 = 2;
            }
            else
            {
                // The NoViableAltException is built and reported directly, not thrown, so the
                // catch block and Recover are skipped and nothing is consumed; the method returns
                // false and the finally block still commits at level zero.
                RecognitionException nvae38 = new NoViableAltException("", 106, 0, (ITokenStream)Input);
                ClearExpected(-1, false);
                ReportError(nvae38);
                return res;
            }

            // Only values 1 and 2 reach this switch, since the no-viable case has already
            // returned.
            switch (alt38)
            {
                case 1:
                    Match((ITokenStream)Input, 57, j1);
                    if (base.Failed) return res;
                    break;
                case 2:
                    Match((ITokenStream)Input, 147, j2);
                    if (base.Failed) return res;
                    if (BacktrackingLevel == 0)
                        res = true;
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return res;
    }

    /// <summary>
    /// Four independent optional clauses are tried once each, in fixed order: 152 leads to
    /// ParseSourceClause, 198 to ParseExpressionStatement, 199 to ParseAssignment and 202 to
    /// ParseAdditive. Any of them may be absent, and with none present nothing is consumed. Because
    /// each check runs a single time, a clause that appears out of this order is not picked up here
    /// and is left to the caller.
    /// </summary>
    public void ParseFromWhereClauses()
    {
        try
        {
            int alt39 = 2;
            int LA39_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 152 }, true);
            // One token decides each clause; the method does not test whether the clause's
            // sub-rule will succeed before calling it.
            if (LA39_0 == 152)
                alt39 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt39 == 1)
            {
                ((IRecognizer)this).PushFollow(j3);
                ParseSourceClause();
                this.RecordFollow(-1, j3);
                FollowStackPointer--;
                // A failure inside any clause stops the method at once, so the later clauses are
                // not tried and the caller sees Failed as well.
                if (base.Failed) return;
            }

            int alt40 = 2;
            int LA40_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 198 }, true);
            if (LA40_0 == 198)
                alt40 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt40 == 1)
            {
                ((IRecognizer)this).PushFollow(j4);
                ParseExpressionStatement();
                this.RecordFollow(-1, j4);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            // Token 199 is checked only after the 198 clause has finished, so for input "198 ...
            // 199 ..." both clauses run in sequence.
            int alt41 = 2;
            int LA41_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 199 }, true);
            if (LA41_0 == 199)
                alt41 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt41 == 1)
            {
                ((IRecognizer)this).PushFollow(j5);
                ParseAssignment();
                this.RecordFollow(-1, j5);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            int alt42 = 2;
            int LA42_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 202 }, true);
            if (LA42_0 == 202)
                alt42 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            // The 202 clause is last; whatever follows it is handled by the caller, such as the
            // combination check in ParseQueryExpression.
            if (alt42 == 1)
            {
                ((IRecognizer)this).PushFollow(j6);
                ParseAdditive();
                this.RecordFollow(-1, j6);
                FollowStackPointer--;
                if (base.Failed) return;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Raises the opening event before anything is parsed, then the closing event at the end to
    /// build the result. Both fire only when BacktrackingLevel is zero.
    /// </summary>
    public SqlExpression ParseQueryExpression()
    {
        // res is filled only by the CurrentExpression request at the end, so any failure leaves it
        // null.
        SqlExpression res = null;

        // BeginStatement is raised before the try block, so it precedes every event raised by the
        // nested rules, including those of a combined query that raises its own BeginStatement
        // later.
        if (BacktrackingLevel == 0)
            this.Raise(ParserEvent.BeginStatement, new object[] { StatementKind.Select });

        try
        {
            ((IRecognizer)this).PushFollow(j7);
            // The call order fixes what this rule accepts: select head, optional clauses, optional
            // combination, then trailing clauses.
            ParseSelectClause3();
            this.RecordFollow(-1, j7);
            FollowStackPointer--;
            if (base.Failed) return res;

            ((IRecognizer)this).PushFollow(j8);
            ParseFromWhereClauses();
            this.RecordFollow(-1, j8);
            FollowStackPointer--;
            if (base.Failed) return res;

            int alt43 = 2;
            int LA43_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 148, 149, 150 }, true);
            // Tokens 148 through 150 are exactly the tokens ParseComparisonOperator accepts, so
            // this range check alone starts ParseCombinedQuery. For example, lookahead 149 enters
            // the combination and 151 does not.
            if (LA43_0 >= 148 && LA43_0 <= 150)
                alt43 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt43 == 1)
            {
                ((IRecognizer)this).PushFollow(j9);
                // ParseCombinedQuery re-enters ParseQueryExpression, which runs its own trailing
                // clauses before control comes back here for this level's ParseTrailingClauses.
                ParseCombinedQuery();
                this.RecordFollow(-1, j9);
                FollowStackPointer--;
                if (base.Failed) return res;
            }

            ((IRecognizer)this).PushFollow(QueryExpressionFollow01);
            // Trailing clauses always run, even after a combination; ParseTrailingClauses consumes
            // nothing when none of its guarded parts match.
            ParseTrailingClauses();
            this.RecordFollow(-1, QueryExpressionFollow01);
            FollowStackPointer--;
            if (base.Failed) return res;

            // Nothing is assembled in this method; it asks Do for CurrentExpression after all
            // nested rules have raised their events.
            if (BacktrackingLevel == 0)
                res = this.Do<SqlExpression>(ParserEvent.CurrentExpression, new object[0]);
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return res;
    }

    /// <summary>
    /// Joins one operator to a whole query expression. Because ParseQueryExpression can itself
    /// enter this rule again, input "A op B op C" nests to the right: the second operator is parsed
    /// inside the call made for B.
    /// </summary>
    public void ParseCombinedQuery()
    {
        try
        {
            ((IRecognizer)this).PushFollow(CombinedQueryFollow01);
            // The operator is parsed but not returned, so which of 148, 149 or 150 appeared is not
            // passed on from here.
            ParseComparisonOperator();
            this.RecordFollow(-1, CombinedQueryFollow01);
            FollowStackPointer--;
            if (base.Failed) return;

            ((IRecognizer)this).PushFollow(CombinedQueryFollow02);
            // The SqlExpression returned by the nested ParseQueryExpression is discarded; it
            // reaches the caller only through the events it raised.
            ParseQueryExpression();
            this.RecordFollow(-1, CombinedQueryFollow02);
            FollowStackPointer--;
            if (base.Failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Frames a statement like ParseQueryExpression, with BeginStatement first and
    /// CurrentExpression last, but its body is ParseUnaryPredicate followed by
    /// ParseTrailingClauses. ParseUnaryPredicate allows nesting between tokens 68 and 69 and its
    /// own operator suffix.
    /// </summary>
    public SqlExpression ParseSetExpression()
    {
        SqlExpression res = null;

        // Raised before the try block, so the event fires even when the body then fails and res
        // stays null.
        if (BacktrackingLevel == 0)
            this.Raise(ParserEvent.BeginStatement, new object[] { StatementKind.Select });

        try
        {
            ((IRecognizer)this).PushFollow(SetExpressionFollow01);
            ParseUnaryPredicate();
            this.RecordFollow(-1, SetExpressionFollow01);
            FollowStackPointer--;
            if (base.Failed) return res;

            ((IRecognizer)this).PushFollow(SetExpressionFollow02);
            ParseTrailingClauses();
            this.RecordFollow(-1, SetExpressionFollow02);
            FollowStackPointer--;
            if (base.Failed) return res;

            // Requested only after the trailing clauses, so the result reflects everything the
            // body raised.
            if (BacktrackingLevel == 0)
                res = this.Do<SqlExpression>(ParserEvent.CurrentExpression, new object[0]);
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return res;
    }

    /// <summary>
    /// Five optional parts run in fixed order, each gated by a first token and a syntactic
    /// predicate: 93 with TestFourthAlternative leads to ParseTrailingClause, 203 with
    /// TestThirdAlternative to ParseLogicalChain, repeated 205 with TestSeventhAlternative to
    /// ParseComparisonTail, 168 with TestSixthAlternative to ParseUnaryTail, and 219 with
    /// TestFirstAlternative to ParseBracketList. With none present, nothing is consumed.
    /// </summary>
    public void ParseTrailingClauses()
    {
        try
        {
            int alt44 = 2;
            int LA44_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 93 }, true);
            if (LA44_0 == 93)
            {
                ((ITokenStream)Input).LA(2);
                // If the predicate fails while parseState is ParseState.Collecting, the result of BacktrackLog.Get(BacktrackingLevel + 1)
                // is passed on and the clause is skipped.
                if (TestFourthAlternative())
                    alt44 = 1;
                else if (parseState == ParseState.Collecting)
                    this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
            }
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt44 == 1)
            {
                ((IRecognizer)this).PushFollow(TrailingClausesFollow01);
                ParseTrailingClause();
                this.RecordFollow(-1, TrailingClausesFollow01);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            int alt45 = 2;
            int LA45_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 203 }, true);
            if (LA45_0 == 203)
            {
                ((ITokenStream)Input).LA(2);
                // The token alone is not enough; when the predicate rejects what follows 203, the
                // token is left unconsumed for the caller, and during Collecting the state saved
                // one level deeper is restored.
                if (TestThirdAlternative())
                    alt45 = 1;
                else if (parseState == ParseState.Collecting)
                    this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
            }
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt45 == 1)
            {
                ((IRecognizer)this).PushFollow(TrailingClausesFollow02);
                ParseLogicalChain();
                this.RecordFollow(-1, TrailingClausesFollow02);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            // The loop allows zero or more tails. For example, three 205-led tails in a row call
            // ParseComparisonTail three times, and the loop stops at the first token other than
            // 205 or at a 205 whose predicate fails.
            while (true)
            {
                int alt46 = 2;
                int LA46_0 = ((ITokenStream)Input).LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 205 }, true);
                if (LA46_0 == 205)
                {
                    ((ITokenStream)Input).LA(2);
                    if (TestSeventhAlternative())
                        alt46 = 1;
                    else if (parseState == ParseState.Collecting)
                        this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
                }
                else if (parseState == ParseState.Collecting)
                    ClearExpected(-1, true);

                if (alt46 != 1)
                    break;

                ((IRecognizer)this).PushFollow(TrailingClausesFollow03);
                ParseComparisonTail();
                this.RecordFollow(-1, TrailingClausesFollow03);
                FollowStackPointer--;
                // A failure inside the loop leaves the method at once, so the 168 and 219 parts
                // are not tried.
                if (base.Failed) return;
            }

            int alt47 = 2;
            int LA47_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 168 }, true);
            if (LA47_0 == 168)
            {
                ((ITokenStream)Input).LA(2);
                // Tested only after the 205 loop ends, so a 168 part placed before a 205 part is
                // not taken here.
                if (TestSixthAlternative())
                    alt47 = 1;
                else if (parseState == ParseState.Collecting)
                    this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
            }
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt47 == 1)
            {
                ((IRecognizer)this).PushFollow(TrailingClausesFollow04);
                ParseUnaryTail();
                this.RecordFollow(-1, TrailingClausesFollow04);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            int alt48 = 2;
            int LA48_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 219 }, true);
            if (LA48_0 == 219)
            {
                ((ITokenStream)Input).LA(2);
                // ParseBracketList is the last part; it is reached only when every earlier part
                // either matched or was skipped without failing.
                if (TestFirstAlternative())
                    alt48 = 1;
                else if (parseState == ParseState.Collecting)
                    this.RestoreState(BacktrackLog.Get(BacktrackingLevel + 1));
            }
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt48 == 1)
            {
                ((IRecognizer)this).PushFollow(TrailingClausesFollow05);
                ParseBracketList();
                this.RecordFollow(-1, TrailingClausesFollow05);
                FollowStackPointer--;
                if (base.Failed) return;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts either a query block starting with 146, or token 68, a nested unary predicate and
    /// token 69, and then an optional operator suffix. Through the recursion, input such as "68 68
    /// 146 ... 69 69" nests to any depth, and each level can carry its own suffix.
    /// </summary>
    public void ParseUnaryPredicate()
    {
        try
        {
            int alt49 = 2;
            int LA49_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 68, 146 }, true);

            // The two first tokens do not overlap, so testing 146 before 68 does not change which
            // branch is chosen.
            if (LA49_0 == 146)
            {
                alt49 = 1;
            }
            else if (LA49_0 == 68)
            {
                alt49 = 2;
            }
            else
            {
                // Any other first token is reported without throwing and the method returns
                // without consuming, so Recover does not run.
                RecognitionException nvae49 = new NoViableAltException("", 117, 0, (ITokenStream)Input);
                ClearExpected(-1, false);
                ReportError(nvae49);
                return;
            }

            switch (alt49)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(UnaryPredicateFollow01);
                    ParseQueryBlock();
                    this.RecordFollow(-1, UnaryPredicateFollow01);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                case 2:
                    Match((ITokenStream)Input, 68, UnaryPredicateFollow02);
                    if (base.Failed) return;
                    ((IRecognizer)this).PushFollow(UnaryPredicateFollow03);
                    ParseUnaryPredicate();
                    this.RecordFollow(-1, UnaryPredicateFollow03);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    // Token 69 is matched only after the inner call returns, including any suffix
                    // that call consumed, so a suffix inside the pair belongs to the inner level.
                    Match((ITokenStream)Input, 69, UnaryPredicateFollow04);
                    if (base.Failed) return;
                    break;
            }

            int alt50 = 2;
            int LA50_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 148, 149, 150 }, true);
            // This suffix check uses the same 148–150 range as the combination check in
            // ParseQueryExpression; ParseComparisonSuffix parses an operator and then another
            // unary predicate, which can take a suffix of its own, so "a op b op c" chains to the
            // right.
            if (LA50_0 >= 148 && LA50_0 <= 150)
                alt50 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt50 == 1)
            {
                ((IRecognizer)this).PushFollow(UnaryPredicateFollow05);
                ParseComparisonSuffix();
                this.RecordFollow(-1, UnaryPredicateFollow05);
                FollowStackPointer--;
                if (base.Failed) return;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses a select head, an optional ParseKeywordPredicate introduced by token 151, and then
    /// the optional clauses. It follows the first steps of ParseQueryExpression but raises no
    /// BeginStatement and requests no CurrentExpression, so its only events come from its
    /// sub-rules.
    /// </summary>
    public void ParseQueryBlock()
    {
        try
        {
            ((IRecognizer)this).PushFollow(QueryBlockFollow01);
            ParseSelectClause3();
            this.RecordFollow(-1, QueryBlockFollow01);
            FollowStackPointer--;
            if (base.Failed) return;

            int alt51 = 2;
            int LA51_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 151 }, true);
            // Only token 151 opens the keyword predicate, and ParseKeywordPredicate then matches
            // that same 151 itself.
            if (LA51_0 == 151)
                alt51 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt51 == 1)
            {
                ((IRecognizer)this).PushFollow(QueryBlockFollow02);
                ParseKeywordPredicate();
                this.RecordFollow(-1, QueryBlockFollow02);
                FollowStackPointer--;
                if (base.Failed) return;
            }

            ((IRecognizer)this).PushFollow(QueryBlockFollow03);
            // Runs even when the optional predicate was skipped, and consumes nothing if no clause
            // token follows.
            ParseFromWhereClauses();
            this.RecordFollow(-1, QueryBlockFollow03);
            FollowStackPointer--;
            if (base.Failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses one expression, then zero or more pairs of separator token 95 and another expression.
    /// Each item is reported through AddNode with NodeKind.SelectColumn as soon as it is parsed, so
    /// the nodes arrive in source order, and items parsed before a later failure have already been
    /// reported.
    /// </summary>
    public void ParseExpressionList2()
    {
        SqlExpression item = null;

        try
        {
            ((IRecognizer)this).PushFollow(ExpressionList2Follow01);
            item = ParseExpression();
            this.RecordFollow(-1, ExpressionList2Follow01);
            FollowStackPointer--;
            if (base.Failed) return;

            // Above level zero, ParseExpression builds nothing and returns null, so this guard
            // also keeps null items from being reported.
            if (BacktrackingLevel == 0)
                this.Raise(ParserEvent.AddNode, new object[] { NodeKind.SelectColumn, item });

            while (true)
            {
                int alt52 = 2;
                int LA52_0 = ((ITokenStream)Input).LA(1);
                this.Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (LA52_0 == 95)
                    alt52 = 1;
                else if (parseState == ParseState.Collecting)
                    ClearExpected(-1, true);

                if (alt52 != 1)
                    break;

                // Once token 95 is consumed, a following token that ParseExpression rejects makes
                // the whole list fail; the separator is not given back.
                Match((ITokenStream)Input, 95, ExpressionList2Follow02);
                if (base.Failed) return;

                ((IRecognizer)this).PushFollow(ExpressionList2Follow03);
                item = ParseExpression();
                this.RecordFollow(-1, ExpressionList2Follow03);
                FollowStackPointer--;
                if (base.Failed) return;

                if (BacktrackingLevel == 0)
                    this.Raise(ParserEvent.AddNode, new object[] { NodeKind.SelectColumn, item });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Chooses between a star column (alt 1, ParseStarColumn) and a general expression with an
    /// optional alias (alt 2), then asks Do for a SelectColumn node built from the value and the
    /// alias. Token 48 leads straight to the star column. The listed group of tokens leads to the
    /// general expression. Token 34 needs up to three tokens of lookahead to decide.
    /// </summary>
    public SqlExpression ParseExpression()
    {
        SqlExpression res = null;
        SqlExpression val = null;
        string alias = null;

        try
        {
            int alt54 = 2;
            this.Expect(-1, SkipExpectations ? null : new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 48, 62, 66, 67, 68, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, true);

            // The switch branches on the token PredictName reports rather than on LA(1) directly;
            // token 34 is passed separately and is the only case that looks further ahead.
            switch (this.PredictName(1, new int[] { 6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 48, 62, 66, 67, 68, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92 }, new int[] { 34 }))
            {
                case 34:
                    {
                        int LA54_1 = ((ITokenStream)Input).LA(2);
                        this.Expect(1, SkipExpectations ? null : new int[] { 6, 10, 15, 17, 34, 42, 43, 46, 47, 48, 49, 50, 51, 68, 69, 71, 93, 95, 100, 102, 148, 149, 150, 151, 152, 168, 198, 199, 202, 203, 205, 219, 255 }, true);

                        // Example: for "34 71 48", LA54_4 is 48. If PredictToken(3, ...) does not
                        // return 48, alt54 becomes 1 and ParseStarColumn reads the qualifier.
                        // Because the PredictToken check comes first, alt 2 wins whenever it
                        // matches, even when the third token is 48.
                        if (LA54_1 == 71)
                        {
                            int LA54_4 = ((ITokenStream)Input).LA(3);
                            this.Expect(2, SkipExpectations ? null : new int[] { 34, 48 }, true);
                            if (LA54_4 == PredictToken(3, new int[] { 48 }))
                            {
                                alt54 = 2;
                            }
                            else if (LA54_4 == 48)
                            {
                                alt54 = 1;
                            }
                            else
                            {
                                RecognitionException nvae54_4 = new NoViableAltException("", 122, 4, (ITokenStream)Input);
                                // The offset 2 here matches the Expect(2, ...) made for the third
                                // token just above.
                                ClearExpected(2, false);
                                ReportError(nvae54_4);
                                return res;
                            }
                        }
                        else if (LA54_1 == -1 || LA54_1 == 6 || LA54_1 == 10 || LA54_1 == 15 || LA54_1 == 17
                            || LA54_1 == PredictToken(2, new int[] { -1, 6, 10, 15, 17, 42, 43, 46, 47, 48, 49, 50, 51, 68, 69, 71, 93, 95, 100, 102, 148, 149, 150, 151, 152, 168, 198, 199, 202, 203, 205, 219, 255 })
                            || (LA54_1 >= 42 && LA54_1 <= 43)
                            || (LA54_1 >= 46 && LA54_1 <= 51)
                            || (LA54_1 >= 68 && LA54_1 <= 69)
                            || LA54_1 == 93 || LA54_1 == 95 || LA54_1 == 100 || LA54_1 == 102
                            || (LA54_1 >= 148 && LA54_1 <= 152)
                            || LA54_1 == 168
                            || (LA54_1 >= 198 && LA54_1 <= 199)
                            || (LA54_1 >= 202 && LA54_1 <= 203)
                            || LA54_1 == 205 || LA54_1 == 219 || LA54_1 == 255)
                        {
                            // Token 34 followed by any token from the follow list is a
                            // single-token operand for the general branch; any other second token
                            // falls through to the no-viable report for state 1.
                            alt54 = 2;
                        }
                        else
                        {
                            RecognitionException nvae54_1 = new NoViableAltException("", 122, 1, (ITokenStream)Input);
                            ClearExpected(1, false);
                            ReportError(nvae54_1);
                            return res;
                        }
                    }
                    break;
                case 48:
                    alt54 = 1;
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
                case 62:
                case 66:
                case 67:
                case 68:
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
                    alt54 = 2;
                    break;
                default:
                    // A first token that PredictName does not place in any case is reported
                    // without throwing, and null is returned without consuming.
                    RecognitionException nvae54 = new NoViableAltException("", 122, 0, (ITokenStream)Input);
                    ClearExpected(-1, false);
                    ReportError(nvae54);
                    return res;
            }

            switch (alt54)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(ExpressionFollow01);
                    // The star branch never parses an alias, so alias stays null for it.
                    val = ParseStarColumn();
                    this.RecordFollow(-1, ExpressionFollow01);
                    FollowStackPointer--;
                    if (base.Failed) return res;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(ExpressionFollow02);
                    val = ParseOrCondition();
                    this.RecordFollow(-1, ExpressionFollow02);
                    FollowStackPointer--;
                    if (base.Failed) return res;

                    int alt53 = 2;
                    int LA53_0 = ((ITokenStream)Input).LA(1);
                    this.Expect(-1, SkipExpectations ? null : new int[] { 6, 15, 17, 34, 100 }, true);
                    // The alias is entered on tokens 6, 15, 17 or 100, or when PredictToken(1,
                    // ...) returns the current token, so an alias can also start with a token
                    // PredictToken reports.
                    if (LA53_0 == 6 || LA53_0 == 15 || LA53_0 == 17
                        || LA53_0 == PredictToken(1, new int[] { 6, 15, 17, 100 })
                        || LA53_0 == 100)
                        alt53 = 1;
                    else if (parseState == ParseState.Collecting)
                        ClearExpected(-1, true);

                    if (alt53 == 1)
                    {
                        ((IRecognizer)this).PushFollow(ExpressionFollow03);
                        alias = ParseOptionalQualifiedName();
                        this.RecordFollow(-1, ExpressionFollow03);
                        FollowStackPointer--;
                        if (base.Failed) return res;
                    }
                    break;
            }

            // CreateNode receives val together with alias, which is null when no alias was parsed;
            // above level zero the method returns null.
            if (BacktrackingLevel == 0)
                res = this.Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.SelectColumn, val, alias });
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return res;
    }

    /// <summary>
    /// Requires token 30 and then whatever ParseCondition() consumes.
    /// </summary>
    public void ParseKeywordOperand()
    {
        try
        {
            // When token 30 is missing the method returns before ParseCondition, so no part of the
            // condition is consumed.
            Match((ITokenStream)Input, 30, KeywordOperandFollow01);
            if (base.Failed) return;

            ((IRecognizer)this).PushFollow(KeywordOperandFollow02);
            // The result of ParseCondition, if any, is not kept here; this rule only checks and
            // consumes the input.
            ParseCondition();
            this.RecordFollow(-1, KeywordOperandFollow02);
            FollowStackPointer--;
            if (base.Failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses an optional qualifier "34 71" followed by the required token 48 and builds a Column
    /// expression. Its QualifiedNameParts hold the qualifier text, if any, and then "*". For
    /// example, a qualifier token with text "t" gives parts "t" and "*", while a lone 48 gives just
    /// "*".
    /// </summary>
    public SqlExpression ParseStarColumn()
    {
        SqlExpression res = null;
        Token2 g = null;

        try
        {
            int alt60 = 2;
            int LA60_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 34 }, true);
            // Matching against PredictToken(1, new int[0]) decides whether the qualifier is present;
            // otherwise only token 48 is expected.
            if (LA60_0 == PredictToken(1, new int[0]))
                alt60 = 1;
            else if (parseState == ParseState.Collecting)
                ClearExpected(-1, true);

            if (alt60 == 1)
            {
                // The qualifier token is taken before Match consumes it so its Text can be read
                // later; g stays null when there is no qualifier, which produces the one-part
                // name.
                g = Input.LT(1);
                Match((ITokenStream)Input, 34, k0);
                if (base.Failed) return res;
                Match((ITokenStream)Input, 71, k1);
                if (base.Failed) return res;
            }

            // Token 48 is required on both paths; a missing 48 returns null even after a qualifier
            // has been consumed.
            Match((ITokenStream)Input, 48, k2);
            if (base.Failed) return res;

            if (BacktrackingLevel == 0)
            {
                // The name parts are built only at level zero, so speculative passes create no
                // expression objects.
                Devart.Data.Internal.Parser.QualifiedNameParts name = new Devart.Data.Internal.Parser.QualifiedNameParts();
                if (g != null)
                    name.Add(g.Text);
                name.Add("*");
                res = this.Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
        return res;
    }

    /// <summary>
    /// Parses one operator and then a whole unary predicate. Because ParseUnaryPredicate can end
    /// with another suffix, repeated operators nest to the right through these two rules.
    /// </summary>
    public void ParseComparisonSuffix()
    {
        try
        {
            ((IRecognizer)this).PushFollow(k3);
            ParseComparisonOperator();
            this.RecordFollow(-1, k3);
            FollowStackPointer--;
            if (base.Failed) return;

            ((IRecognizer)this).PushFollow(k4);
            // The right operand is a full unary predicate, so it may be a nested 68…69 group or a
            // query block starting with 146.
            ParseUnaryPredicate();
            this.RecordFollow(-1, k4);
            FollowStackPointer--;
            if (base.Failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts exactly one of tokens 148, 149 and 150, and only 148 may be followed by an optional
    /// 57. It returns nothing and raises no event, so callers learn nothing beyond which tokens
    /// were consumed.
    /// </summary>
    public void ParseComparisonOperator()
    {
        try
        {
            int alt55 = 3;
            this.Expect(-1, SkipExpectations ? null : new int[] { 148, 149, 150 }, true);
            switch (((ITokenStream)Input).LA(1))
            {
                case 148:
                    alt55 = 1;
                    break;
                case 149:
                    alt55 = 2;
                    break;
                case 150:
                    alt55 = 3;
                    break;
                default:
                    // An unexpected token is reported without throwing and nothing is consumed; no
                    // Match is attempted.
                    RecognitionException nvae55 = new NoViableAltException("", 125, 0, (ITokenStream)Input);
                    ClearExpected(-1, false);
                    ReportError(nvae55);
                    return;
            }

            switch (alt55)
            {
                case 1:
                    Match((ITokenStream)Input, 148, k5);
                    if (base.Failed) return;

                    int alt56 = 2;
                    int LA56_0 = ((ITokenStream)Input).LA(1);
                    this.Expect(-1, SkipExpectations ? null : new int[] { 57 }, true);
                    // Only the 148 branch looks for 57; after 149 or 150 a following 57 is left
                    // for the caller.
                    if (LA56_0 == 57)
                        alt56 = 1;
                    else if (parseState == ParseState.Collecting)
                        ClearExpected(-1, true);

                    if (alt56 == 1)
                    {
                        Match((ITokenStream)Input, 57, k6);
                        if (base.Failed) return;
                    }
                    break;
                case 2:
                    Match((ITokenStream)Input, 149, k7);
                    if (base.Failed) return;
                    break;
                case 3:
                    Match((ITokenStream)Input, 150, k8);
                    if (base.Failed) return;
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Requires token 151, then either ParseObjectName() or a lone token 30.
    /// </summary>
    public void ParseKeywordPredicate()
    {
        try
        {
            // Token 151 is consumed before the decision, so if neither alternative is viable, 151
            // stays consumed when the method returns.
            Match((ITokenStream)Input, 151, k9);
            if (base.Failed) return;

            int alt57 = 2;
            int LA57_0 = ((ITokenStream)Input).LA(1);
            this.Expect(-1, SkipExpectations ? null : new int[] { 30, 34 }, true);

            // The result of PredictToken(1, new int[] { 30 }) is checked first, so when it equals 30 the ParseObjectName()
            // branch wins over the plain token 30.
            if (LA57_0 == PredictToken(1, new int[] { 30 }))
            {
                alt57 = 1;
            }
            else if (LA57_0 == 30)
            {
                alt57 = 2;
            }
            else
            {
                // No viable alternative is reported without throwing, so Recover does not run and
                // the method returns after consuming only 151.
                RecognitionException nvae57 = new NoViableAltException("", 126, 0, (ITokenStream)Input);
                ClearExpected(-1, false);
                ReportError(nvae57);
                return;
            }

            switch (alt57)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(KeywordPredicateFollow02);
                    // The name returned by ParseObjectName is discarded; this rule only checks and
                    // consumes it.
                    ParseObjectName();
                    this.RecordFollow(-1, KeywordPredicateFollow02);
                    FollowStackPointer--;
                    if (base.Failed) return;
                    break;
                case 2:
                    Match((ITokenStream)Input, 30, KeywordPredicateFollow01);
                    if (base.Failed) return;
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }
}
