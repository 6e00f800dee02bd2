/*
 * Restricts the reporting query designer to text and table-direct commands, and on startup chooses
 * an initialization routine from the bound command's type.
 */
using System.Windows.Forms;
using Microsoft.ReportingServices.QueryDesigners;
using Microsoft.ReportingServices.DataProcessing;
using Microsoft.ReportingServices.Interfaces;
using Microsoft.Win32;

namespace Devart.Data.SQLite.ReportingServices.Design
{
  public class SQLiteQueryDesigner : VDTQueryDesigner
  {
    public SQLiteQueryDesigner()
    {
      this.SupportedCommandTypes = new CommandType[] { CommandType.Text, CommandType.TableDirect };
    }

    public override bool InitializeQueryDesigner()
    {
      // With no command bound there is no type to switch on, so initialization reports failure;
      // other command types also return false.
      if (m_command == null)
        return false;

      switch (m_command.CommandType)
      {
        case CommandType.Text:
          return InitQueryDesigner();
        case CommandType.TableDirect:
          return InitializeStoredProcQueryDesigner();
        default:
          return false;
      }
    }
  }
}
