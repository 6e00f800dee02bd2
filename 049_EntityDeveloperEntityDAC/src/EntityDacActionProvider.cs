/*
 * Customizes model editing for EntityDAC context models: creating complex types, clearing mapping
 * data on pasted copies, confirming method deletion, refusing to delete key properties, adding
 * template references and turning associations into table-per-type inheritances. Every member
 * works through the Model property, which casts the base model to EntityContextModel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using Devart.Shell;
using Devart.ObjectModel.Management;
using Devart.ObjectModel;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.Common;

namespace EntityDeveloper.EntityDAC {
	internal class EntityDacActionProvider : ModelActionProvider {
		public override ComplexType AddNewComplexType() {
			ComplexType complexType = this.Model.CreateNewComplexType();
			complexType.Name = NamesValidator.GetNewComplexTypeName(this.Model);
			return this.AddComplexType(complexType, ButtonNewClick: false);
		}

		/// <summary>
		/// Blanks table, column and join-table mappings on deserialized copies, so pasted objects
		/// keep no storage mapping from the objects they were copied from.
		/// </summary>
		protected override void ClearCopedStorage(CopiedObjectInfo[] deserializedObjects) {
			var objects = deserializedObjects.Where(o => o.ModelObject is BaseClass).Select(o => o.ModelObject);
			foreach(var o in objects) {
				BaseClass bizobj = o as BaseClass;
				// Every BaseClass loses its property Source and ServerDataType values, but only
				// entity classes also lose their own Source.
				if (bizobj is EntityClass) {
					((EntityClass)bizobj).Source = string.Empty;
				}

				foreach (EntityProperty property in bizobj.Properties) {
					property.Source = string.Empty;
					property.ServerDataType = string.Empty;
				}
			}

			var associations = deserializedObjects.Where(o => o.ModelObject is EntityAssociation).Select(o => o.ModelObject);
			foreach (var o in associations) {
				((EntityAssociation)o).JoinTable = string.Empty;
			}
		}

		/// <summary>
		/// A Method is deleted inside a "Delete" undo transaction; any other object goes to the
		/// base deletion.
		/// </summary>
		public override bool DeleteObject(object o, bool deleteWithStorage) {
			if (o is Method) {
				return base.UndoHelper.ExecuteInTransaction("Delete", new BoolMethodInvoker(() => {
					// Collects one label per mapping that uses the method; for example, class
					// Order using it for insert and delete gives "Order (Insert)" and "Order
					// (Delete)".
					List<string> mappedMethods = new List<string>();
					foreach (EntityClass ec in Model.Classes) {
						if (ec.InsertMethodMapping.Method == o) {
							mappedMethods.Add(ec.Name + " (Insert)");
						}
						if (ec.UpdateMethodMapping.Method == o) {
							mappedMethods.Add(ec.Name + " (Update)");
						}
						if (ec.DeleteMethodMapping.Method == o) {
							mappedMethods.Add(ec.Name + " (Delete)");
						}
					}

					if (mappedMethods.Count > 0) {
						string msg = "This related method is the backing method for the following default insert, update, or delete methods:\r\n\r\n";
						foreach (string s in mappedMethods) {
							msg += s + "\n";
						}
						msg += "\nIf it is deleted, these methods will be deleted as well. Do you wish to continue?";

						// Button index 0 is "Yes"; because of the short-circuit &&, RemoveMethod
						// runs only when the user confirms.
						return (ServiceManager.Messages.ShowCustomMessage(Windows.DialogOwner, msg, "Entity Developer", new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Exclamation) == 0) && this.Model.RemoveMethod((Method)o);
					}
					return this.Model.RemoveMethod((Method)o);
				}));
			} else {
				return base.DeleteObject(o, deleteWithStorage);
			}
		}

		/// <summary>
		/// Properties of a complex parent can always be deleted. Discriminator and association
		/// properties are refused: an error is shown, then either OperationAbortException is thrown
		/// or false is returned, depending on throwException.
		/// </summary>
		public override bool CanDeleteProperty(Property property, bool throwException) {
			if (property.IsComplexParent) {
				return true;
			} else {
				if (((EntityProperty)property).IsDiscriminator) {
					string message = string.Format("The property '{0}' cannot be deleted because it is being used as a Discriminator Property.", property.Name);
					ServiceManager.Messages.ShowError(Windows.DialogOwner, message);
					if (throwException) {
						throw new OperationAbortException(message);
					} else {
						return false;
					}
				}

				if (((EntityProperty)property).IsAssociation) {
					string message = string.Format("The property '{0}' cannot be deleted because it is participating in the association.", property.Name);
					ServiceManager.Messages.ShowError(Windows.DialogOwner, message);
					if (throwException) {
						throw new OperationAbortException(message);
					} else {
						return false;
					}
				}
			}

			return true;
		}



		public override List<TemplateReference> ImplicitTemplateReferences {
			get {
				// The EntityContextModel assembly location is appended to the base list each time
				// the getter runs.
				List<TemplateReference> tReferences = base.ImplicitTemplateReferences;
				tReferences.Add(new TemplateReference(null, typeof(EntityContextModel).Assembly.Location));
				return tReferences;
			}
		}

		/// <summary>
		/// Each derived-class primary key property is paired by position with the base root class
		/// key, removed, and replaced by a TPT column mapping. Method mappings are rewritten to
		/// point to the base key.
		/// </summary>
		public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations) {
			foreach (EntityInheritance inheritance in convertibleAssociations.Keys) {

				EntityClass derivedClass = (EntityClass)inheritance.DerivedClass;
				EntityAssociation association = (EntityAssociation)convertibleAssociations[inheritance];

				var baseClass_pkProperties = inheritance.BaseClass.RootClass.Properties.Where(p => p.PrimaryKey).ToList();
				var derivedClass_pkProperties = derivedClass.Properties.Where(prop => prop.PrimaryKey).ToList();
				
				for (int i = derivedClass_pkProperties.Count - 1; i >= 0; i--) {
					EntityProperty derivedClassPkProperty = (EntityProperty)derivedClass_pkProperties[i];
					EntityProperty baseClassPkProperty = (EntityProperty)baseClass_pkProperties[i];

					derivedClass.Properties.Remove(derivedClassPkProperty);

               var columnMapping = new EntityInheritanceColumnMapping();
					columnMapping.BaseJoinProperty = baseClassPkProperty;
					// The join column falls back to the property name when Source is empty; for
					// example, key Id with no Source maps to "Id".
					columnMapping.ThisJoinColumn = !string.IsNullOrEmpty(derivedClassPkProperty.Source) ? derivedClassPkProperty.Source : derivedClassPkProperty.Name;
					inheritance.TPTColumnMappings.Add(columnMapping);

					foreach (EntityClassMethodMapping mapping in derivedClass.MethodMappings) {
						if (mapping.Method != null) {
							mapping.ReplaceProperty(derivedClassPkProperty, baseClassPkProperty);
						}
					}
				}

				
				// Derived relation properties whose names clash with base ones get the derived
				// class name as a prefix; for example, Orders in Employee is renamed through
				// GetValidRelationPropertyName("EmployeeOrders").
				var relationPropertyNamesToChange = inheritance.DerivedClass.RelationProperties.Where(derivedProperty => inheritance.BaseClass.RelationProperties.Any(baseProperty => baseProperty.Name == derivedProperty.Name)).ToList();
				foreach (var relationPropertyToChange in relationPropertyNamesToChange) {
					relationPropertyToChange.Name = relationPropertyToChange.GetValidRelationPropertyName(derivedClass.Name + relationPropertyToChange.Name);
				}
				

				Model.AddInheritance(inheritance);
				// If an association cannot be removed, the method returns false at once, and
				// inheritances added in earlier iterations stay in the model.
				if (!Model.RemoveAssociation(association)) {
					return false;
				}
			}
			return true;
		}

		public EntityContextModel Model {
			get { return (EntityContextModel)base.Model; }
		}
	}
}
