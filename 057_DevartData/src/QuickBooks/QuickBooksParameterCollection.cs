/*
 * Typed collection of QuickBooksParameter owned by one command; only this assembly can create it,
 * and it is hidden from list binding.
 */
using Devart.Common;
using System.ComponentModel;

namespace Devart.Data.QuickBooks
{
  [ListBindable(false)]
  public sealed class QuickBooksParameterCollection : SqlShimParameterCollection<QuickBooksParameter>
  {
    internal QuickBooksParameterCollection(QuickBooksCommand command)
      : base((DbCommandBase) command)
    {
    }
  }
}
