/*
 * Delegate that maps a string to an object of any kind.
 */
namespace Devart.Common
{
	public delegate object GetSymbolsHandler(string ch);
}
