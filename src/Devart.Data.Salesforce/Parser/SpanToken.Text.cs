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

namespace Devart.Data.Internal.Parser
{
	// The token's place in the source: its lines, first and last line, and the text built from them once.
	internal partial class SpanToken
	{
		private LineList lines;
		private int startLine;
		private int endLine;
		private string cachedText;

		private int startColumn { get { return StartIndex; } }
		private int endColumn { get { return StopIndex; } }

		// The token's start offset in its first line and its end offset (past its last character) in its last.
		private int GetStartOffset()
		{
			return StartIndex;
		}

		private int GetEndOffset()
		{
			return StopIndex;
		}
	}
}
