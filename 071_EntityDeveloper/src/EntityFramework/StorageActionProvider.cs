/*
 * Implements the storage-side editing actions of an Entity Framework model designer. It creates
 * and deletes tables, columns, stored procedures, constraints, parameters, defining queries and
 * command texts, reorders columns, and maps conceptual objects to storage objects in both
 * directions. Every change to the model runs in an undo transaction from the Undo property, which
 * resolves the helper through the entity context model of the storage model given to the
 * constructor. Most add methods build an object, let the user edit it in a dialog, add it only on
 * confirmation, and then select it. FindStorageObjects is the shared lookup that decides, for
 * CreateStorageAndMapping and FindAndSelectStorageObjects, what is already mapped. The Confirm
 * methods report whether a deletion may go ahead, and through an out flag whether conceptual
 * references should be removed as well.
 */
using System;
using System.Linq;
using Devart.Common;
using EntityDeveloper.Storage;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.ModelServices;
using EntityDeveloper.EntityFramework.UpdatingServices;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Serves IStorageActionProvider for one EntityStorageModel. The explicit interface members
	/// cast the general storage types to their Entity Framework subtypes with direct casts, so any
	/// other subtype throws InvalidCastException, and then forward to the public methods.
	/// </summary>
	class StorageActionProvider : IStorageActionProvider
	{
		/// <summary>
		/// Storage model that additions, deletions and lookups act on. When it is null the add
		/// methods return null or false, but Undo and the dialog and selection calls read its
		/// EntityContextModel, so any path that reaches them needs a non-null model.
		/// </summary>
		EntityStorageModel entityStorageModel;

		public StorageActionProvider(EntityStorageModel entityStorageModel)
		{
			this.entityStorageModel = entityStorageModel;
		}
		#region IStorageActionProvider Members

		/// <summary>
		/// Returns null when there is no storage model or when the user cancels the table editor.
		/// </summary>
		StorageTableBase IStorageActionProvider.AddNewEntity()
		{
			return CreateEntity();
		}

		/// <summary>
		/// Unlike the other add methods, this one adds the entity to the model inside the
		/// transaction before the table editor opens, so the dialog edits an entity that is already
		/// in the model. When the dialog is cancelled the delegate returns false,
		/// ExecuteInTransaction reports false, and the method returns null instead of selecting.
		/// </summary>
		public StorageEntity CreateEntity()
		{
			if (entityStorageModel == null) return null;

			StorageEntity entity = new StorageEntity();
			entity.StorageModel = entityStorageModel;
			// The name is generated from the current model before the entity is added, so it is
			// chosen among the existing names.
			entity.Name = StorageNames.CreateEntityName(entityStorageModel);

			if (Undo.ExecuteInTransaction("Add Table", delegate()
			{
				entityStorageModel.AddEntity(entity);
				if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowTableEditorDialog(entity, true))
				{
					return true;
				}
				return false;
			}))
			{
				// Selection happens only after the transaction has succeeded.
				Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, entity);
				return entity;
			}
			return null;
		}

		/// <summary>
		/// Gathers the storage objects of every given conceptual object and selects them in one
		/// call. Throws EDApplicationException when nothing is found, which also happens for an
		/// empty input list. An object whose lookup returns nothing adds nothing and does not cause
		/// the exception by itself.
		/// </summary>
		public void FindAndSelectStorageObjects(System.Collections.Generic.List<ModelObjectBase> modelObjects)
		{
			System.Collections.Generic.List<StorageModelObjectBase> list = new System.Collections.Generic.List<StorageModelObjectBase>();
			foreach (ModelObjectBase item in modelObjects)
			{
				list.AddRange(FindStorageObjects(item));
			}
			if (list.Count == 0)
			{
				throw new EDApplicationException("The objects of the conceptual model have no mapping to the storage part.");
			}

			Services.GetSelectionService(entityStorageModel.EntityContextModel).SelectObjects(null, list.ToArray());
		}

		/// <summary>
		/// Does all of its work inside a single transaction. It sorts the list, finds the objects
		/// that already have storage, asks the user once about them, and then maps each object in
		/// turn. Any cancel makes the delegate return false. The caller's list is sorted in place,
		/// so its order changes. Objects other than classes, associations and properties are
		/// ignored.
		/// </summary>
		public void CreateStorageAndMapping(System.Collections.Generic.List<ModelObjectBase> modelObjects)
		{
			Undo.ExecuteInTransaction("Create Storage and Mapping", delegate()
			{
				// One mapper serves the whole loop, so storage created for an earlier object is
				// visible to the FindStorageObjects checks on later ones.
				EntityModelMapper mapper = new EntityModelMapper(this.GetStorageModel().EntityContextModel);

				// Classes come first, so a class is mapped with all its properties before an
				// association or property of it would map the class on its own. List.Sort is
				// unstable, so the order within classes and within the other objects may change.
				modelObjects.Sort(delegate(ModelObjectBase o1, ModelObjectBase o2)
				{
					// Boolean CompareTo ranks true above false, so comparing o2's flag with o1's
					// gives descending order. For a class o1 and a property o2,
					// false.CompareTo(true) returns -1, so the class sorts first.
					return (o2 is Class).CompareTo(o1 is Class);
				});

				// Holds the objects of the three handled kinds that already have storage objects.
				// Only these are listed in the prompt, and only these are removed and recreated or
				// skipped below.
				System.Collections.Generic.List<ModelObjectBase> modelObjectsForAsk = new System.Collections.Generic.List<ModelObjectBase>();

				foreach (ModelObjectBase item in modelObjects)
				{
					if (item is Class || item is Association || item is Property)
					{
						if (FindStorageObjects(item).Count > 0)
						{
							modelObjectsForAsk.Add(item);
						}
					}
				}

				// Stays true unless the user picks Skip. When nothing is already mapped no prompt
				// is shown and every object is mapped.
				bool recreateForAll = true;

				if (modelObjectsForAsk.Count > 0)
				{
					string message = "";

					foreach (ModelObjectBase modelObject in modelObjectsForAsk)
					{
						if (modelObject is Class)
						{
							message += string.Format("The class '{0}' of the conceptual model already has mapping to the storage part.", modelObject.Name) + Environment.NewLine;
						}
						if (modelObject is Association)
						{
							message += string.Format("The association '{0}' of the conceptual model already has mapping to the storage part.", modelObject.Name) + Environment.NewLine;
						}
						if (modelObject is Property)
						{
							message += string.Format("The property '{0}' of the class '{1}' already has mapping to the storage part.", modelObject.Name, ((Property)modelObject).ParentClass.Name) + Environment.NewLine;
						}
					}

					// The Skip line is added only when several objects are processed, because that
					// is the only case in which the dialog offers a Skip button.
					message += Environment.NewLine + "Would you like to recreate storage and mapping for this objects?" + Environment.NewLine +
								@"Choose Yes to remove the existing storage and mapping and create them anew." + Environment.NewLine;
					if (modelObjects.Count > 1)
					{
						message += @"Choose Skip to keep the existing storage and mapping for the objects that have them as is." + Environment.NewLine;
					}
					message += @"Choose Cancel to exit this dialog box.";

					int result;

					// With several objects the buttons are Yes=0, Skip=1, Cancel=2, and index 2 is
					// both the default and the cancel choice. With one object the buttons are
					// Yes=0 and Cancel=1, and anything other than 0 returns at once, so the
					// result==1 test below can only mean Skip.
					if (modelObjects.Count > 1)
					{
						result = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, message, "Entity Developer", new string[] { "Yes", "Skip", "Cancel" }, 2, 2, System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
					else
					{
						result = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, message, "Entity Developer", new string[] { "Yes", "Cancel" }, 1, 1, System.Windows.Forms.MessageBoxIcon.Exclamation);
						if (result != 0)
						{
							return false;
						}
					}

					if (result == 1)
					{
						recreateForAll = false;
					}
					else if (result != 0)
					{
						return false;
					}
				}

				// This second pass runs in the sorted order, so every class is mapped before any
				// association or property that depends on it.
				foreach (ModelObjectBase modelObject in modelObjects)
				{
					if (modelObject is Class)
					{
						// An already mapped class is left as it is when Skip was chosen. The
						// abstract check below runs only for classes that are going to be mapped.
						if (modelObjectsForAsk.Contains(modelObject))
						{
							if (recreateForAll == false)
							{
								continue;
							}
						}

						// Abstract classes get no storage. With several objects the user can skip
						// this class (button 0) or cancel the whole run. With a single object an
						// error is shown and the run ends.
						if (((Class)modelObject).IsAbstract)
						{
							if (modelObjects.Count > 1)
							{
								if (Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", modelObject.Name), "Entity Developer", new string[] { "Skip", "Cancel" }, 0, 1, System.Windows.Forms.MessageBoxIcon.Exclamation) != 0)
								{
									return false;
								}
								else
								{
									continue;
								}
							}
							else
							{
								Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", modelObject.Name), "Entity Developer");
								return false;
							}
						}

						// An existing mapping is removed before the new one is added, and only for
						// objects the user agreed to recreate.
						if (modelObjectsForAsk.Contains(modelObject))
						{
							mapper.RemoveClassMapping((Class)modelObject);
						}

						mapper.AddClassMapping((Class)modelObject);
					}
					else if (modelObject is Association)
					{
						Association association = (Association)modelObject;

						if (modelObjectsForAsk.Contains(modelObject))
						{
							if (recreateForAll == false)
							{
								continue;
							}
							mapper.RemoveAssociationMapping(association);
						}

						// Both end classes must have storage before the association can be mapped.
						// Because the check runs at this point, classes mapped earlier in this
						// loop already count. The casts assume both relation classes are Class
						// instances.
						if (FindStorageObjects(association.Parent.RelationClass).Count == 0)
						{
							mapper.AddClassMapping((Class)association.Parent.RelationClass);
						}

						if (FindStorageObjects(association.Child.RelationClass).Count == 0)
						{
							mapper.AddClassMapping((Class)association.Child.RelationClass);
						}

						mapper.AddAssociationMapping(association);
					}
					else if (modelObject is Property)
					{
						Property property = (Property)modelObject;

						// Properties with IsComplexParent are skipped entirely. FindStorageObjects
						// also returns nothing for them, so they never appear in the prompt.
						if (property.IsComplexParent == false)
						{
							if (modelObjectsForAsk.Contains(modelObject))
							{
								if (recreateForAll == false)
								{
									continue;
								}
								mapper.RemovePropertyMapping(property);
							}
							// A property whose class was mapped above, in this run, has its column already.
							else if (FindStorageObjects(property).Count > 0)
							{
								continue;
							}

							// Abstract parent classes get the same Skip or Cancel handling as
							// abstract classes selected directly.
							if (property.ParentClass.IsAbstract)
							{
								if (modelObjects.Count > 1)
								{
									if (Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", property.ParentClass.Name), "Entity Developer", new string[] { "Skip", "Cancel" }, 0, 1, System.Windows.Forms.MessageBoxIcon.Exclamation) != 0)
									{
										return false;
									}
									else
									{
										continue;
									}
								}
								else
								{
									Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format("The class '{0}' must not be abstract.", property.ParentClass.Name), "Entity Developer");
									return false;
								}
							}


							// A parent class that still has no storage is mapped through MapClass
							// first, so the property column has a table to go into.
							if (FindStorageObjects(property.ParentClass).Count == 0)
							{
								mapper.MapClass((Class)property.ParentClass, false);
							}

							mapper.AddPropertyMapping(property);
						}
					}
				}
				// Reaching this point means every object was handled or skipped, so the
				// transaction succeeds.
				return true;
			});
		}

		/// <summary>
		/// Dispatches on the object's type and always returns a list, which is empty for
		/// unsupported types or unmapped objects. Note that classes are tested as EntityClass and
		/// associations as EntityAssociation, so plain Class or Association instances of other
		/// subtypes yield an empty list. A property is cast to EntityProperty, so callers must pass
		/// that subtype.
		/// </summary>
		public System.Collections.Generic.List<StorageModelObjectBase> FindStorageObjects(ModelObjectBase modelObject)
		{
			System.Collections.Generic.List<StorageModelObjectBase> list = new System.Collections.Generic.List<StorageModelObjectBase>();
			if (modelObject is EntityClass)
			{
				// A class that uses a QueryView counts as unmapped. When it has several table
				// mappings, only the table of the first one is returned.
				if (String.IsNullOrEmpty(((EntityClass)modelObject).ClassMapping.QueryView) && ((EntityClass)modelObject).ClassMapping.TableMappings.Count > 0)
				{
					list.Add(((EntityClass)modelObject).ClassMapping.TableMappings.First().Table as StorageModelObjectBase);
				}
				return list;
			}
			else if (modelObject is EntityAssociation)
			{
				EntityAssociation association = (EntityAssociation)modelObject;

				// A many-to-many association is stored as a link entity. The lookup returns that
				// entity's parent relations, filtered to StorageModelObjectBase, followed by the
				// entity itself. Any other multiplicity returns at most the single mapped
				// relation.
				if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
				{
					if (association.AssociationMapping.MappingEntity != null)
					{
						list.AddRange(association.AssociationMapping.MappingEntity.ParentRelations.OfType<StorageModelObjectBase>().ToArray());
						list.Add(association.AssociationMapping.MappingEntity);
					}
				}
				else
				{
					StorageModelObjectBase relation = EntityModelMapper.GetMappedStorageRelation(association);
					if (relation != null)
					{
						list.Add(relation);
					}
				}
				return list;
			}
			else if (modelObject is EntityMethod)
			{
				if (((EntityMethod)modelObject).StorageProcedure != null)
				{
					list.Add(((EntityMethod)modelObject).StorageProcedure);
				}
				return list;
			}
			else if (modelObject is Property)
			{
				if (((Property)modelObject).IsComplexParent == false)
				{
					System.Collections.Generic.List<StorageColumn> columns = EntityModelMapper.GetMappedStorageColumns((EntityProperty)modelObject);
					if (columns != null && columns.Count > 0)
					{
						list.AddRange(columns.ToArray());
					}
				}
				return list;
			}
			return list;
		}

		/// <summary>
		/// Reverse lookup through the context model, choosing the query by the storage object's
		/// type. Unsupported types give an empty list. It reads
		/// GetStorageModel().EntityContextModel, so this provider's model must be set.
		/// </summary>
		public System.Collections.Generic.List<ModelObjectBase> FindConceptualObjects(StorageModelObjectBase storageObject)
		{
			System.Collections.Generic.List<ModelObjectBase> list = new System.Collections.Generic.List<ModelObjectBase>();
			if (storageObject is StorageEntity)
			{
				list.AddRange(GetStorageModel().EntityContextModel.GetStorageEntityMappedObjects((StorageEntity)storageObject));
			}
			else if (storageObject is StorageRelation)
			{
				list.AddRange(GetStorageModel().EntityContextModel.GetStorageRelationMappedObjects((StorageRelation)storageObject).OfType<ModelObjectBase>());
			}
			else if (storageObject is StorageFunction)
			{
				list.AddRange(GetStorageModel().EntityContextModel.GetStorageFunctionMappedObjects((StorageFunction)storageObject));
			}
			else if (storageObject is StorageColumn)
			{
				list.AddRange(GetStorageModel().EntityContextModel.GetStorageColumnMappedObjects((StorageColumn)storageObject));
			}
			else if (storageObject is StorageParameter)
			{
				list.AddRange(GetStorageModel().EntityContextModel.GetStorageParameterMappedObjects((StorageParameter)storageObject));
			}

			return list;
		}

		BaseClass IStorageActionProvider.CreateClass(StorageTableBase entity)
		{
			return CreateClassForEntity((StorageEntity)entity);
		}

		/// <summary>
		/// Generates a conceptual class from a storage entity using the context model that owns the
		/// entity, while the undo transaction comes from this provider's model. Returns null when
		/// there is no context model, when the user answers No, or when the builder's Journal
		/// records no EntityClass.
		/// </summary>
		public EntityClass CreateClassForEntity(StorageEntity entity)
		{
			EntityContextModel entityContextModel = null;

			if (entity.StorageModel != null)
			{
				entityContextModel = entity.StorageModel.EntityContextModel;
			}

			if (entityContextModel == null)
			{
				return null;
			}

			EntityClass result = null;

			System.Collections.Generic.List<Mapping.EntityTableMapping> mappings = entity.StorageModel.GetTableMappings(entity);
			string question = string.Empty;
			if (mappings.Count > 0)
			{
				// The SortedList keys remove duplicate names and sort them. For example, mappings
				// from classes B, A and B give the text "'A', 'B'" and the plural question.
				System.Collections.Generic.SortedList<string, string> names = new System.Collections.Generic.SortedList<string, string>();

				foreach (EntityDeveloper.EntityFramework.Mapping.EntityTableMapping item in mappings)
				{
					if (names.ContainsKey((item.MappingClass as ModelObjectBase).Name) == false)
					{
						names.Add((item.MappingClass as ModelObjectBase).Name, null);
					}
				}

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach (string name in names.Keys)
				{
					if (sb.Length > 0)
					{
						sb.Append(", ");
					}
					sb.Append("'");
					sb.Append(name);
					sb.Append("'");
				}

				if (names.Keys.Count > 1)
				{
					question = string.Format("Do you want to generate new class for selected entity? Some classes ({0}) are mapped to this entity.", sb.ToString());
				}
				else
				{
					question = string.Format("Do you want to generate new class for selected entity? The class {0} is mapped to this entity.", sb.ToString());
				}
			}

			// An empty question means no class maps the entity yet, so no confirmation is asked.
			// In the dialog Yes=0 and No=1, with No as the default, and only 0 proceeds.
			if (question == string.Empty ||
					Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, question, "Confirmation", new string[] { "Yes", "No" }, 1, 1, System.Windows.Forms.MessageBoxIcon.Question) == 0)
			{
				Undo.ExecuteInTransaction("Create Class", delegate()
				{
					EntityModelBuilder builder = (EntityModelBuilder)Services.GetModelBuilder(entityContextModel);
					// BeginUpdate and EndUpdate are paired through finally, so the builder is
					// closed even if adding the table throws.
					builder.BeginUpdate();
					try
					{
						builder.AddStorageTableBaseWithRelations(entity);
						// Sets the captured local from inside the delegate. The created class is
						// taken to be the first EntityClass in the builder's Journal.
						result = builder.Journal.OfType<EntityClass>().FirstOrDefault();
					}
					finally
					{
						builder.EndUpdate();
					}

					return true;
				});
			}

			return result;
		}

		Method IStorageActionProvider.CreateMethod(StorageFunctionBase function)
		{
			return this.CreateMethodForFunction((StorageFunction)function);
		}

		/// <summary>
		/// Mirrors CreateClassForEntity for stored functions. Existing methods count as mapped when
		/// their StorageProcedure is this exact function instance, and their names are deduplicated
		/// and sorted in the same way before the confirmation is shown.
		/// </summary>
		public EntityMethod CreateMethodForFunction(StorageFunction function)
		{
			EntityContextModel entityContextModel = null;

			if (function.StorageModel != null)
			{
				entityContextModel = function.StorageModel.EntityContextModel;
			}

			if (entityContextModel == null)
			{
				return null;
			}

			EntityMethod result = null;

			string question = string.Empty;

			System.Collections.Generic.List<EntityMethod> sameProcedures = new System.Collections.Generic.List<EntityMethod>();
			foreach (EntityMethod item in entityContextModel.Methods)
			{
				if (item.StorageProcedure == function)
				{
					sameProcedures.Add(item);
				}
			}

			if (sameProcedures.Count > 0)
			{
				System.Collections.Generic.SortedList<string, string> names = new System.Collections.Generic.SortedList<string, string>();

				foreach (EntityMethod item in sameProcedures)
				{
					if (names.ContainsKey(item.Name) == false)
					{
						names.Add(item.Name, null);
					}
				}

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach (string name in names.Keys)
				{
					if (sb.Length > 0)
					{
						sb.Append(", ");
					}
					sb.Append("'");
					sb.Append(name);
					sb.Append("'");
				}

				if (names.Keys.Count > 1)
				{
					question = string.Format("Do you want to generate new method for selected function? Some methods ({0}) are mapped to this function.", sb.ToString());
				}
				else
				{
					question = string.Format("Do you want to generate new method for selected function? The method {0} is mapped to this function.", sb.ToString());
				}
			}

			if (question == string.Empty ||
					Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, question, "Confirmation", new string[] { "Yes", "No" }, 1, 1, System.Windows.Forms.MessageBoxIcon.Question) == 0)
			{
				Undo.ExecuteInTransaction("Create Method", delegate()
				{
					// CreateMethod only builds the method, and AddMethod then inserts it into the
					// context model. Both run in the same transaction.
					result = ((EntityModelBuilder)Services.GetModelBuilder(entityContextModel)).CreateMethod(function, true);
					entityContextModel.AddMethod(result);
					return true;
				});
			}

			return result;
		}

		/// <summary>
		/// Clears the parameters and sets the return type to "(None)" before any checks. Because of
		/// that order, a null function, a missing context model or a missing vendor all leave the
		/// method cleared instead of unchanged. Otherwise InitMethod rebuilds the method from the
		/// function.
		/// </summary>
		public static void ResetMethodFromFunction(EntityMethod method, StorageFunction function)
		{
			method.Parameters.Clear();
			method.ReturnType = "(None)";

			if (function != null)
			{
				EntityContextModel entityContextModel = null;

				if (function.StorageModel != null)
				{
					entityContextModel = function.StorageModel.EntityContextModel;
				}

				if (entityContextModel == null)
				{
					return;
				}

				// Stops when no vendor is registered for the context model. The method then stays
				// in its cleared state.
				if (function == null ||
					Services.GetVendor(entityContextModel) == null)
				{
					return;
				}

				((EntityModelBuilder)Services.GetModelBuilder(entityContextModel)).InitMethod(method, function, true);
			}
		}

		StorageColumnBase IStorageActionProvider.AddNewColumn(StorageTableBase entity)
		{
			return CreateColumn((StorageEntity)entity);
		}

		/// <summary>
		/// Returns null for a null entity, a cancelled dialog or a failed transaction. The column
		/// gets its parent and defaults before the editor opens, but it joins Columns only inside
		/// the transaction. Unlike the other add methods, it does not select the new column.
		/// </summary>
		public StorageColumn CreateColumn(StorageEntity entity)
		{
			if (entity == null)
			{
				return null;
			}

			StorageColumn column = new StorageColumn();
			column.Parent = entity;
			column.Name = StorageNames.CreateColumnName(entity);

			// The first column of an empty table becomes a non-nullable primary key. The count is
			// read before the new column is added.
			if (column.Parent.Columns.Count == 0)
			{
				column.PrimaryKey = true;
				column.Nullable = false;
			}

			if (column.Parent.StorageModel != null && column.Parent.StorageModel.EntityContextModel != null && column.Parent.StorageModel.EntityContextModel.ManifestProvider != null)
			{
				// The default data type is the first EDM primitive type in the manifest, and it is
				// set only when the whole chain down to the manifest exists and has types.
				if (column.Parent.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.Count > 0)
				{
					column.DataType = column.Parent.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes[0].Name;
				}
			}

			if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowColumnEditorDialog(column, false))
			{
				if (Undo.ExecuteInTransaction("Add Column", delegate()
				{
					entity.AddColumn(column);
					return true;
				}))
				{
					return column;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only when the editor is confirmed and the transaction succeeds. The new
		/// function is then selected.
		/// </summary>
		public bool AddNewFunction()
		{
			if (entityStorageModel != null)
			{
				StorageFunction function = new StorageFunction();
				function.Name = StorageNames.CreateProcedureName(entityStorageModel);
				function.StorageModel = entityStorageModel;

				if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowStoredProcedureEditorDialog(function, false))
				{
					if (Undo.ExecuteInTransaction("Add Stored Procedure", delegate()
					{
						entityStorageModel.AddFunction(function);
						return true;
					}))
					{
						Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, function);
						return true;
					}
				}
			}
			return false;
		}

		public bool AddNewRelation()
		{
			if (entityStorageModel != null)
			{
				// A constraint needs tables to connect, so an empty storage part gets an error and
				// nothing is created.
				if (entityStorageModel.Entities.Count == 0)
				{
					Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, "Storage part of the model must contain at least one table or view.");
					return false;
				}

				StorageRelation constraint = new StorageRelation();
				// The child end defaults to Many. The parent end keeps its constructor default
				// until the user edits it.
				constraint.Child.Multiplicity = Multiplicity.Many;

				constraint.Name = StorageNames.CreateConstraintName(entityStorageModel);
				constraint.StorageModel = entityStorageModel;


				if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowConstraintEditorDialog(constraint, false))
				{
					if (Undo.ExecuteInTransaction("Add Constraint", delegate()
					{
						entityStorageModel.AddRelation(constraint);
						return true;
					}))
					{
						Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, constraint);
						return true;
					}
				}
			}
			return false;
		}

		bool IStorageActionProvider.AddNewParameter(StorageFunctionBase function)
		{
			return AddParameter((StorageFunction)function);
		}

		/// <summary>
		/// Unlike the other add methods, no editor dialog is shown: the parameter is added and
		/// selected straight away. It gets a generated name, and gets the first manifest primitive
		/// type as its type only when a vendor is registered and the manifest lists types.
		/// </summary>
		public bool AddParameter(StorageFunction function)
		{
			if (function != null)
			{
				StorageParameter parameter = new StorageParameter();
				parameter.Function = function;
				parameter.Name = StorageNames.CreateParameterName(function);
				if (function.StorageModel != null && function.StorageModel.EntityContextModel != null)
				{
					System.Data.Common.DbConnection connection = function.StorageModel.EntityContextModel.Connection;
					if (Services.GetVendor(function.StorageModel.EntityContextModel) != null && function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.Count > 0)
					{
						parameter.Type = function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes[0].Name;
					}
				}

				if (Undo.ExecuteInTransaction("Add Stored Procedure Parameter", delegate()
				{
					function.AddParameter(parameter);
					return true;
				}))
				{
					Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, parameter);
					return true;
				}

			}
			return false;
		}

		/// <summary>
		/// Builds a storage entity defined by a query. The entity is edited in the defining query
		/// editor first and added to the model only when that editor is confirmed.
		/// </summary>
		public bool AddNewDefiningQuery()
		{
			if (entityStorageModel != null)
			{
				StorageEntity entity = new StorageEntity();
				entity.StorageModel = entityStorageModel;
				entity.Name = StorageNames.CreateEntityName(entityStorageModel);

				if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowDefiningQueryEditor(entity, false, true))
				{
					if (Undo.ExecuteInTransaction("Add Defining Query", delegate()
					{
						entityStorageModel.AddEntity(entity);
						return true;
					}))
					{
						Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, entity);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a command-text function with a generated name. It is added to the model only when
		/// the command text editor is confirmed.
		/// </summary>
		public bool AddNewCommandText()
		{
			if (entityStorageModel != null)
			{
				StorageFunction function = new StorageFunction();
				function.Name = StorageNames.CreateProcedureName(entityStorageModel);

				if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(GetStorageModel().EntityContextModel)).ShowCommandTextEditor(function, false, true))
				{
					if (Undo.ExecuteInTransaction("Add Command Text", delegate()
					{
						entityStorageModel.AddFunction(function);
						return true;
					}))
					{
						Services.GetSelectionService(GetStorageModel().EntityContextModel).SelectObject(null, function);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Wraps DeleteObjectFromModel in a "Delete" transaction. Its boolean result becomes the
		/// transaction outcome.
		/// </summary>
		public bool DeleteObjectFromTransaction(object o, bool showConfirmation)
		{
			if (Undo.ExecuteInTransaction("Delete", delegate()
			{
				return this.DeleteObjectFromModel(o, showConfirmation);
			}))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The argument must be a ModelObjectBase, and a null argument also fails that test and
		/// throws ArgumentException. Deleting the storage model itself throws. Each kind is removed
		/// through its owner (the model, a column's Parent or a parameter's Function), with
		/// showConfirmation passed along. Other types return false.
		/// </summary>
		public bool DeleteObjectFromModel(object o, bool showConfirmation)
		{
			if (!(o is ModelObjectBase))
				throw new ArgumentException("Inavlid deletion argument", "o");

			if (o == entityStorageModel)
				throw new EDApplicationException("Can't delete storage model");

			if (entityStorageModel == null)
				return false;

			if (o is StorageEntity)
			{
				return entityStorageModel.RemoveEntity((StorageEntity)o, showConfirmation);
			}
			else if (o is StorageFunction)
			{
				return entityStorageModel.RemoveFunction((StorageFunction)o, showConfirmation);
			}
			else if (o is StorageRelation)
			{
				return entityStorageModel.RemoveRelation((StorageRelation)o, showConfirmation);
			}
			else if (o is StorageColumn)
			{
				return ((StorageColumn)o).Parent.RemoveColumn((StorageColumn)o, showConfirmation);
			}
			else if (o is StorageParameter)
			{
				return ((StorageParameter)o).Function.RemoveParameter((StorageParameter)o, showConfirmation);
			}
			return false;
		}

		/// <summary>
		/// Returns true with removeReferences false when no conceptual object maps the column.
		/// Otherwise the user chooses Yes=0 to also remove the references, No=1 to change only
		/// storage and mappings, or Cancel=2, the default, which returns false. The column's parent
		/// chain must reach a non-null EntityContextModel.
		/// </summary>
		public bool ConfirmColumnDeletion(StorageColumn column, out bool removeReferences)
		{
			removeReferences = false;
			System.Collections.Generic.List<ModelObjectBase> list = column.Parent.StorageModel.EntityContextModel.GetStorageColumnMappedObjects(column);

			if (list.Count > 0)
			{
				string message = @"This column is referenced by:" + Environment.NewLine + Environment.NewLine;

				foreach (ModelObjectBase modelObject in list)
				{
					message += modelObject.ObjectName + " : " + modelObject.ObjectType + Environment.NewLine;
				}

				message += Environment.NewLine + "Would you like to delete them as well from the conceptual schema?" + Environment.NewLine
					+ "If you choose Yes, the objects will be removed from the conceptual schema." + Environment.NewLine
					+ "If you choose No, only storage schema and mappings will be modified." + Environment.NewLine
					+ "If you choose Cancel, no action will be taken.";

				int result = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, message, "Entity Developer", new string[] { "Yes", "No", "Cancel" }, 2, 2, System.Windows.Forms.MessageBoxIcon.Exclamation);
				if (result == 0)
				{
					removeReferences = true;
					return true;
				}
				else if (result == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Collects references to the parameter and then asks the same Yes/No/Cancel question as
		/// for columns. If the context model is null, or nothing references the parameter, it
		/// returns true without asking.
		/// </summary>
		public bool ConfirmParameterDeletion(StorageParameter parameter, out bool removeReferences)
		{
			removeReferences = false;
			bool flag = false;
			string message = @"This stored procedure parameter is referenced by:" + Environment.NewLine + Environment.NewLine;

			if (parameter.Function.StorageModel.EntityContextModel != null)
			{
				foreach (EntityMethod method in parameter.Function.StorageModel.EntityContextModel.Methods)
				{
					// A method counts when it is bound to the same function and has a parameter
					// with the same name and direction. The break lists each method at most once.
					if (method.StorageProcedure == parameter.Function)
					{
						foreach (EntityMethodParameter methodParameter in method.Parameters)
						{
							if (methodParameter.Name == parameter.Name && methodParameter.Direction == parameter.Direction)
							{
								message += methodParameter.ObjectName + " : " + methodParameter.ObjectType + string.Format(" (Method '{0}'){1}", method.ObjectName, Environment.NewLine);
								flag = true;
								break;
							}
						}
					}
				}

				foreach (EntityClass Class in parameter.Function.StorageModel.EntityContextModel.Classes)
				{
					// The rows-affected test sits inside the argument loop, so a mapping with no
					// argument mappings is never reported, even when its rows-affected parameter
					// is this one. Each of insert, update and delete is listed at most once per
					// class.
					if (Class.InsertMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument argument in Class.InsertMethodMapping.ArgumentMappings)
						{
							if (argument.Parameter == parameter || Class.InsertMethodMapping.RowsAffectedParameter == parameter)
							{
								message += Class.ObjectName + " (Insert) : " + Class.ObjectType + Environment.NewLine;
								flag = true;
								break;
							}
						}
					}
					if (Class.UpdateMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument argument in Class.UpdateMethodMapping.ArgumentMappings)
						{
							if (argument.Parameter == parameter || Class.UpdateMethodMapping.RowsAffectedParameter == parameter)
							{
								message += Class.ObjectName + " (Update) : " + Class.ObjectType + Environment.NewLine;
								flag = true;
								break;
							}
						}

					}
					if (Class.DeleteMethodMapping.Function == parameter.Function)
					{
						foreach (EntityFuctionMappingArgument argument in Class.DeleteMethodMapping.ArgumentMappings)
						{
							if (argument.Parameter == parameter || Class.DeleteMethodMapping.RowsAffectedParameter == parameter)
							{
								message += Class.ObjectName + " (Delete) : " + Class.ObjectType + Environment.NewLine;
								flag = true;
								break;
							}
						}

					}
				}
			}

			if (flag)
			{
				message += Environment.NewLine + "Would you like to delete them as well from the conceptual schema?" + Environment.NewLine
							+ "If you choose Yes, the objects will be removed from the conceptual schema." + Environment.NewLine
							+ "If you choose No, only storage schema and mappings will be modified." + Environment.NewLine
							+ "If you choose Cancel, no action will be taken.";

				int result = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, message, "Entity Developer", new string[] { "Yes", "No", "Cancel" }, 2, 2, System.Windows.Forms.MessageBoxIcon.Exclamation);
				if (result == 0)
				{
					removeReferences = true;
					return true;
				}
				else if (result == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		#region MoveColumns
		/// <summary>
		/// Takes the parent entity from the first column and assumes every column shares it, since
		/// the loop casts each one to StorageColumn. An empty list returns without opening a
		/// transaction.
		/// </summary>
		public void MoveColumns(System.Collections.Generic.IList<StorageColumnBase> columns, int index)
		{
			StorageEntity parentEntity = null;
			if (columns.Count > 0)
			{
				parentEntity = (StorageEntity)columns[0].Parent;
			}

			if (parentEntity == null)
			{
				return;
			}

			Undo.ExecuteInTransaction("Columns migration", delegate()
			{
				foreach (StorageColumn column in columns)
				{
					parentEntity.Columns.Remove(column);
				}

				foreach (StorageColumn column in columns)
				{
					// All columns are removed before any is inserted. If the index falls past the
					// shortened list, the column is appended instead. For example, moving columns
					// A and B to index 2 of [A,B,C,D] gives [C,D,A,B].
					if (index <= parentEntity.Columns.Count)
					{
						// Successive columns go to consecutive positions starting at the requested
						// index. For example, moving D to index 5 of [A,B,C,D] leaves [A,B,C] with
						// count 3; 5 is greater than 3, so D is appended and the list is [A,B,C,D]
						// again.
						parentEntity.Columns.Insert(index, column);
					}
					else
					{
						parentEntity.Columns.Add(column);
					}
					index++;
				}

				return true;
			});
		}
		#endregion

		#endregion

		/// <summary>
		/// Returns the field as it is, which may be null.
		/// </summary>
		public EntityStorageModel GetStorageModel()
		{
			return entityStorageModel;
		}

		/// <summary>
		/// Looked up again on every access from the storage model's context model, so it throws if
		/// entityStorageModel is null.
		/// </summary>
		private UndoHelper Undo
		{
			get
			{
				return Services.GetUndoHelper(entityStorageModel.EntityContextModel);
			}
		}
	}
}
