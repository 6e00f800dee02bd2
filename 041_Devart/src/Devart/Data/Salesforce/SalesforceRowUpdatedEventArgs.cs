/*
 * Row-updated event arguments for Salesforce data adapters. Everything is passed to
 * RowUpdatedEventArgs, and Command is exposed typed as SalesforceCommand; that cast throws if the
 * stored command is of another type.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
    public class SalesforceRowUpdatedEventArgs :
        RowUpdatedEventArgs
    {
        public SalesforceRowUpdatedEventArgs(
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
        }
    }
}
