/*
 * Opens the LinqConnect editor dialogs for methods, associations and inheritances, and builds the
 * model-properties and reverse-engineering wizard frames. Each Show method returns false without
 * showing anything when its argument is null or not of the checked LinqConnect kind. Otherwise it
 * loads the object into a frame and returns the result of ShowDialog.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.Linq;

namespace EntityDeveloper.Linq
{
	internal class DialogProvider : LinqDialogProvider
	{	
		public override bool ShowMethodEditor(Method method, bool option, bool toParameterPage)
		{
			if (method != null)
			{
				if (method is LinqMethod)
				{
					LinqComplexTypeMethodFrame frame = new LinqComplexTypeMethodFrame();
					frame.ModifiedMethod = method as LinqMethod;
					frame.ToParameterPage = toParameterPage;
					return ShowDialog(frame, "Method edit", option);
				}
				return false;
			}

			return false;
		}

		public override bool ShowAssociationEditor(Association association, bool isNew)
		{
			if (association != null)
			{
				if (association is LinqAssociation)
				{
					EditorDialogs.Linq.LinqConnectAssociationFrame frame = new EditorDialogs.Linq.LinqConnectAssociationFrame();
					frame.IsNewAssociation = isNew;
					frame.ModifiedAssociation = (LinqConnectAssociation)association;
					// Here the third ShowDialog argument is !isNew, while the method and
					// inheritance editors pass the caller's option through unchanged.
					return ShowDialog(frame, "Association edit", !isNew);
				}
				return false;
			}

			return false;
		}

		public override bool ShowInheritanceEditor(Inheritance inheritance, bool option, List<BaseClass> classes, bool editableEnds)
		{
			if (inheritance != null)
			{
				if (inheritance is LinqConnectInheritance)
				{
					LinqConnectInheritanceFrame frame = new LinqConnectInheritanceFrame();
					frame.ModifiedInheritance = (LinqInheritance)inheritance;
					frame.EditableInheritanceEnds = editableEnds;
					return ShowDialog(frame, "Inheritance edit", option);
				}
				return false;
			}

			return false;
		}

		public override BaseDialogFrame CreateModelPropertiesFrame()
		{
			LinqConnectModelPropertiesFrame frame = new LinqConnectModelPropertiesFrame();
			// Model must be a LinqContextModel, or the cast throws.
			frame.ModifiedLinqContextModel = (LinqContextModel)Model;
			return frame;
		}

		public override REWizBaseFrame CreateREWizardPropertiesFrame(bool option)
		{
			return new ModelPropertiesWizardFrame();
		}

		public HelpKeywords GetHelpKeyword()
		{
			return EntityDeveloper.HelpKeywords.LinqConnectMapping;
		}
	}
}
