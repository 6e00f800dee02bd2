/*
 * Opens the LINQ editor dialog for each kind of model object: classes, class mappings, methods,
 * properties, associations, inheritances, stored procedure mappings and complex types. It also
 * builds the model and reverse engineering wizard property frames and supplies the LINQ help
 * keywords. Most editors return false when given null or an object of a non-LINQ type, and
 * otherwise return the result of ShowDialog.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.Linq;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.Linq {
	public class LinqDialogProvider : ModelDialogProvider {

		/// <summary>
		/// A null class gives false. A non-null class is cast to LinqClass and throws if it is of
		/// another type.
		/// </summary>
		public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass) {
			if (classModel != null)
				return ShowDialog(new LinqClassFrame { ModifiedClass = (LinqClass)classModel }, "Class edit", undoable, isReadOnly); else return false;
		}

		/// <summary>
		/// No null or type check is made here, so the cast throws for a class that is not a
		/// LinqClass.
		/// </summary>
		protected override bool ShowClassMappingDitailsDialog(Class cls, bool undoable) {
			var dlgFrame = new LinqClassMappingFrame();
			dlgFrame.CurrentClass = (LinqClass) cls;
			return ShowDialog(dlgFrame , "Class Mapping edit", undoable);
		}

		/// <summary>
		/// ToParameterPage passes the parameters flag on to the frame.
		/// </summary>
		public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters) {
			if (methodModel != null) {
				if (methodModel is LinqMethod)
					return ShowDialog(new LinqMethodFrame{ModifiedMethod = methodModel as LinqMethod,ToParameterPage = parameters}, "Method edit", undoable);
				else
					return false;
			} else return false;
		}
		
		public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty) {
			if (propertyModel != null) {
				if (propertyModel is LinqProperty) {
					// The frame receives the model before the property, through SetLinqProperty.
					var dlgFrame = new LinqPropertyEditFrame { Model = this.Model };
					dlgFrame.SetLinqProperty(propertyModel as LinqProperty);
					return ShowDialog(dlgFrame , "Property edit", undoable);
				} else
					return false;
			} else return false;
		}

		/// <summary>
		/// Undo is turned on only when editing an existing association, because it is passed as
		/// !isNewAssociation.
		/// </summary>
		public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation) {
			if (associationModel != null) {
				if (associationModel is LinqAssociation)
					return ShowDialog(new LinqAssociationFrame { IsNewAssociation = isNewAssociation, ModifiedAssociation = (LinqAssociation)associationModel}, "Association edit", !isNewAssociation);
				else
					return false;
			} else return false;
		}

		public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds) {
			if (inheritanceModel != null) {
				if (inheritanceModel is LinqInheritance)
					return ShowDialog(new LinqInheritanceFrame { ModifiedInheritance = (LinqInheritance)inheritanceModel, EditableInheritanceEnds = editableInheritanceEnds }, "Inheritance edit", undoable);
				else
					return false;
			} else return false;
		}

		/// <summary>
		/// The method count check comes first, so the error is shown even when classModel is null
		/// or not a LinqClass.
		/// </summary>
		public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior) {
			if (Model.Methods.Count == 0) {
				Messages.ShowError(Windows.DialogOwner, "Model must contain at least one method.");
				return false;
			}

			if (classModel != null) {
				if (classModel is LinqClass) {
					var dlgFrame = new LinqClassMethodMappingFrame();
					dlgFrame.Class = classModel as LinqClass;
					dlgFrame.Behavior = behavior;
					// This dialog is always undoable. No caller flag controls it.
					return ShowDialog(dlgFrame, "Stored Procedure Mapping edit", true);
				} else
					return false;
			} else return false;
		}

		/// <summary>
		/// Any non-null complex type is accepted. No LINQ type check is made.
		/// </summary>
		public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly) {
			if (complexType != null)
				return ShowDialog(new LinqComplexTypeFrame { ModifiedClass = complexType }, "ComplexType edit", undoable, isReadOnly);
			else return false;
		}

		/// <summary>
		/// The model is cast to LinqContextModel when the frame is created.
		/// </summary>
		public override BaseDialogFrame CreateModelPropertiesFrame() {
			return new LinqModelPropertiesFrame{ModifiedLinqContextModel = (LinqContextModel)this.Model};
		}

		/// <summary>
		/// Returns the same frame type whatever the value of isModelFirstMode.
		/// </summary>
		public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode) {
			return new REWizLinqModelPropertiesFrame();
		}

		/// <summary>
		/// These overrides map each settings page to its LINQ help topic.
		/// </summary>
		public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword {
			get {
				return HelpKeywords.ModelSettingsLinqModelFirstNamingRules;
			}
		}

		public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword {
			get {
				return HelpKeywords.ModelSettingsLinqDatabaseFirstNamingRules;
			}
		}

		public override HelpKeywords ModelSettingsSynchronizationHelpKeyword {
			get {
				return HelpKeywords.ModelSettingsLinqSynchronization;
			}
		}

		public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword {
			get {
				return HelpKeywords.ModelSettingsLinqAdvancedDatabaseRules;
			}
		}

		public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword {
			get {
				return HelpKeywords.ModelSettingsLinqAdvancedDefaultsSettings;
			}
		}

		public override HelpKeywords MigratePropertiesHelpKeyword {
			get {
				return HelpKeywords.LinqMigrateProperties;
			}
		}
    }
}
