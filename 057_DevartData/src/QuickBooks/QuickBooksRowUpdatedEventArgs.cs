/*
 * Row-updated event data whose Command property hides the base one and returns it cast to
 * QuickBooksCommand; the cast throws if a command of another type is stored.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Data.QuickBooks
{
  public class QuickBooksRowUpdatedEventArgs : RowUpdatedEventArgs
  {
    public QuickBooksRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping)
    {
    }

    public new QuickBooksCommand Command
    {
      get
      {
        return (QuickBooksCommand) base.Command;
      }
    }
  }
}
