/*
 * Defines lexer options, each a distinct single bit from 0x0001 to 0x2000, so options combine with
 * bitwise OR; for example, OmitBlank | QuotedString is 0x0005.
 */
using System;

namespace Devart.Common
{
    /// <summary>
    /// Makes ToString print a combination by its names, so 0x0003 prints as OmitBlank, OmitComment.
    /// </summary>
    [Flags]
    internal enum LexerBehavior
    {
        OmitBlank =                  0x0001,
        OmitComment =                0x0002,
        QuotedString =               0x0004,
        QuotedIdent =                0x0008,
        UpperedIdent =               0x0010,
        LoweredIdent =               0x0020,
        HandleEscaping =             0x0040,
        OmitTokenValue =             0x0080,
        IdentDoubleQuote =           0x0100,
        StringDoubleQuote =          0x0200,
        BreakBlank =                 0x0400,
        OmitTokenStringValue =       0x0800,
        IdentifierHasMinus =         0x1000,
        IdentifierHasFirstDigit =    0x2000
    }
}
