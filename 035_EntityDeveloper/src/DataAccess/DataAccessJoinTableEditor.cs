/*
 * Fills a drop-down selector for picking a join table: a "(None)" entry first, then each join
 * table of the class that owns the edited property, with the current choice preselected. GetClass
 * finds that class and the current join table, either from one property or from a multi-selection
 * collection, which must agree on the class.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;

namespace EntityDeveloper.DataAccess
{
    class DataAccessJoinTableEditor : ObjectSelectorEditor
    {
        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);

            // The null value lets the user clear the join table; this node also stays the default
            // selection.
            SelectorNode selControl = selector.AddNode("(None)", null, null);
            if (context != null)
            {
                DataAccessJoinTable selectedJoinTable;
                DataAccessClass currentClass = this.GetClass(context.Instance, out selectedJoinTable);

                if (currentClass != null)
                {
                    // Reached only when a class was found; with no class, just "(None)" is listed
                    // and nothing is selected here.
                    if (selectedJoinTable == null)
                        selector.SelectedNode = selControl;

                    foreach (DataAccessJoinTable joinTable in currentClass.JoinTables)
                    {
                        selControl = selector.AddNode(joinTable.Name, joinTable, null);
                        if (joinTable == selectedJoinTable)
                            selector.SelectedNode = selControl;
                    }
                }
            }
        }

        private DataAccessClass GetClass(object instance, out DataAccessJoinTable value)
        {
            value = null;
            DataAccessClass currentClass = null;

            if (instance is DataAccessProperty)
            {
                DataAccessProperty dataAccessProperty = (DataAccessProperty)instance;
                // The `as` cast gives null when the parent is not a DataAccessClass, so only
                // "(None)" is offered.
                currentClass = dataAccessProperty.ParentClass as DataAccessClass;
                value = dataAccessProperty.JoinTable;
            }
            else if (instance is ICollection)
            {
                foreach (ModelObjectBase item in ((ICollection)instance).OfType<ModelObjectBase>())
                {
                    if (currentClass == null)
                    {
                        // The first item that yields a class sets both the class and the shared
                        // join table.
                        currentClass = this.GetClass(item, out value);
                    }
                    else
                    {
                        DataAccessJoinTable joinTable;
                        if (currentClass == GetClass(item, out joinTable))
                        {
                            // Mixed join tables blank the value: properties using tables A and B
                            // preselect "(None)".
                            if (joinTable != value)
                                value = null;
                        }
                        else
                        {
                            // Properties from different classes share no join table list, so only
                            // "(None)" is listed.
                            currentClass = null;
                            value = null;
                            break;
                        }
                    }
                }
            }
            return currentClass;
        }
    }
}
