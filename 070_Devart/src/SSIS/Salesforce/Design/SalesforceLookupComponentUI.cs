/*
 * Connects the lookup editor to the SSIS designer. Initialize keeps the metadata and service
 * provider, which Edit needs, so it must come first. Edit then shows LookupEditorForm modally and
 * returns true only when the form closes with OK. Help, New and Delete do nothing.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

#endregion Using Directives

namespace Devart.SSIS.Salesforce.Design
{
	class SalesforceLookupComponentUI : IDtsComponentUI
	{
		private IDTSComponentMetaData100 componentMetadata;
		IServiceProvider sp;

		public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
		{
			this.sp = serviceProvider;
			this.componentMetadata = dtsComponentMetadata;
		}

		public void Help(IWin32Window parentWindow)
		{
		}

		public void New(IWin32Window parentWindow)
		{
		}
		
		public void Delete(IWin32Window parentWindow)
		{
		}

		public bool Edit(IWin32Window parentWindow,
			Variables vars, Connections cons)
		{
			LookupEditorForm editor;

			editor = new LookupEditorForm(sp, componentMetadata, cons);
			if (editor.ShowDialog(parentWindow) == DialogResult.OK)
				return true;
			else
				return false;
		}

	}
}
