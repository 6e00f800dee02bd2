/*
 * Row-updating event arguments for Salesforce data adapters. They add a typed Command that can
 * also be replaced. The setter accepts only a SalesforceCommand, so a command assigned here stays
 * readable through the casting getter.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
    public class SalesforceRowUpdatingEventArgs :
        RowUpdatingEventArgs
    {
        public SalesforceRowUpdatingEventArgs(
            DataRow row,
            IDbCommand command,
            StatementType statementType,
            DataTableMapping tableMapping) :
            base(row, command, statementType, tableMapping)
        { }

        public new SalesforceCommand Command
        {
            get
            {
                return (SalesforceCommand)base.Command;
            }
            set
            {
                base.Command = value;
            }
        }
    }
}
