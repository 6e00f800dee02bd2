/*
 * Property grid editor for an entity class's join tables. It offers a modal edit only when the
 * instance is an EntityClass whose AllowsJoin() returns true. It then shows an
 * EntityJoinTablesFrame for that class through the model's dialog provider, and afterwards returns
 * the class's JoinTables.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;
using System.CodeDom;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Core.Design;

namespace EntityDeveloper.EntityFrameworkCore
{
	#region Type editor
	/// <summary>
	/// DDA Class join tables editor
	/// </summary>
	internal class JoinTablesEditor : UITypeEditor
	{
		public JoinTablesEditor()
		{

		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				EntityClass eClass = context.Instance as EntityClass;
				if (eClass != null && eClass.AllowsJoin())
					return UITypeEditorEditStyle.Modal;
			}
			return UITypeEditorEditStyle.None;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Casts directly, relying on GetEditStyle to have offered editing only for EntityClass
			// instances.
			EntityClass classRef = (EntityClass)context.Instance;

			EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors.EntityJoinTablesFrame joinTableDialog = new
				EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors.EntityJoinTablesFrame();

			joinTableDialog.Class = classRef;
			Services.GetDialogProvider(classRef.Model).ShowDialog(joinTableDialog, "Join Tables edit", true);
			// Returns the class's own collection rather than the incoming value, so the grid
			// receives whatever the dialog left on the class, whichever way the dialog was closed.
			return classRef.JoinTables;
		}
	}
	#endregion Type editor

}
