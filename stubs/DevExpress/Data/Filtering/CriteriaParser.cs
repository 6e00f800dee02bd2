// Stand-in for DevExpress Data (not available here), written from its callers.
using System;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering
{
    // Reads the filter text syntax: [Column] or Column, 'text', numbers, True/False/null, the
    // comparisons = <> != > < >= <= LIKE, IS [NOT] NULL, NOT, AND, OR and parentheses.
    internal sealed class CriteriaParser
    {
        readonly string text;
        int pos;

        public CriteriaParser(string text)
        {
            this.text = text;
        }

        public CriteriaOperator ParseAll()
        {
            CriteriaOperator result = ParseOr();
            SkipSpaces();
            if (pos < text.Length)
                throw Error("Unexpected text");
            return result;
        }

        CriteriaOperator ParseOr()
        {
            CriteriaOperator left = ParseAnd();
            while (TryKeyword("OR") || TrySymbol("||"))
                left = Join(GroupOperatorType.Or, left, ParseAnd());
            return left;
        }

        CriteriaOperator ParseAnd()
        {
            CriteriaOperator left = ParseNot();
            while (TryKeyword("AND") || TrySymbol("&&"))
                left = Join(GroupOperatorType.And, left, ParseNot());
            return left;
        }

        static CriteriaOperator Join(GroupOperatorType type, CriteriaOperator left, CriteriaOperator right)
        {
            GroupOperator group = left as GroupOperator;
            if (group != null && group.OperatorType == type)
            {
                group.Operands.Add(right);
                return group;
            }
            return new GroupOperator(type, left, right);
        }

        CriteriaOperator ParseNot()
        {
            if (TryKeyword("NOT") || TrySymbol("!"))
                return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            return ParseComparison();
        }

        CriteriaOperator ParseComparison()
        {
            CriteriaOperator left = ParseOperand();
            if (TryKeyword("IS"))
            {
                bool not = TryKeyword("NOT");
                if (!TryKeyword("NULL"))
                    throw Error("NULL expected");
                CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
            }
            BinaryOperatorType type;
            if (TrySymbol("<>") || TrySymbol("!="))
                type = BinaryOperatorType.NotEqual;
            else if (TrySymbol("<="))
                type = BinaryOperatorType.LessOrEqual;
            else if (TrySymbol(">="))
                type = BinaryOperatorType.GreaterOrEqual;
            else if (TrySymbol("==") || TrySymbol("="))
                type = BinaryOperatorType.Equal;
            else if (TrySymbol("<"))
                type = BinaryOperatorType.Less;
            else if (TrySymbol(">"))
                type = BinaryOperatorType.Greater;
            else if (TryKeyword("LIKE"))
                type = BinaryOperatorType.Like;
            else
                return left;
            return new BinaryOperator(left, ParseOperand(), type);
        }

        /// <summary>
        /// Unlike the DevExpress criteria language, this stub reads no function calls, In, Between,
        /// ?-parameters or #date# literals. Text that uses them throws a FormatException here.
        /// </summary>
        CriteriaOperator ParseOperand()
        {
            SkipSpaces();
            if (pos >= text.Length)
                throw Error("Operand expected");
            char c = text[pos];
            if (c == '(')
            {
                pos++;
                CriteriaOperator inner = ParseOr();
                if (!TrySymbol(")"))
                    throw Error("')' expected");
                return inner;
            }
            if (c == '[')
            {
                int end = text.IndexOf(']', pos);
                if (end < 0)
                    throw Error("']' expected");
                string name = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new OperandProperty(name);
            }
            if (c == '\'')
                return new OperandValue(ReadString());
            if (char.IsDigit(c) || c == '-' || c == '.')
                return new OperandValue(ReadNumber());
            string word = ReadWord();
            if (word.Length == 0)
                throw Error("Operand expected");
            if (string.Equals(word, "True", StringComparison.OrdinalIgnoreCase))
                return new OperandValue(true);
            if (string.Equals(word, "False", StringComparison.OrdinalIgnoreCase))
                return new OperandValue(false);
            if (string.Equals(word, "null", StringComparison.OrdinalIgnoreCase))
                return new OperandValue(null);
            return new OperandProperty(word);
        }

        string ReadString()
        {
            StringBuilder value = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length)
                    throw Error("Unterminated string");
                char c = text[pos++];
                if (c == '\'')
                {
                    if (pos < text.Length && text[pos] == '\'')
                    {
                        value.Append('\'');
                        pos++;
                        continue;
                    }
                    return value.ToString();
                }
                value.Append(c);
            }
        }

        object ReadNumber()
        {
            int start = pos;
            if (text[pos] == '-')
                pos++;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                pos++;
            string number = text.Substring(start, pos - start);
            int whole;
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                return whole;
            return decimal.Parse(number, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        string ReadWord()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.'))
                pos++;
            return text.Substring(start, pos - start);
        }

        bool TryKeyword(string keyword)
        {
            SkipSpaces();
            int end = pos + keyword.Length;
            if (end > text.Length || string.Compare(text, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                return false;
            pos = end;
            return true;
        }

        bool TrySymbol(string symbol)
        {
            SkipSpaces();
            if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0)
                return false;
            pos += symbol.Length;
            return true;
        }

        void SkipSpaces()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        FormatException Error(string message) => new FormatException(message + " at " + pos + " in filter '" + text + "'.");
    }
}
