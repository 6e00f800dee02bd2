// Own code: the bases of the generated SQL parser (SqlExpressionParser) and of its scanner (SqlTokenizer), the
// keyword tables, the two-part name the parser reads and the parser's prediction DFA, written from their callers.
using System.Collections.Generic;
using Antlr.Runtime;

namespace Devart.Data.Internal.Parser
{
	internal abstract partial class BaseParser
	{
	}

	// A text span of the source: its start and end column and line.
	internal struct TextSpan
	{
		public TextSpan(int startColumn, int startLine, int endColumn, int endLine)
		{
			StartColumn = startColumn;
			StartLine = startLine;
			EndColumn = endColumn;
			EndLine = endLine;
		}

		public int StartColumn { get; }
		public int StartLine { get; }
		public int EndColumn { get; }
		public int EndLine { get; }
	}


	// A qualified name as the parser read it, one part after another.
	internal sealed class NameParts : List<string>
	{
	}

	// The prediction DFA of the generated parser; its special transitions take the parser's token stream.
	internal class ParserDfa : DFA
	{
		public delegate int SpecialTransitionHandler(ParserDfa dfa, int s, ITokenStream input);
	}
}
