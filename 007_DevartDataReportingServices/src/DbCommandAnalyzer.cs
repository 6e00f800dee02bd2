/*
 * Discovers the parameters a Reporting Services query needs by scanning the wrapped command.
 * TableDirect commands get an empty collection. Stored procedures take their input parameters from
 * the inherited ExtractProcedureParameters. For query text, FindParameterNames collects '@' and
 * '?' placeholders, and RemoveDeclaredParameters drops names the script itself declares or
 * assigns. Both scanners step through the text with SkipToken so that comments, literals and
 * bracketed names are never mistaken for parameters. The static constructor composes the shared
 * regexes they use.
 */
namespace Devart.Data.ReportingServices {
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using DbType = System.Data.DbType;
    using Microsoft.ReportingServices.DataProcessing;

    internal partial class DbCommandAnalyzer : DbCommandWrapper, IDbCommandAnalysis {
        protected internal DbCommandAnalyzer(System.Data.IDbCommand command) : base(command) {
        }

        /// <summary>
        /// Returns a new collection on each call; the command's own Parameters collection is read
        /// but never altered here.
        /// </summary>
        public virtual IDataParameterCollection GetParameters() {
            IDataParameterCollection parameters = new DataParameterCollection();
            System.Data.IDbCommand command = GetDbCommand();
            if (CommandType.TableDirect != this.GetCommandType()) {
                char prefix; ArrayList names;
                if (this.GetCommandType() == CommandType.StoredProcedure) {
                    IEnumerator procedureEnumerator = base.ExtractProcedureParameters().GetEnumerator();
                    while (procedureEnumerator.MoveNext()) {
                        IDataParameter procedureParameter = new ProcedureParameter((System.Data.IDataParameter) procedureEnumerator.Current);
                        parameters.Add(procedureParameter);
                    }
                    return parameters;
                }
                // Text commands always use '@' as the named-parameter prefix.
                prefix = '@';
                names = FindParameterNames(command.CommandText, prefix);
                IEnumerator nameEnumerator = RemoveDeclaredParameters(command.CommandText, names).GetEnumerator();
                while (nameEnumerator.MoveNext()) {
                    string name = (string) nameEnumerator.Current;
                    System.Data.IDbDataParameter dbParameter = command.CreateParameter();
                    IDataParameter parameter = new ProcedureParameter(dbParameter);
                    parameter.ParameterName = name;
                    // DbType.Object is set because the scan finds only a name and no type.
                    dbParameter.DbType = DbType.Object;
                    parameters.Add(parameter);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Returns names in order of first appearance. A name repeats only if it is "?", so each
        /// positional placeholder gets its own entry, e.g. "a=? AND b=?" yields two "?" entries.
        /// </summary>
        private static ArrayList FindParameterNames(string commandText, char prefix) {
            ArrayList names = new ArrayList();
            // Text that is empty, starts with '=', or contains neither the prefix nor '?' yields
            // an empty list without scanning.
            if (!string.IsNullOrEmpty(commandText) && '=' != commandText[0] && -1 != commandText.IndexOfAny(new char[] {prefix, '?'})) {
                // These static fields are rebuilt on every call because the prefix is folded into
                // the pattern.
                ParameterCharPattern = string.Format(CultureInfo.InvariantCulture, "([{0}{1}])", new object[] {ParameterNameCharClass, prefix});
                ParameterCharRegex = new Regex(ParameterCharPattern, RegexOptions.Multiline);
                Regex nameRegex = new Regex(string.Format(CultureInfo.InvariantCulture, "\\G([{0}][{1}]+|\\?)", new object[] {prefix, ParameterNameCharClass}), RegexOptions.Multiline);
                int position = 0;
                while (position < commandText.Length) {
                    if (SkipToken(commandText, ref position)) {
                        continue;
                    }
                    Match match = nameRegex.Match(commandText, position);
                    if (match.Success && 0 < match.Length) {
                        // A match preceded by a name character or the prefix sits inside a longer
                        // token (for example the second '@' of "@@x"), so the scan moves on one
                        // character and does not record it.
                        if (0 < position) {
                            Match previous = ParameterCharRegex.Match(commandText, position - 1, 1);
                            if (previous.Success && 0 < previous.Length) {
                                position++;
                                continue;
                            }
                        }
                        string name = match.Value;
                        if (!names.Contains(name) || "?" == name) {
                            names.Add(name);
                        }
                        position += match.Length;
                    } else {
                        position++;
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Returns names minus those declared or assigned in the text; "?" entries always survive.
        /// </summary>
        private static ArrayList RemoveDeclaredParameters(string commandText, ArrayList names) {
            if (0 == commandText.Length || 0 == names.Count) {
                return names;
            }
            ArrayList result = new ArrayList();
            ArrayList statementPositions = new ArrayList();
            int position = 0;
            StringBuilder builder = new StringBuilder(commandText.Length);
            while (position < commandText.Length) {
                int start = position;
                if (SkipToken(commandText, ref position)) {
                    if (position >= start + 4 && "/*" == commandText.Substring(start, 2)) {
                        builder.Append(" ");
                    } else {
                        builder.Append(commandText.Substring(start, position - start));
                    }
                } else {
                    builder.Append(commandText[position]);
                    position++;
                }
            }
            commandText = builder.ToString();
            position = 0;
            // Second pass: records where a variable statement starts, skipping comments, literals
            // and bracketed names.
            while (position < commandText.Length) {
                if (SkipToken(commandText, ref position)) {
                    continue;
                }
                Match match = ParameterSearchRegex.Match(commandText, position);
                if (match.Success && 0 < match.Length) {
                    // The boundary test rejects a statement keyword glued to a preceding word
                    // character, e.g. "xSET".
                    if (0 < position) {
                        Match boundary = ParameterBoundaryRegex.Match(commandText, position - 1);
                        if (!boundary.Success || 0 >= boundary.Length) {
                            position += match.Length;
                            continue;
                        }
                    }
                    statementPositions.Add(position);
                    position += match.Length;
                } else {
                    position++;
                }
            }
            IEnumerator nameEnumerator = names.GetEnumerator();
            while (nameEnumerator.MoveNext()) {
                string name = (string) nameEnumerator.Current;
                if ("?" == name) {
                    result.Add(name);
                    continue;
                }
                // The name is placed into the pattern as written, and the pattern is matched only
                // at recorded statement starts because of the \G anchor.
                string namePattern = "(?<parameterName>" + name + ")";
                string assignmentPattern = "(SET|SELECT)\\s+(" + namePattern + "\\s*=)?";
                string otherVariablePattern = "(^|\\s)*((?!" + name + ")[@:]\\w+)";
                // Example "DECLARE @a int, @b int" with name @b: the repeated group consumes "@a
                // int," and stops at @b because of the negative lookahead, then the trailing group
                // captures "@b", so @b counts as declared. "SELECT @b" without '=' leaves the
                // group empty, so @b is kept.
                string declarePattern = "DECLARE\\s+(?>(" + otherVariablePattern + "\\s+(AS\\s+)?\\w+(\\s*\\(\\s*\\d+\\s*\\))?\\s*,)*)((^|\\s)*" + namePattern + "(\\s|$))?";
                Regex declarationRegex = new Regex("\\G(" + assignmentPattern + "|" + declarePattern + ")", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                bool declared = false;
                IEnumerator positionEnumerator = statementPositions.GetEnumerator();
                while (positionEnumerator.MoveNext()) {
                    int statementPosition = (int) positionEnumerator.Current;
                    Match declaration = declarationRegex.Match(commandText, statementPosition);
                    // Result yields an empty string when the group did not capture, so only an
                    // exact name match counts; the first such statement is enough.
                    if (declaration.Success && name == declaration.Result("${parameterName}")) {
                        declared = true;
                        break;
                    }
                }
                if (!declared) {
                    result.Add(name);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true and advances past whitespace, a comment, a literal, a bracketed identifier
        /// or a system or back-quoted name. Zero-length matches from the \s* alternative are
        /// ignored so callers advance themselves.
        /// </summary>
        private static bool SkipToken(string text, ref int position) {
            if (position < text.Length) {
                Match match = SkipTokenRegex.Match(text, position);
                if (match.Success && 0 < match.Length) {
                    position = position + match.Length;
                    return true;
                }
                // An opening quote, bracket or comment marker that the full pattern could not
                // match is treated as unterminated, and the rest of the text is skipped.
                match = LiteralStartRegex.Match(text, position);
                if (match.Success && 0 < match.Length) {
                    position = text.Length;
                    return true;
                }
            }
            return false;
        }

        static DbCommandAnalyzer() {
            // Order matters: the two composite patterns must exist before SkipTokenPattern embeds
            // them.
            SkippableTokenPattern = string.Format(CultureInfo.InvariantCulture, "({0}|{1})", new object[] {SystemVariablePattern, BackQuotedNamePattern});
            CommentOrLiteralPattern = string.Format(CultureInfo.InvariantCulture, "({0}|{1})", new object[] {CommentPattern, QuotedLiteralPattern});
            ParameterSearchRegex = new Regex(VariableStatementPattern, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Matches one character, then a word boundary, then 'd' or 's', so a statement must
            // begin a word with a DECLARE, SET or SELECT style keyword.
            ParameterBoundaryRegex = new Regex("\\G(\\s|\\S)\\b[ds]", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            SkipTokenPattern = string.Format(CultureInfo.InvariantCulture, "\\G({0}|{1}|{2}|\\s*)", new object[] {CommentOrLiteralPattern, "\\[[^\\[\\]]*\\]", SkippableTokenPattern});
            SkipTokenRegex = new Regex(SkipTokenPattern, RegexOptions.Multiline);
            LiteralStartPattern = "\\G([\"'[]|/\\*|--)";
            LiteralStartRegex = new Regex(LiteralStartPattern, RegexOptions.Multiline);
        }
    }
}
