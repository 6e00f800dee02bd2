/*
 * Opens edit dialogs for the conceptual and storage objects of an entity model. Each editor method
 * builds a frame, gives it the object to edit plus options, and passes it to the inherited
 * ShowDialog with a title and an undo flag, returning that call's result. A null or wrongly typed
 * object returns false without any dialog. Mapping dialogs first check that the storage model
 * holds the tables, constraints or procedures the mapping needs, and show an error instead when it
 * does not. The explicit IStorageDialogProvider members cast the general storage types to the
 * entity ones and forward to the public editors.
 */
using System.Collections.Generic;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.EntityFramework;
using EntityDeveloper.EditorDialogs.EntityFramework.Storage;
using EntityDeveloper.EditorDialogs.EntityFramework.Storage.MappingDetails;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Storage;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails;

namespace EntityDeveloper.EntityFramework
{
	class EntityFrameworkDialogProvider : ModelDialogProvider, IStorageDialogProvider
	{
		#region ModelObjectDialogProvider Members

		/// <summary>
		/// Shows the dialog for any non-null class and passes isReadOnly through. ModifiedClass
		/// comes from an as-cast, so it holds the class only when that class is an EntityClass.
		/// </summary>
		public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
		{
			if (classModel != null)
			{
				EntityClassFrame form = new EntityClassFrame();
				form.IsNewClass = isNewClass;
				form.ModifiedClass = classModel as EntityClass;
				return ShowDialog(form, "Class edit", undoable, isReadOnly);
			}
			return false;
		}

		public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
		{
			if (complexType != null)
			{
				EntityComplexTypeFrame form = new EntityComplexTypeFrame();
				form.ModifiedClass = complexType;
				return ShowDialog(form, "ComplexType edit", undoable, isReadOnly);
			}
			return false;
		}

		/// <summary>
		/// Entity associations get the association mapping dialog defined below, and every other
		/// object goes to the base handler. The bool that dialog returns is dropped, since this
		/// method returns nothing.
		/// </summary>
		public override void ShowMappingDetailsDialog(object obj)
		{
			if (obj is EntityAssociation)
				ShowAssociationMappingDitailsDialog((EntityAssociation)obj);
			else
				base.ShowMappingDetailsDialog(obj);
		}

		/// <summary>
		/// Only an EntityMethod is edited. The parameters flag makes the frame open on its
		/// parameter page.
		/// </summary>
		public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
		{
			if (methodModel != null)
				if (methodModel is EntityMethod)
				{
					EntityMethodFrame form = new EntityMethodFrame();
					form.ModifiedMethod = methodModel as EntityMethod;
					form.ToParameterPage = parameters;
					return ShowDialog(form, "Method edit", undoable);
				}
				else
					return false;
			return false;
		}

		/// <summary>
		/// Uses the same frame as the method editor, opened on the defining-expression page and
		/// always shown as undoable.
		/// </summary>
		public bool ShowMethodDefiningExpressionEditor(Method methodModel)
		{
			if (methodModel != null)
				if (methodModel is EntityMethod)
				{
					EntityMethodFrame form = new EntityMethodFrame();
					form.ModifiedMethod = methodModel as EntityMethod;
					form.ToDefiningExpressionPage = true;
					return ShowDialog(form, "Method edit", true);
				}
				else
					return false;
			return false;
		}

		public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
		{
			if (propertyModel != null)
			{
				EntityPropertyFrame form = new EntityPropertyFrame();
				// The property frame is the only editor here that also receives the whole model.
				form.Model = Model;
				form.IsNewProperty = isNewProperty;
				form.ModifiedProperty = propertyModel as EntityProperty;
				return ShowDialog(form, "Property edit", undoable);
			}
			return false;
		}

		public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
		{
			if (associationModel != null)
				if (associationModel is EntityAssociation)
				{
					EntityAssociationFrame form = new EntityAssociationFrame();
					form.IsNewAssociation = isNewAssociation;
					form.ModifiedAssociation = associationModel as EntityAssociation;
					// The undo flag is the inverse of isNewAssociation. Editing an existing
					// association is undoable, while a new one (isNewAssociation true) is shown
					// with undoable false.
					return ShowDialog(form, "Association edit", !isNewAssociation);
				}
				else
					return false;
			return false;
		}

		public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds)
		{
			if (inheritanceModel != null)
				if (inheritanceModel is EntityInheritance)
				{
					EntityInheritanceFrame form = new EntityInheritanceFrame();
					form.ModifiedInheritance = inheritanceModel as EntityInheritance;
					form.CreatedObjects = createdObjects;
					form.EditableInheritanceEnds = editableInheritanceEnds;
					return ShowDialog(form, "Inheritance edit", undoable);
				}
				else
					return false;
			return false;
		}

		/// <summary>
		/// Refuses to open when the storage model has no entities (tables or views), and tells the
		/// user how storage and mapping can be created instead. With at least one entity, the
		/// entity mapping frame opens for the class.
		/// </summary>
		protected override bool ShowClassMappingDitailsDialog(Class cls, bool undoable)
		{
			if (Model.StorageModel.Entities.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one table or view.\r\nIf you want to create a storage object and mapping automatically, use the \"Create Storage and Mapping\" context menu item.\r\nIf you define mapping synchronization settings in the Synchronization->Mapping node of the Model Settings dialog box, storage and mapping will be automatically created when editing the conceptual model.");
				return false;
			}

			EntityClassMappingFrame form = new EntityClassMappingFrame();
			form.EntityClass = cls as EntityClass;
			return ShowDialog(form, "Entity Mapping edit", undoable);
		}
		private bool ShowAssociationMappingDitailsDialog(Association association)
		{
			// The constraint check runs before the association is checked, so a storage model with
			// no relations shows the error even when the association is null.
			if (Model.StorageModel.Relations.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one constraint.\r\nIf you want to create a storage object and mapping automatically, use the \"Create Storage and Mapping\" context menu item.\r\nIf you define mapping synchronization settings in the Synchronization->Mapping node of the Model Settings dialog box, storage and mapping will be automatically created when editing the conceptual model.");
				return false;
			}
			if (association != null && association is EntityAssociation)
			{
				EntityAssociationMappingFrame form = new EntityAssociationMappingFrame();
				form.EntityAssociation = association as EntityAssociation;
				return ShowDialog(form, "Association Mapping edit", true);
			}
			return false;
		}

		public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
		{
			// The checks run in this order so that an abstract class in a model with no stored
			// procedures gets one combined message rather than two. For example, zero functions
			// with an abstract class stops at this check, zero functions alone stops at the
			// second, and an abstract class alone stops at the third.
			if (Model.StorageModel.Functions.Count == 0 && classModel.InheritanceModifier == ClassInheritanceModifier.Abstract)
			{
				Messages.ShowError(Windows.DialogOwner, "Class must not be abstract and storage part of the model must contain at least one stored procedure.");
				return false;
			}
			if (Model.StorageModel.Functions.Count == 0)
			{
				Messages.ShowError(Windows.DialogOwner, "Storage part of the model must contain at least one stored procedure.");
				return false;
			}
			if (classModel.InheritanceModifier == ClassInheritanceModifier.Abstract)
			{
				Messages.ShowError(Windows.DialogOwner, "Class must not be abstract.");
				return false;
			}
			// Once those checks pass, only an EntityClass opens the stored procedure mapping
			// frame, starting at the given behavior and always undoable.
			if (classModel != null)
				if (classModel is EntityClass)
				{
					EntityClassMethodMappingFrame form = new EntityClassMethodMappingFrame();
					form.ModifiedClass = classModel as EntityClass;
					form.CurrentBehavior = behavior;
					return ShowDialog(form, "Stored Procedure Mapping edit", true);
				}
				else
					return false;

			return false;
		}

		public override void ShowClassPreviewData(Class cls)
		{
			// Base classes in an inheritance hierarchy are rejected with an exception rather than
			// a message box.
			if (cls.DerivedClasses.Count > 0)
				throw new EDApplicationException("Retrieve Data for a base class within inheritance hierarchy is not supported.");

			ModelQueryExecutor queryExecutor = Services.CreateQueryExecutor(Model);
			// When no query executor is created, the method returns without showing anything.
			// Otherwise a regular query over the class's entity set is run in a preview document
			// titled with the class name.
			if (queryExecutor != null)
			{
				queryExecutor.QueryType = QueryType.Regular;
				queryExecutor.Query = QueryInvokerCodeGenerator.BuildEntitySetQuery(cls);
				Services.GetPreviewDocumentFactoryService().CreateDocument(cls.Name, queryExecutor);
			}
		}

		#endregion ModelObjectDialogProvider Members

		#region EFDialogProvider Members

		public bool ShowEntityDefiningQueryDialog(EntityDeveloper.EntityFramework.Storage.StorageEntity entity, bool undoable, bool newInstance)
		{
			// The && short-circuits, so a null entity returns false before any form is built. The
			// defining query frame is wrapped in a SQL editor form, and that form is what
			// ShowDialog shows.
			return
				entity != null
				&& ShowDialog(
					new SqlEditorForm(
						new DefiningQueryFrame(Model, entity, newInstance)),
						"Defining Query edit",
						undoable);
		}

		public bool ShowEntityCommandTextDialog(EntityDeveloper.EntityFramework.Storage.StorageFunction function, bool undoable, bool newInstance)
		{
			if (function != null)
			{
				// The command text frame gets the model, function and new-instance flag through an
				// initializer and is wrapped in the SQL editor form the same way.
				return ShowDialog(
					new SqlEditorForm(
						new CommandTextFrame()
						{
							Model = Model,
							Function = function,
							IsNewInstance = newInstance
						}),
						"Command Text edit",
						undoable);
			}
			return false;
		}

		public bool ShowColumnEditor(EntityDeveloper.EntityFramework.Storage.StorageColumn column, bool undoable)
		{
			if (column != null)
			{
				ColumnFrame form = new ColumnFrame();
				form.ModifiedColumn = column;
				return ShowDialog(form, "Column edit", undoable);
			}
			return false;
		}

		public bool ShowEntityEditor(EntityDeveloper.EntityFramework.Storage.StorageEntity entity, bool undoable)
		{
			if (entity != null)
			{
				// An entity with a null or empty DefiningQuery is edited as a table. One with a
				// defining query opens the defining query editor with newInstance false.
				if (string.IsNullOrEmpty(entity.DefiningQuery))
				{
					TableFrame form = new TableFrame();
					form.ModifiedEntity = entity;
					return ShowDialog(form, "Table edit", undoable);
				}
				else
					return ShowEntityDefiningQueryDialog(entity, undoable, false);
			}
			return false;
		}

		public bool ShowFunctionEditor(EntityDeveloper.EntityFramework.Storage.StorageFunction function, bool undoable)
		{
			if (function != null)
			{
				// Functions split the same way: no command text gives the stored procedure editor,
				// otherwise the command text editor opens with newInstance false.
				if (string.IsNullOrEmpty(function.CommandText))
				{
					FunctionFrame form = new FunctionFrame();
					form.ModifiedFunction = function;
					return ShowDialog(form, "Stored Procedure edit", undoable);
				}
				else
					return ShowEntityCommandTextDialog(function, undoable, false);
			}
			return false;
		}

		public bool ShowRelationEditor(EntityDeveloper.EntityFramework.Storage.StorageRelation relation, bool undoable)
		{
			if (relation != null)
			{
				RelationFrame form = new RelationFrame();
				form.ModifiedRelation = relation;
				return ShowDialog(form, "Constraint edit", undoable);
			}
			return false;
		}

		#endregion

		#region ModelDialogProvider Members

		/// <summary>
		/// Only builds and returns the frame, bound to this model; showing it is left to the
		/// caller.
		/// </summary>
		public override BaseDialogFrame CreateModelPropertiesFrame()
		{
			EntityDeveloper.EditorDialogs.EntityFramework.EntityModelPropertiesFrame form = new EntityDeveloper.EditorDialogs.EntityFramework.EntityModelPropertiesFrame();
			form.ModifiedLEntityContextModel = Model;
			return form;
		}

		public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
		{
			// This frame type is the one in the EntityDeveloper namespace, not the EditorDialogs
			// one used above.
			EntityDeveloper.EntityModelPropertiesFrame form = new EntityDeveloper.EntityModelPropertiesFrame();
			// Procedure import is enabled only outside model-first mode; for example,
			// isModelFirstMode true disables it.
			form.SetImportProceduresEnabled(!isModelFirstMode);
			return form;
		}

		#endregion

		#region IStorageDialogProvider Implementation

		/// <summary>
		/// Each explicit member casts the general storage object to its entity storage type and
		/// forwards it. An object of another storage type throws InvalidCastException. A null
		/// passes the cast, and the public editor then returns false. The editor's bool result is
		/// dropped.
		/// </summary>
		void IStorageDialogProvider.ShowColumnEditor(EntityDeveloper.Storage.StorageColumnBase column, bool undoable)
		{
			ShowColumnEditor((EntityDeveloper.EntityFramework.Storage.StorageColumn)column, undoable);
		}

		void IStorageDialogProvider.ShowTableEditor(EntityDeveloper.Storage.StorageTableBase table, bool undoable)
		{
			ShowEntityEditor((EntityDeveloper.EntityFramework.Storage.StorageEntity)table, undoable);
		}

		void IStorageDialogProvider.ShowFunctionEditor(EntityDeveloper.Storage.StorageFunctionBase function, bool undoable)
		{
			ShowFunctionEditor((EntityDeveloper.EntityFramework.Storage.StorageFunction)function, undoable);
		}

		void IStorageDialogProvider.ShowRelationEditor(EntityDeveloper.Storage.StorageRelationBase relation, bool undoable)
		{
			ShowRelationEditor((EntityDeveloper.EntityFramework.Storage.StorageRelation)relation, undoable);
		}

		#endregion

		/// <summary>
		/// Hides the base Model with the same object cast to EntityContextModel, which is how every
		/// method here reaches the storage model. A model of another type throws
		/// InvalidCastException on access.
		/// </summary>
		public new EntityContextModel Model { get { return (EntityContextModel)base.Model; } }

		/// <summary>
		/// These overrides point the model settings pages and the migrate properties dialog at the
		/// entity-model help topics.
		/// </summary>
		public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword
		{
			get { return HelpKeywords.EntityModelPropertyTypeMappings; }
		}

		public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword
		{
			get { return HelpKeywords.EntityDatabaseFirstNamingRules; }
		}

		public override HelpKeywords ModelSettingsSynchronizationHelpKeyword
		{
			get { return HelpKeywords.EntityModelSettingsSynchronizationUpdating; }
		}

		public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword
		{
			get { return HelpKeywords.EntityModelSettingsAdvancedDatabaseRules; }
		}

		public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword
		{
			get { return HelpKeywords.EntityModelSettingsAdvancedDefaultsSettings; }
		}

		public override HelpKeywords MigratePropertiesHelpKeyword
		{
			get { return HelpKeywords.MigrateProperties; }
		}
	}
}
