/*
 * Hooks a Salesforce login dialog into the SSIS designer's connection-manager UI. Initialize
 * stores the connection manager and service provider that New and Edit later use, and both paths
 * end in the same dialog, which edits that stored connection manager.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace Devart.SSIS.Salesforce.Design
{
	internal class SalesforceConnectionManagerUI : IDtsConnectionManagerUI
	{
		private ConnectionManager connectionManager;

		private IServiceProvider serviceProvider;

		public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
		{
			this.connectionManager = connectionManager;
			this.serviceProvider = serviceProvider;
		}

		public bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
		{
			IDtsClipboardService service = (IDtsClipboardService)this.serviceProvider.GetService(typeof(IDtsClipboardService));
			// When the clipboard service reports an active paste, the dialog is skipped and true
			// is reported.
			if (service != null && service.IsPasteActive)
			{
				return true;
			}
			return this.EditSqlConnection(parentWindow);
		}

		public bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return this.EditSqlConnection(parentWindow);
		}

		public void Delete(IWin32Window parentWindow)
		{
		}

		private bool EditSqlConnection(IWin32Window parentWindow)
		{
			// Only OK counts as success; Cancel or closing the dialog returns false.
			if ((new SalesforceLoginDialog(this.connectionManager)).ShowDialog(parentWindow) == DialogResult.OK)
			{
				return true;
			}
			return false;
		}
	}
}
