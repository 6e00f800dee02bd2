/*
 * Runs a prepared list of script actions against a database connection, one statement per action,
 * and reports progress through the base class. Without a vendor there is no connection and Execute
 * does nothing, but Actions and TextProvider remain usable.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper.UpdatingServices
{
    public class DatabaseUpdateService : UpdateService
    {
        #region Private Fields

        private DbConnection connection;
        private DbCommand command;

        private List<ScriptAction> scriptActions;
        private ReadOnlyCollection<ScriptAction> readonlyActions;

        private ActionTextProvider textProvider;

        #endregion

        public DatabaseUpdateService(Vendor vendor, ServerInfoBase serverInfo, Version serverVersion, List<ScriptAction> scriptActions)
        {
            if (scriptActions == null)
            {
                throw new ArgumentNullException("scriptActions");
            }

			if (vendor != null) {
                connection = vendor.Connection;
                command = connection.CreateCommand();
            }

            this.scriptActions = scriptActions;
            // A read-only wrapper over the same list: callers can read the actions through Actions
            // but cannot change them.
            this.readonlyActions = new ReadOnlyCollection<ScriptAction>(scriptActions);
            this.textProvider = serverInfo.CreateActionTextProvider(serverVersion);
        }

        #region Public Properties

        public IList<ScriptAction> Actions
        {
            get { return readonlyActions; }
        }

        public ActionTextProvider TextProvider
        {
            get { return textProvider; }
        }

        #endregion

        /// <summary>
        /// A closed connection is opened and left open afterwards. Each failing statement is caught
        /// and passed to OnStepProgress instead of stopping the run. Later actions still execute
        /// unless the handler sets canceled.
        /// </summary>
        public override void Execute()
        {
            if (connection == null)
            {
                return;
            }

            if (connection.State == System.Data.ConnectionState.Closed)
            {
                connection.Open();
            }

            this.OnInitProgress(scriptActions.Count, string.Empty);

            for (int i = 0; i < scriptActions.Count; i++)
            {
                Exception error = null;

                ScriptAction scriptAction = scriptActions[i];
                string commandText = this.textProvider.GetActionText(scriptAction, true);

                try
                {
                    // One command object is reused for all actions; only its text changes per
                    // action.
                    command.CommandText = commandText;
                    command.ExecuteNonQuery();
                }
                catch(Exception exc)
                {
                    error = exc;
                }

                bool canceled;
                this.OnStepProgress(i, error, out canceled);

                if (canceled)
                {
                    return;
                }
            }
        }
    }
}
