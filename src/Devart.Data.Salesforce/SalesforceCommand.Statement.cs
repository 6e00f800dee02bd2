// Own code: the statement hook of SalesforceCommand that the EF6 provider's SalesforceStatementCommand (061)
// overrides with the statement it built from the command tree; by default the statement is parsed from the
// command text.
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

namespace Devart.Data.Salesforce
{
	public partial class SalesforceCommand
	{
		protected virtual object ResolveStatement()
		{
			return GetStatement();
		}

		internal object GetStatement()
		{
			SqlTokenizer lexer = new SqlTokenizer();
			SqlParser parser = new SqlParser(lexer);
			lexer.SetSql(CommandText);
			if (!parser.ParseToken(false))
				throw new SalesforceException("You have an error in your SQL syntax: '" + CommandText + "'.", -1);
			return parser.GetExpression();
		}
	}
}
