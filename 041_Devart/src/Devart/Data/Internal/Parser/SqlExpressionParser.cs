using Devart.Data.Internal.Parser;
using Antlr.Runtime;

using Devart.Data.Expressions;

internal partial class SqlExpressionParser : BaseParser {
    /// <summary>
    /// Reads token 202, then one expression. The node is built only when aqe is zero, after both
    /// reads have returned without h being set.
    /// </summary>
    public void ParseAdditive()
    {
        Devart.Data.Expressions.SqlExpression add = null;

        try {
            // Token 202 must come first. If h is set after matching it, the method returns before
            // any operand is read or any node is built.
            b(ari, 202, ExpressionEntrySet); if (h) { return; }
            ((IRecognizer)this).a(AddOperatorSet);
            add = b5();
            a(-1, AddOperatorSet);
            // aqg is decremented after each nested call in this file, so every push made just
            // before a sub-parse is paired with one decrement.
            aqg--;
            if (h) { return; }
            // The node is built and reported only when aqe is zero. When aqe is non-zero, the
            // expression is still consumed from the stream but no node is created.
            if (aqe == 0) {
                SqlExpression col = Do<SqlExpression>(ParserEvent.d, new object[] { NodeKind.e, add });
                a(ParserEvent.h, new object[] { NodeKind.e, col });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            // A finally block runs on every exit, including the early returns after h is checked
            // and the catch path. aps.b is called only when aqe is zero and apr equals
            // ParseState.a.
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Reads token 203 and a left expression. An optional second expression follows, joined by
    /// token 204 or token 95, and the two are combined into one NodeKind.i node.
    /// </summary>
    public void ParseLogicalChain()
    {
        Devart.Data.Expressions.SqlExpression add = null;

        Devart.Data.Expressions.SqlExpression and = null;

        // This flag is set only when the joining token is 204 and aqe is zero. It decides the
        // operand order of the node built below.
        bool bool_correct = false;

        try {
            b(ari, 203, AndEntrySet); if (h) { return; }
            ((IRecognizer)this).a(AndOperandSet);
            add = b5();
            a(-1, AndOperandSet);
            aqg--;
            if (h) { return; }
            // alt starts at 2, which means "no joining token". If the next token is neither 95 nor
            // 204, the right operand stays null and only the left expression is used.
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 95, 204 }, true);
            if (la == 95 || la == 204) {
                alt = 1;
            }
            else if (apr == ParseState.a) {
                b(-1, true);
            }
            if (alt == 1) {
                // The lookahead is read again here. Any token other than 204 or 95 raises
                // NoViableAltException with decision 165, and the method returns without building
                // a node.
                int innerAlt = 2;
                int innerLa = ari.a(1);
                a(-1, apt ? null : new int[] { 95, 204 }, true);
                if (innerLa == 204) {
                    innerAlt = 1;
                }
                else if (innerLa == 95) {
                    innerAlt = 2;
                }
                else {
                    RecognitionException nvae = new NoViableAltException("", 165, 0, ari);
                    b(-1, false);
                    b(nvae);
                    return;
                }
                switch (innerAlt)
                {
                    case 1 :
                        b(ari, 204, AndKeywordSet);
                        if (h) { return; }
                        if (aqe == 0) {
                            bool_correct = true;
                        }
                        break;
                    case 2 :
                        b(ari, 95, OrKeywordSet);
                        if (h) { return; }
                        break;
                }
                ((IRecognizer)this).a(AndRightOperandSet);
                and = b5();
                a(-1, AndRightOperandSet);
                aqg--;
                if (h) { return; }
            }
            // Operand order depends on which token joined the operands. With 204, or with no right
            // operand, the left operand comes first, giving (add, and). With 95, the order is
            // swapped to (and, add). For example, if the left expression is x and the right is y
            // joined by 95, the node receives (y, x).
            if (aqe == 0) {
                SqlExpression or_expr = null;
                // When no joining token was read, and stays null. The node is then built with
                // (add, null).
                if (bool_correct || and == null)
                    or_expr = Do<SqlExpression>(ParserEvent.d, new object[] { NodeKind.i, add, and });
                else
                    or_expr = Do<SqlExpression>(ParserEvent.d, new object[] { NodeKind.i, and, add });
                a(ParserEvent.h, new object[] { NodeKind.i, or_expr });
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 205, then an operand list, then an optional tail made of token 94 followed by an
    /// expression list. If the next token is not 94, the tail is skipped and nothing more is
    /// consumed.
    /// </summary>
    public void ParseComparisonTail()
    {
        try {
            b(ari, 205, ComparisonEntrySet); if (h) { return; }
            ((IRecognizer)this).a(ComparisonOperandSet2);
            ParseOperandList();
            a(-1, ComparisonOperandSet2);
            aqg--;
            if (h) { return; }
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 94 }, true);
            if (la == 94) {
                alt = 1;
            }
            else if (apr == ParseState.a) {
                b(-1, true);
            }
            if (alt == 1) {
                b(ari, 94, ComparisonTailSet2);
                if (h) { return; }
                ((IRecognizer)this).a(ComparisonRightSet);
                ParseExpressionList();
                a(-1, ComparisonRightSet);
                aqg--;
                if (h) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// One or more operands separated by token 95. Items are read in a loop until the next token is
    /// not 95, so three operands consume exactly two separator tokens.
    /// </summary>
    public void ParseOperandList()
    {
        try {
            ((IRecognizer)this).a(OperandListEntrySet);
            ParseOperand();
            a(-1, OperandListEntrySet);
            aqg--;
            if (h) { return; }
            // The loop exits at the first token that is not 95. A trailing 95 is therefore taken
            // as a separator, and an operand is then required after it.
            for ( ; ; ) {
                int alt = 2;
                int la = ari.a(1);
                a(-1, apt ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (apr == ParseState.a) {
                    b(-1, true);
                }
                if (alt != 1) {
                    break;
                }
                b(ari, 95, OperandListSeparatorSet);
                if (h) { return; }
                ((IRecognizer)this).a(OperandListItemSet);
                ParseOperand();
                a(-1, OperandListItemSet);
                aqg--;
                if (h) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// The operand must start with token 82, 84 or any token from 86 to 92 inclusive, which is nine
    /// accepted values in all. Anything else raises MismatchedTokenException and returns before the
    /// parenthesized list is read.
    /// </summary>
    public void ParseOperand()
    {
        try {
            int la = ari.a(1);
            if (la == 82 || la == 84 || (la >= 86 && la <= 92)) {
                a(1, new TokenSet(new ulong[] { 0UL, 16UL }));
                // The leading token is consumed here and the g and h flags are cleared. Only after
                // that is the parenthesized list parsed.
                gi();
                base.g = false;
                base.h = false;
            }
            else {
                RecognitionException mte = new MismatchedSetException(default(TokenSet), ari);
                b(mte);
                return;
            }
            ((IRecognizer)this).a(OperandEntrySet);
            ParseParenthesizedList2();
            a(-1, OperandEntrySet);
            aqg--;
            if (h) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 168 comes first, then a branch. Token 206 alone ends the rule. Token 143 must be
    /// followed by a multiplicative operator part. Any other token raises NoViableAltException with
    /// decision 169.
    /// </summary>
    public void ParseUnaryTail()
    {
        try {
            b(ari, 168, UnaryEntrySet); if (h) { return; }
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 143, 206 }, true);
            if (la == 206) {
                alt = 1;
            }
            else if (la == 143) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 169, 0, ari);
                b(-1, false);
                b(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    b(ari, 206, UnaryNotSet);
                    if (h) { return; }
                    break;
                case 2 :
                    b(ari, 143, UnaryNegateSet);
                    if (h) { return; }
                    ((IRecognizer)this).a(MultiplicativeEntrySet);
                    ParseMultiplicativeOp();
                    a(-1, MultiplicativeEntrySet);
                    aqg--;
                    if (h) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// A dispatch on one token of lookahead. Tokens 207 and 208 go to the factor tail, 211 to call
    /// arguments, and 212 to ParseBetween2. Every other token raises NoViableAltException with
    /// decision 170.
    /// </summary>
    public void ParseMultiplicativeOp()
    {
        try {
            // The initial value 3 is always overwritten or left behind by the return in the
            // default case, so it never selects a branch by itself.
            int alt = 3;
            a(-1, apt ? null : new int[] { 207, 208, 211, 212 }, true);
            switch (ari.a(1))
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
                    RecognitionException nvae = new NoViableAltException("", 170, 0, ari);
                    b(-1, false);
                    b(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).a(MultiplyOperatorSet);
                    ParseFactorTail();
                    a(-1, MultiplyOperatorSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).a(DivideOperatorSet);
                    ParseCallArguments();
                    a(-1, DivideOperatorSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 3 :
                    ((IRecognizer)this).a(ModuloOperatorSet);
                    ParseBetween2();
                    a(-1, ModuloOperatorSet);
                    aqg--;
                    if (h) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 207 may be followed by an optional bracketed list that starts at token 68. Token 208
    /// stands alone. After either one, any number of items are read, each introduced by token 95.
    /// </summary>
    public void ParseFactorTail()
    {
        try {
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 207, 208 }, true);
            if (la == 207) {
                alt = 1;
            }
            else if (la == 208) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 172, 0, ari);
                b(-1, false);
                b(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    b(ari, 207, CallArgumentsOpenSet);
                    if (h) { return; }
                    // The bracketed list is optional. It is parsed only when the token right after
                    // 207 is 68.
                    int optAlt = 2;
                    int optLa = ari.a(1);
                    a(-1, apt ? null : new int[] { 68 }, true);
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (apr == ParseState.a) {
                        b(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).a(CallArgumentSet);
                        ParseBracketedList2();
                        a(-1, CallArgumentSet);
                        aqg--;
                        if (h) { return; }
                    }
                    break;
                case 2 :
                    b(ari, 208, CallEmptySet);
                    if (h) { return; }
                    break;
            }
            // The loop only looks at token 95 here. The separator itself is consumed inside
            // ParseCommaItem, not in this loop.
            for ( ; ; ) {
                int loopAlt = 2;
                int loopLa = ari.a(1);
                a(-1, apt ? null : new int[] { 95 }, true);
                if (loopLa == 95) {
                    loopAlt = 1;
                }
                else if (apr == ParseState.a) {
                    b(-1, true);
                }
                if (loopAlt != 1) {
                    break;
                }
                ((IRecognizer)this).a(CallSeparatorSet);
                ParseCommaItem();
                a(-1, CallSeparatorSet);
                aqg--;
                if (h) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Consumes token 95 and then one term. Callers check for 95 before calling, so the separator
    /// is matched only once.
    /// </summary>
    public void ParseCommaItem()
    {
        try {
            b(ari, 95, CommaItemSet);
            if (h) { return; }
            ((IRecognizer)this).a(CommaItemEntrySet);
            ParseTerm();
            a(-1, CommaItemEntrySet);
            aqg--;
            if (h) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Tokens 134, 214 and 215 lead to a literal or identifier, and 216 to a null check. 209 is a
    /// single token. 210 may be followed by an optional bracketed list starting at 68. Anything
    /// else raises NoViableAltException with decision 175.
    /// </summary>
    public void ParseTerm()
    {
        try {
            int alt = 4;
            a(-1, apt ? null : new int[] { 134, 209, 210, 214, 215, 216 }, true);
            switch (ari.a(1))
            {
                case 134:
                case 214:
                case 215:
                    alt = 1;
                    break;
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
                    RecognitionException nvae = new NoViableAltException("", 175, 0, ari);
                    b(-1, false);
                    b(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).a(TermLiteralSet);
                    ParseLiteralOrIdentifier();
                    a(-1, TermLiteralSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).a(TermSuffixSet);
                    ParseNullCheck();
                    a(-1, TermSuffixSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 3 :
                    b(ari, 209, TermParenSet);
                    if (h) { return; }
                    break;
                case 4 :
                    b(ari, 210, TermBracketSet);
                    if (h) { return; }
                    int optAlt = 2;
                    int optLa = ari.a(1);
                    a(-1, apt ? null : new int[] { 68 }, true);
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (apr == ParseState.a) {
                        b(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).a(TermBracketContentSet);
                        ParseBracketedList2();
                        a(-1, TermBracketContentSet);
                        aqg--;
                        if (h) { return; }
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 211 followed by zero or more arguments, each starting with 95. A bare 211 with no
    /// arguments is accepted.
    /// </summary>
    public void ParseCallArguments()
    {
        try {
            b(ari, 211, CallListSet);
            if (h) { return; }
            for ( ; ; ) {
                int alt = 2;
                int la = ari.a(1);
                a(-1, apt ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (apr == ParseState.a) {
                    b(-1, true);
                }
                if (alt != 1) {
                    break;
                }
                ((IRecognizer)this).a(CallListItemSet);
                ParseCommaArgument();
                a(-1, CallListItemSet);
                aqg--;
                if (h) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Consumes token 95 and then one suffix. The caller's loop has already confirmed that the next
    /// token is 95.
    /// </summary>
    public void ParseCommaArgument()
    {
        try {
            b(ari, 95, CallListCommaSet);
            if (h) { return; }
            ((IRecognizer)this).a(CallListArgSet);
            ParseSuffix();
            a(-1, CallListArgSet);
            aqg--;
            if (h) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    public void ParseSuffix()
    {
        try {
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 134, 209, 214, 215 }, true);
            // The range 214 to 215 covers exactly the two tokens 214 and 215. Together with 134,
            // these are the tokens that start a literal or identifier.
            if (la == 134 || (la >= 214 && la <= 215)) {
                alt = 1;
            }
            else if (la == 209) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 177, 0, ari);
                b(-1, false);
                b(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).a(SuffixLiteralSet);
                    ParseLiteralOrIdentifier();
                    a(-1, SuffixLiteralSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 2 :
                    b(ari, 209, SuffixParenSet);
                    if (h) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 212, then an optional bracketed list that is parsed only when the next token is 68.
    /// Any number of operands introduced by 95 may follow, and zero is allowed.
    /// </summary>
    public void ParseBetween2()
    {
        try {
            b(ari, 212, BetweenEntrySet); if (h) { return; }
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 68 }, true);
            if (la == 68) {
                alt = 1;
            }
            else if (apr == ParseState.a) {
                b(-1, true);
            }
            if (alt == 1) {
                ((IRecognizer)this).a(BetweenLowerSet);
                ParseBracketedList2();
                a(-1, BetweenLowerSet);
                aqg--;
                if (h) { return; }
            }
            for ( ; ; ) {
                int loopAlt = 2;
                int loopLa = ari.a(1);
                a(-1, apt ? null : new int[] { 95 }, true);
                if (loopLa == 95) {
                    loopAlt = 1;
                }
                else if (apr == ParseState.a) {
                    b(-1, true);
                }
                if (loopAlt != 1) {
                    break;
                }
                ((IRecognizer)this).a(BetweenSeparatorSet);
                ParseCommaOperand();
                a(-1, BetweenSeparatorSet);
                aqg--;
                if (h) { return; }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Consumes token 95 and then one primary suffix. The separator is matched here and not by the
    /// calling loop.
    /// </summary>
    public void ParseCommaOperand()
    {
        try {
            b(ari, 95, BetweenUpperEntrySet);
            if (h) { return; }
            ((IRecognizer)this).a(BetweenUpperSet);
            ParsePrimarySuffix();
            a(-1, BetweenUpperSet);
            aqg--;
            if (h) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Unlike ParseSuffix, token 216 is accepted here and leads to a null check, while token 209 is
    /// rejected with decision 180.
    /// </summary>
    public void ParsePrimarySuffix()
    {
        try {
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 134, 214, 215, 216 }, true);
            if (la == 134 || (la >= 214 && la <= 215)) {
                alt = 1;
            }
            else if (la == 216) {
                alt = 2;
            }
            else {
                RecognitionException nvae = new NoViableAltException("", 180, 0, ari);
                b(-1, false);
                b(nvae);
                return;
            }
            switch (alt)
            {
                case 1 :
                    ((IRecognizer)this).a(PrimarySuffixLiteralSet);
                    ParseLiteralOrIdentifier();
                    a(-1, PrimarySuffixLiteralSet);
                    aqg--;
                    if (h) { return; }
                    break;
                case 2 :
                    ((IRecognizer)this).a(PrimarySuffixSubSet);
                    ParseNullCheck();
                    a(-1, PrimarySuffixSubSet);
                    aqg--;
                    if (h) { return; }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 134 must be followed by token 213, so an identifier here is never accepted alone.
    /// Token 214 stands alone. Token 215 may be followed by a bracketed list starting at 68.
    /// </summary>
    public void ParseLiteralOrIdentifier()
    {
        try {
            int alt = 3;
            a(-1, apt ? null : new int[] { 134, 214, 215 }, true);
            switch (ari.a(1))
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
                    RecognitionException nvae = new NoViableAltException("", 182, 0, ari);
                    b(-1, false);
                    b(nvae);
                    return;
            }
            switch (alt)
            {
                case 1 :
                    b(ari, 134, IdentifierSet);
                    if (h) { return; }
                    b(ari, 213, IdentifierDotSet);
                    if (h) { return; }
                    break;
                case 2 :
                    b(ari, 214, StringLiteralSet);
                    if (h) { return; }
                    break;
                case 3 :
                    b(ari, 215, NumberLiteralSet);
                    if (h) { return; }
                    int optAlt = 2;
                    int optLa = ari.a(1);
                    a(-1, apt ? null : new int[] { 68 }, true);
                    if (optLa == 68) {
                        optAlt = 1;
                    }
                    else if (apr == ParseState.a) {
                        b(-1, true);
                    }
                    if (optAlt == 1) {
                        ((IRecognizer)this).a(ParenthesizedSet);
                        ParseBracketedList2();
                        a(-1, ParenthesizedSet);
                        aqg--;
                        if (h) { return; }
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 216, optionally followed by one token in the range 217 to 218. If any other token
    /// follows, nothing more is consumed and the rule ends without an error.
    /// </summary>
    public void ParseNullCheck()
    {
        try {
            b(ari, 216, NullCheckSet); if (h) { return; }
            int alt = 2;
            int la = ari.a(1);
            a(-1, apt ? null : new int[] { 217, 218 }, true);
            if (la >= 217 && la <= 218) {
                alt = 1;
            }
            else if (apr == ParseState.a) {
                b(-1, true);
            }
            if (alt == 1) {
                // The lookahead is checked again before consuming. The MismatchedTokenException
                // branch is reached only if the token here is outside 217 to 218.
                if ( ari.a(1) >= 217 && ari.a(1) <= 218 ) {
                    a(1, new TokenSet(new ulong[0]));
                    gi();
                    base.g = false;
                    base.h = false;
                }
                else {
                    RecognitionException mte = new MismatchedSetException(default(TokenSet), ari);
                    b(mte);
                    return;
                }
            }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

    /// <summary>
    /// Token 219, then token 68, then one or more statements separated by 95, and finally token 69.
    /// An empty list between 68 and 69 does not match, because the first statement is read before
    /// the loop starts.
    /// </summary>
    public void ParseBracketList()
    {
        try {
            b(ari, 219, ListEntrySet);
            if (h) { return; }
            b(ari, 68, ListOpenSet);
            if (h) { return; }
            ((IRecognizer)this).a(ListItemEntrySet);
            ParseStatement();
            a(-1, ListItemEntrySet);
            aqg--;
            if (h) { return; }
            for ( ; ; ) {
                int alt = 2;
                int la = ari.a(1);
                a(-1, apt ? null : new int[] { 95 }, true);
                if (la == 95) {
                    alt = 1;
                }
                else if (apr == ParseState.a) {
                    b(-1, true);
                }
                if (alt != 1) {
                    break;
                }
                b(ari, 95, ListSeparatorSet);
                if (h) { return; }
                ((IRecognizer)this).a(ListItemSet);
                ParseStatement();
                a(-1, ListItemSet);
                aqg--;
                if (h) { return; }
            }
            // The closing token 69 is matched only after the separator loop has ended. A 95
            // directly before 69 therefore requires one more statement to follow it.
            b(ari, 69, ListCloseSet);
            if (h) { return; }
        }
        catch (RecognitionException re)
        {
            ((IRecognizer)this).c(re);
            ((IRecognizer)this).a(ari, re);
        }
        finally
        {
            if (aqe == 0 && apr == ParseState.a) aps.b(aqe);
        }
    }

}
