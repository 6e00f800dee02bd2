// Own code: the ANTLR runtime served here (3.5.1) has a CommonToken.Text that can't be overridden, so SpanToken's
// Text hides it and the token gives it again as IToken's Text, which is what the runtime's parser reads.
using Antlr.Runtime;

namespace Devart.Data.Internal.Parser
{
	internal partial class SpanToken : IToken, ParserToken
	{
		string IToken.Text
		{
			get { return Text; }
			set { base.Text = value; }
		}
	}
}
