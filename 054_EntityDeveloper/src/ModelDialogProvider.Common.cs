/*
 * Opens modal editors and previews for parts of the loaded model: classes, methods, enums,
 * properties, associations, documentation, attributes and model settings. Public overloads fill in
 * default flags and delegate to abstract or virtual members that derived providers implement. Most
 * editors funnel into one private ShowDialog, which wraps the dialog in an undo transaction unless
 * a non-undoable dialog is already open on the call stack. That decision uses a counter shared by
 * nested calls. The preview methods skip dialogs entirely: they build a query executor or a data
 * adapter and hand it to the preview document factory.
 */
namespace EntityDeveloper {
    using System;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using System.Data.Common;
    using EntityDeveloper.EditorDialogs.ModelSettings;

    public abstract class ModelDialogProvider : ModelService
    {
        /// <summary>
        /// Counts the non-undoable dialogs currently open through ShowDialog, including nested
        /// ones. While it is above zero, no dialog starts its own undo transaction. ShowDialog
        /// raises and lowers it in a try/finally pair, so an exception thrown from a dialog does
        /// not leave it raised.
        /// </summary>
        private int suppressUndo;
        public const string MessageForValidModel = "The model is valid. No errors found.";

        protected ModelDialogProvider()
        {
        }

        /// <summary>
        /// Defaults mean the edit is undoable, the class is editable and the class already exists.
        /// </summary>
        public bool ShowClassEditor(Class classModel)
        {
            return ShowClassEditor(classModel, true, false, false);
        }

        public abstract bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior);
        public bool ShowClassMethodMappingDialog(Class classModel)
        {
            return ShowClassMethodMappingDialog(classModel, ClassMethodMappingBehavior.Insert);
        }

        public abstract bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass);


        /// <summary>
        /// Builds a LINQ select for the class and opens a preview document named after the class.
        /// If the service returns no executor, nothing is shown.
        /// </summary>
        public virtual void ShowClassPreviewData(Class cls)
        {
            ModelQueryExecutor executor = Services.CreateQueryExecutor(Model);
            if (executor != null) {
                executor.QueryType = QueryType.LINQ;
                executor.Query = LinqQueryInvoker.GetSelectClass(cls);
                Services.GetPreviewDocumentFactoryService().CreateDocument(cls.Name, executor);
            }
        }

        public bool ShowClassMappingDitailsDialog(Class cls)
        {
            return ShowClassMappingDitailsDialog(cls, true);
        }

        /// <summary>
        /// Does nothing when no vendor is available for the current model. The vendor is looked up
        /// again on each use instead of being stored.
        /// </summary>
        public void ShowTablePreviewData(string schema, string name)
        {
            string error;

            if (Services.GetVendor(this.ContextModel) != null) {

                // The connection must be open before the data adapter can be built, so it is
                // opened here only when not already open.
                if (Services.GetVendor(this.ContextModel).Connection.State != ConnectionState.Open) {
                    Services.GetVendor(this.ContextModel).Open();
                }

                DbDataAdapter adapter = Services.GetVendor(this.ContextModel).GetDataAdapter(schema, name, out error);
                // If any insert, update or delete command could not be generated, the user is
                // warned with the vendor's error text appended. The preview still opens, but as
                // read-only data.
                if (adapter.InsertCommand == null || adapter.UpdateCommand == null || adapter.DeleteCommand == null) {

                    Devart.Shell.ServiceManager.Messages.ShowWarning(Devart.Shell.ServiceManager.Windows.DialogOwner, "Generation of commands for data modification failed. Data is read-only." + error);

                }

                Services.GetPreviewDocumentFactoryService().CreateDocument(schema, name, adapter, ContextModel);
            }
        }

        public bool ShowModelSettingsDialog()
        {
            return ShowModelSettingsDialog("Model.General");
        }
        
        /// <summary>
        /// startNode picks the settings page shown first; ShowAttributesEditor passes
        /// "Model.Attributes". The settings edit is always undoable.
        /// </summary>
        public bool ShowModelSettingsDialog(string startNode) {
            var dialog = new EditorDialogs.ModelSettings.ModelSettingsFrame(this.Model, startNode);
            return ShowDialog(dialog, "Model Settings edit", true);
        }

        public bool ShowComplexTypeEditor(ComplexType type)
        {
            return ShowComplexTypeEditor(type, true, false);
        }

        /// <summary>
        /// A null documentation object returns false without showing anything.
        /// </summary>
        public bool ShowDocumentationDialog(Documentation ed)
        {
            if (ed != null) {
                EditorDialogs.DocumentationFrame dialog = new EditorDialogs.DocumentationFrame();
                dialog.ModifiedDocumentation = ed;

                return ShowDialog(dialog, "Documentation edit", true);
            }
            return false;
        }

        public abstract EditorDialogs.BaseDialogFrame CreateModelPropertiesFrame();

        public bool ShowDialog(EditorDialogs.BaseDialogFrame control, String undoName, bool undoable, bool isReadOnly)
        {
            return ShowDialog(control, null, undoName, undoable, isReadOnly);
        }

        public bool ShowDialog(EditorDialogs.BaseDialogFrame control, String undoName, bool undoable)
        {
            return ShowDialog(control, null, undoName, undoable, false);
        }

        public bool ShowDialog(Form form, String undoName, bool undoable)
        {
            return ShowDialog(null, form, undoName, undoable, false);
        }

        /// <summary>
        /// Exactly one of control or form is expected. When form is null, the control is wrapped in
        /// a ComponentEditorForm that honours isReadOnly. The using block disposes whichever form
        /// is shown, including one the caller passed in. The result is true only for
        /// DialogResult.OK.
        /// </summary>
        private bool ShowDialog(EditorDialogs.BaseDialogFrame control, Form form, String undoName, bool undoable, bool isReadOnly)
        {
            if (control != null) {
                control.Model = this.Model;
            }

            // Example: a non-undoable dialog raises the counter from 0 to 1. An undoable dialog
            // opened from inside it then sees 1 and runs without a transaction. When both have
            // closed, the counter is back at 0.
            suppressUndo += (undoable) ? 0 : 1;
            try {
                using (Form editor = (form == null) ? new EditorDialogs.ComponentEditorForm(control, isReadOnly) : form) {
                    bool ret;
                    // An undoable dialog opened with the counter at zero is shown inside
                    // UndoHelper.ExecuteInTransaction under undoName. The lambda's OK check
                    // becomes the result.
                    if (suppressUndo == 0) {
                        ret = UndoHelper.ExecuteInTransaction(undoName, true, () => editor.ShowDialog() == DialogResult.OK);
                    }
                    else {
                        ret = editor.ShowDialog() == DialogResult.OK;
                    }
                    return ret;
                }
            }
            finally {
                suppressUndo -= (undoable) ? 0 : 1;
            }
        }

        /// <summary>
        /// The base version acts only on Class objects. Any other object is ignored unless a
        /// derived provider overrides this method.
        /// </summary>
        public virtual void ShowMappingDetailsDialog(object obj)
        {
            if (obj is Class) {
                ShowClassMappingDitailsDialog((Class)obj);
            }
        }

        public bool ShowMethodResultTypeMappingDitailsDialog(Method method, bool undoable)
        {
            var dialog = new EditorDialogs.MethodResultTypeMappingFrame();
            dialog.Method = method;

            return ShowDialog(dialog, String.Format("'{0}' Result Mapping edit", method.Name), undoable);
        }
        public bool ShowMethodResultTypeMappingDitailsDialog(Method method)
        {
            return ShowMethodResultTypeMappingDitailsDialog(method, true);
        }

        public bool ShowEnumTypeEditor(EnumType enumType, bool undoable) {
            return ShowEnumTypeEditor(enumType, undoable, null);
        }

        public bool ShowEnumTypeEditor(EnumType enumType)
        {
            return ShowEnumTypeEditor(enumType, true);
        }


        public bool ShowEnumTypeMemberEditor(EnumTypeMember enumTypeMember, bool undoable)
        {
            // Member editing reuses the enum editor on the member's parent enum and passes the
            // member as the selection.
            return ShowEnumTypeEditor(enumTypeMember.ParentEnum, undoable, enumTypeMember);
        }

        public bool ShowEnumTypeMemberEditor(EnumTypeMember enumTypeMember)
        {
            return ShowEnumTypeMemberEditor(enumTypeMember, true);
        }


        /// <summary>
        /// Enum-level overloads pass null for selectedMember; the member overloads pass the member
        /// being edited.
        /// </summary>
        protected virtual bool ShowEnumTypeEditor(EnumType enumType, bool undoable, EnumTypeMember selectedMember)
        {
            var dialog = new EditorDialogs.EnumFrame();
            dialog.EnumType = enumType;
            dialog.EnumTypeMember = selectedMember;

            return ShowDialog(dialog, "Enum edit", undoable);
        }

        public abstract bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters);
        public bool ShowMethodEditor(Method methodModel)
        {
            return ShowMethodEditor(methodModel, true, false);                
        }

        /// <summary>
        /// Same method editor as ShowMethodEditor, but with the parameters flag set to true.
        /// </summary>
        public bool ShowMethodParameterEditor(Method methodModel)
        {
            return ShowMethodEditor(methodModel, true, true);
        }

        public abstract bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty);


        public bool ShowPropertyEditor(Property propertyModel)
        {
            return ShowPropertyEditor(propertyModel, true, false);
        }

        public abstract bool ShowAssociationEditor(Association associationModel, bool isNewAssociation);
        public bool ShowAssociationEditor(Association associationModel)
        {
            return ShowAssociationEditor(associationModel, false);
        }

        /// <summary>
        /// createdObjects and editableInheritanceEnds are passed through to the derived
        /// implementation. The short overload passes null and true.
        /// </summary>
        public abstract bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds);
        
        public bool ShowInheritanceEditor(Inheritance inheritanceModel)
        {
            return ShowInheritanceEditor(inheritanceModel, true, null, true);
        }

        /// <summary>
        /// The base provider shows nothing and reports false; derived providers supply the actual
        /// editor.
        /// </summary>
        public virtual bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
        {
            return false;
        }

        /// <summary>
        /// Returns null in the base provider, so callers must handle a missing configuration page.
        /// </summary>
        public virtual EditorDialogs.ModelSettings.IModelSettingsPage CreateConfigurationModelPage()
        {
            return null;
        }

        public abstract REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode);

        /// <summary>
        /// Both import frames throw NotSupportedException unless a derived provider overrides them.
        /// </summary>
        public virtual REWizBaseFrame CreateREWizardImportFrame()
        {            
            throw new NotSupportedException();
        }

        public virtual REWizBaseFrame CreateREWizardImportResultFrame()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The base provider shows nothing and returns false, so the public one-argument overload
        /// also returns false unless this is overridden.
        /// </summary>
        protected virtual bool ShowClassMappingDitailsDialog(Class cls, bool undoable)
        {
            return false;
        }

        /// <summary>
        /// An empty list returns false without any prompt.
        /// </summary>
        public bool ShowAttributesEditor(List<AttributedModelObject> modelObjects, bool undoable)
        {
            if (modelObjects.Count > 0) {

                // The check counts attribute assemblies that have at least one type. If none do,
                // the user is asked whether to define them in the settings dialog. Declining, or
                // cancelling that dialog, returns false.
                if (Model.Settings.AttributeAssemblies.Count((assemb) => assemb.Types.Count > 0) == 0) {

                    if (Devart.Shell.ServiceManager.Messages.AskQuestion(Devart.Shell.ServiceManager.Windows.DialogOwner, "There are no defined attribute types available in this model. Do you want to define them now?")) {

                        if (!ShowModelSettingsDialog("Model.Attributes")) {
                            return false;
                        }
                    }
                    else return false;
                }

                // The count is repeated because the settings dialog can close with OK while still
                // leaving no assembly with types. That case throws instead of opening an editor
                // with nothing to offer.
                if (Model.Settings.AttributeAssemblies.Count((assemb) => assemb.Types.Count > 0) == 0) {
                    throw new EDApplicationException("There are no defined attribute types available in this model.");
                }

                var editor = new AttributesEditorForm {
                    ModelObjects = modelObjects
                };

                return ShowDialog(editor, "Attributes edit", undoable);
            }

            return false;
        }
        
        public abstract HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword { get; }

        public abstract HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword { get; }

        public abstract HelpKeywords ModelSettingsSynchronizationHelpKeyword { get; }

        public abstract HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword { get; }

        public abstract HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword { get; }

        public abstract HelpKeywords MigratePropertiesHelpKeyword { get; }

        /// <summary>
        /// Exposes the same object as Model under the ContextModel type; the vendor lookups in
        /// ShowTablePreviewData use it.
        /// </summary>
        public ContextModel ContextModel
        {
            get
            {
                return Model;
            }
        }
    }
}
