/*
 * Opens the editing dialogs for an Entity Framework model and its storage part. Most Show methods
 * reject a null argument, and in several cases an argument of the wrong concrete type, by
 * returning false without showing anything. Otherwise they build a dialog frame, configure it with
 * the model object, and pass it to the base ShowDialog with a title and undo flag, returning that
 * call's result. Storage tables with a defining query and functions with command text are routed
 * to SQL editors wrapped in ApplyChangesForm. The mapping dialogs first check that the storage
 * model has tables, constraints or stored procedures, and show an error message when it does not.
 */
using EntityDeveloper.EditorDialogs;
using System.Collections.Generic;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs.EntityFramework;
using Devart.Shell.ServiceManager;
using EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails;
using EntityDeveloper.EditorDialogs.EntityFramework.Storage;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Storage;
namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Serves as the dialog provider for Entity Framework models, and also implements
	/// IStorageDialogProvider so that storage-level callers reach the same dialogs through base
	/// storage types.
	/// </summary>
	internal class EntityFrameworkDialogProvider : ModelDialogProvider, IStorageDialogProvider
	{
		/// <summary>
		/// Hard-casts the base Model, so a model that is not an EntityContextModel throws
		/// InvalidCastException here. That affects every caller below that needs the model: the
		/// property editor, the mapping checks, the preview, and the SQL editors.
		/// </summary>
		public EntityContextModel GetEntityModel()
		{
			return (EntityContextModel)base.Model;
		}

		/// <summary>
		/// Each help keyword property returns a fixed Entity Framework keyword in place of the base
		/// class slot; none of them depends on state.
		/// </summary>
		public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword
		{
			get
			{
				return HelpKeywords.edfModelSettingsModelingNamingRules;
			}
		}

		public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword
		{
			get
			{
				return HelpKeywords.edfModelSettingsDBFirstNamingRules;
			}
		}

		public override HelpKeywords ModelSettingsSynchronizationHelpKeyword
		{
			get
			{
				return HelpKeywords.edfModelSettingsSynchronization;
			}
		}

		public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword
		{
			get
			{
				return HelpKeywords.edfModelSettingsAdvancedDatabaseRules;
			}
		}

		public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword
		{
			get
			{
				return HelpKeywords.edfModelSettingsAdvancedDefaultSettings;
			}
		}

		public override HelpKeywords MigratePropertiesHelpKeyword
		{
			get
			{
				return HelpKeywords.edfMigrateProperties;
			}
		}

		/// <summary>
		/// Null returns false, but there is no type test before the cast, so a Class that is not an
		/// EntityClass makes the cast throw. This is the only editor here that forwards isReadOnly
		/// alongside the undo flag.
		/// </summary>
		public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
		{
			if ((object)classModel != null)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.EntityClassEditorFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.EntityClassEditorFrame();
				obj.IsNewClass = isNewClass;
				obj.Entity = (EntityClass)(object)classModel;
				return base.ShowDialog((BaseDialogFrame)obj, "Class edit", undoable, isReadOnly);
			}
			return false;
		}

		public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
		{
			if ((object)complexType != null)
			{
				return base.ShowDialog(new EntityDeveloper.EditorDialogs.EntityFramework.EntityComplexTypeEditorFrame
				{
					ModifiedClass = complexType
				}, "ComplexType edit", undoable, isReadOnly);
			}
			return false;
		}

		/// <summary>
		/// Associations are handled here and the bool result of the association mapping dialog is
		/// discarded; every other object goes to the base implementation.
		/// </summary>
		public override void ShowMappingDetailsDialog(object obj)
		{
			if (obj is EntityAssociation)
			{
				ShowAssociationMappingDialog((Association)(EntityAssociation)obj);
			}
			else
			{
				base.ShowMappingDetailsDialog(obj);
			}
		}

		/// <summary>
		/// Only EntityMethod instances get a dialog, and any other Method returns false. When
		/// parameters is true, the frame opens on its parameter page.
		/// </summary>
		public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
		{
			if ((object)methodModel != null)
			{
				if ((object)methodModel is EntityMethod)
				{
					EntityDeveloper.EditorDialogs.EntityFramework.EntityMethodFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.EntityMethodFrame();
					obj.SetMethod(methodModel as EntityMethod);
					obj.ToParameterPage = parameters;
					return base.ShowDialog((BaseDialogFrame)obj, "Method edit", undoable);
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Uses the same frame as ShowMethodEditor, but selects the defining-expression tab and
		/// always passes true as the undo flag.
		/// </summary>
		public bool ShowMethodParametersEditor(Method method)
		{
			if ((object)method != null)
			{
				if ((object)method is EntityMethod)
				{
					EntityDeveloper.EditorDialogs.EntityFramework.EntityMethodFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.EntityMethodFrame();
					obj.SetMethod(method as EntityMethod);
					obj.SelectDefiningExpressionTab(true);
					return base.ShowDialog((BaseDialogFrame)obj, "Method edit", true);
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Mapping synchronization is enabled only for new properties; existing properties are
		/// edited with it off. The frame receives the whole entity model as well as the property
		/// itself.
		/// </summary>
		public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
		{
			if ((object)propertyModel != null)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.EntityPropertyFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.EntityPropertyFrame();
				obj.SetEntityModel(GetEntityModel());
				obj.SetMappingSyncEnabled(isNewProperty);
				obj.SetEditedProperty((EntityProperty)(object)propertyModel);
				return base.ShowDialog((BaseDialogFrame)obj, "Property edit", undoable);
			}
			return false;
		}

		/// <summary>
		/// The undo flag is the inverse of isNewAssociation. For example, a new association (true)
		/// is shown with undo false, and an existing one (false) with undo true. Non-entity
		/// associations return false.
		/// </summary>
		public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
		{
			if ((object)associationModel != null)
			{
				if ((object)associationModel is EntityAssociation)
				{
					return base.ShowDialog(new EntityDeveloper.EditorDialogs.EntityFramework.EntityAssociationFrame
					{
						IsNewAssociation = isNewAssociation,
						ModifiedAssociation = (EntityAssociation)(object)associationModel
					}, "Association edit", !isNewAssociation);
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// The createdObjects list is passed to the frame as its base classes.
		/// editableInheritanceEnds controls whether the frame lets the inheritance ends be changed.
		/// </summary>
		public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds)
		{
			if ((object)inheritanceModel != null)
			{
				if ((object)inheritanceModel is EntityInheritance)
				{
					EntityDeveloper.EditorDialogs.EntityFramework.InheritanceEditorFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.InheritanceEditorFrame();
					obj.SetInheritance((EntityInheritance)(object)inheritanceModel);
					obj.SetBaseClasses(createdObjects);
					obj.SetEditable(editableInheritanceEnds);
					return base.ShowDialog((BaseDialogFrame)obj, "Inheritance edit", undoable);
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Refuses to open when the storage model has no entities at all, and returns false after
		/// the error message. The class is hard-cast to EntityClass without a null or type test.
		/// </summary>
		protected override bool ShowClassMappingDitailsDialog(Class cls, bool undoable)
		{
			if (GetEntityModel().StorageModel.Entities.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one table or view.\r\nIf you want to create a storage object and mapping automatically, use the \"Create Storage and Mapping\" context menu item.\r\nIf you define mapping synchronization settings in the Synchronization->Mapping node of the Model Settings dialog box, storage and mapping will be automatically created when editing the conceptual model.");
				return false;
			}
			EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails.MappingDetailsFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails.MappingDetailsFrame();
			obj.Entity = (EntityClass)(object)cls;
			return base.ShowDialog((BaseDialogFrame)obj, "Entity Mapping edit", undoable);
		}

		/// <summary>
		/// The storage-relation check runs before the argument check, so an empty storage model
		/// reports the constraint error even for a null or non-entity association. The dialog is
		/// always shown with undo enabled.
		/// </summary>
		private bool ShowAssociationMappingDialog(Association association)
		{
			if (GetEntityModel().StorageModel.Relations.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one constraint.\r\nIf you want to create a storage object and mapping automatically, use the \"Create Storage and Mapping\" context menu item.\r\nIf you define mapping synchronization settings in the Synchronization->Mapping node of the Model Settings dialog box, storage and mapping will be automatically created when editing the conceptual model.");
				return false;
			}
			if ((object)association != null && (object)association is EntityAssociation)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails.AssociationMappingDialog obj = new EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails.AssociationMappingDialog();
				obj.LoadAssociation((EntityAssociation)(object)association);
				return base.ShowDialog((BaseDialogFrame)obj, "Association Mapping edit", true);
			}
			return false;
		}

		/// <summary>
		/// The checks run in a fixed order, so the combined message wins when both conditions fail.
		/// With no stored procedures and an abstract class, the first message is shown. With stored
		/// procedures present but an abstract class, only the third is shown. With no stored
		/// procedures and a concrete class, only the second is shown.
		/// </summary>
		public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
		{
			if (GetEntityModel().StorageModel.Functions.Count == 0 && classModel.InheritanceModifier == ClassInheritanceModifier.Abstract)
			{
				Messages.ShowError(Windows.DialogOwner, "Class must not be abstract and storage part of the model must contain at least one stored procedure.");
				return false;
			}
			if (GetEntityModel().StorageModel.Functions.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one stored procedure.");
				return false;
			}
			if (classModel.InheritanceModifier == ClassInheritanceModifier.Abstract)
			{
				Messages.ShowError(Windows.DialogOwner, "Class must not be abstract.");
				return false;
			}
			if ((object)classModel != null)
			{
				if ((object)classModel is EntityClass)
				{
					// The behavior selects which part of the stored procedure mapping the frame
					// opens with; undo is always enabled.
					EntityDeveloper.EditorDialogs.EntityFramework.StoredProcedureMappingFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.StoredProcedureMappingFrame();
					obj.LoadEntityClass(classModel as EntityClass);
					obj.SelectBehavior(behavior);
					return base.ShowDialog((BaseDialogFrame)obj, "Stored Procedure Mapping edit", true);
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// A class with any derived classes throws instead of previewing. If no query executor is
		/// created, the method does nothing.
		/// </summary>
		public override void ShowClassPreviewData(Class cls)
		{
			if (cls.DerivedClasses.Count > 0)
			{
				throw new EDApplicationException("Retrieve Data for a base class within inheritance hierarchy is not supported.");
			}
			ModelQueryExecutor modelQueryExecutor = Services.CreateQueryExecutor(GetEntityModel());
			if (modelQueryExecutor != null)
			{
				// Builds an entity-set query for the class and opens a preview document titled
				// with the class name.
				modelQueryExecutor.QueryType = QueryType.Any;
				modelQueryExecutor.Query = QueryInvokerCodeGenerator.BuildEntitySetQuery(cls);
				Services.GetPreviewDocumentFactoryService().CreateDocument(cls.Name, modelQueryExecutor);
			}
		}

		/// <summary>
		/// The SQL editor is wrapped in ApplyChangesForm and shown as a plain Form. editable
		/// decides whether the defining query can be changed.
		/// </summary>
		public bool ShowDefiningQueryEditor(StorageEntity entity, bool undoable, bool editable)
		{
			if ((object)entity != null)
			{
				return base.ShowDialog((Form)new ApplyChangesForm((SqlEditorFrame)new DefiningQueryEditor(GetEntityModel(), entity, editable)), "Defining Query edit", undoable);
			}
			return false;
		}

		/// <summary>
		/// Configures the command text editor with the model, the function and the editable flag
		/// before wrapping it in ApplyChangesForm.
		/// </summary>
		public bool ShowCommandTextEditor(StorageFunction function, bool undoable, bool editable)
		{
			if ((object)function != null)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.Storage.CommandTextEditorFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.Storage.CommandTextEditorFrame();
				obj.Model = GetEntityModel();
				obj.Function = function;
				obj.IsEditable = editable;
				return base.ShowDialog((Form)new ApplyChangesForm((SqlEditorFrame)obj), "Command Text edit", undoable);
			}
			return false;
		}

		public bool ShowColumnEditorDialog(StorageColumn column, bool undoable)
		{
			if ((object)column != null)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.Storage.ColumnEditorFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.Storage.ColumnEditorFrame();
				obj.SetColumn(column);
				return base.ShowDialog((BaseDialogFrame)obj, "Column edit", undoable);
			}
			return false;
		}

		/// <summary>
		/// A null or empty DefiningQuery means an ordinary table, which gets the table dialog. Any
		/// other entity opens the defining query editor with editing turned off.
		/// </summary>
		public bool ShowTableEditorDialog(StorageEntity entity, bool undoable)
		{
			if ((object)entity != null)
			{
				if (string.IsNullOrEmpty(entity.DefiningQuery))
				{
					EntityDeveloper.EditorDialogs.EntityFramework.Storage.StorageEntityEditorDialog obj = new EntityDeveloper.EditorDialogs.EntityFramework.Storage.StorageEntityEditorDialog();
					obj.SetStorageEntity(entity);
					return base.ShowDialog((BaseDialogFrame)obj, "Table edit", undoable);
				}
				return ShowDefiningQueryEditor(entity, undoable, false);
			}
			return false;
		}

		/// <summary>
		/// Mirrors the table case: a function with no command text gets the stored procedure
		/// dialog, and one with command text opens the command text editor read-only.
		/// </summary>
		public bool ShowStoredProcedureEditorDialog(StorageFunction function, bool undoable)
		{
			if ((object)function != null)
			{
				if (string.IsNullOrEmpty(function.CommandText))
				{
					EntityDeveloper.EditorDialogs.EntityFramework.Storage.StoredProcedureFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.Storage.StoredProcedureFrame();
					obj.LoadFunction(function);
					return base.ShowDialog((BaseDialogFrame)obj, "Stored Procedure edit", undoable);
				}
				return ShowCommandTextEditor(function, undoable, false);
			}
			return false;
		}

		public bool ShowConstraintEditorDialog(StorageRelation relation, bool undoable)
		{
			if ((object)relation != null)
			{
				EntityDeveloper.EditorDialogs.EntityFramework.Storage.StorageConstraintFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.Storage.StorageConstraintFrame();
				obj.Relation = relation;
				return base.ShowDialog((BaseDialogFrame)obj, "Constraint edit", undoable);
			}
			return false;
		}

		/// <summary>
		/// Only creates and configures the frame; showing it is left to the caller.
		/// </summary>
		public override BaseDialogFrame CreateModelPropertiesFrame()
		{
			EntityDeveloper.EditorDialogs.EntityFramework.EntityModelPropertiesFrame obj = new EntityDeveloper.EditorDialogs.EntityFramework.EntityModelPropertiesFrame();
			obj.SetContextModel(GetEntityModel());
			return obj;
		}

		/// <summary>
		/// Uses a different EntityModelPropertiesFrame, the one in the EntityDeveloper namespace.
		/// Importing procedures is enabled only outside model-first mode.
		/// </summary>
		public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
		{
			EntityDeveloper.EntityModelPropertiesFrame obj = new EntityDeveloper.EntityModelPropertiesFrame();
			obj.SetImportProceduresEnabled(!isModelFirstMode);
			return obj;
		}

		/// <summary>
		/// Each explicit interface member hard-casts the base storage type to its Entity Framework
		/// counterpart and discards the bool result of the dialog.
		/// </summary>
		void IStorageDialogProvider.ShowColumnEditor(StorageColumnBase column, bool undoable)
		{
			ShowColumnEditorDialog((StorageColumn)(object)column, undoable);
		}

		void IStorageDialogProvider.ShowTableEditor(StorageTableBase table, bool undoable)
		{
			ShowTableEditorDialog((StorageEntity)(object)table, undoable);
		}

		void IStorageDialogProvider.ShowFunctionEditor(StorageFunctionBase function, bool undoable)
		{
			ShowStoredProcedureEditorDialog((StorageFunction)(object)function, undoable);
		}

		void IStorageDialogProvider.ShowRelationEditor(StorageRelationBase relation, bool undoable)
		{
			ShowConstraintEditorDialog((StorageRelation)(object)relation, undoable);
		}
	}
}
