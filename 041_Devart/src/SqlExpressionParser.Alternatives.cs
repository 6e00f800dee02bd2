using System;
using Devart.Data.Internal.Parser;
using Antlr.Runtime;

internal partial class SqlExpressionParser : BaseParser {

#region Syntactic predicates

    /// <summary>
    /// Each Test method runs one alternative's rule in trial mode and reports whether it matched,
    /// always rewinding the input so the caller's position is unchanged.
    /// </summary>
    public bool TestFirstAlternative() {
        // The depth counter must be raised before the rule runs: while it is above zero, a failed
        // match sets base.h instead of throwing, which is what lets this method return false.
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred260", start, aqe);
        try {
            b0();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        // Read the failure flag before clearing it; once cleared, a failed trial would look like a
        // match.
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        // Cleared so a failed trial does not leave the outer parse marked as failed.
        base.h = false;
        return success;
    }

    public bool TestSecondAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred210", start, aqe);
        try {
            b6();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

    public bool TestThirdAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred257", start, aqe);
        try {
            eu();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

    public bool TestFourthAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred256", start, aqe);
        try {
            bt();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

    public bool TestFifthAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred449", start, aqe);
        try {
            dl();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

    public bool TestSixthAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred259", start, aqe);
        try {
            cm();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

    public bool TestSeventhAlternative() {
        aqe++;
        int start = ((ITokenStream)ari).c();
        aps.a("synpred258", start, aqe);
        try {
            ea();
        } catch (RecognitionException re) {
            Console.Error.WriteLine("impossible: "+re);
        }
        bool success = !base.h;
        aps.a(base.h, aqe);
        ((ITokenStream)ari).c(start);
        aqe--;
        base.h = false;
        return success;
    }

#endregion

    private void InitializeState() {
        this.State = new ParserState(this);
        this.State.j = new xa.ym(this.ComputeSpecialTransition);
    }

    protected internal int ComputeSpecialTransition(xa dfa, int s, ITokenStream input) {
        int start = s;
        // State 0 is the only state resolved here: the trial from fp() picks 4 on a match, 2
        // otherwise.
        if (s == 0) {
            int lookahead = input.a(1);
            int index = input.b();
            // The consumed token is restored by seeking back to index before returning.
            input.d();
            s = -1;
            if (fp()) {
                s = 4;
            }
            else {
                s = 2;
            }
            input.d(index);
            if (s >= 0) return s;
        }

        // Inside a trial, report failure through the flag rather than throwing, so the enclosing
        // Test method can return false.
        if (aqe > 0) {base.h = true; return -1;}
        NoViableAltException nvae =
            new NoViableAltException(dfa.a(), 36, start, input);
        dfa.a(nvae);
        throw nvae;
    }
}
