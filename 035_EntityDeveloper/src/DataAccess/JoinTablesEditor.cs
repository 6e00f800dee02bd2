/*
 * Property-grid editor for a Data Access class's join tables: it opens a modal dialog bound to the
 * class and returns the class's join table collection afterward.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Security.Policy;
using System.Xml.Serialization;

using EntityDeveloper;
using EntityDeveloper.DataAccess;
using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.DataAccess
{
	internal class JoinTablesEditor : UITypeEditor
	{
		public JoinTablesEditor()
		{
		}

		/// <summary>
		/// The edit button appears only for a DataAccessClass whose AllowsJoin returns true;
		/// everything else gets None.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				DataAccessClass dac = context.Instance as DataAccessClass;
				if (dac != null && dac.AllowsJoin())
					return UITypeEditorEditStyle.Modal;
			}
			return UITypeEditorEditStyle.None;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Assumes a DataAccessClass instance; the dialog edits that class directly.
			DataAccessClass dac = (DataAccessClass)context.Instance;

			DataAccessJoinTablesFrame joinTableDialog = new DataAccessJoinTablesFrame();
			joinTableDialog.Class = dac;
			Services.GetDialogProvider(dac.Model).ShowDialog(joinTableDialog, "Join Tables edit", true);

			// Returns the class's JoinTables after the dialog closes, whatever was passed in as
			// value.
			return dac.JoinTables;
		}
	}
}
