/*
 * Row event arguments that the Sugar data adapter passes to its RowUpdating and RowUpdated
 * handlers. Both hand every value to the standard base classes and add only a Command property
 * cast to SugarCommand, which throws InvalidCastException for any other command type. The updating
 * arguments also let a handler replace the command, while the updated arguments expose it
 * read-only.
 */
using System.Data;

namespace Devart.Data.Sugar
{
  #region SugarRowUpdatingEventArgs

  public class SugarRowUpdatingEventArgs : System.Data.Common.RowUpdatingEventArgs
  {
    public SugarRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, System.Data.Common.DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping)
    {
    }

    public new SugarCommand Command
    {
      get { return (SugarCommand)base.Command; }
      set { base.Command = value; }
    }
  }

  #endregion

  #region SugarRowUpdatedEventArgs

  public class SugarRowUpdatedEventArgs : System.Data.Common.RowUpdatedEventArgs
  {
    public SugarRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, System.Data.Common.DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping)
    {
    }

    public new SugarCommand Command
    {
      get { return (SugarCommand)base.Command;  }
    }
  }

  #endregion
}
