/*
 * Wraps a filter clause in "SELECT * FROM Report ..." and parses the result, returning the SELECT
 * that carries its WHERE and ORDER BY. Empty input or a syntax error throws.
 */
using System;
using Devart.Data.Internal.Parser;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
  internal class ReportFilterParser
  {
    private const string queryFormat = "SELECT * FROM Report {0}";

    public static SqlSelect ParseFilter(string filterParam)
    {
      if (String.IsNullOrEmpty(filterParam))
        throw new ArgumentNullException("filterParam");

      SqlSelect select = null;

      SqlTokenizer lexer = new SqlTokenizer();
      SqlParser parser = new SqlParser(lexer);

      lexer.SetText(String.Format(queryFormat, filterParam));
      if (parser.TryParseSelect(false))
        select = (SqlSelect)parser.CurrentExpression;
      else
        throw new InvalidOperationException("You have an error in your SQL syntax: '" + filterParam + "'.");

      return select;
    }
  }
}
