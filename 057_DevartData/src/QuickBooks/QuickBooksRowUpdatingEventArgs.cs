/*
 * Row-updating event data whose Command property hides the base one and reads and writes it as
 * QuickBooksCommand, so handlers can swap the command without casting; reading throws if another
 * command type is stored.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Data.QuickBooks
{
  public class QuickBooksRowUpdatingEventArgs : RowUpdatingEventArgs
  {
    public QuickBooksRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping)
    {
    }

    public new QuickBooksCommand Command
    {
      get
      {
        return (QuickBooksCommand) base.Command;
      }
      set
      {
        base.Command = (IDbCommand) value;
      }
    }
  }
}
