/*
 * Enumerates token kinds with explicit values 0 through 10, and Undefined has the highest value.
 */
using System;

namespace Devart.Common
{
    internal enum TokenType
    {
        Char = 0,
        Symbol = 1,
        Keyword = 2,
        Identifier = 3,
        Number = 4,
        String = 5,
        Blank = 6,
        Comment = 7,
        Begin = 8,
        End = 9,
        Undefined = 10
    }
}
