// Own code: the follow sets of the generated SQL parser (SqlExpressionParser), written from its uses: a set of
// token types, given as the bit words ANTLR's generated parsers use, handed to the ANTLR runtime as its BitSet.
using Antlr.Runtime;

namespace Devart.Data.Internal.Parser
{
	internal sealed class TokenSet
	{
		private readonly BitSet bits;

		public TokenSet(ulong[] words)
		{
			bits = new BitSet(words);
		}

		public bool Member(int tokenType)
		{
			return bits.Member(tokenType);
		}

		public static implicit operator BitSet(TokenSet set)
		{
			return set == null ? null : set.bits;
		}
	}
}
