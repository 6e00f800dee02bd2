/*
 * Runs speculative trial parses of a condition and resolves one parser prediction state that needs
 * such a trial. Each Test*Alternative method raises the shared BacktrackingLevel, marks the token
 * stream, runs ParseCondition, then rewinds and clears base.Failed. The caller learns whether a
 * condition would match here without any tokens being consumed. The seven methods differ only in
 * the label they pass to BacktrackLog. InitializeState creates the ParserState and attaches
 * ComputeSpecialTransition as its special-transition handler, which picks alternative 4 or 2 in
 * state 0 from a similar trial.
 */
using System;
using Devart.Data.Internal.Parser;
using Antlr.Runtime;

internal partial class SqlExpressionParser : BaseParser {

#region Syntactic predicates

    public bool TestFirstAlternative() {
        // The depth counter must be raised before the rule runs: while it is above zero, a failed
        // match sets base.Failed instead of throwing, which is what lets this method return false.
        BacktrackingLevel++;
        // The mark is taken after the level is raised, so the logged level of this trial is one
        // above the caller's.
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred260", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            // This catch covers a RecognitionException that still escapes while backtracking; the
            // failure state is then whatever base.Failed holds.
            Console.Error.WriteLine("impossible: "+re);
        }
        // The result must be read here, before base.Failed is cleared below, or every trial would
        // report success.
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        // Clearing the flag keeps this trial's failure from leaking into the caller's parse after
        // the rewind.
        base.Failed = false;
        return success;
    }

    /// <summary>
    /// Same trial as TestFirstAlternative, with only the BacktrackLog label changed.
    /// </summary>
    public bool TestSecondAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred210", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

    public bool TestThirdAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred257", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

    public bool TestFourthAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred256", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

    public bool TestFifthAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred449", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

    public bool TestSixthAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred259", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

    /// <summary>
    /// Same trial again under its own label; like the others, it leaves the input position and
    /// BacktrackingLevel as they were on entry.
    /// </summary>
    public bool TestSeventhAlternative() {
        BacktrackingLevel++;
        int start = ((ITokenStream)Input).Mark();
        BacktrackLog.BeginPredicate("synpred258", start, BacktrackingLevel);
        try {
            ParseCondition();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.Failed;
        BacktrackLog.EndPredicate(base.Failed, BacktrackingLevel);
        ((ITokenStream)Input).Rewind(start);
        BacktrackingLevel--;
        base.Failed = false;
        return success;
    }

#endregion

    /// <summary>
    /// The handler attached here lets the DFA in ParserState call back into
    /// ComputeSpecialTransition when it reaches a state it cannot resolve from tables alone.
    /// </summary>
    private void InitializeState() {
        this.State = new ParserState(this);
        this.State.SpecialTransition = new ParserDfa.SpecialTransitionHandler(this.ComputeSpecialTransition);
    }

    /// <summary>
    /// Returns the next DFA state for a special state s, or -1 when predicting fails during
    /// backtracking.
    /// </summary>
    protected internal int ComputeSpecialTransition(ParserDfa dfa, int s, ITokenStream input) {
        int start = s;
        // State 0 is the only state resolved here: the trial from TestValueAlternative() picks 4 on a match, 2
        // otherwise.
        if (s == 0) {
            int lookahead = input.LA(1);
            // The index is saved before one token is consumed, so the trial starts from the second
            // lookahead token.
            int index = input.Index;
            input.Consume();
            s = -1;
            if (TestValueAlternative()) {
                s = 4;
            }
            else {
                s = 2;
            }
            // Seeking back restores the position, so the DFA's own lookahead is unchanged
            // whichever state was chosen.
            input.Seek(index);
            if (s >= 0) return s;
        }

        // For s other than 0 while backtracking, no exception is thrown; base.Failed lets an
        // enclosing Test* method return false instead.
        if (BacktrackingLevel > 0) {base.Failed = true; return -1;}
        // With s = 3 and BacktrackingLevel 0, this builds the exception for decision 36 with state
        // 3 and throws it after dfa.Error reports it.
        NoViableAltException nvae =
            new NoViableAltException(dfa.Description, 36, start, input);
        dfa.Error(nvae);
        throw nvae;
    }
}
