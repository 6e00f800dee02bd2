using System.Text.RegularExpressions;

namespace Devart.Data.ReportingServices
{
  // The other half of 007's DbCommandAnalyzer: the patterns its scanner is built from.
  internal partial class DbCommandAnalyzer
  {
    // Characters of a parameter name after its prefix.
    private const string ParameterNameCharClass = "\\w";
    // Tokens skipped whole besides comments, literals and bracketed names: system variables (@@name) and
    // back-quoted names.
    private const string SystemVariablePattern = "@@\\w+";
    private const string BackQuotedNamePattern = "`[^`]*`";
    // Comments (line and block) and quoted literals (a doubled quote stays inside).
    private const string CommentPattern = "--[^\\r\\n]*|/\\*[\\s\\S]*?\\*/";
    private const string QuotedLiteralPattern = "'(?:[^']|'')*'|\"(?:[^\"]|\"\")*\"";
    // The start of a statement that declares or assigns variables.
    private const string VariableStatementPattern = "\\G(DECLARE|SET|SELECT)\\b";

    private static string ParameterCharPattern;
    private static Regex ParameterCharRegex;
    private static readonly string SkippableTokenPattern;
    private static readonly string CommentOrLiteralPattern;
    private static readonly Regex ParameterSearchRegex;
    private static readonly Regex ParameterBoundaryRegex;
    private static readonly string SkipTokenPattern;
    private static readonly Regex SkipTokenRegex;
    private static readonly string LiteralStartPattern;
    private static readonly Regex LiteralStartRegex;
  }
}
