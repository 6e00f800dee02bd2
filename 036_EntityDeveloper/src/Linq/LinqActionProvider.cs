/*
 * Applies LINQ model rules to copy, delete and template actions. Pasted classes lose their storage
 * mapping. Deleting a method warns when classes use it as their insert, update or delete method,
 * and property deletion is refused for discriminators and association members. The Model property
 * gives the model typed as LinqContextModel to these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.TemplateEngine;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.Linq {
	public class LinqActionProvider : ModelActionProvider {
		public override ComplexType AddNewComplexType(bool showEditor) {
			return null;
		}

		/// <summary>
		/// For every pasted object that is a BaseClass, empties its Source (when it is a LinqClass)
		/// and the Source and ServerDataType of each property. This leaves the pasted copies with
		/// no table or column mapping.
		/// </summary>
		protected override void ClearCopedStorage(CopiedObjectInfo[] deserializedObjects) {
			foreach (var pastedObject in deserializedObjects.Where(i => i.ModelObject is BaseClass).Select(i => i.ModelObject)) {
				if (pastedObject is LinqClass) {
					((LinqClass)pastedObject).Source = String.Empty;
				}
				foreach (LinqProperty prop in ((BaseClass)pastedObject).Properties) {
					prop.Source = String.Empty;
					prop.ServerDataType = String.Empty;
				}
			}
		}
		
        /// <summary>
        /// A method is deleted inside an undo transaction named "Delete". Any other object goes to
        /// the base provider.
        /// </summary>
        public override bool DeleteObject(object o, bool deleteWithStorage)
        {
            if (o is Method)
            {
                if (UndoHelper.ExecuteInTransaction("Delete", () =>
                {
                    // Collects one entry per class and role that uses this method, for example
                    // "Order (Update)".
                    var classIsAttached = new List<string>();
                    foreach (LinqClass cls in Model.Classes)
                    {
                        if (cls.InsertMethodMapping.Method == o)
                            classIsAttached.Add(cls.Name + " (Insert)");

                        if (cls.UpdateMethodMapping.Method == o)
                            classIsAttached.Add(cls.Name + " (Update)");

                        if (cls.DeleteMethodMapping.Method == o)
                            classIsAttached.Add(cls.Name + " (Delete)");
                    }

                    if (classIsAttached.Count > 0)
                    {
                        var message =
                          "This related method is the backing method for the following default insert, update, or delete methods:\r\n\r\n";
                        foreach (string a in classIsAttached)
                            message += a + "\n";
                        message += "\nIf it is deleted, these methods will be deleted as well. Do you wish to continue?";
                        // Button index 0 is "Yes". Because of &&, RemoveMethod runs only after the
                        // user chooses it.
                        return Messages.ShowCustomMessage(Windows.DialogOwner, message, "Entity Developer",
                          new[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Warning) == 0 && Model.RemoveMethod((Method)o);
                    }
                    return Model.RemoveMethod((Method)o);
                }))
                    return true;
				return false;
			}
            return base.DeleteObject(o, deleteWithStorage);
        }

		/// <summary>
		/// Checks run in this order: complex parents may always be deleted, then discriminators and
		/// association members are refused. The error is shown before it either throws or returns
		/// false.
		/// </summary>
		public override bool CanDeleteProperty(Property property, bool throwException) {
			if (property.IsComplexParent) return true;
			if (((LinqProperty)property).IsDiscriminator) {
				string message = String.Format("The property '{0}' cannot be deleted because it is being used as a Discriminator Property.", property.Name);
				Messages.ShowError(Windows.DialogOwner, message);
				if (throwException) throw new OperationAbortException(message);
				else return false;
			}
			if (property.IsAssociation) {
				string message = String.Format("The property '{0}' cannot be deleted because it is participating in the association.", property.Name);
				Messages.ShowError(Windows.DialogOwner, message);
				if (throwException) throw new OperationAbortException(message);
				else return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the base list with one more reference, the location of the assembly that defines
		/// LinqContextModel.
		/// </summary>
		public override List<TemplateReference> ImplicitTemplateReferences {
			get {
				var list = base.ImplicitTemplateReferences;
				list.Add(new TemplateReference(null, typeof(LinqContextModel).Assembly.Location));
				return list;
			}
		}

		public override bool TransformAssociationsToTptInheritances(System.Collections.Generic.Dictionary<EntityDeveloper.Inheritance,EntityDeveloper.Association> convertibleAssociations)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Hides the base Model with a cast, so it throws if the underlying model is not a
		/// LinqContextModel.
		/// </summary>
		public new LinqContextModel Model {
			get { return (LinqContextModel)base.Model; }
		}
	}
}
