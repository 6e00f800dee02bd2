/*
 * Declares lexer option bits, each a distinct power of two so they can be combined, and the kinds
 * of token a lexer can emit.
 */
using System;


namespace Devart.Common
{
	[Flags]
	internal enum LexerBehavior
	{
		OmitBlank = 1,
		OmitComment = 2,
		QuotedString = 4,
		QuotedIdent = 8,
		UpperedIdent = 16,
		LoweredIdent = 32,
		HandleEscaping = 64,
		OmitTokenValue = 128,
		IdentDoubleQuote = 256,
		StringDoubleQuote = 512,
		BreakBlank = 1024,
		OmitTokenStringValue = 2048,
		IdentifierHasMinus = 4096,
		IdentifierHasFirstDigit = 8192
	}

	internal enum TokenType
	{
		Char,
		Symbol,
		Keyword,
		Identifier,
		Number,
		String,
		Blank,
		Comment,
		Begin,
		End,
		Undefined
	}
}
