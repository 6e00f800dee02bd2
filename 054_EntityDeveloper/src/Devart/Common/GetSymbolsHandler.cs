/*
 * Declares a public delegate that takes a string and returns an untyped object.
 */
namespace Devart.Common
{
    public delegate object GetSymbolsHandler(string ch);
}
