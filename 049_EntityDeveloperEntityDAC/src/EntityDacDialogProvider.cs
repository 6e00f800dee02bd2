/*
 * Supplies the EntityDAC-specific edit dialogs for model elements: each Show method builds the
 * matching frame from the EditorDialogs namespace, loads the element into it and passes it to the
 * base ShowDialog with a title and an undo flag. Most editors first check that the element is
 * non-null and of the EntityDAC subtype, returning false without showing anything otherwise. The
 * Create methods only build and return frames for the caller to host. The HelpKeywords properties
 * map each model-settings page to its EntityDAC help entry.
 */
using System;

namespace EntityDeveloper.EntityDAC
{
	internal class EntityDacDialogProvider : ModelDialogProvider
	{
        /// <summary>
        /// A null class returns false; a non-null class must be an EntityClass, as the cast throws
        /// InvalidCastException otherwise. The read-only flag goes to the dialog along with the
        /// undo flag.
        /// </summary>
        public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
        {
            if (classModel != null)
            {
                var frame = new EntityDAC.EditorDialogs.EntityDacClassFrame {ModifiedClass = (EntityClass) classModel};
                return base.ShowDialog(frame, "Class edit", undoable, isReadOnly);
            }
            return false;
        }

        /// <summary>
        /// Runs with no null or type check, so cls must be an EntityClass for the cast to succeed.
        /// </summary>
        protected override bool ShowClassMappingDitailsDialog(Class cls, bool undoable)
        {
            var frame = new EntityDAC.EditorDialogs.EntityDacMappingFrame { Class = (EntityClass)cls };
            return base.ShowDialog(frame, "Class Mapping edit", undoable);
        }

        /// <summary>
        /// The parameters flag is handed to the frame as ToParameterPage. A null method and a
        /// non-EntityMethod both return false without any dialog.
        /// </summary>
        public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
        {
            if (methodModel != null)
            {
                if (methodModel is EntityMethod)
                {
                    EntityDAC.EditorDialogs.EntityDacMethodFrame frame =
                        new EntityDAC.EditorDialogs.EntityDacMethodFrame();
                    frame.ModifiedMethod = methodModel as EntityMethod;
                    frame.ToParameterPage = parameters;
                    return base.ShowDialog(frame, "Method edit", undoable);
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// The is check also fails for null, so a null or non-EntityDAC enum type returns false.
        /// The selected member goes to the frame with the enum type.
        /// </summary>
        protected override bool ShowEnumTypeEditor(EnumType enumType, bool undoable, EnumTypeMember selectedMember)
        {
            if (enumType is EntityEnumType)
            {
                var frame = new EntityDAC.EditorDialogs.EntityDacEnumTypeFrame
                {
                    EnumType = (EntityEnumType)enumType,
                    EnumTypeMember = selectedMember
                };

                return base.ShowDialog(frame, "Enum Type edit", undoable);
            }
            return false;
        }

        public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
        {
            if (propertyModel != null)
            {
                if (propertyModel is EntityProperty)
                {
                    EntityDAC.EditorDialogs.EntityDacPropertyFrame frame =
                        new EntityDAC.EditorDialogs.EntityDacPropertyFrame();
                    // The frame gets the provider's Model before the property is assigned.
                    frame.Model = Model;
                    frame.ModifiedProperty = propertyModel as EntityProperty;
                    return base.ShowDialog(frame, "Property edit", undoable);
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Undo is offered only when editing an existing association; for a new one the undo flag
        /// passed to ShowDialog is false.
        /// </summary>
        public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
        {
            if (associationModel != null)
            {
                if (associationModel is EntityAssociation)
                {
                    EntityDAC.EditorDialogs.EntityDacAssociationFrame frame =
                        new EntityDAC.EditorDialogs.EntityDacAssociationFrame();
                    // IsNewAssociation is set before ModifiedAssociation, so the frame already
                    // knows the mode when it receives the association.
                    frame.IsNewAssociation = isNewAssociation;
                    frame.ModifiedAssociation = (EntityAssociation)associationModel;
                    return base.ShowDialog(frame, "Association edit", !isNewAssociation);
                }
                return false;
            }

            return false;
        }

        public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable,
            System.Collections.Generic.List<BaseClass> createdObjects, bool editableInheritanceEnds)
        {
            if (inheritanceModel != null)
            {
                if (inheritanceModel is EntityInheritance)
                {
                    EntityDAC.EditorDialogs.EntityDacInheritanceFrame frame =
                        new EntityDAC.EditorDialogs.EntityDacInheritanceFrame();
                    frame.ModifiedInheritance = (EntityInheritance)inheritanceModel;
                    frame.EditableInheritanceEnds = editableInheritanceEnds;
                    return base.ShowDialog(frame, "Inheritance edit", undoable);
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// The method-count check runs first: a model with no methods shows an error and returns
        /// false even when classModel is valid.
        /// </summary>
        public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
        {
            if (Model.Methods.Count == 0)
            {
                Devart.Shell.ServiceManager.Messages.ShowError(
                    Devart.Shell.ServiceManager.Windows.DialogOwner, "Model must contain at least one method.");
                return false;
            }

            if (classModel != null)
            {
                if (classModel is EntityClass)
                {
                    EntityDAC.EditorDialogs.EntityDacMethodMappingFrame frame =
                        new EntityDAC.EditorDialogs.EntityDacMethodMappingFrame();
                    frame.ModifiedClass = classModel as EntityClass;
                    frame.CurrentBehavior = behavior;
                    // Unlike the other editors, this dialog is always opened with the undo flag
                    // set.
                    return base.ShowDialog(frame, "Stored Procedure Mapping edit", true);
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// No subtype check here; any non-null ComplexType is passed to the frame.
        /// </summary>
        public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
        {
            if (complexType != null)
            {
                EntityDAC.EditorDialogs.EntityDacComplexTypeFrame frame =
                    new EntityDAC.EditorDialogs.EntityDacComplexTypeFrame();
                frame.ModifiedClass = complexType;
                return base.ShowDialog(frame, "ComplexType edit", undoable, isReadOnly);
            }
            return false;
        }

        /// <summary>
        /// Returns the frame without showing it. The cast throws InvalidCastException if Model is
        /// not an EntityContextModel.
        /// </summary>
        public override EntityDeveloper.EditorDialogs.BaseDialogFrame CreateModelPropertiesFrame()
        {
            EntityDAC.EditorDialogs.EntityDacModelPropertiesFrame frame =
                new EntityDAC.EditorDialogs.EntityDacModelPropertiesFrame();
            frame.ModifiedEntityContextModel = (EntityContextModel)Model;
            return frame;
        }

        public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
        {
            return new EntityDAC.EditorDialogs.REWizEntityDacModelPropertiesFrame();
        }

        public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_ModelSettingsModelFirstNamingRulesFrame; }
        }

        public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_ModelSettingsDatabaseFirstNamingRulesFrame; }
        }

        public override HelpKeywords ModelSettingsSynchronizationHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_ModelSettingsSynchronizationFrame; }
        }

        public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_ModelSettingsAdvancedDatabaseRulesFrame; }
        }

        public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_ModelSettingsAdvancedDefaultsSettingsFrame; }
        }

        public override HelpKeywords MigratePropertiesHelpKeyword
        {
            get { return HelpKeywords.dialogFrame_MigrateFrame; }
        }
    }
}
