/*
 * Parses delete, update and insert statements and their clauses, and provides the syntactic
 * predicates used to try a sub-rule ahead of time. Each rule matches tokens by numeric type. It
 * picks each optional part from a single lookahead token, and after every sub-rule call it checks
 * the shared Failed flag and returns early when it is set. Sub-rule calls are bracketed by
 * PushFollow and a FollowStackPointer decrement, so error recovery always sees the follow set of
 * the current caller. Tree-building events (BeginStatement, CreateNode, AddNode, EndStatement) are
 * raised only when BacktrackingLevel is zero, because the predicates re-parse input and then
 * rewind it. Every Parse method flushes BacktrackLog in its finally block when it runs at the top
 * level in tracking state.
 */
using System;
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser : BaseParser {
    /// <summary>
    /// Requires token 247 and then a from-target. It then tries, in this fixed order, an optional
    /// parenthesized name (242), sort items (243), a source clause (152), an expression statement
    /// (198) and a bracket list (219). Each optional part is tested exactly once, so the parts must
    /// appear in that order. For example, with 198 followed by 243, the 243 is not consumed here
    /// and is left for the caller. BeginStatement is raised before anything is matched, and
    /// EndStatement is raised only when every part has parsed.
    /// </summary>
    public void ParseDeleteStatement() {
        // The statement kind is announced before the first token is matched, so listeners know the
        // kind before any Table or clause node arrives.
        if (BacktrackingLevel == 0) RaiseEvent(ParserEvent.BeginStatement, new object[]{StatementKind.Delete});
        try {
            try {
                Match(Input, 247, Follow247InDeleteStatement);
                // Failed is the non-throwing failure path used while backtracking; returning at
                // once leaves the follow stack balanced, because nothing has been pushed yet.
                if (Failed) return;
                // Alternative 2 means "skip this part". The value changes to 1 only when the next
                // token is exactly 242.
                int nameAlt = 2;
                int nameLookahead = Input.LA(1);
                // Records 242 as a token that would have been accepted at this point, or records
                // nothing when SkipExpectedTokens is set. The final true marks the part as
                // optional.
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{242}, true);
                if (nameLookahead == 242) {
                    nameAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (nameAlt == 1) {
                    // The follow set is pushed before the sub-rule and popped right after it.
                    // Leaving out the decrement would leave a stale set on the stack for later
                    // error recovery.
                    PushFollow(FollowParenthesizedNameInDeleteStatement);
                    ParseParenthesizedName();
                    RecordFollow(-1, FollowParenthesizedNameInDeleteStatement);
                    FollowStackPointer--;
                    // The Failed check comes after the pop, so the follow stack stays balanced
                    // even when the sub-rule failed.
                    if (Failed) return;
                }
                PushFollow(FollowFromTargetInDeleteStatement);
                // The from-target is required and is parsed without any lookahead test.
                // ParseFromTarget matches 152 itself.
                ParseFromTarget();
                RecordFollow(-1, FollowFromTargetInDeleteStatement);
                FollowStackPointer--;
                if (Failed) return;
                int sortAlt = 2;
                int sortLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{243}, true);
                if (sortLookahead == 243) {
                    sortAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (sortAlt == 1) {
                    PushFollow(FollowSortItemsInDeleteStatement);
                    ParseSortItems();
                    RecordFollow(-1, FollowSortItemsInDeleteStatement);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                int sourceAlt = 2;
                int sourceLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{152}, true);
                // This 152 is checked after the from-target has already consumed its own 152. A
                // second 152 at this point therefore starts the source clause.
                if (sourceLookahead == 152) {
                    sourceAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (sourceAlt == 1) {
                    PushFollow(FollowSourceClauseInDeleteStatement);
                    ParseSourceClause();
                    RecordFollow(-1, FollowSourceClauseInDeleteStatement);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                int conditionAlt = 2;
                int conditionLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{198}, true);
                // Token 198 starts the optional condition, which is parsed by
                // ParseExpressionStatement rather than ParseWhereCondition.
                if (conditionLookahead == 198) {
                    conditionAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (conditionAlt == 1) {
                    PushFollow(FollowExpressionStatementInDeleteStatement);
                    ParseExpressionStatement();
                    RecordFollow(-1, FollowExpressionStatementInDeleteStatement);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                int bracketAlt = 2;
                int bracketLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{219}, true);
                if (bracketLookahead == 219) {
                    bracketAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (bracketAlt == 1) {
                    PushFollow(FollowBracketListInDeleteStatement);
                    ParseBracketList();
                    RecordFollow(-1, FollowBracketListInDeleteStatement);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                // This point is reached only when no early return happened, so a failed statement
                // never raises EndStatement.
                if (BacktrackingLevel == 0) {
                    RaiseEvent(ParserEvent.EndStatement, new object[0]);
                }
            } catch (RecognitionException ex) {
                // ReportError records the error, and Recover then resynchronises the input. The
                // method then returns normally, so the caller keeps parsing after the bad region.
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            // The log is flushed only at the outermost level. Nested speculative attempts are
            // logged by BeginPredicate and EndPredicate in the predicate wrappers instead.
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Matches 152 followed by a name. At the top level it turns that name into a Table node and
    /// adds it.
    /// </summary>
    public void ParseFromTarget() {
        string name = null;
        try {
            try {
                Match(Input, 152, Follow152InFromTarget);
                if (Failed) return;
                PushFollow(FollowNameInFromTarget);
                name = ParseName();
                RecordFollow(-1, FollowNameInFromTarget);
                FollowStackPointer--;
                if (Failed) return;
                if (BacktrackingLevel == 0) {
                    // Do returns the node built by the CreateNode handler from the kind and the
                    // name string. The node is then passed back through AddNode.
                    SqlExpression table = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.Table, name});
                    RaiseEvent(ParserEvent.AddNode, new object[]{NodeKind.Table, table});
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Matches 198 and one expression. The returned expression is discarded and no node events are
    /// raised by this method itself.
    /// </summary>
    public void ParseWhereCondition() {
        try {
            try {
                Match(Input, 198, Follow198InWhereCondition);
                if (Failed) return;
                PushFollow(FollowExpressionInWhereCondition);
                ParseExpression();
                RecordFollow(-1, FollowExpressionInWhereCondition);
                // No Failed check is needed after this pop, because nothing follows the expression
                // in this rule.
                FollowStackPointer--;
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Requires token 248 and an update target. An optional qualifier list follows when the next
    /// token is 255. EndStatement is raised only when all of these have parsed.
    /// </summary>
    public void ParseUpdateStatement() {
        if (BacktrackingLevel == 0) RaiseEvent(ParserEvent.BeginStatement, new object[]{StatementKind.Update});
        try {
            try {
                Match(Input, 248, Follow248InUpdateStatement);
                if (Failed) return;
                PushFollow(FollowUpdateTargetInUpdateStatement);
                ParseUpdateTarget();
                RecordFollow(-1, FollowUpdateTargetInUpdateStatement);
                FollowStackPointer--;
                if (Failed) return;
                // There is one optional tail. Alternative 1 is chosen only when the lookahead is
                // 255, and otherwise the statement ends after the target.
                int alt = 2;
                int lookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{255}, true);
                if (lookahead == 255) {
                    alt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (alt == 1) {
                    PushFollow(FollowQualifierListInUpdateStatement);
                    ParseQualifierList();
                    RecordFollow(-1, FollowQualifierListInUpdateStatement);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                if (BacktrackingLevel == 0) {
                    RaiseEvent(ParserEvent.EndStatement, new object[0]);
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Parses an optional parenthesized name (242), an alias list that yields the table name, a
    /// required set clause, and an optional expression statement (198). The Table node is added
    /// before the set clause is parsed, so its AddNode event comes before any assignment events.
    /// </summary>
    public void ParseUpdateTarget() {
        string name = null;
        try {
            try {
                int nameAlt = 2;
                int nameLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{242}, true);
                if (nameLookahead == 242) {
                    nameAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (nameAlt == 1) {
                    PushFollow(FollowParenthesizedNameInUpdateTarget);
                    ParseParenthesizedName();
                    RecordFollow(-1, FollowParenthesizedNameInUpdateTarget);
                    FollowStackPointer--;
                    if (Failed) return;
                }
                PushFollow(FollowAliasListInUpdateTarget);
                // ParseAliasList supplies the string used as the table name. If the call fails,
                // name stays null, but the return below prevents it from being used.
                name = ParseAliasList();
                RecordFollow(-1, FollowAliasListInUpdateTarget);
                FollowStackPointer--;
                if (Failed) return;
                // The Table node is created between the alias list and the set clause. Moving it
                // after ParseSetClause would change the event order that listeners receive.
                if (BacktrackingLevel == 0) {
                    SqlExpression table = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.Table, name});
                    RaiseEvent(ParserEvent.AddNode, new object[]{NodeKind.Table, table});
                }
                PushFollow(FollowSetClauseInUpdateTarget);
                ParseSetClause();
                RecordFollow(-1, FollowSetClauseInUpdateTarget);
                FollowStackPointer--;
                if (Failed) return;
                int conditionAlt = 2;
                int conditionLookahead = Input.LA(1);
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{198}, true);
                if (conditionLookahead == 198) {
                    conditionAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (conditionAlt == 1) {
                    PushFollow(FollowExpressionStatementInUpdateTarget);
                    ParseExpressionStatement();
                    RecordFollow(-1, FollowExpressionStatementInUpdateTarget);
                    FollowStackPointer--;
                    if (Failed) return;
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Requires token 249 and at least one set item, followed by any number of "95 item" pairs. For
    /// example, "249 a 95 b 95 c" produces three ParseSetItem calls. The loop stops at the first
    /// token that is not 95.
    /// </summary>
    public void ParseSetClause() {
        try {
            try {
                Match(Input, 249, Follow249InSetClause);
                if (Failed) return;
                PushFollow(FollowSetItemInSetClause);
                ParseSetItem();
                RecordFollow(-1, FollowSetItemInSetClause);
                FollowStackPointer--;
                if (Failed) return;
                // Each pass checks a single lookahead for 95. A trailing 95 with no item after it
                // makes ParseSetItem fail, and the method returns with Failed set.
                while (true) {
                    int alt = 2;
                    int lookahead = Input.LA(1);
                    RecordExpected(-1, SkipExpectedTokens ? null : new int[]{95}, true);
                    if (lookahead == 95) {
                        alt = 1;
                    } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                    if (alt != 1) break;
                    Match(Input, 95, Follow95InSetClause);
                    if (Failed) return;
                    // Repeated items use a separate follow set from the first item, so recovery
                    // inside a later item uses the follow set of the loop position.
                    PushFollow(FollowSetItemInSetClause2);
                    ParseSetItem();
                    RecordFollow(-1, FollowSetItemInSetClause2);
                    FollowStackPointer--;
                    if (Failed) return;
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Parses one assignment. The follow set is the only context this method adds around it.
    /// </summary>
    public void ParseSetItem() {
        try {
            try {
                PushFollow(FollowAssignmentInSetItem);
                ParseAssignment();
                RecordFollow(-1, FollowAssignmentInSetItem);
                FollowStackPointer--;
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Parses a prefix term and then a value expression, in that order. Neither result is kept and
    /// no events are raised.
    /// </summary>
    public void ParsePrefixedValue() {
        try {
            try {
                PushFollow(FollowPrefixTermInPrefixedValue);
                ParsePrefixTerm();
                RecordFollow(-1, FollowPrefixTermInPrefixedValue);
                FollowStackPointer--;
                if (Failed) return;
                PushFollow(FollowValueExpressionInPrefixedValue);
                ParseValueExpression();
                RecordFollow(-1, FollowValueExpressionInPrefixedValue);
                FollowStackPointer--;
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Parses a name, token 45 and an expression. At the top level, the name is wrapped as a Column
    /// expression inside an AssignmentTarget node, and the expression is wrapped in an
    /// AssignmentValue node. Each is added as soon as it has parsed.
    /// </summary>
    public void ParseAssignment() {
        string name = null;
        SqlExpression value = null;
        try {
            try {
                PushFollow(FollowNameInAssignment);
                name = ParseName();
                RecordFollow(-1, FollowNameInAssignment);
                FollowStackPointer--;
                if (Failed) return;
                // The target node is added before 45 is matched. If the rest of the assignment
                // fails, a target has already been added with no value after it.
                if (BacktrackingLevel == 0) {
                    // The column expression is built first and then passed as the payload of the
                    // AssignmentTarget node. A listener therefore receives a node that wraps an
                    // expression, not a bare string.
                    SqlExpression column = Do<SqlExpression>(ParserEvent.CreateExpression, new object[]{SqlExpressionType.Column, name});
                    SqlExpression target = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.AssignmentTarget, column});
                    Do<SqlExpression>(ParserEvent.AddNode, new object[]{NodeKind.AssignmentTarget, target});
                }
                Match(Input, 45, Follow45InAssignment);
                if (Failed) return;
                PushFollow(FollowExpressionInAssignment);
                // The expression result is kept here, unlike in ParseWhereCondition, because it
                // becomes the payload of the AssignmentValue node.
                value = ParseExpression();
                RecordFollow(-1, FollowExpressionInAssignment);
                FollowStackPointer--;
                if (Failed) return;
                if (BacktrackingLevel == 0) {
                    SqlExpression valueNode = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.AssignmentValue, value});
                    Do<SqlExpression>(ParserEvent.AddNode, new object[]{NodeKind.AssignmentValue, valueNode});
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Matches a fixed sequence: 250, 68, an expression, 95, a value expression, 95, a value
    /// expression, and 69. Exactly three arguments are accepted. A missing separator or closing 69
    /// makes the match fail, and no events are raised.
    /// </summary>
    public void ParseConditionalFunction() {
        try {
            try {
                Match(Input, 250, Follow250InConditionalFunction);
                if (Failed) return;
                Match(Input, 68, Follow68InConditionalFunction);
                if (Failed) return;
                PushFollow(FollowExpressionInConditionalFunction);
                ParseExpression();
                RecordFollow(-1, FollowExpressionInConditionalFunction);
                FollowStackPointer--;
                if (Failed) return;
                Match(Input, 95, Follow95InConditionalFunction);
                if (Failed) return;
                PushFollow(FollowValueExpressionInConditionalFunction);
                ParseValueExpression();
                RecordFollow(-1, FollowValueExpressionInConditionalFunction);
                FollowStackPointer--;
                if (Failed) return;
                Match(Input, 95, Follow95InConditionalFunction2);
                if (Failed) return;
                PushFollow(FollowValueExpressionInConditionalFunction2);
                ParseValueExpression();
                RecordFollow(-1, FollowValueExpressionInConditionalFunction2);
                FollowStackPointer--;
                if (Failed) return;
                // The closing 69 is the last step. A mismatch here either throws into the catch
                // below or sets Failed, and the method ends either way.
                Match(Input, 69, Follow69InConditionalFunction);
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Accepts the current token only when its type lies in the inclusive range 251–254. For
    /// example, 252 is accepted and 255 is rejected. On acceptance it records an empty expected
    /// set, calls ColumnSetRecovery, and then clears ErrorRecovery and Failed.
    /// </summary>
    public void ParseKeywordChoice() {
        try {
            try {
                // Both bounds are inclusive, so 251 and 254 are accepted. Input.LA(1) is read
                // twice, and both reads see the same token because nothing is consumed in between.
                if (Input.LA(1) >= 251 && Input.LA(1) <= 254) {
                    RecordExpectedSet(1, new TokenSet(new ulong[0]));
                    ColumnSetRecovery();
                    ErrorRecovery = false;
                    Failed = false;
                } else {
                    // The mismatch is created with the Invalid token type rather than a specific
                    // expected type. RaiseMismatch decides whether it is thrown or only marked as
                    // failure. The finally block still runs after this return.
                    MismatchedTokenException mismatch = new MismatchedTokenException(TokenTypes.Invalid, Input);
                    RaiseMismatch(mismatch);
                    return;
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Requires token 256 and a table name, which is added as a Table node. A parenthesized value
    /// list follows. Each step returns early on Failed, so EndStatement is raised only when the
    /// whole statement has parsed.
    /// </summary>
    public void ParseInsertStatement() {
        string name = null;
        if (BacktrackingLevel == 0) RaiseEvent(ParserEvent.BeginStatement, new object[]{StatementKind.Insert});
        try {
            try {
                Match(Input, 256, Follow256InInsertStatement);
                if (Failed) return;
                PushFollow(FollowNameInInsertStatement);
                name = ParseName();
                RecordFollow(-1, FollowNameInInsertStatement);
                FollowStackPointer--;
                if (Failed) return;
                if (BacktrackingLevel == 0) {
                    SqlExpression table = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.Table, name});
                    RaiseEvent(ParserEvent.AddNode, new object[]{NodeKind.Table, table});
                }
                PushFollow(FollowValueListInInsertStatement);
                ParseValueList();
                RecordFollow(-1, FollowValueListInInsertStatement);
                FollowStackPointer--;
                if (Failed) return;
                if (BacktrackingLevel == 0) {
                    RaiseEvent(ParserEvent.EndStatement, new object[0]);
                }
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// Parses 68, an optional first expression, any number of "95 expression" pairs, and a closing
    /// 69. Each expression parsed at the top level becomes its own Value node, in input order. For
    /// example, "68 x 95 y 69" adds the Value nodes for x and then y, and "68 69" adds none.
    /// </summary>
    public void ParseValueList() {
        SqlExpression value = null;
        try {
            try {
                Match(Input, 68, Follow68InValueList);
                if (Failed) return;
                int firstAlt = 2;
                int firstLookahead = Input.LA(1);
                // The candidate set is recorded for diagnostics. The test below decides whether
                // the first expression is present.
                RecordExpected(-1, SkipExpectedTokens ? null : new int[]{6, 12, 14, 15, 16, 17, 27, 30, 33, 34, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92}, true);
                // True when the lookahead is one of the listed single types or lies in one of the
                // inclusive ranges. For example, 15 falls in 14–17 and 85 falls in 80–92, and both
                // start a value. The PredictToken term compares the lookahead with the token that
                // PredictToken returns for its candidate list.
                bool startsValue = firstLookahead == 6
                    || firstLookahead == 12
                    || (firstLookahead >= 14 && firstLookahead <= 17)
                    || firstLookahead == 27
                    || firstLookahead == 30
                    || firstLookahead == 33
                    || firstLookahead == PredictToken(1, new int[]{6, 12, 14, 15, 16, 17, 27, 30, 33, 41, 42, 43, 44, 62, 66, 67, 68, 70, 75, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92})
                    || (firstLookahead >= 41 && firstLookahead <= 44)
                    || firstLookahead == 62
                    || (firstLookahead >= 66 && firstLookahead <= 68)
                    || firstLookahead == 70
                    || firstLookahead == 75
                    || (firstLookahead >= 80 && firstLookahead <= 92);
                if (startsValue) {
                    firstAlt = 1;
                } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                if (firstAlt == 1) {
                    PushFollow(FollowExpressionInValueList);
                    value = ParseExpression();
                    RecordFollow(-1, FollowExpressionInValueList);
                    FollowStackPointer--;
                    if (Failed) return;
                    // The node is created only at the top level. During a predicate run the
                    // expression is parsed for its effect on Failed alone.
                    if (BacktrackingLevel == 0) {
                        SqlExpression valueNode = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.Value, value});
                        Do<SqlExpression>(ParserEvent.AddNode, new object[]{NodeKind.Value, valueNode});
                    }
                }
                // The loop repeats while the next token is 95. Each pass consumes one separator
                // and one expression and adds a Value node.
                while (true) {
                    int alt = 2;
                    int lookahead = Input.LA(1);
                    RecordExpected(-1, SkipExpectedTokens ? null : new int[]{95}, true);
                    if (lookahead == 95) {
                        alt = 1;
                    } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
                    if (alt != 1) break;
                    Match(Input, 95, Follow95InValueList);
                    if (Failed) return;
                    PushFollow(FollowExpressionInValueList2);
                    value = ParseExpression();
                    RecordFollow(-1, FollowExpressionInValueList2);
                    FollowStackPointer--;
                    if (Failed) return;
                    if (BacktrackingLevel == 0) {
                        SqlExpression valueNode = Do<SqlExpression>(ParserEvent.CreateNode, new object[]{NodeKind.Value, value});
                        Do<SqlExpression>(ParserEvent.AddNode, new object[]{NodeKind.Value, valueNode});
                    }
                }
                // The list must end with 69. Anything else at this point is a mismatch, even after
                // a valid run of expressions.
                Match(Input, 69, Follow69InValueList);
            } catch (RecognitionException ex) {
                ReportError(ex);
                Recover(Input, ex);
            }
        } finally {
            if (BacktrackingLevel == 0 && State == ParseState.Tracking) BacktrackLog.Flush(BacktrackingLevel);
        }
    }
    /// <summary>
    /// The fragment methods each run one sub-rule between PushFollow and the pop. They have no
    /// catch and no log flush, so errors and the Failed flag pass up to whoever called them. The
    /// SyntacticPredicateN methods below wrap the numbered fragments.
    /// </summary>
    public void SyntacticPredicate62Fragment() {
        PushFollow(FollowBracketedExpressionInSyntacticPredicate62);
        ParseBracketedExpression();
        RecordFollow(-1, FollowBracketedExpressionInSyntacticPredicate62);
        FollowStackPointer--;
    }
    public void SyntacticPredicate63Fragment() {
        PushFollow(FollowParenthesizedExpressionsInSyntacticPredicate63);
        ParseParenthesizedExpressions();
        RecordFollow(-1, FollowParenthesizedExpressionsInSyntacticPredicate63);
        FollowStackPointer--;
    }
    public void SyntacticPredicate70Fragment() {
        PushFollow(FollowBitwiseExpressionInSyntacticPredicate70);
        ParseBitwiseExpression();
        RecordFollow(-1, FollowBitwiseExpressionInSyntacticPredicate70);
        FollowStackPointer--;
    }
    public void SyntacticPredicate71Fragment() {
        PushFollow(FollowPrimaryExpressionInSyntacticPredicate71);
        ParsePrimaryExpression();
        RecordFollow(-1, FollowPrimaryExpressionInSyntacticPredicate71);
        FollowStackPointer--;
    }
    public void SyntacticPredicate91Fragment() {
        PushFollow(FollowParenthesizedList2InSyntacticPredicate91);
        ParseParenthesizedList2();
        RecordFollow(-1, FollowParenthesizedList2InSyntacticPredicate91);
        FollowStackPointer--;
    }
    public void SyntacticPredicate147Fragment() {
        PushFollow(FollowAtomInSyntacticPredicate147);
        ParseAtom();
        RecordFollow(-1, FollowAtomInSyntacticPredicate147);
        FollowStackPointer--;
    }
    /// <summary>
    /// The function name is required. The parenthesized operand is parsed only when the next token
    /// is 68, so a bare function name is enough for this fragment to succeed.
    /// </summary>
    public void SyntacticPredicate209Fragment() {
        PushFollow(FollowFunctionNameInSyntacticPredicate209);
        ParseFunctionName();
        RecordFollow(-1, FollowFunctionNameInSyntacticPredicate209);
        FollowStackPointer--;
        // If the name failed, the operand is not tried, and Failed stays set for the wrapping
        // predicate to read.
        if (Failed) return;
        int alt = 2;
        int lookahead = Input.LA(1);
        RecordExpected(-1, SkipExpectedTokens ? null : new int[]{68}, true);
        if (lookahead == 68) {
            alt = 1;
        } else if (State == ParseState.Tracking) RecordMismatch(-1, true);
        if (alt == 1) {
            PushFollow(FollowParenthesizedOperandInSyntacticPredicate209);
            ParseParenthesizedOperand();
            RecordFollow(-1, FollowParenthesizedOperandInSyntacticPredicate209);
            FollowStackPointer--;
        }
    }
    /// <summary>
    /// Has the same shape as the numbered fragments: one sub-rule bracketed by a follow-set push
    /// and pop, with failure reported only through Failed or an exception.
    /// </summary>
    public void OperandPredicateFragment() {
        PushFollow(FollowOperandInOperandPredicate);
        ParseOperand();
        RecordFollow(-1, FollowOperandInOperandPredicate);
        FollowStackPointer--;
    }
    public void ConditionPredicateFragment() {
        PushFollow(FollowConditionInConditionPredicate);
        ParseCondition();
        RecordFollow(-1, FollowConditionInConditionPredicate);
        FollowStackPointer--;
    }
    public void LogicalChainPredicateFragment() {
        PushFollow(FollowLogicalChainInLogicalChainPredicate);
        ParseLogicalChain();
        RecordFollow(-1, FollowLogicalChainInLogicalChainPredicate);
        FollowStackPointer--;
    }
    public void ComparisonTailPredicateFragment() {
        PushFollow(FollowComparisonTailInComparisonTailPredicate);
        ParseComparisonTail();
        RecordFollow(-1, FollowComparisonTailInComparisonTailPredicate);
        FollowStackPointer--;
    }
    public void UnaryTailPredicateFragment() {
        PushFollow(FollowUnaryTailInUnaryTailPredicate);
        ParseUnaryTail();
        RecordFollow(-1, FollowUnaryTailInUnaryTailPredicate);
        FollowStackPointer--;
    }
    public void BracketListPredicateFragment() {
        PushFollow(FollowBracketListInBracketListPredicate);
        ParseBracketList();
        RecordFollow(-1, FollowBracketListInBracketListPredicate);
        FollowStackPointer--;
    }
    public void SyntacticPredicate448Fragment() {
        PushFollow(FollowSetExpressionInSyntacticPredicate448);
        ParseSetExpression();
        RecordFollow(-1, FollowSetExpressionInSyntacticPredicate448);
        FollowStackPointer--;
    }
    public void SelectClausePredicateFragment() {
        PushFollow(FollowSelectClause2InSelectClausePredicate);
        ParseSelectClause2();
        RecordFollow(-1, FollowSelectClause2InSelectClausePredicate);
        FollowStackPointer--;
    }
    public void SyntacticPredicate453Fragment() {
        PushFollow(FollowSetExpressionInSyntacticPredicate453);
        ParseSetExpression();
        RecordFollow(-1, FollowSetExpressionInSyntacticPredicate453);
        FollowStackPointer--;
    }
    public void SyntacticPredicate454Fragment() {
        PushFollow(FollowSelectClause2InSyntacticPredicate454);
        ParseSelectClause2();
        RecordFollow(-1, FollowSelectClause2InSyntacticPredicate454);
        FollowStackPointer--;
    }
    /// <summary>
    /// Runs SyntacticPredicate454Fragment speculatively and reports whether it would parse, without
    /// consuming input. Raising BacktrackingLevel suppresses every event and flush inside the
    /// fragment. For example, from the top level the level goes from 0 to 1 while the fragment runs
    /// and back to 0 afterwards.
    /// </summary>
    public bool SyntacticPredicate454() {
        BacktrackingLevel++;
        // The mark records the current input position, so the rewind below can restore it whether
        // the fragment succeeded or not.
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred454", start, BacktrackingLevel);
        try {
            SyntacticPredicate454Fragment();
        } catch (RecognitionException ex) {
            // Any RecognitionException is written to standard error and not rethrown. The result
            // is taken from Failed alone.
            Console.Error.WriteLine("impossible: " + ex);
        }
        // The outcome is read before Failed is cleared. Swapping these two lines would make every
        // predicate report success.
        bool success = !Failed;
        // EndPredicate is called while BacktrackingLevel still has the value passed to
        // BeginPredicate, so the begin and end log entries are at the same level.
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        // Rewinding returns the input to the marked position, so the caller then parses the same
        // tokens again for real.
        Input.Rewind(start);
        BacktrackingLevel--;
        // Failed is cleared so that a failed trial does not make the caller's next Failed check
        // return early.
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol as SyntacticPredicate454: it raises the level, marks the input,
    /// runs the bitwise-expression fragment, reads Failed, rewinds, and restores the level and
    /// flag.
    /// </summary>
    public bool SyntacticPredicate70() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred70", start, BacktrackingLevel);
        try {
            SyntacticPredicate70Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol, speculatively running the primary-expression fragment.
    /// </summary>
    public bool SyntacticPredicate71() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred71", start, BacktrackingLevel);
        try {
            SyntacticPredicate71Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol for the set-expression fragment numbered 453. It tries the same
    /// sub-rule as SyntacticPredicate448, but under its own log name.
    /// </summary>
    public bool SyntacticPredicate453() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred453", start, BacktrackingLevel);
        try {
            SyntacticPredicate453Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol for the set-expression fragment numbered 448. The two log names
    /// keep the entries for the two call sites distinct.
    /// </summary>
    public bool SyntacticPredicate448() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred448", start, BacktrackingLevel);
        try {
            SyntacticPredicate448Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol, speculatively running the atom fragment.
    /// </summary>
    public bool SyntacticPredicate147() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred147", start, BacktrackingLevel);
        try {
            SyntacticPredicate147Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol, speculatively running the ParseParenthesizedList2 fragment.
    /// </summary>
    public bool SyntacticPredicate91() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred91", start, BacktrackingLevel);
        try {
            SyntacticPredicate91Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol, speculatively running the bracketed-expression fragment.
    /// </summary>
    public bool SyntacticPredicate62() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred62", start, BacktrackingLevel);
        try {
            SyntacticPredicate62Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol, speculatively running the parenthesized-expressions fragment.
    /// </summary>
    public bool SyntacticPredicate63() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred63", start, BacktrackingLevel);
        try {
            SyntacticPredicate63Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
    /// <summary>
    /// Follows the same protocol for the function-name fragment. That fragment succeeds with or
    /// without a following parenthesized operand, so this predicate succeeds whenever a function
    /// name parses at the current position.
    /// </summary>
    public bool SyntacticPredicate209() {
        BacktrackingLevel++;
        int start = Input.Mark();
        BacktrackLog.BeginPredicate("synpred209", start, BacktrackingLevel);
        try {
            SyntacticPredicate209Fragment();
        } catch (RecognitionException ex) {
            Console.Error.WriteLine("impossible: " + ex);
        }
        bool success = !Failed;
        BacktrackLog.EndPredicate(Failed, BacktrackingLevel);
        Input.Rewind(start);
        BacktrackingLevel--;
        Failed = false;
        return success;
    }
}
