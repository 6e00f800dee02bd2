/*
 * Customizes data-view commands for Salesforce nodes. Within the command set from
 * SalesforceDataViewCommands, New Query and Browse Data are reported available, and New Query runs
 * a local step before the base handler executes it. Every other command goes to
 * DataViewCommandHandler unchanged.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Data.Salesforce.Vs.DDEX
{
    class SalesforceDataViewCommandHandler : DataViewCommandHandler
    {
        // Methods
        public SalesforceDataViewCommandHandler()
        {
        }

        public override OleCommandStatus GetCommandStatus(int[] itemIds, OleCommand command, OleCommandTextType textType, OleCommandStatus status)
        {
            if (command.GroupGuid == SalesforceDataViewCommands.guidDataCmdSet)
            {
                int cmdId = command.CommandId;
                // These two ids are marked supported, visible and enabled for any selection,
                // without consulting the base.
                if ((cmdId == SalesforceDataViewCommands.cmdidNewQuery) || (cmdId == SalesforceDataViewCommands.cmdidBrowseData))
                {
                    status.Supported = true;
                    status.Visible = true;
                    status.Enabled = true;
                }
                else
                {
                    base.GetCommandStatus(itemIds, command, textType, status);
                }
            }
            else
            {
                base.GetCommandStatus(itemIds, command, textType, status);
            }
            // Returns the same status object that was passed in, after filling it.
            return status;
        }

        public override object ExecuteCommand(int itemId, OleCommand command, OleCommandExecutionOption executionOption, object arguments)
        {
            object result = null;
            if (command.GroupGuid == SalesforceDataViewCommands.guidDataCmdSet)
            {
                if (command.CommandId == SalesforceDataViewCommands.cmdidNewQuery)
                {
                    // The base handler still executes New Query after the local step, and its
                    // return value becomes the result.
                    this.NewQuery();
                    result = base.ExecuteCommand(itemId, command, executionOption, arguments);
                }
                else
                {
                    result = base.ExecuteCommand(itemId, command, executionOption, arguments);
                }
            }
            else
            {
                result = base.ExecuteCommand(itemId, command, executionOption, arguments);
            }
            return result;
        }

        private void NewQuery()
        {
            // Looks up the UI service through the hierarchy accessor; the as cast gives null if
            // the provider returns nothing or another type.
            IUIService service = base.DataViewHierarchyAccessor.ServiceProvider.GetService(typeof(IUIService)) as IUIService;
        }
    }
}
