/*
 * Performs the storage-side actions of an Entity Framework model in the designer. It adds tables,
 * columns, stored procedures, constraints, parameters, defining queries and command texts, deletes
 * storage objects, reorders columns, and builds conceptual classes or methods from storage
 * objects. Each change runs inside an undo transaction from the context model's undo helper. Most
 * add actions open an editor dialog first, commit only when it is confirmed, and then select the
 * new object. FindStorageObjects is the shared lookup that decides whether a conceptual object
 * already has storage; both selection and CreateStorageAndMapping rely on it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.Storage;
using System.Collections.Generic;
using System.Text;
using Devart.Shell;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.UpdatingServices;
using EntityDeveloper.ModelServices;

using EntityDeveloper.Common.SchemaProviders;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.UI;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Explicit interface members cast the base storage types to StorageEntity or StorageFunction,
	/// so passing any other implementation of those bases throws InvalidCastException.
	/// </summary>
	internal class EntityFrameworkStorageActionProvider : IStorageActionProvider
	{
		#region Fields

		/// <summary>
		/// The only state the provider holds. Most add actions check it and return null or false
		/// when it is null, and DeleteObjectWithoutTransaction returns false.
		/// </summary>
		private EntityStorageModel storageModel;

		#endregion

		#region Constructor

		public EntityFrameworkStorageActionProvider(EntityStorageModel storageModel)
		{
			this.storageModel = storageModel;
		}

		#endregion

		#region Properties

		EntityDeveloper.Storage.StorageTableBase IStorageActionProvider.AddNewEntity()
		{
			return AddNewEntity();
		}

		/// <summary>
		/// Unlike the other add actions, the table is added to the model before its editor opens,
		/// inside the same "Add Table" transaction. The lambda returns the editor's result, so the
		/// new table is selected and returned only when the transaction reports success; otherwise
		/// the method returns null.
		/// </summary>
		public StorageEntity AddNewEntity()
		{
			if (storageModel != null)
			{
				StorageEntity newEntity = new StorageEntity();
				newEntity.StorageModel = storageModel;
				newEntity.Name = StorageNamesValidator.GetValidEntityName(storageModel);

				if (UndoHelper.ExecuteInTransaction("Add Table", () =>
				{
					storageModel.AddEntity(newEntity);
					ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
					if (((EntityFrameworkDialogProvider)dialogs).ShowEntityEditor(newEntity, true))
						return true;
					return false;
				}))
				{
					Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, newEntity);
					return newEntity;
				}
			}
			return null;
		}

		/// <summary>
		/// Gathers storage objects for every given conceptual object and selects them all in one
		/// call. The gathered list is not deduplicated, so two properties mapped to one column add
		/// that column twice.
		/// </summary>
		public void FindAndSelectStorageObjects(List<ModelObjectBase> modelObjects)
		{
			List<StorageModelObjectBase> items = new List<StorageModelObjectBase>();
			foreach (ModelObjectBase modelObject in modelObjects)
				items.AddRange(FindStorageObjects(modelObject));

			// Empty means none of the objects has storage; this throws rather than clearing the
			// selection.
			if (items.Count == 0)
				throw new EDApplicationException("The objects of the conceptual model have no mapping to the storage part.");
			Services.GetSelectionService(storageModel.EntityContextModel).SelectObjects(null, items.ToArray());
		}

		#endregion

		#region CreateStorageAndMapping

		/// <summary>
		/// The whole operation is one "Create Storage and Mapping" transaction. Every early return
		/// of false inside the lambda, such as Cancel in any dialog, ends it with failure,
		/// including after earlier objects in the loop were already mapped.
		/// </summary>
		public void CreateStorageAndMapping(List<ModelObjectBase> modelObjects)
		{
			UndoHelper.ExecuteInTransaction("Create Storage and Mapping", () =>
			{
				EntityModelMapper mapper = new EntityModelMapper(StorageModel.EntityContextModel);

				// Classes come first, so a class is mapped with all its properties before an
				// association or property of it would map the class on its own. List.Sort is
				// unstable, so the order within classes and within the other objects may change.
				modelObjects.Sort((p1, p2) => (p2 is Class).CompareTo(p1 is Class));

				// Only classes, associations and properties that already resolve to storage
				// objects are collected here. Methods and other object kinds never count as
				// mapped.
				List<ModelObjectBase> mappedObjects = new List<ModelObjectBase>();
				foreach (ModelObjectBase modelObject in modelObjects)
					if (modelObject is Class || modelObject is Association || modelObject is Property)
					{
						if (FindStorageObjects(modelObject).Count > 0)
							mappedObjects.Add(modelObject);
					}

				// True means already-mapped objects have their mapping removed and rebuilt; Skip
				// in the prompt below sets it to false so they are left as they are.
				bool remove = true;

				if (mappedObjects.Count > 0)
				{
					string text = "";
					foreach (ModelObjectBase mappedObject in mappedObjects)
					{
						if (mappedObject is Class)
							text += string.Format("The class '{0}' of the conceptual model already has mapping to the storage part.", mappedObject.Name) + Environment.NewLine;
						if (mappedObject is Association)
							text += string.Format("The association '{0}' of the conceptual model already has mapping to the storage part.", mappedObject.Name) + Environment.NewLine;
						if (mappedObject is Property)
							text += string.Format("The property '{0}' of the class '{1}' already has mapping to the storage part.", mappedObject.Name, ((Property)mappedObject).ParentClass.Name) + Environment.NewLine;
					}
					text += Environment.NewLine + "Would you like to recreate storage and mapping for this objects?" + Environment.NewLine +
						"Choose Yes to remove the existing storage and mapping and create them anew." + Environment.NewLine;
					// The Skip choice is offered only when several objects were passed, matching
					// the three-button dialog below.
					if (modelObjects.Count > 1)
						text += "Choose Skip to keep the existing storage and mapping for the objects that have them as is." + Environment.NewLine;
					text += "Choose Cancel to exit this dialog box.";

					int result;
					// The result is compared as the index of the chosen button. In the
					// three-button form, 0 is Yes, 1 is Skip and 2 is Cancel.
					if (modelObjects.Count > 1)
						result = ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, text, "Entity Developer", new string[] { "Yes", "Skip", "Cancel" }, 2, 2, MessageBoxIcon.Exclamation);
					else
					{
						// With a single object there are only Yes and Cancel, so anything but
						// index 0 aborts right away.
						result = ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, text, "Entity Developer", new string[] { "Yes", "Cancel" }, 1, 1, MessageBoxIcon.Exclamation);
						if (result != 0)
							return false;
					}
					// Index 1 (Skip) keeps existing mappings; any other value besides 0 is Cancel
					// and aborts the transaction.
					if (result == 1)
						remove = false;
					else
						if (result != 0)
							return false;
				}

				foreach (ModelObjectBase modelObject in modelObjects)
				{
					if (modelObject is Class)
					{
						if (mappedObjects.Contains(modelObject))
						{
							if (!remove)
								continue;
						}

						// An abstract class is not mapped. With several objects the user may skip
						// it (button 0) or cancel; with one object an error is shown instead.
						if (((Class)modelObject).IsAbstract)
						{
							if (modelObjects.Count > 1)
							{
								if (ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", modelObject.Name), "Entity Developer", new string[] { "Skip", "Cancel" }, 0, 1, MessageBoxIcon.Exclamation) != 0)
									return false;
								else
									continue;
							}
							else
								ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", modelObject.Name), "Entity Developer");
							// Reached only after the single-object error, since the several-object
							// branch either returns or continues.
							return false;
						}
						// An existing mapping is removed only once the class is not skipped.
						if (mappedObjects.Contains(modelObject))
							mapper.RemoveClassMapping((Class)modelObject);
						mapper.AddClassMapping((Class)modelObject);
					}
					else if (modelObject is Association)
					{
						Association modelAssociation = (Association)modelObject;
						
						if (mappedObjects.Contains(modelObject))
						{
							if (!remove)
								continue;
							mapper.RemoveAssociationMapping(modelAssociation);
						}

						// Both ends of the association need tables before the association mapping
						// is added, so an unmapped end class is mapped first. With classes sorted
						// to the front, an end class listed in the same run is usually mapped
						// already.
						if (FindStorageObjects(modelAssociation.Parent.RelationClass).Count == 0)
							mapper.AddClassMapping((Class)modelAssociation.Parent.RelationClass);
						if (FindStorageObjects(modelAssociation.Child.RelationClass).Count == 0)
							mapper.AddClassMapping((Class)modelAssociation.Child.RelationClass);				

						mapper.AddAssociationMapping(modelAssociation);
					}
					else if (modelObject is Property)
					{
						Property prop = (Property)modelObject;
						// Complex-parent properties are passed over; FindStorageObjects never
						// returns storage for them either.
						if (prop.IsComplexParent)
							continue;

						if (mappedObjects.Contains(modelObject))
						{
							if (!remove)
								continue;
							mapper.RemovePropertyMapping(prop);
						}
						// A property whose class was mapped above, in this run, has its column already.
						else if (FindStorageObjects(prop).Count > 0)
							continue;
						// Same abstract-class rule as for classes, applied to the property's
						// owning class, with the same Skip and Cancel choices.
						if (((Class)prop.ParentClass).IsAbstract)
						{
							if (modelObjects.Count > 1)
							{
								if (ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", ((Class)prop.ParentClass).Name), "Entity Developer", new string[] { "Skip", "Cancel" }, 0, 1, MessageBoxIcon.Exclamation) != 0)
									return false;
								else
									continue;
							}
							else
								ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", ((Class)prop.ParentClass).Name), "Entity Developer");
							return false;
						}

						// If the owning class has no table yet, it is mapped first so the property
						// mapping has a table to add its column to.
						if (FindStorageObjects(prop.ParentClass).Count == 0)
							mapper.MapClass((Class)prop.ParentClass, false);

						mapper.AddPropertyMapping(prop);
					}
				}
				// Returning true ends the transaction with success, keeping every mapping made
				// above.
				return true;
			});
		}

		#endregion

		#region Find Mapping

		/// <summary>
		/// Returns an empty list, never null, when nothing is mapped or the object kind is not
		/// handled. A property passed here that is not an EntityProperty throws
		/// InvalidCastException from the cast below.
		/// </summary>
		public List<StorageModelObjectBase> FindStorageObjects(ModelObjectBase modelObject)
		{
			List<StorageModelObjectBase> items = new List<StorageModelObjectBase>();
			if (modelObject is EntityClass)
			{
				// A class that uses a query view counts as unmapped even if it has table mappings.
				// With several table mappings, only the first table is returned.
				if (string.IsNullOrEmpty(((EntityClass)modelObject).ClassMapping.QueryView) && ((EntityClass)modelObject).ClassMapping.TableMappings.Count > 0)
					items.Add(((EntityClass)modelObject).ClassMapping.TableMappings.First().Table as StorageModelObjectBase);
			}
			else if (modelObject is EntityAssociation)
			{
				EntityAssociation modelAssociation = (EntityAssociation)modelObject;
				// A many-to-many association is stored through a link table. Its result is the
				// relations of that mapping entity followed by the entity itself; with no mapping
				// entity the result is empty.
				if (modelAssociation.Parent.Multiplicity == Multiplicity.Many && modelAssociation.Child.Multiplicity == Multiplicity.Many)
				{
					if (modelAssociation.AssociationMapping.MappingEntity != null)
					{	
						items.AddRange(modelAssociation.AssociationMapping.MappingEntity.ParentRelations.OfType<StorageModelObjectBase>().ToArray());
						items.Add(modelAssociation.AssociationMapping.MappingEntity);	
					}
				}
				else
				{
					// Any other multiplicity maps to a single storage relation, which is added
					// only when one is found.
					StorageModelObjectBase relation = EntityModelMapper.GetMappedStorageRelation(modelAssociation);
					if (relation != null)
						items.Add(relation);
				}
			}
			else if (modelObject is EntityMethod)
			{
				if (((EntityMethod)modelObject).StorageProcedure != null)
					items.Add(((EntityMethod)modelObject).StorageProcedure);
			}
			else if (modelObject is Property && !((Property)modelObject).IsComplexParent)
			{
				List<StorageColumn> columns = EntityModelMapper.GetMappedStorageColumns((EntityProperty)modelObject);
				if (columns != null && columns.Count > 0)
					items.AddRange(columns.ToArray());
			}
			return items;
		}

		/// <summary>
		/// Reverse lookup that dispatches on the storage object's type to the matching
		/// context-model query. Unhandled types give an empty list.
		/// </summary>
		public List<ModelObjectBase> FindConceptualObjects(StorageModelObjectBase storageObject)
		{
			List<ModelObjectBase> items = new List<ModelObjectBase>();
			if (storageObject is StorageEntity)
				items.AddRange(StorageModel.EntityContextModel.GetStorageEntityMappedObjects((StorageEntity)storageObject));
			else if (storageObject is StorageRelation)
				items.AddRange(StorageModel.EntityContextModel.GetStorageRelationMappedObjects((StorageRelation)storageObject).OfType<ModelObjectBase>());
			else if (storageObject is StorageFunction)
				items.AddRange(StorageModel.EntityContextModel.GetStorageFunctionMappedObjects((StorageFunction)storageObject));
			else if (storageObject is StorageColumn)
				items.AddRange(StorageModel.EntityContextModel.GetStorageColumnMappedObjects((StorageColumn)storageObject));
			else if (storageObject is StorageParameter)
				items.AddRange(StorageModel.EntityContextModel.GetStorageParameterMappedObjects((StorageParameter)storageObject));
			return items;
		}

		#endregion

		#region CreateClass

		BaseClass IStorageActionProvider.CreateClass(EntityDeveloper.Storage.StorageTableBase table)
		{
			return CreateClass((StorageEntity)table);
		}

		/// <summary>
		/// Returns null when the table belongs to no context model or when the user answers No.
		/// When classes already map to the table, the user is asked first, and the prompt lists
		/// each mapped class name once.
		/// </summary>
		public EntityClass CreateClass(StorageEntity entity)
		{
			EntityContextModel contextModel = entity.StorageModel != null ? entity.StorageModel.EntityContextModel : null;
			if (contextModel != null)
			{
				List<EntityTableMapping> mappings = entity.StorageModel.GetTableMappings(entity);
				string question = string.Empty;
				if (mappings.Count > 0)
				{
					// Used as a sorted set of names, with null values. For example, mappings for
					// Order, Order and Customer give the text 'Customer', 'Order' and the plural
					// message.
					SortedList<string, string> existingEntityNames = new SortedList<string, string>();
					foreach (EntityTableMapping mapping in mappings)
						if (!existingEntityNames.ContainsKey(mapping.MappingClass.Name))
							existingEntityNames.Add(mapping.MappingClass.Name, null);

					StringBuilder str = new StringBuilder();
					foreach (string key in existingEntityNames.Keys)
					{
						if (str.Length > 0)
							str.Append(", ");
						str.Append("'");
						str.Append(key);
						str.Append("'");
					}
					if (existingEntityNames.Keys.Count > 1)
						question = string.Format("Do you want to generate new class for selected entity? Some classes ({0}) are mapped to this entity.", str.ToString());
					else
						question = string.Format("Do you want to generate new class for selected entity? The class {0} is mapped to this entity.", str.ToString());
				}
				EntityClass newClass = null;
				// An empty question means no class maps to the table, so no prompt is shown;
				// otherwise only Yes (index 0) proceeds.
				if (question == string.Empty || ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, question, "Confirmation", new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Question) == 0)
				{
					UndoHelper.ExecuteInTransaction("Create Class", () =>
					{
						EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder builder =(EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder) Services.GetModelBuilder(contextModel);
						builder.BeginUpdate();
						// The try/finally keeps the builder's BeginUpdate and EndUpdate paired
						// even when adding the table throws.
						try
						{
							builder.AddStorageTableBaseWithRelations(entity);
							// The new class is taken as the first EntityClass the builder recorded
							// in its journal during this update, so it stays null if none was
							// recorded.
							newClass = builder.Journal.OfType<EntityClass>().FirstOrDefault();
						}
						finally
						{
							builder.EndUpdate();
						}
						return true;
					});
				}
				return newClass;
			}
			return null;
		}

		#endregion

		#region CreateMethod

		Method IStorageActionProvider.CreateMethod(EntityDeveloper.Storage.StorageFunctionBase function)
		{
			return CreateMethod((StorageFunction)function);
		}

		/// <summary>
		/// Same flow as CreateClass: the user is asked for confirmation only when at least one
		/// model method already uses this function as its stored procedure. The method returns null
		/// when there is no context model or the answer is No.
		/// </summary>
		public EntityMethod CreateMethod(StorageFunction storageFunction)
		{
			EntityContextModel contextModel = storageFunction.StorageModel != null ? storageFunction.StorageModel.EntityContextModel : null;
			if (contextModel != null)
			{
				string question = string.Empty;
				List<EntityMethod> mappings = new List<EntityMethod>();
				foreach (EntityMethod method in contextModel.Methods)
				{
					if (method.StorageProcedure == storageFunction)
						mappings.Add(method);
				}
				if (mappings.Count > 0)
				{
					SortedList<string, string> existingMethodNames = new SortedList<string, string>();
					foreach (EntityMethod mapping in mappings)
						if (!existingMethodNames.ContainsKey(mapping.StorageProcedure.Name))
							existingMethodNames.Add(mapping.StorageProcedure.Name, null);

					StringBuilder str = new StringBuilder();
					foreach (string key in existingMethodNames.Keys)
					{
						if (str.Length > 0)
							str.Append(", ");
						str.Append("'");
						str.Append(key);
						str.Append("'");
					}
					if (existingMethodNames.Keys.Count > 1)
						question = string.Format("Do you want to generate new method for selected function? Some methods ({0}) are mapped to this function.", str.ToString());
					else
						question = string.Format("Do you want to generate new method for selected function? The method {0} is mapped to this function.", str.ToString());
				}
				EntityMethod newMethod = null;
				if (question == string.Empty || ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, question, "Confirmation", new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Question) == 0)
				{
					UndoHelper.ExecuteInTransaction("Create Method", () =>
					{
						// The builder creates the method from the function, and AddMethod then
						// adds it to the model in the same transaction, so an undo removes it.
						newMethod = ((EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder)Services.GetModelBuilder(contextModel)).CreateMethod(storageFunction, true);
						contextModel.AddMethod(newMethod);
						return true;
					});
				}
				return newMethod;
			}
			return null;
		}

		#endregion

		#region RebuildMethod

		/// <summary>
		/// Parameters are cleared and the return type reset before any check. A null function, a
		/// function with no context model, or no vendor therefore leaves the method empty instead
		/// of unchanged. Otherwise the model builder fills it from the function.
		/// </summary>
		public static void RebuildMethodFromStorage(EntityMethod method , StorageFunction storageFunction)
		{
			method.Parameters.Clear();
			method.ReturnType = "(None)";
			if (storageFunction != null)
			{
				EntityContextModel contextModel = storageFunction.StorageModel != null ? storageFunction.StorageModel.EntityContextModel : null;
				if (contextModel == null)
					return;

				if (storageFunction == null)
					return;

				if (Services.GetVendor(contextModel) == null)
					return;

				EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder modelBuilder =
					(EntityDeveloper.EntityFramework.UpdatingServices.EntityModelBuilder)Services.GetModelBuilder(contextModel);
				modelBuilder.InitMethod(method, storageFunction, true);
			}
		}
		#endregion

		#region Add New

		StorageColumnBase IStorageActionProvider.AddNewColumn(EntityDeveloper.Storage.StorageTableBase table)
		{
			return AddNewColumn((StorageEntity)table);
		}

		/// <summary>
		/// The editor opens before the column is added. Only when it is confirmed is the column
		/// added in an "Add Column" transaction, and unlike the other add actions the column is not
		/// selected. The dialog provider comes from the provider's own storage model, not from the
		/// entity's.
		/// </summary>
		public StorageColumn AddNewColumn(StorageEntity entity)
		{
			if (entity != null)
			{
				StorageColumn newColumn = new StorageColumn();
				newColumn.Parent = entity;
				newColumn.Name = StorageNamesValidator.GetValidColumnName(entity);
				// The first column of an empty table becomes a non-nullable primary key.
				if (entity.Columns.Count == 0)
				{
					newColumn.PrimaryKey = true;
					newColumn.Nullable = false;
				}

				// Each link of the chain may be null. When a manifest with primitive types exists,
				// the first listed type becomes the default data type.
				if (entity.StorageModel != null && entity.StorageModel.EntityContextModel != null && entity.StorageModel.EntityContextModel.ManifestProvider != null && entity.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.Count > 0)
				{
					newColumn.DataType = entity.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes[0].Name;
				}

				ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
				if (((EntityFrameworkDialogProvider)dialogs).ShowColumnEditor(newColumn, false))
				{
					if (UndoHelper.ExecuteInTransaction("Add Column", () =>
					{
						entity.AddColumn(newColumn);
						return true;
					}))
						return newColumn;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only when the editor is confirmed and the "Add Stored Procedure"
		/// transaction succeeds, in which case the new function is selected.
		/// </summary>
		public bool AddNewFunction()
		{
			if (storageModel != null)
			{
				StorageFunction newFunction = new StorageFunction();
				newFunction.Name = StorageNamesValidator.GetValidFunctionName(storageModel);
				newFunction.StorageModel = storageModel;

				ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
				if (((EntityFrameworkDialogProvider)dialogs).ShowFunctionEditor(newFunction, false))
				{
					if (UndoHelper.ExecuteInTransaction("Add Stored Procedure", () =>
					{
						storageModel.AddFunction(newFunction);
						return true;
					}))
					{
						Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, newFunction);
						return true;
					}
				}
			}
			return false;
		}

		public bool AddNewRelation()
		{
			if (storageModel != null)
			{
				// A constraint needs at least one table or view to refer to, so an empty storage
				// model is rejected with an error before any dialog.
				if (storageModel.Entities.Count == 0)
				{
					ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Storage part of the model must contain at least one table or view.");
					return false;
				}

				StorageRelation newRelation = new StorageRelation();
				// New constraints default to a many-valued child end before the editor opens.
				newRelation.Child.Multiplicity = Multiplicity.Many;
				newRelation.Name = StorageNamesValidator.GetValidRelationName(storageModel);
				newRelation.StorageModel = storageModel;

				ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
				if (((EntityFrameworkDialogProvider)dialogs).ShowRelationEditor(newRelation, false))
				{
					if (UndoHelper.ExecuteInTransaction("Add Constraint", () =>
					{
						storageModel.AddRelation(newRelation);
						return true;
					}))
					{
						Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, newRelation);
						return true;
					}
				}
			}
			return false;
		}

		bool IStorageActionProvider.AddNewParameter(StorageFunctionBase function)
		{
			return AddNewParameter((StorageFunction)function);
		}

		/// <summary>
		/// Unlike the other add actions, no editor opens. The parameter is added and selected
		/// directly, with its type defaulting to the first primitive type when a vendor and
		/// manifest types are available.
		/// </summary>
		public bool AddNewParameter(StorageFunction function)
		{
			if (function != null)
			{
				StorageParameter newParameter = new StorageParameter();
				newParameter.Function = function;
				newParameter.Name = StorageNamesValidator.GetValidParameterName(function);

				if (function.StorageModel != null && function.StorageModel.EntityContextModel != null)
				{
					Connection cfg = function.StorageModel.EntityContextModel.Connection;
					if (Services.GetVendor(function.StorageModel.EntityContextModel) != null &&
						function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.Count > 0)
					{
						newParameter.Type = function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes[0].Name;
					}
				}				

				if (UndoHelper.ExecuteInTransaction("Add Stored Procedure Parameter", () =>
				{
					function.AddParameter(newParameter);
					return true;
				}))
				{
					Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, newParameter);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds a table described by a defining query. It uses the defining-query dialog instead of
		/// the entity editor, and the table is added only after that dialog is confirmed.
		/// </summary>
		public bool AddNewDefiningQuery()
		{
			if (storageModel != null)
			{
				StorageEntity entity = new StorageEntity();
				entity.StorageModel = storageModel;
				entity.Name = StorageNamesValidator.GetValidEntityName(storageModel);

				ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
				if (((EntityFrameworkDialogProvider)dialogs).ShowEntityDefiningQueryDialog(entity, false, true))
				{
					if (UndoHelper.ExecuteInTransaction("Add Defining Query", () =>
					{
						storageModel.AddEntity(entity);
						return true;
					}))
					{
						Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, entity);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Adds a storage function through the command-text dialog, which must be confirmed before
		/// the function is added and selected.
		/// </summary>
		public bool AddNewCommandText()
		{
			if (storageModel != null)
			{
				StorageFunction function = new StorageFunction();
				function.Name = StorageNamesValidator.GetValidFunctionName(storageModel);

				ModelDialogProvider dialogs = Services.GetDialogProvider(storageModel.EntityContextModel);
				if (((EntityFrameworkDialogProvider)dialogs).ShowEntityCommandTextDialog(function, false, true))
				{
					if (UndoHelper.ExecuteInTransaction("Add Command Text", () =>
					{
						storageModel.AddFunction(function);
						return true;
					}))
					{
						Services.GetSelectionService(StorageModel.EntityContextModel).SelectObject(null, function);
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region Delete

		/// <summary>
		/// Wraps DeleteObjectWithoutTransaction in a single "Delete" transaction and returns
		/// whether it reported success.
		/// </summary>
		public bool DeleteObject(object o, bool completeDelete)
		{
			if (UndoHelper.ExecuteInTransaction("Delete", () =>
			{
				return DeleteObjectWithoutTransaction(o, completeDelete);
			}))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Callers that already run inside a transaction use this directly. The checks run in
		/// order: a non-model object throws ArgumentException, the storage model itself throws, and
		/// a missing storage model returns false. Removal then goes through the owner of each
		/// object: columns through their table and parameters through their function. Any other
		/// type returns false.
		/// </summary>
		public bool DeleteObjectWithoutTransaction(object o, bool completeDelete)
		{
			if (!(o is ModelObjectBase))
				throw new ArgumentException("Inavlid deletion argument", "o");
			
			if ((o == storageModel))
				throw new EDApplicationException("Can't delete storage model");

			if (this.storageModel == null)
				return false;
			
			if (o is StorageEntity)
				return storageModel.RemoveEntity(((StorageEntity)o), completeDelete);
			else
				if (o is StorageFunction)
					return storageModel.RemoveFunction(((StorageFunction)o), completeDelete);
				else
					if (o is StorageRelation)
						return storageModel.RemoveRelation(((StorageRelation)o), completeDelete);					
					else
						if (o is StorageColumn)
							return ((StorageColumn)o).Parent.RemoveColumn(((StorageColumn)o), completeDelete);
						else
						if (o is StorageParameter)
							return ((StorageParameter)o).Function.RemoveParameter(((StorageParameter)o), completeDelete);
			return false;
		}

		/// <summary>
		/// Returns true without a prompt when no conceptual object maps to the column. Otherwise it
		/// lists the mapped objects and asks: Yes returns true and sets clearContextModel, No
		/// returns true and leaves it false, Cancel returns false.
		/// </summary>
		public bool CanDeleteColumn(StorageColumn column, out bool clearContextModel)
		{
			clearContextModel = false;
			List<ModelObjectBase> list = column.Parent.StorageModel.EntityContextModel.GetStorageColumnMappedObjects(column);
			if (list.Count > 0)
			{
				string str = "This column is referenced by:" + Environment.NewLine + Environment.NewLine;
				foreach (ModelObjectBase modelObject in list)
					str += modelObject.ObjectName + " : " + modelObject.ObjectType + Environment.NewLine;
				str += Environment.NewLine + "Would you like to delete them as well from the conceptual schema?" + Environment.NewLine +
					"If you choose Yes, the objects will be removed from the conceptual schema." + Environment.NewLine +
					"If you choose No, only storage schema and mappings will be modified." + Environment.NewLine +
					"If you choose Cancel, no action will be taken.";
				int result = ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, str, "Entity Developer", new string[] { "Yes", "No", "Cancel" }, 2, 2, MessageBoxIcon.Exclamation);
				if (result == 0)
				{
					clearContextModel = true;
					return true;
				}
				else
					if (result == 1)
						return true;
					else
						return false;
			}
			return true;
		}

		/// <summary>
		/// A parameter counts as referenced in two ways. One is a method bound to the same function
		/// that has a parameter of the same name and direction. The other is a class whose insert,
		/// update or delete mapping uses the function and binds this parameter as an argument or as
		/// its rows-affected parameter. The answer is handled the same way as in CanDeleteColumn.
		/// </summary>
		public bool CanDeleteFunctionParameter(StorageParameter parameter, out bool clearContextModel)
		{
			clearContextModel = false;		
			bool hasRef = false;
			string str = "This stored procedure parameter is referenced by:" + Environment.NewLine + Environment.NewLine;
			// Without a context model there are no references, so the method returns true without
			// asking.
			if (parameter.Function.StorageModel.EntityContextModel != null)
			{
				foreach (EntityMethod method in parameter.Function.StorageModel.EntityContextModel.Methods)
				{
					if (method.StorageProcedure == parameter.Function)
					{
						foreach (EntityMethodParameter modelParameter in method.Parameters)
							if (modelParameter.Name == parameter.Name && modelParameter.Direction == parameter.Direction)
							{
								str += modelParameter.ObjectName + " : " + modelParameter.ObjectType + string.Format(" (Method '{0}'){1}", method.ObjectName, Environment.NewLine);
								hasRef = true;
								// Each method is listed at most once, even if several of its
								// parameters match.
								break;
							}
					}
				}
				foreach (EntityClass modelClass in parameter.Function.StorageModel.EntityContextModel.Classes)
				{
					if (modelClass.InsertMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument fuctionMappingArgument in modelClass.InsertMethodMapping.ArgumentMappings)
						{
							if (fuctionMappingArgument.Parameter == parameter || modelClass.InsertMethodMapping.RowsAffectedParameter == parameter)
							{
								str += modelClass.ObjectName + " (Insert) : " + modelClass.ObjectType + Environment.NewLine;
								hasRef = true;
								break;
							}
						}
					}
					if (modelClass.UpdateMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument fuctionMappingArgument in modelClass.UpdateMethodMapping.ArgumentMappings)
						{
							if (fuctionMappingArgument.Parameter == parameter || modelClass.UpdateMethodMapping.RowsAffectedParameter == parameter)
							{
								str += modelClass.ObjectName + " (Update) : " + modelClass.ObjectType + Environment.NewLine;
								hasRef = true;
								break;
							}
						}
					}
					if (modelClass.DeleteMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument fuctionMappingArgument in modelClass.DeleteMethodMapping.ArgumentMappings)
						{
							if (fuctionMappingArgument.Parameter == parameter || modelClass.DeleteMethodMapping.RowsAffectedParameter == parameter)
							{
								str += modelClass.ObjectName + " (Delete) : " + modelClass.ObjectType + Environment.NewLine;
								hasRef = true;
								break;
							}
						}
					}
				} 
			}			
			if (hasRef)
			{
				str += Environment.NewLine + "Would you like to delete them as well from the conceptual schema?" + Environment.NewLine +
					"If you choose Yes, the objects will be removed from the conceptual schema." + Environment.NewLine +
					"If you choose No, only storage schema and mappings will be modified." + Environment.NewLine +
					"If you choose Cancel, no action will be taken.";
				int result = ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, str, "Entity Developer", new string[] { "Yes", "No", "Cancel" }, 2, 2, MessageBoxIcon.Exclamation);
				if (result == 0)
				{
					clearContextModel = true;
					return true;
				}
				else
					if (result == 1)
						return true;
					else
						return false;
			}
			return true;
		}

		#endregion

		/// <summary>
		/// All columns are taken to belong to the table of the first one, and an empty list does
		/// nothing. They are removed first and then inserted one by one from the target index, all
		/// in one "Columns migration" transaction.
		/// </summary>
		public void MoveColumns(IList<StorageColumnBase> columns, int index)
		{
			StorageEntity table = null;
			if (columns.Count > 0)
				table = (StorageEntity)columns[0].Parent;

			if (table == null)
				return;

			UndoHelper.ExecuteInTransaction("Columns migration", () =>
			{
				foreach (StorageColumn column in columns)
					table.Columns.Remove(column);

				foreach (StorageColumn column in columns)
				{
					// Removing the columns first can shorten the list, so an index past the end
					// would throw on Insert; in that case, as for a negative index, the column is
					// appended instead.
					if (index >= 0 && index <= table.Columns.Count)
						table.Columns.Insert(index, column);
					else
						table.Columns.Add(column);

					// A negative index is left unchanged, so every column is appended at the end;
					// otherwise the index advances by one so the moved columns keep their
					// relative order. For example, moving A and B to index 2 puts A at 2 and then
					// B at 3.
					index = index < 0 ? index : index = index + 1;
				}
				return true;
			});
		}

		public EntityStorageModel StorageModel
		{
			get { return storageModel; }
		}

		#region Misc

		UndoHelper UndoHelper
		{
			// Resolved from the services on every access rather than cached, so it follows the
			// storage model's current context model.
			get { return Services.GetUndoHelper(storageModel.EntityContextModel); }
		}

		#endregion
	}
}
