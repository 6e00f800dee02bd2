/*
 * Numeric constant tables, a raw pointer wrapper, and the LIMIT/OFFSET clause node used when
 * rewriting a SELECT's text. LimitClause.Parse reads the clause from a Lexer whose current token
 * is the LIMIT or OFFSET keyword, and records where the clause and each value sit in the source.
 * SetLimit or SetOffset then mark the node modified. Emit either only shifts an unchanged clause
 * or splices its new rendering into a StringBuilder, passing a running length delta on to the
 * nodes that follow.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
    internal class SqlCodes
    {
        public const int Code0 = 0;
        public const int Code1 = 1;
        public const int Code2 = 2;
        public const int Code3 = 3;
        public const int Code4 = 4;
        public const int Code5 = 5;
        public const int Code6 = 6;
        public const int Code7 = 7;
        public const int Code8 = 8;
        public const int Code9 = 9;
        public const int Code10 = 10;
        public const int Code11 = 11;
        public const int Code12 = 12;
        public const int Code13 = 13;
        public const int Code14 = 14;
        public const int Code15 = 15;
        public const int Code16 = 16;
        public const int Code17 = 17;
        public const int Code18 = 18;
        public const int Code19 = 19;
        public const int Code20 = 20;
        public const int Code21 = 21;
        public const int Code22 = 22;
        public const int Code23 = 23;
        public const int Code24 = 24;
        public const int Code25 = 25;
        public const int Code26 = 26;
        public const int Code100 = 100;
        public const int Code101 = 101;
    }

    /// <summary>
    /// Single-bit values, each double the previous, from 1 up to 2^19.
    /// </summary>
    internal class BitFlags
    {
        public const int Flag1 = 1;
        public const int Flag2 = 2;
        public const int Flag4 = 4;
        public const int Flag8 = 8;
        public const int Flag16 = 16;
        public const int Flag32 = 32;
        public const int Flag64 = 64;
        public const int Flag128 = 128;
        public const int Flag256 = 256;
        public const int Flag512 = 512;
        public const int Flag1024 = 1024;
        public const int Flag2048 = 2048;
        public const int Flag4096 = 4096;
        public const int Flag8192 = 8192;
        public const int Flag16384 = 16384;
        public const int Flag32768 = 32768;
        public const int Flag65536 = 65536;
        public const int Flag131072 = 131072;
        public const int Flag262144 = 262144;
        public const int Flag524288 = 524288;
    }

    /// <summary>
    /// IsValid only checks for a non-zero address, so a default instance is invalid.
    /// </summary>
    internal struct NativeHandle
    {
        private IntPtr Ptr;

        internal bool IsValid { get { return Ptr != IntPtr.Zero; } }

        internal IntPtr ToIntPtr() { return this.Ptr; }

        internal NativeHandle(IntPtr ptr)
        {
            this.Ptr = ptr;
        }
    }

    internal sealed class LimitClause : SelectStatementNode
    {
        /// <summary>
        /// Token Ids that Parse compares against the keyword before the first value and the keyword
        /// after it.
        /// </summary>
        private const int LimitKeywordId = 3010;
        private const int OffsetKeywordId = 3008;

        public LimitClause()
        {
            offsetValue = new LimitValue();
            limitValue = new LimitValue();
        }

        /// <summary>
        /// The inner values become modified, but the clause itself stays unbound with positions -1.
        /// Current is therefore false, and Length comes from ToString.
        /// </summary>
        public LimitClause(int offset, int limit)
            : this()
        {
            offsetValue.SetValue(offset);
            limitValue.SetValue(limit);
        }

        public LimitClause(string offset, string limit)
            : this()
        {
            offsetValue.SetValue(offset);
            limitValue.SetValue(limit);
        }

        /// <summary>
        /// The parser builds clauses through this constructor. Positions come from the source and
        /// every modified flag is cleared, so a freshly parsed clause is Current and Emit leaves
        /// its text alone.
        /// </summary>
        private LimitClause(int start, int end, LimitValue offset, LimitValue limit)
        {
            StartPosition = start;
            EndPosition = end;
            this.offsetValue = offset;
            this.limitValue = limit;

            offsetValue.ClearModified();
            limitValue.ClearModified();
            this.ClearModified();
        }

        public object GetOffset()
        {
            return offsetValue.GetValue();
        }

        public void SetOffset(object value)
        {
            // The != here compares references, so passing an equal but separately boxed number
            // still marks the clause modified. LimitValue.SetValue compares with Equals and keeps
            // its value.
            if (offsetValue.GetValue() != value)
            {
                offsetValue.SetValue(value);
                MarkModified();
            }
        }

        public object GetLimit()
        {
            return limitValue.GetValue();
        }

        public void SetLimit(object value)
        {
            if (limitValue.GetValue() != value)
            {
                limitValue.SetValue(value);
                MarkModified();
            }
        }

        /// <summary>
        /// Nodes must be emitted in source order with one shared delta variable. The delta
        /// accumulated from earlier splices moves this node's span to where its text now sits in
        /// sb.
        /// </summary>
        internal void Emit(StringBuilder sb, ref int delta)
        {
            if (Current)
            {
                ShiftPositions(delta);
                limitValue.ShiftPositions(delta);
                offsetValue.ShiftPositions(delta);
            }
            else
            {
                // The span is first shifted by the running delta, and the delta then takes the
                // length change of the rendered text.
                ShiftPositions(delta);
                // Example: "LIMIT 10" at 20..27 with delta 3 moves to 23..30. Rendering "LIMIT 100
                // OFFSET 5" (18 characters) replaces those 8 characters, the end becomes 40, and
                // the delta grows by 10.
                int oldLength = EndPosition - StartPosition + 1;
                string text = this.ToString();
                sb.Remove(StartPosition, oldLength);
                sb.Insert(StartPosition, text);
                // The clause remains marked modified, so a later Emit renders it again.
                EndPosition = StartPosition + text.Length - 1;
                delta += text.Length - oldLength;
            }
        }

        public override string ToString()
        {
            string s = string.Empty;
            // A null or empty-string value omits that keyword, except that an offset without a
            // limit renders "LIMIT -1". For example, limit 10 and offset 5
            // render as "LIMIT 10 OFFSET 5".
            if (limitValue != null && limitValue.GetValue() != null)
            {
                // Non-string values always render. A string renders only when Utils.IsEmpty
                // reports it non-empty, which lets a parameter name such as ":n" through.
                if (!(limitValue.GetValue() is string) || !Utils.IsEmpty(limitValue.GetValue() as string))
                    s = s + "LIMIT " + limitValue.ToString();
            }

            if (offsetValue != null && offsetValue.GetValue() != null)
            {
                if (!(offsetValue.GetValue() is string) || !Utils.IsEmpty(offsetValue.GetValue() as string))
                {
                    if (s == string.Empty)
                        s = "LIMIT -1";
                    s = s + " ";
                    s = s + "OFFSET " + offsetValue.ToString();
                }
            }

            return s;
        }

        /// <summary>
        /// Accepts the tokens that can start a value: an integer literal, a ':' delimiter, or a
        /// variable token "@", "?" or "$".
        /// </summary>
        private static bool FindSep(Token t)
        {
            return (t.Type == TokenType.Int_Constant || (t.Type == TokenType.Delimiter && t.Value.ToString() == ":")
                     || (t.Type == TokenType.Variable && (t.Value.ToString() == "@" || t.Value.ToString() == "?" || t.Value.ToString() == "$")));
        }

        /// <summary>
        /// An integer literal is parsed into an int, and int.Parse throws OverflowException beyond
        /// the Int32 range. A lone "?" is stored as the string "?". Any other prefix must be
        /// followed by an identifier, and the two are joined, e.g. ":" then "n" gives ":n". The
        /// token is advanced by reference so the caller continues after the value. On failure
        /// EndPosition stays -1.
        /// </summary>
        private static bool FindNum(Lexer lexer, ref Token token, LimitValue node)
        {
            node.StartPosition = token.StartPosition;
            node.EndPosition = -1;
            if (token.Type == TokenType.Int_Constant)
                node.SetValue(int.Parse(token.Value.ToString()));
            else
            {
                string s = string.Empty;
                if (token.Value.ToString() != "?")
                {
                    s = token.Value.ToString();
                    token = lexer.GetNextToken();

                    if (token.Type != TokenType.Identifier)
                        return false;
                }

                node.SetValue(s + token.Value.ToString());
            }
            node.EndPosition = token.EndPosition;

            return true;
        }

        /// <summary>
        /// Returns null for any input it cannot read. After LIMIT, ALL (in any case) skips the
        /// number, and after OFFSET the first value is stored as the offset. Only an OFFSET keyword
        /// with a value, or the end of the stream, may follow the first value.
        /// </summary>
        internal static LimitClause Parse(Lexer lexer)
        {
            int start = lexer.Current.StartPosition;
            int end = 0;

            Token t = lexer.GetNextToken();

            LimitValue offset = new LimitValue();
            LimitValue limit = new LimitValue();
            if (FindSep(t) || t.ToString().ToUpper() == "ALL")
            {
                if (lexer.PeekPreviousToken().Id == LimitKeywordId)
                {
                    if (t.ToString().ToUpper() != "ALL" && !FindNum(lexer, ref t, limit))
                        return null;
                }
                else
                {
                    if (!FindNum(lexer, ref t, offset))
                        return null;
                }

                t = lexer.GetNextToken();

                if (t.Type == TokenType.Keyword && t.Id == OffsetKeywordId)
                {
                    t = lexer.GetNextToken();
                    if (FindSep(t))
                    {
                        if (!FindNum(lexer, ref t, offset))
                            return null;
                        else
                            end = t.EndPosition - 1;
                    }
                    else
                        return null;
                }
                else
                    if (t.Type == TokenType.Eos)
                        end = t.EndPosition - 1;
                    else
                        return null;
            }
            else
                return null;

            return new LimitClause(start, end, offset, limit);
        }


        private LimitValue offsetValue;
        private LimitValue limitValue;

        /// <summary>
        /// A value node holding an int or a string. It marks itself modified only when the new
        /// value differs by Equals, so setting 10 over 10 changes nothing.
        /// </summary>
        private sealed class LimitValue : SelectStatementNode
        {
            private object value;

            public object GetValue()
            {
                return value;
            }

            public void SetValue(object newValue)
            {
                // Null over null is not a change, while any non-null value over null is.
                if (value == null && newValue != null || value != null && !value.Equals(newValue))
                {
                    value = newValue;
                    MarkModified();
                }
            }

            public string GetText()
            {
                if (value != null)
                    return value.ToString();
                return string.Empty;
            }

            public override string ToString()
            {
                return GetText();
            }

            public bool IsEmpty
            {
                get { return value == null; }
            }
        }
    }
}
