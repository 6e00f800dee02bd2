/*
 * Data reader for QuickBooks commands that wraps a ShimDataReader; all reading behaviour comes
 * from SqlShimDataReader.
 */
using Devart.Common;
using System.Data;

namespace Devart.Data.QuickBooks
{
  public sealed class QuickBooksDataReader : SqlShimDataReader
  {
    internal QuickBooksDataReader(QuickBooksCommand command, ShimDataReader reader, CommandBehavior behavior)
      : base((DbCommandBase) command, reader, behavior)
    {
    }
  }
}
