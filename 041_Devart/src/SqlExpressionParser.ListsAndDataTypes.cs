/*
 * Recognizes the grammar's list forms and data type spellings. Lists are statements, expressions,
 * token-34 items, names or ParseBooleanLiteral items separated by token 95, often wrapped in
 * tokens 68 and 69; the rest are names with an optional token 100 prefix and type names with
 * optional parenthesized arguments. The rules share one pattern: inspect LA(1), pass the allowed
 * token types to AddExpectedTokens, place each sub-rule call between PushFollow and a
 * followingStackPointer_ decrement, and return as soon as failed is set. Strings, lists and parser
 * events are produced only when backtracking is 0, so speculative passes consume tokens without
 * building results. Each rule reports and recovers from a RecognitionException itself, and its
 * finally block commits completionTracker when parsing in completion mode at backtracking 0.
 */
using System.Collections.Generic;
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser
{
    /// <summary>
    /// Parses one ParseStatement and then repeats token 95 plus another ParseStatement while LA(1)
    /// is 95; for S 95 S 95 S the loop body runs twice and stops at the token after the third
    /// statement.
    /// </summary>
    public void ParseStatementList()
    {
        try
        {
            ((IRecognizer)this).PushFollow(FollowStatementListFirst);
            // The follow set pushed just above lets ANTLR error recovery inside ParseStatement
            // resync on what may come after it here; the decrement after AfterRuleCall pops it
            // again, and skipping it would leave the follow stack out of step for every later
            // rule.
            ParseStatement();
            AfterRuleCall(-1, FollowStatementListFirst);
            followingStackPointer_--;
            // failed is checked after every match and sub-rule call; when it is set, the rule
            // returns at once and consumes nothing more.
            if (failed) return;
            while (true)
            {
                // alternative starts at 2, meaning leave the loop; only a lookahead of 95 switches
                // it to 1.
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                // The expected list is just 95, or null when suppressExpectedTokens is set; the
                // array is built on each pass only when suppression is off.
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    // A lookahead other than 95 in completion mode is passed to MarkAlternative
                    // with true before the loop exits, while the no-viable-alternative branches
                    // elsewhere in this class pass false.
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                // A statement must follow each matched 95, so a trailing 95 leaves the error to
                // ParseStatement rather than ending the loop.
                Match((ITokenStream)input, 95, FollowStatementListComma);
                if (failed) return;
                ((IRecognizer)this).PushFollow(FollowStatementListNext);
                ParseStatement();
                AfterRuleCall(-1, FollowStatementListNext);
                followingStackPointer_--;
                if (failed) return;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            // Placed in finally, the commit runs on normal return, on an early failed return and
            // after recovery, but only outside backtracking and only in completion mode.
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Returns the ParseExpressionList result only when 68, the list and 69 all match at
    /// backtracking 0; an early failed return, a recovered exception or a speculative pass all
    /// yield null.
    /// </summary>
    public List<SqlExpression> ParseParenthesizedExpressions()
    {
        List<SqlExpression> ret = null;
        List<SqlExpression> exp = null;
        try
        {
            Match((ITokenStream)input, 68, FollowExpressionsOpen);
            if (failed) return ret;
            ((IRecognizer)this).PushFollow(FollowExpressionsList);
            exp = ParseExpressionList();
            AfterRuleCall(-1, FollowExpressionsList);
            followingStackPointer_--;
            if (failed) return ret;
            Match((ITokenStream)input, 69, FollowExpressionsClose);
            if (failed) return ret;
            if (backtracking == 0)
            {
                ret = exp;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Collects one or more expressions separated by token 95 into a new list in source order, so a
    /// 95 b 95 c gives three entries.
    /// </summary>
    public List<SqlExpression> ParseExpressionList()
    {
        List<SqlExpression> ret = null;
        SqlExpression expr = null;
        // exprs is created even during backtracking, but it is only filled and returned when
        // backtracking is 0.
        List<SqlExpression> exprs = new List<SqlExpression>();
        try
        {
            if (backtracking == 0)
            {
                // Each expression is bracketed by Enter and Leave events tagged "nested", raised
                // only outside backtracking so speculative passes raise none.
                RaiseParserEvent(ParserEvent.Enter, new object[] { "nested" });
            }
            ((IRecognizer)this).PushFollow(FollowExpressionListFirst);
            expr = ParseExpression();
            AfterRuleCall(-1, FollowExpressionListFirst);
            followingStackPointer_--;
            if (failed) return ret;
            if (backtracking == 0)
            {
                // The result is added without a null check; only failed, checked above, keeps a
                // value out of the list.
                exprs.Add(expr);
                RaiseParserEvent(ParserEvent.Leave, new object[] { "nested" });
            }
            while (true)
            {
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                // After the separator another expression is required; no list entry is added for
                // the 95 itself.
                Match((ITokenStream)input, 95, FollowExpressionListComma);
                if (failed) return ret;
                if (backtracking == 0)
                {
                    RaiseParserEvent(ParserEvent.Enter, new object[] { "nested" });
                }
                ((IRecognizer)this).PushFollow(FollowExpressionListNext);
                expr = ParseExpression();
                AfterRuleCall(-1, FollowExpressionListNext);
                followingStackPointer_--;
                if (failed) return ret;
                if (backtracking == 0)
                {
                    exprs.Add(expr);
                    RaiseParserEvent(ParserEvent.Leave, new object[] { "nested" });
                }
            }
            if (backtracking == 0)
            {
                // ret is set only here, after the loop, so an early failed return or a caught
                // exception yields null rather than the entries gathered so far.
                ret = exprs;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Matches a token 34 and then any number of 95-plus-34 pairs, with no enclosing tokens, no
    /// events and no result; a lone 34 is already a complete list.
    /// </summary>
    public void ParseQuotedList()
    {
        try
        {
            Match((ITokenStream)input, 34, FollowQuotedListFirst);
            if (failed) return;
            while (true)
            {
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                Match((ITokenStream)input, 95, FollowQuotedListComma);
                if (failed) return;
                Match((ITokenStream)input, 34, FollowQuotedListNext);
                if (failed) return;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Same loop as ParseQuotedList, except that the items come from ParseBooleanLiteral and the
    /// list must sit between 68 and 69; a bare 68 69 fails because the first item is required.
    /// </summary>
    public void ParseParenthesizedList3()
    {
        try
        {
            Match((ITokenStream)input, 68, FollowList3Open);
            if (failed) return;
            ((IRecognizer)this).PushFollow(FollowList3First);
            ParseBooleanLiteral();
            AfterRuleCall(-1, FollowList3First);
            followingStackPointer_--;
            if (failed) return;
            while (true)
            {
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                Match((ITokenStream)input, 95, FollowList3Comma);
                if (failed) return;
                ((IRecognizer)this).PushFollow(FollowList3Next);
                ParseBooleanLiteral();
                AfterRuleCall(-1, FollowList3Next);
                followingStackPointer_--;
                if (failed) return;
            }
            // The closing 69 is matched only once the loop sees a lookahead other than 95, so any
            // other token there makes Match raise the error.
            Match((ITokenStream)input, 69, FollowList3Close);
            if (failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Parenthesized form of ParseQuotedList: 68, one or more token-34 items separated by 95, then
    /// 69, with nothing returned.
    /// </summary>
    public void ParseParenthesizedQuotedList()
    {
        try
        {
            Match((ITokenStream)input, 68, FollowQuotedParenOpen);
            if (failed) return;
            Match((ITokenStream)input, 34, FollowQuotedParenFirst);
            if (failed) return;
            while (true)
            {
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                Match((ITokenStream)input, 95, FollowQuotedParenComma);
                if (failed) return;
                Match((ITokenStream)input, 34, FollowQuotedParenNext);
                if (failed) return;
            }
            Match((ITokenStream)input, 69, FollowQuotedParenClose);
            if (failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Matches 68, one or more ParseName items separated by 95, and 69; whatever ParseName returns
    /// is discarded.
    /// </summary>
    public void ParseParenthesizedNameList()
    {
        try
        {
            Match((ITokenStream)input, 68, FollowNameListOpen);
            if (failed) return;
            ((IRecognizer)this).PushFollow(FollowNameListFirst);
            ParseName();
            AfterRuleCall(-1, FollowNameListFirst);
            followingStackPointer_--;
            if (failed) return;
            while (true)
            {
                int alternative = 2;
                int next = ((ITokenStream)input).LA(1);
                AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                if (next == 95)
                {
                    alternative = 1;
                }
                else if (parseState == ParseState.Completion)
                {
                    MarkAlternative(-1, true);
                }
                if (alternative != 1)
                {
                    break;
                }
                Match((ITokenStream)input, 95, FollowNameListComma);
                if (failed) return;
                ((IRecognizer)this).PushFollow(FollowNameListNext);
                ParseName();
                AfterRuleCall(-1, FollowNameListNext);
                followingStackPointer_--;
                if (failed) return;
            }
            Match((ITokenStream)input, 69, FollowNameListClose);
            if (failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Reads one name, either a token 34 or a ParseNullOrTextLiteral, requires token 45 after it,
    /// and returns the text obtained from FromToken(-1).
    /// </summary>
    public string ParseSignedName()
    {
        string ret = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            // All four start types are offered for completion, but the decision below splits them:
            // 6, 15 and 17 go to ParseNullOrTextLiteral, and any other type goes only through the
            // LookAheadExcept comparison.
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 6, 15, 17, 34 }, true);
            // Alternative 1 is taken only when LA(1) equals what LookAheadExcept returns for
            // position 1 with 6, 15 and 17 excluded; this test comes first, so the membership
            // check below runs only when it does not hold.
            if (next == LookAheadExcept(1, new int[] { 6, 15, 17 }))
            {
                alternative = 1;
            }
            else if (next == 6 || next == 15 || next == 17)
            {
                alternative = 2;
            }
            else
            {
                // With no alternative fitting, a NoViableAltException for decision 69 is passed to
                // RegisterError instead of being thrown, so the catch block is bypassed and the
                // method returns null.
                NoViableAltException nvae = new NoViableAltException("", 69, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    Match((ITokenStream)input, 34, FollowSignedNameQuoted);
                    if (failed) return ret;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(FollowSignedNameLiteral);
                    ParseNullOrTextLiteral();
                    AfterRuleCall(-1, FollowSignedNameLiteral);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
            }
            // The text is read before token 45 is matched, so FromToken looks back at position -1
            // while the name is still the latest consumed input.
            if (backtracking == 0)
            {
                ret = FromToken(-1);
            }
            // If this match throws, the exception is caught after ret was already set, so the name
            // text is still returned.
            Match((ITokenStream)input, 45, FollowSignedNameEnd);
            if (failed) return ret;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Works like ParseSignedName with an optional leading token 100 and no trailing 45: the prefix
    /// is matched only when LA(1) is 100, then a token 34 or ParseNullOrTextLiteral name is
    /// required and its text returned through FromToken(-1).
    /// </summary>
    public string ParseOptionalQualifiedName()
    {
        string ret = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 100 }, true);
            if (next == 100)
            {
                alternative = 1;
            }
            else if (parseState == ParseState.Completion)
            {
                MarkAlternative(-1, true);
            }
            // When LA(1) is not 100 the prefix is skipped; in completion mode that skip is first
            // passed to MarkAlternative.
            if (alternative == 1)
            {
                Match((ITokenStream)input, 100, FollowQualifiedNamePrefix);
                if (failed) return ret;
            }
            int nameAlternative = 2;
            int nameToken = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 6, 15, 17, 34 }, true);
            if (nameToken == LookAheadExcept(1, new int[] { 6, 15, 17 }))
            {
                nameAlternative = 1;
            }
            else if (nameToken == 6 || nameToken == 15 || nameToken == 17)
            {
                nameAlternative = 2;
            }
            else
            {
                // Decision 71 behaves like decision 69 in ParseSignedName: the error is
                // registered, not thrown, and null is returned.
                NoViableAltException nvae = new NoViableAltException("", 71, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (nameAlternative)
            {
                case 1:
                    Match((ITokenStream)input, 34, FollowQualifiedNameQuoted);
                    if (failed) return ret;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(FollowQualifiedNameLiteral);
                    ParseNullOrTextLiteral();
                    AfterRuleCall(-1, FollowQualifiedNameLiteral);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
            }
            if (backtracking == 0)
            {
                ret = FromToken(-1);
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Optional token 100 followed by a required token 34; the result is KeywordToken applied to
    /// the token-34 token.
    /// </summary>
    public string ParseTypedQuotedName()
    {
        string ret = null;
        Token2 name = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 100 }, true);
            if (next == 100)
            {
                alternative = 1;
            }
            else if (parseState == ParseState.Completion)
            {
                MarkAlternative(-1, true);
            }
            if (alternative == 1)
            {
                Match((ITokenStream)input, 100, FollowTypedNamePrefix);
                if (failed) return ret;
            }
            // The token is captured with LT(1) before Match consumes it; after the match the
            // stream has moved past it.
            name = input.LT(1);
            Match((ITokenStream)input, 34, FollowTypedNameQuoted);
            if (failed) return ret;
            if (backtracking == 0)
            {
                ret = KeywordToken(name);
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Accepts a ParseBooleanLiteral when LA(1) is 12 or 14, or a bare token 15, and returns
    /// FromToken(-1) after either; any other lookahead registers decision 73 and returns null.
    /// </summary>
    public string ParseNumericOperand()
    {
        string ret = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 12, 14, 15 }, true);
            if (next == 12 || next == 14)
            {
                alternative = 1;
            }
            else if (next == 15)
            {
                alternative = 2;
            }
            else
            {
                NoViableAltException nvae = new NoViableAltException("", 73, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(FollowNumericOperandLiteral);
                    ParseBooleanLiteral();
                    AfterRuleCall(-1, FollowNumericOperandLiteral);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 2:
                    Match((ITokenStream)input, 15, FollowNumericOperandToken);
                    if (failed) return ret;
                    break;
            }
            if (backtracking == 0)
            {
                // The text is taken only after either branch has finished consuming, so in the
                // ParseBooleanLiteral case it is read after that sub-rule returns.
                ret = FromToken(-1);
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Two fixed tokens, 101 then 34, with nothing returned; there is no lookahead decision, so a
    /// wrong first token surfaces through Match.
    /// </summary>
    public void ParseTaggedString()
    {
        try
        {
            Match((ITokenStream)input, 101, FollowTaggedStringTag);
            if (failed) return;
            Match((ITokenStream)input, 34, FollowTaggedStringValue);
            if (failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Same two-token shape as ParseTaggedString, with 102 in place of 101.
    /// </summary>
    public void ParseLabeledString()
    {
        try
        {
            Match((ITokenStream)input, 102, FollowLabeledStringLabel);
            if (failed) return;
            Match((ITokenStream)input, 34, FollowLabeledStringValue);
            if (failed) return;
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
    }

    /// <summary>
    /// Chooses one of six type-name rules from LA(1) and returns its text; parenthesized arguments
    /// can be appended only in the token-34 case.
    /// </summary>
    public string ParseDataType()
    {
        string ret = null;
        string typeName = null;
        string arguments = null;
        try
        {
            // The default of 6 never decides anything: every case of the switch below sets
            // alternative, and the default branch returns.
            int alternative = 6;
            // The expected list holds exactly the token types that have a case in the switch
            // below; 106 and 130 are absent from both.
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 34, 103, 104, 105, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 131, 132, 133, 134, 135, 136, 137, 138, 139, 140, 141, 142, 143 }, true);
            // LookAheadAmong receives the keyword types and 34 as separate arrays, and its return
            // value selects the case.
            switch (LookAheadAmong(1, new int[] { 103, 104, 105, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 131, 132, 133, 134, 135, 136, 137, 138, 139, 140, 141, 142, 143 }, new int[] { 34 }))
            {
                case 103:
                case 104:
                case 105:
                case 107:
                case 108:
                case 109:
                case 110:
                case 111:
                case 112:
                case 113:
                case 114:
                case 115:
                case 116:
                    // Types 103 to 105 and 107 to 116 go to ParseNumericTypeName.
                    alternative = 1;
                    break;
                case 117:
                case 118:
                case 119:
                case 120:
                case 121:
                case 122:
                    alternative = 2;
                    break;
                case 123:
                case 124:
                case 125:
                case 126:
                case 127:
                case 128:
                case 129:
                case 131:
                case 132:
                case 133:
                case 134:
                    alternative = 3;
                    break;
                case 135:
                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                case 143:
                    alternative = 4;
                    break;
                case 141:
                case 142:
                    alternative = 5;
                    break;
                case 34:
                    alternative = 6;
                    break;
                default:
                    // Any type without a case registers decision 75 and returns null before any
                    // token is matched.
                    NoViableAltException nvae = new NoViableAltException("", 75, 0, (ITokenStream)input);
                    MarkAlternative(-1, false);
                    RegisterError(nvae);
                    return ret;
            }
            switch (alternative)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(FollowDataTypeNumeric);
                    typeName = ParseNumericTypeName();
                    AfterRuleCall(-1, FollowDataTypeNumeric);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 2:
                    ((IRecognizer)this).PushFollow(FollowDataTypeCharacter);
                    typeName = ParseCharacterTypeName();
                    AfterRuleCall(-1, FollowDataTypeCharacter);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 3:
                    ((IRecognizer)this).PushFollow(FollowDataTypeDateTime);
                    typeName = ParseDateTimeTypeName();
                    AfterRuleCall(-1, FollowDataTypeDateTime);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 4:
                    ((IRecognizer)this).PushFollow(FollowDataTypeBinary);
                    typeName = ParseBinaryTypeName();
                    AfterRuleCall(-1, FollowDataTypeBinary);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 5:
                    ((IRecognizer)this).PushFollow(FollowDataTypeSpecial);
                    typeName = ParseSpecialTypeName();
                    AfterRuleCall(-1, FollowDataTypeSpecial);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 6:
                    ((IRecognizer)this).PushFollow(FollowDataTypeAlias);
                    // Only this branch allows trailing arguments: after ParseAlias, a following 68
                    // starts ParseNumericPairArguments, and otherwise arguments stays null.
                    typeName = ParseAlias();
                    AfterRuleCall(-1, FollowDataTypeAlias);
                    followingStackPointer_--;
                    if (failed) return ret;
                    // argumentsAlternative uses the same optional pattern as the loops, where 2
                    // means skip unless LA(1) is 68.
                    int argumentsAlternative = 2;
                    int next = ((ITokenStream)input).LA(1);
                    AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 68 }, true);
                    if (next == 68)
                    {
                        argumentsAlternative = 1;
                    }
                    else if (parseState == ParseState.Completion)
                    {
                        MarkAlternative(-1, true);
                    }
                    if (argumentsAlternative == 1)
                    {
                        ((IRecognizer)this).PushFollow(FollowDataTypeArguments);
                        arguments = ParseNumericPairArguments();
                        AfterRuleCall(-1, FollowDataTypeArguments);
                        followingStackPointer_--;
                        if (failed) return ret;
                    }
                    break;
            }
            if (backtracking == 0)
            {
                // string.Concat treats null as empty, so with no arguments the result is typeName
                // alone; typeName T with arguments (5) gives T(5), with no space between them.
                ret = string.Concat(typeName, arguments);
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Matches 68, a ParseNumericOperand and 69, then rebuilds the text around the operand, so an
    /// operand text 8 gives "(8)".
    /// </summary>
    public string ParseParenthesizedNumeric()
    {
        string ret = null;
        string value = null;
        try
        {
            Match((ITokenStream)input, 68, FollowParenNumericOpen);
            if (failed) return ret;
            ((IRecognizer)this).PushFollow(FollowParenNumericValue);
            value = ParseNumericOperand();
            AfterRuleCall(-1, FollowParenNumericValue);
            followingStackPointer_--;
            if (failed) return ret;
            Match((ITokenStream)input, 69, FollowParenNumericClose);
            if (failed) return ret;
            if (backtracking == 0)
            {
                ret = string.Concat("(", value, ")");
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Reads 68, then either one or two ParseNumericOperand values separated by 95 or a single
    /// token 86, then 69, and returns "(" + JoinValues(", ", first, second) + ")".
    /// </summary>
    public string ParseNumericPairArguments()
    {
        string ret = null;
        string first = null;
        string second = null;
        try
        {
            Match((ITokenStream)input, 68, FollowPairOpen);
            if (failed) return ret;
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 12, 14, 15, 86 }, true);
            // 12 together with the range 14 to 15 covers exactly ParseNumericOperand's start
            // types; 13 is not accepted here.
            if (next == 12 || (next >= 14 && next <= 15))
            {
                alternative = 1;
            }
            else if (next == 86)
            {
                alternative = 2;
            }
            else
            {
                NoViableAltException nvae = new NoViableAltException("", 77, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(FollowPairFirst);
                    first = ParseNumericOperand();
                    AfterRuleCall(-1, FollowPairFirst);
                    followingStackPointer_--;
                    if (failed) return ret;
                    int secondAlternative = 2;
                    int separator = ((ITokenStream)input).LA(1);
                    AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 95 }, true);
                    if (separator == 95)
                    {
                        secondAlternative = 1;
                    }
                    else if (parseState == ParseState.Completion)
                    {
                        MarkAlternative(-1, true);
                    }
                    // The second operand is optional; without a 95, second stays null and is still
                    // passed to JoinValues.
                    if (secondAlternative == 1)
                    {
                        Match((ITokenStream)input, 95, FollowPairComma);
                        if (failed) return ret;
                        ((IRecognizer)this).PushFollow(FollowPairSecond);
                        second = ParseNumericOperand();
                        AfterRuleCall(-1, FollowPairSecond);
                        followingStackPointer_--;
                        if (failed) return ret;
                    }
                    break;
                case 2:
                    // Token 86 stands alone: its text becomes first, and no second value can
                    // follow it.
                    Match((ITokenStream)input, 86, FollowPairMax);
                    if (failed) return ret;
                    if (backtracking == 0)
                    {
                        first = FromToken(-1);
                    }
                    break;
            }
            Match((ITokenStream)input, 69, FollowPairClose);
            if (failed) return ret;
            if (backtracking == 0)
            {
                // Both values always go to JoinValues, so the null second value in the one-operand
                // and 86 cases is handled there and not here.
                ret = string.Concat("(", BaseParser.JoinValues(", ", new object[] { first, second }), ")");
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Follows the same steps as ParseParenthesizedNumeric and builds the same "(" + operand + ")"
    /// text, differing only in the follow sets it pushes and passes.
    /// </summary>
    public string ParseParenthesizedOperand()
    {
        string ret = null;
        string value = null;
        try
        {
            Match((ITokenStream)input, 68, FollowParenOperandOpen);
            if (failed) return ret;
            ((IRecognizer)this).PushFollow(FollowParenOperandValue);
            value = ParseNumericOperand();
            AfterRuleCall(-1, FollowParenOperandValue);
            followingStackPointer_--;
            if (failed) return ret;
            Match((ITokenStream)input, 69, FollowParenOperandClose);
            if (failed) return ret;
            if (backtracking == 0)
            {
                ret = string.Concat("(", value, ")");
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// A single parenthesized value, either a ParseNumericOperand or token 86, returned as "(" +
    /// value + ")", so an 86 with text t gives "(t)".
    /// </summary>
    public string ParseParenthesizedValue()
    {
        string ret = null;
        string value = null;
        try
        {
            Match((ITokenStream)input, 68, FollowParenValueOpen);
            if (failed) return ret;
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 12, 14, 15, 86 }, true);
            if (next == 12 || (next >= 14 && next <= 15))
            {
                alternative = 1;
            }
            else if (next == 86)
            {
                alternative = 2;
            }
            else
            {
                NoViableAltException nvae = new NoViableAltException("", 78, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(FollowParenValueOperand);
                    value = ParseNumericOperand();
                    AfterRuleCall(-1, FollowParenValueOperand);
                    followingStackPointer_--;
                    if (failed) return ret;
                    break;
                case 2:
                    Match((ITokenStream)input, 86, FollowParenValueMax);
                    if (failed) return ret;
                    if (backtracking == 0)
                    {
                        value = FromToken(-1);
                    }
                    break;
            }
            // This closing match receives ClauseStartSet as its follow set instead of a follow set
            // named for this rule.
            Match((ITokenStream)input, 69, ClauseStartSet);
            if (failed) return ret;
            if (backtracking == 0)
            {
                ret = string.Concat("(", value, ")");
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// For 104 or 105 it returns ParseFloatType's text plus an optional ParseParenthesizedNumeric
    /// size; for 103 it returns that token's text, and no size is allowed.
    /// </summary>
    public string ParseSizedType()
    {
        string ret = null;
        string typeName = null;
        string size = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 103, 104, 105 }, true);
            // 104 and 105 are tested first as a range, 103 is the only other accepted start, and
            // decision 80 covers every other type.
            if (next >= 104 && next <= 105)
            {
                alternative = 1;
            }
            else if (next == 103)
            {
                alternative = 2;
            }
            else
            {
                NoViableAltException nvae = new NoViableAltException("", 80, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    ((IRecognizer)this).PushFollow(FollowSizedTypeFloat);
                    typeName = ParseFloatType();
                    AfterRuleCall(-1, FollowSizedTypeFloat);
                    followingStackPointer_--;
                    if (failed) return ret;
                    int sizeAlternative = 2;
                    int sizeToken = ((ITokenStream)input).LA(1);
                    AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 68 }, true);
                    if (sizeToken == 68)
                    {
                        sizeAlternative = 1;
                    }
                    else if (parseState == ParseState.Completion)
                    {
                        MarkAlternative(-1, true);
                    }
                    // A size is parsed only when LA(1) is 68; otherwise size stays null and adds
                    // nothing to the concatenation.
                    if (sizeAlternative == 1)
                    {
                        ((IRecognizer)this).PushFollow(FollowSizedTypeSize);
                        size = ParseParenthesizedNumeric();
                        AfterRuleCall(-1, FollowSizedTypeSize);
                        followingStackPointer_--;
                        if (failed) return ret;
                    }
                    break;
                case 2:
                    Match((ITokenStream)input, 103, FollowSizedTypeToken);
                    if (failed) return ret;
                    if (backtracking == 0)
                    {
                        typeName = FromToken(-1);
                    }
                    break;
            }
            if (backtracking == 0)
            {
                // With a size operand 8 the result is the float type text followed by "(8)"; the
                // 103 branch yields the token text alone.
                ret = string.Concat(typeName, size);
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }

    /// <summary>
    /// Returns FromToken(-1) for a lone 104, but for 105 followed by 106 it returns the fixed text
    /// "float" instead of either token's text.
    /// </summary>
    public string ParseFloatType()
    {
        string ret = null;
        try
        {
            int alternative = 2;
            int next = ((ITokenStream)input).LA(1);
            AddExpectedTokens(-1, suppressExpectedTokens ? null : new int[] { 104, 105 }, true);
            if (next == 104)
            {
                alternative = 1;
            }
            else if (next == 105)
            {
                alternative = 2;
            }
            else
            {
                NoViableAltException nvae = new NoViableAltException("", 81, 0, (ITokenStream)input);
                MarkAlternative(-1, false);
                RegisterError(nvae);
                return ret;
            }
            switch (alternative)
            {
                case 1:
                    Match((ITokenStream)input, 104, FollowFloatTypeToken);
                    if (failed) return ret;
                    if (backtracking == 0)
                    {
                        ret = FromToken(-1);
                    }
                    break;
                case 2:
                    Match((ITokenStream)input, 105, FollowFloatTypeDouble);
                    if (failed) return ret;
                    // Token 106 is required after 105; if this match fails during backtracking the
                    // rule returns null.
                    Match((ITokenStream)input, 106, FollowFloatTypePrecision);
                    if (failed) return ret;
                    if (backtracking == 0)
                    {
                        ret = "float";
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover((ITokenStream)input, re);
        }
        finally
        {
            if (backtracking == 0 && parseState == ParseState.Completion) completionTracker.Commit(backtracking);
        }
        return ret;
    }
}
