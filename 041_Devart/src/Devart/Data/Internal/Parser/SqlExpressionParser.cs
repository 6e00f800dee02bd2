/*
 * Recursive-descent rules on the Antlr.Runtime recognizer model read a token stream from Input and
 * choose branches by the one-token lookahead Input.LA(1). Each rule matches its own tokens and
 * calls other rules for nested parts. Every nested call uses the same steps: push a follow set,
 * call the rule, pass the same set to RecordFollow, decrement FollowStackPointer, then return
 * early if Failed is set. A RecognitionException is caught, reported and recovered inside the rule
 * that raised it. Each finally block commits BacktrackLog when BacktrackingLevel is zero and
 * parseState is Collecting. Only ParseAdditive and ParseLogicalChain build nodes, through the
 * CreateNode and AddNode events.
 */
using Devart.Data.Internal.Parser;
using Antlr.Runtime;

using Devart.Data.Expressions;

internal partial class SqlExpressionParser : BaseParser {
    /// <summary>
    /// Reads token 202, then one expression. The node is built only when BacktrackingLevel is zero, after both
    /// reads have returned without h being set.
    /// </summary>
    public void ParseAdditive()
    {
        // Stays null until ParseBracketedExpression returns, and is passed as the only operand to
        // CreateNode.
        Devart.Data.Expressions.SqlExpression add = null;

        try {
            // A failed Match returns at once without a node; the finally block still runs.
            Match(Input, 202, ExpressionEntrySet); if (Failed) { return; }
            ((IRecognizer)this).PushFollow(AddOperatorSet);
            // The follow set is pushed before the call so that recovery inside the nested rule can
            // see which tokens may come after it.
            add = ParseBracketedExpression();
            RecordFollow(-1, AddOperatorSet);
            // FollowStackPointer is decremented after each nested call in this file, so every push made just
            // before a sub-parse is paired with one decrement.
            FollowStackPointer--;
            if (Failed) { return; }
            // The node is built and reported only when BacktrackingLevel is zero. When BacktrackingLevel is non-zero, the
            // expression is still consumed from the stream but no node is created.
            if (BacktrackingLevel == 0) {
                // Do returns the node that the CreateNode handler builds from the kind and
                // operand, and AddNode is then raised with that same node, so creation always
                // comes before the node is added.
                SqlExpression col = Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.Returning, add });
                Raise(ParserEvent.AddNode, new object[] { NodeKind.Returning, col });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            // A finally block runs on every exit, including the early returns after h is checked
            // and the catch path. BacktrackLog.Commit is called only when BacktrackingLevel is zero and parseState equals
            // ParseState.Collecting.
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 203 and one expression, then an optional tail of token 204 or 95 followed by a
    /// second expression. When BacktrackingLevel is zero it builds one node of kind Limit from one
    /// or two operands.
    /// </summary>
    public void ParseLogicalChain()
    {
        // Left operand, from the expression after token 203.
        Devart.Data.Expressions.SqlExpression add = null;

        // Right operand; it stays null when the optional tail is absent, and the branch that
        // builds the node tests for that.
        Devart.Data.Expressions.SqlExpression and = null;

        // This flag is set only when the joining token is 204 and BacktrackingLevel is zero. It decides the
        // operand order of the node built below.
        bool bool_correct = false;

        try {
            Match(Input, 203, AndEntrySet); if (Failed) { return; }
            ((IRecognizer)this).PushFollow(AndOperandSet);
            add = ParseBracketedExpression();
            RecordFollow(-1, AndOperandSet);
            FollowStackPointer--;
            if (Failed) { return; }
            // alt 2 means the tail is skipped; only a lookahead of 95 or 204 selects alt 1.
            int alt = 2;
            int la = Input.LA(1);
            // The candidate tokens for this decision are passed to Expect before the choice is
            // made, or null when SkipExpectations is true.
            Expect(-1, SkipExpectations ? null : new int[] { 95, 204 }, true);
            if (la == 95 || la == 204) {
                alt = 1;
            }
            else if (parseState == ParseState.Collecting) {
                // When the optional tail is skipped while Collecting, the expectations just
                // recorded are cleared with true.
                ClearExpected(-1, true);
            }
            if (alt == 1) {
                int innerAlt = 2;
                // The inner decision looks at the same lookahead again to tell which of the two
                // tail tokens is present.
                int innerLa = Input.LA(1);
                Expect(-1, SkipExpectations ? null : new int[] { 95, 204 }, true);
                if (innerLa == 204) {
                    innerAlt = 1;
                }
                else if (innerLa == 95) {
                    innerAlt = 2;
                }
                else {
                    // The exception is reported directly instead of thrown, so the catch block and
                    // Recover are bypassed; ClearExpected gets false here, unlike the true used
                    // when an optional part is skipped.
                    RecognitionException nvae = new NoViableAltException("", 165, 0, Input);
                    ClearExpected(-1, false);
                    ReportError(nvae);
                    return;
                }
                switch (innerAlt)
                {
                    case 1 :
                        Match(Input, 204, AndKeywordSet);
                        if (Failed) { return; }
                        if (BacktrackingLevel == 0) {
                            // Only the 204 branch sets the flag. The 95 branch leaves it false,
                            // and that changes the operand order below.
                            bool_correct = true;
                        }
                        break;
                    case 2 :
                        Match(Input, 95, OrKeywordSet);
                        if (Failed) { return; }
                        break;
                }
                ((IRecognizer)this).PushFollow(AndRightOperandSet);
                and = ParseBracketedExpression();
                RecordFollow(-1, AndRightOperandSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
            if (BacktrackingLevel == 0) {
                SqlExpression or_expr = null;
                // Worked cases: for 203 e1 204 e2 the flag is true and the node gets (e1, e2); for
                // 203 e1 95 e2 it gets (e2, e1); for 203 e1 with no tail, 'and' is null and the
                // node gets (e1, null).
                if (bool_correct || and == null)
                    or_expr = Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.Limit, add, and });
                else
                    or_expr = Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.Limit, and, add });
                // AddNode is raised with the same kind that was passed to CreateNode.
                Raise(ParserEvent.AddNode, new object[] { NodeKind.Limit, or_expr });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 205 and an operand list, then an optional token 94 with an expression list. It
    /// builds no node and only consumes tokens.
    /// </summary>
    public void ParseComparisonTail()
    {
        try {
            Match(Input, 205, ComparisonEntrySet); if (Failed) { return; }
            ((IRecognizer)this).PushFollow(ComparisonOperandSet2);
            ParseOperandList();
            RecordFollow(-1, ComparisonOperandSet2);
            FollowStackPointer--;
            if (Failed) { return; }
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 94 }, true);
            // Any lookahead other than 94 ends the rule without error, leaving that token for the
            // caller.
            if (la == 94) {
                alt = 1;
            }
            else if (parseState == ParseState.Collecting) {
                ClearExpected(-1, true);
            }
            if (alt == 1) {
                // Token 94 is matched here, before the expression list is parsed.
                Match(Input, 94, ComparisonTailSet2);
                if (Failed) { return; }
                ((IRecognizer)this).PushFollow(ComparisonRightSet);
                ParseExpressionList();
                RecordFollow(-1, ComparisonRightSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Parses one operand, then repeats while the lookahead is 95; for op 95 op 95 op the loop body
    /// runs twice and stops at the first token that is not 95.
    /// </summary>
    public void ParseOperandList()
    {
        try {
            ((IRecognizer)this).PushFollow(OperandListEntrySet);
            ParseOperand();
            RecordFollow(-1, OperandListEntrySet);
            FollowStackPointer--;
            if (Failed) { return; }
            for ( ; ; ) {
                int alt = 2;
                int la = Input.LA(1);
                // Expect runs on every pass, including the last one, which exits; on that pass the
                // recorded expectation is cleared when Collecting.
                Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (parseState == ParseState.Collecting) {
                    ClearExpected(-1, true);
                }
                // The loop ends on any other token without error; the separator is consumed here,
                // not by ParseOperand.
                if (alt != 1) {
                    break;
                }
                Match(Input, 95, OperandListSeparatorSet);
                if (Failed) { return; }
                ((IRecognizer)this).PushFollow(OperandListItemSet);
                ParseOperand();
                RecordFollow(-1, OperandListItemSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts one lookahead token from 82, 84 or 86 through 92, and then parses a parenthesized
    /// list.
    /// </summary>
    public void ParseOperand()
    {
        try {
            int la = Input.LA(1);
            // Nine token kinds are accepted: 82, 84 and the range 86 to 92 inclusive.
            if (la == 82 || la == 84 || (la >= 86 && la <= 92)) {
                // This token is not taken by Match. It goes to RecordFollow with a fixed two-word
                // TokenSet and then to ColumnSetRecovery.
                RecordFollow(1, new TokenSet(new ulong[] { 0UL, 16UL }));
                ColumnSetRecovery();
                // ErrorRecovery and Failed are forced false whatever the two calls above left, so
                // this step never makes the rule return failed.
                base.ErrorRecovery = false;
                base.Failed = false;
            }
            else {
                // The mismatch is reported with an empty default TokenSet and the rule returns
                // without consuming the token.
                RecognitionException mte = new MismatchedSetException(default(TokenSet), Input);
                ReportError(mte);
                return;
            }
            ((IRecognizer)this).PushFollow(OperandEntrySet);
            // Runs only after one of the accepted tokens has been handled.
            ParseParenthesizedList2();
            RecordFollow(-1, OperandEntrySet);
            FollowStackPointer--;
            if (Failed) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 168, then either token 206 alone or token 143 followed by
    /// ParseMultiplicativeOp.
    /// </summary>
    public void ParseUnaryTail()
    {
        try {
            Match(Input, 168, UnaryEntrySet); if (Failed) { return; }
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 143, 206 }, true);
            // A lookahead other than 206 or 143 is a dead end and is reported without throwing.
            if (la == 206) {
                alt = 1;
            }
            else if (la == 143) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 169, 0, Input);
                ClearExpected(-1, false);
                ReportError(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    Match(Input, 206, UnaryNotSet);
                    if (Failed) { return; }
                    break;
                case 2 :
                    Match(Input, 143, UnaryNegateSet);
                    if (Failed) { return; }
                    ((IRecognizer)this).PushFollow(MultiplicativeEntrySet);
                    // Only the 143 branch goes on to a nested rule; the 206 branch ends after its
                    // single token.
                    ParseMultiplicativeOp();
                    RecordFollow(-1, MultiplicativeEntrySet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Dispatches on the lookahead to one of three rules and consumes nothing itself. Each target
    /// rule matches the token that selected it: 207 or 208 in ParseFactorTail, 211 in
    /// ParseCallArguments, 212 in ParseBetween2.
    /// </summary>
    public void ParseMultiplicativeOp()
    {
        try {
            // The initial value is overwritten on every path that reaches the second switch,
            // because the default case returns.
            int alt = 3;
            Expect(-1, SkipExpectations ? null : new int[] { 207, 208, 211, 212 }, true);
            switch (Input.LA(1))
            {
                case 207:
                case 208:
                    alt = 1;
                    break;
                case 211:
                    alt = 2;
                    break;
                case 212:
                    alt = 3;
                    break;
                default:
                    // Any other lookahead ends the rule here; no sub-rule is called.
                    RecognitionException nvae = new NoViableAltException("", 170, 0, Input);
                    ClearExpected(-1, false);
                    ReportError(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).PushFollow(MultiplyOperatorSet);
                    ParseFactorTail();
                    RecordFollow(-1, MultiplyOperatorSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).PushFollow(DivideOperatorSet);
                    ParseCallArguments();
                    RecordFollow(-1, DivideOperatorSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 3 :
                    ((IRecognizer)this).PushFollow(ModuloOperatorSet);
                    ParseBetween2();
                    RecordFollow(-1, ModuloOperatorSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 207 with an optional bracketed list, or token 208 alone, then any number of
    /// comma items while the lookahead is 95.
    /// </summary>
    public void ParseFactorTail()
    {
        try {
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 207, 208 }, true);
            if (la == 207) {
                alt = 1;
            }
            else if (la == 208) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 172, 0, Input);
                ClearExpected(-1, false);
                ReportError(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    Match(Input, 207, CallArgumentsOpenSet);
                    if (Failed) { return; }
                    int optAlt = 2;
                    int optLa = Input.LA(1);
                    Expect(-1, SkipExpectations ? null : new int[] { 68 }, true);
                    // The bracketed list is parsed only when the lookahead is 68; otherwise the
                    // 207 branch ends after one token.
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (parseState == ParseState.Collecting) {
                        ClearExpected(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).PushFollow(CallArgumentSet);
                        ParseBracketedList2();
                        RecordFollow(-1, CallArgumentSet);
                        FollowStackPointer--;
                        if (Failed) { return; }
                    }
                    break;
                case 2 :
                    Match(Input, 208, CallEmptySet);
                    if (Failed) { return; }
                    break;
            }
            // The loop only peeks at token 95; ParseCommaItem matches it, so 207 95 t1 95 t2 runs
            // the loop twice.
            for ( ; ; ) {
                int loopAlt = 2;
                int loopLa = Input.LA(1);
                Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (loopLa == 95) {
                    loopAlt = 1;
                }
                else if (parseState == ParseState.Collecting) {
                    ClearExpected(-1, true);
                }
                // Any token other than 95 ends the loop without error.
                if (loopAlt != 1) {
                    break;
                }
                ((IRecognizer)this).PushFollow(CallSeparatorSet);
                ParseCommaItem();
                RecordFollow(-1, CallSeparatorSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 95 and then one term; the lists in ParseFactorTail use it for each item after
    /// a separator.
    /// </summary>
    public void ParseCommaItem()
    {
        try {
            Match(Input, 95, CommaItemSet);
            if (Failed) { return; }
            ((IRecognizer)this).PushFollow(CommaItemEntrySet);
            ParseTerm();
            RecordFollow(-1, CommaItemEntrySet);
            FollowStackPointer--;
            if (Failed) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Chooses among four shapes: a literal or identifier (134, 214, 215), a null check (216),
    /// token 209 alone, or token 210 with an optional bracketed list.
    /// </summary>
    public void ParseTerm()
    {
        try {
            int alt = 4;
            Expect(-1, SkipExpectations ? null : new int[] { 134, 209, 210, 214, 215, 216 }, true);
            switch (Input.LA(1))
            {
                // These three are exactly the tokens ParseLiteralOrIdentifier dispatches on, so
                // the lookahead is checked again there before it is consumed.
                case 134:
                case 214:
                case 215:
                    alt = 1;
                    break;
                // ParseNullCheck matches 216 itself, so it is not consumed here.
                case 216:
                    alt = 2;
                    break;
                case 209:
                    alt = 3;
                    break;
                case 210:
                    alt = 4;
                    break;
                default:
                    RecognitionException nvae = new NoViableAltException("", 175, 0, Input);
                    ClearExpected(-1, false);
                    ReportError(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).PushFollow(TermLiteralSet);
                    ParseLiteralOrIdentifier();
                    RecordFollow(-1, TermLiteralSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).PushFollow(TermSuffixSet);
                    ParseNullCheck();
                    RecordFollow(-1, TermSuffixSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 3 :
                    // The 209 and 210 branches match their token here rather than in a sub-rule.
                    Match(Input, 209, TermParenSet);
                    if (Failed) { return; }
                    break;
                case 4 :
                    Match(Input, 210, TermBracketSet);
                    if (Failed) { return; }
                    int optAlt = 2;
                    int optLa = Input.LA(1);
                    Expect(-1, SkipExpectations ? null : new int[] { 68 }, true);
                    // As in ParseFactorTail, the list after 210 is parsed only when the lookahead
                    // is 68.
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (parseState == ParseState.Collecting) {
                        ClearExpected(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).PushFollow(TermBracketContentSet);
                        ParseBracketedList2();
                        RecordFollow(-1, TermBracketContentSet);
                        FollowStackPointer--;
                        if (Failed) { return; }
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 211, then zero or more arguments while the lookahead is 95; 211 followed by a
    /// non-95 token is a complete match.
    /// </summary>
    public void ParseCallArguments()
    {
        try {
            Match(Input, 211, CallListSet);
            if (Failed) { return; }
            for ( ; ; ) {
                int alt = 2;
                int la = Input.LA(1);
                Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (parseState == ParseState.Collecting) {
                    ClearExpected(-1, true);
                }
                if (alt != 1) {
                    break;
                }
                ((IRecognizer)this).PushFollow(CallListItemSet);
                // ParseCommaArgument consumes the 95 that the loop only peeked at.
                ParseCommaArgument();
                RecordFollow(-1, CallListItemSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 95 and then one ParseSuffix.
    /// </summary>
    public void ParseCommaArgument()
    {
        try {
            Match(Input, 95, CallListCommaSet);
            if (Failed) { return; }
            ((IRecognizer)this).PushFollow(CallListArgSet);
            ParseSuffix();
            RecordFollow(-1, CallListArgSet);
            FollowStackPointer--;
            if (Failed) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts a literal or identifier (134, 214, 215) or token 209 alone. Unlike ParseTerm, it has
    /// no 210 or 216 branch.
    /// </summary>
    public void ParseSuffix()
    {
        try {
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 134, 209, 214, 215 }, true);
            // 214 and 215 are tested as a range, the same two tokens listed in the Expect set.
            if (la == 134 || (la >= 214 && la <= 215)) {
                alt = 1;
            }
            else if (la == 209) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 177, 0, Input);
                ClearExpected(-1, false);
                ReportError(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).PushFollow(SuffixLiteralSet);
                    ParseLiteralOrIdentifier();
                    RecordFollow(-1, SuffixLiteralSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 2 :
                    Match(Input, 209, SuffixParenSet);
                    if (Failed) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 212, an optional bracketed list when the lookahead is 68, then any number of
    /// comma operands while the lookahead is 95.
    /// </summary>
    public void ParseBetween2()
    {
        try {
            Match(Input, 212, BetweenEntrySet); if (Failed) { return; }
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 68 }, true);
            if (la == 68) {
                alt = 1;
            }
            else if (parseState == ParseState.Collecting) {
                ClearExpected(-1, true);
            }
            if (alt == 1) {
                ((IRecognizer)this).PushFollow(BetweenLowerSet);
                ParseBracketedList2();
                RecordFollow(-1, BetweenLowerSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
            // The loop runs whether or not the optional list was present, so 212 95 x is accepted.
            for ( ; ; ) {
                int loopAlt = 2;
                int loopLa = Input.LA(1);
                Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (loopLa == 95) {
                    loopAlt = 1;
                }
                else if (parseState == ParseState.Collecting) {
                    ClearExpected(-1, true);
                }
                if (loopAlt != 1) {
                    break;
                }
                ((IRecognizer)this).PushFollow(BetweenSeparatorSet);
                ParseCommaOperand();
                RecordFollow(-1, BetweenSeparatorSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 95 and then one ParsePrimarySuffix.
    /// </summary>
    public void ParseCommaOperand()
    {
        try {
            Match(Input, 95, BetweenUpperEntrySet);
            if (Failed) { return; }
            ((IRecognizer)this).PushFollow(BetweenUpperSet);
            ParsePrimarySuffix();
            RecordFollow(-1, BetweenUpperSet);
            FollowStackPointer--;
            if (Failed) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Accepts a literal or identifier (134, 214, 215) or a null check that starts with 216. It
    /// shares the first branch with ParseSuffix and ParseTerm.
    /// </summary>
    public void ParsePrimarySuffix()
    {
        try {
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 134, 214, 215, 216 }, true);
            if (la == 134 || (la >= 214 && la <= 215)) {
                alt = 1;
            }
            else if (la == 216) {
                // ParseNullCheck matches the 216 that selected this branch.
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 180, 0, Input);
                ClearExpected(-1, false);
                ReportError(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).PushFollow(PrimarySuffixLiteralSet);
                    ParseLiteralOrIdentifier();
                    RecordFollow(-1, PrimarySuffixLiteralSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).PushFollow(PrimarySuffixSubSet);
                    ParseNullCheck();
                    RecordFollow(-1, PrimarySuffixSubSet);
                    FollowStackPointer--;
                    if (Failed) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Consumes 134 followed by 213 as a two-token pair, 214 alone, or 215 with an optional
    /// bracketed list.
    /// </summary>
    public void ParseLiteralOrIdentifier()
    {
        try {
            int alt = 3;
            Expect(-1, SkipExpectations ? null : new int[] { 134, 214, 215 }, true);
            switch (Input.LA(1))
            {
                case 134:
                    alt = 1;
                    break;
                case 214:
                    alt = 2;
                    break;
                case 215:
                    alt = 3;
                    break;
                default:
                    RecognitionException nvae = new NoViableAltException("", 182, 0, Input);
                    ClearExpected(-1, false);
                    ReportError(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    Match(Input, 134, IdentifierSet);
                    if (Failed) { return; }
                    // After 134, token 213 is required: 134 213 consumes two tokens, while 134
                    // followed by anything else fails at this Match.
                    Match(Input, 213, IdentifierDotSet);
                    if (Failed) { return; }
                    break;
                case 2 :
                    Match(Input, 214, StringLiteralSet);
                    if (Failed) { return; }
                    break;
                case 3 :
                    Match(Input, 215, NumberLiteralSet);
                    if (Failed) { return; }
                    int optAlt = 2;
                    int optLa = Input.LA(1);
                    Expect(-1, SkipExpectations ? null : new int[] { 68 }, true);
                    // Only token 215 may take a following list, and only when the lookahead is 68.
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (parseState == ParseState.Collecting) {
                        ClearExpected(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).PushFollow(ParenthesizedSet);
                        ParseBracketedList2();
                        RecordFollow(-1, ParenthesizedSet);
                        FollowStackPointer--;
                        if (Failed) { return; }
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches token 216, then an optional token 217 or 218.
    /// </summary>
    public void ParseNullCheck()
    {
        try {
            Match(Input, 216, NullCheckSet); if (Failed) { return; }
            int alt = 2;
            int la = Input.LA(1);
            Expect(-1, SkipExpectations ? null : new int[] { 217, 218 }, true);
            if (la >= 217 && la <= 218) {
                alt = 1;
            }
            else if (parseState == ParseState.Collecting) {
                ClearExpected(-1, true);
            }
            if (alt == 1) {
                // Checks the same range as the decision above, so alt 1 leads here only with 217
                // or 218 as the lookahead.
                if ( Input.LA(1) >= 217 && Input.LA(1) <= 218 ) {
                    // As in ParseOperand, the optional token goes through RecordFollow, this time
                    // with an empty TokenSet, and ColumnSetRecovery instead of Match; Failed is
                    // then forced false.
                    RecordFollow(1, new TokenSet(new ulong[0]));
                    ColumnSetRecovery();
                    base.ErrorRecovery = false;
                    base.Failed = false;
                }
                else {
                    RecognitionException mte = new MismatchedSetException(default(TokenSet), Input);
                    ReportError(mte);
                    return;
                }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

    /// <summary>
    /// Matches 219 and 68, one or more statements separated by 95, then 69; for example 219 68 s 95
    /// s 69 parses two statements.
    /// </summary>
    public void ParseBracketList()
    {
        try {
            Match(Input, 219, ListEntrySet);
            if (Failed) { return; }
            // Token 68 is required here, unlike the rules that treat a 68-led list as optional.
            Match(Input, 68, ListOpenSet);
            if (Failed) { return; }
            ((IRecognizer)this).PushFollow(ListItemEntrySet);
            ParseStatement();
            RecordFollow(-1, ListItemEntrySet);
            FollowStackPointer--;
            if (Failed) { return; }
            for ( ; ; ) {
                int alt = 2;
                int la = Input.LA(1);
                Expect(-1, SkipExpectations ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (parseState == ParseState.Collecting) {
                    ClearExpected(-1, true);
                }
                // The loop exits on any token other than 95, and the closing Match then requires
                // 69, so a missing separator shows up as a mismatch at 69.
                if (alt != 1) {
                    break;
                }
                Match(Input, 95, ListSeparatorSet);
                if (Failed) { return; }
                ((IRecognizer)this).PushFollow(ListItemSet);
                ParseStatement();
                RecordFollow(-1, ListItemSet);
                FollowStackPointer--;
                if (Failed) { return; }
            }
            // A failed match on 69 returns without raising; the finally block still runs.
            Match(Input, 69, ListCloseSet);
            if (Failed) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).ReportError(re);
            ((IRecognizer)this).Recover(Input, re);
        }
        finally
        {
            if (BacktrackingLevel == 0 && parseState == ParseState.Collecting) BacktrackLog.Commit(BacktrackingLevel);
        }
    }

}
