/*
 * Supplies the EF Core editing rules the designer applies when a property is deleted, a table is
 * split into two classes, or associations are turned into table-per-type inheritances. SplitTable
 * passes each key property of the source class through CopyProperty into the new class, moves the
 * chosen properties there, and links the two classes with a one-to-one cascading association that
 * pairs each original key with its counterpart. TransformAssociationsToTptInheritances first swaps
 * every association for its inheritance. It then gives each inheritance its own key columns built
 * from the derived class's key columns, and removes the derived class's key properties.
 */
using System.Collections.Generic;
using Devart.Common;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore
{
    public class EntityActionProvider : ModelActionProvider
    {
        public EntityActionProvider()
            : base()
        {
        }

        /// <summary>
        /// Complex-parent properties are accepted before the cast below; any other property must be
        /// an EntityProperty or the cast throws. A property taking part in an association is
        /// refused: the error dialog is shown first, then the method either throws or returns
        /// false, depending on throwException.
        /// </summary>
        public override bool CanDeleteProperty(Property property, bool throwException)
        {
            if (property.IsComplexParent)
            {
                return true;
            }

            EntityProperty entityProperty = (EntityProperty)property;
            if (entityProperty.IsAssociation)
            {
                string message = string.Format("The property '{0}' cannot be deleted because it is participating in the association.", property.Name);
                Messages.ShowError(Windows.DialogOwner, message);
                if (throwException)
                {
                    throw new OperationAbortException(message);
                }
                return false;
            }
            return true;
        }

        protected override bool SplitTable(Class source, Class dest, IList<Property> properties)
        {
            // position counts the key properties handled so far and is each copy's index in dest.
            // For source keys Id and TenantId, the copies land at 0 and 1, and keys maps each
            // original to its copy.
            int position = 0;
            Dictionary<Property, Property> keys = new Dictionary<Property, Property>(2);
            foreach (Property pp in source.Properties)
            {
                if (pp.PrimaryKey == true)
                {
                    keys.Add(pp, CopyProperty(pp, dest, null, true, position, false));
                    position++;
                }
            }

            // A source with no key property leaves nothing to join the two tables on, so the split
            // stops here with an exception.
            if (position == 0)
            {
                throw new EDApplicationException("Source class does not have the entity key property.");
            }

            // RawSQLQuery reads empty whenever a table is set, so a table-mapped source passes on
            // its schema and table, and only a query-based source passes on its query.
            if (string.IsNullOrEmpty(((EntityClass)source).RawSQLQuery))
            {
                ((EntityClass)dest).Schema = ((EntityClass)source).Schema;
                ((EntityClass)dest).Table = ((EntityClass)source).Table;
            }
            else
            {
                ((EntityClass)dest).RawSQLQuery = ((EntityClass)source).RawSQLQuery;
            }
            // Only the properties in the given list move; the source keeps its key properties,
            // because those were copied rather than moved.
            foreach (Property pp in properties)
            {
                MoveProperty(pp, dest, null, true, -1);
            }

            Model.AddClass(dest);

            // The association runs one-to-one from source as parent to dest as constrained child,
            // with cascade delete, and pairs every original key with its copy.
            EntityAssociation assoc = Model.CreateNewAssociation() as EntityAssociation;
            assoc.OnDelete = EntityDeleteBehavior.Cascade;
            assoc.Parent.Multiplicity = Multiplicity.One;
            assoc.Parent.Generate = false;
            assoc.Parent.RelationClass = source;
            assoc.Child.Multiplicity = Multiplicity.One;
            assoc.Child.Constrained = true;
            assoc.Child.RelationClass = dest;
            foreach (KeyValuePair<Property, Property> pair in keys)
            {
                assoc.Parent.Properties.Add(pair.Key);
                assoc.Child.Properties.Add(pair.Value);
            }
            return AddNewAssociation(assoc, false);
        }

        public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
        {
            // The first failed association removal returns false at once; inheritances added
            // before it stay in the model, and the key-column pass below does not run.
            foreach (KeyValuePair<Inheritance, Association> pair in convertibleAssociations)
            {
                Model.AddInheritance(pair.Key);
                if (!Model.RemoveAssociation(pair.Value))
                {
                    return false;
                }
            }

            foreach (EntityInheritance inheritance in convertibleAssociations.Keys)
            {
                //The code below is required to make sure that columns that will be generated for the inheritance 
                //are unique to the inheritance.
                EntityClass dc = (EntityClass)inheritance.DerivedClass;
                IList<EntityColumn> columns = dc.GetKeyColumns();

                for (int i = 0; i < columns.Count; i++)
                {
                    EntityColumn oldColumn = columns[i];
                    // The new column is built from the derived class's own key column; if its name
                    // comes out empty, it is named from the old column resolved under this
                    // inheritance's mapping key.
                    EntityColumn newColumn = new EntityColumn(oldColumn);
                    if(newColumn.Name == "")
                    {
                        newColumn.Name = oldColumn.ResolveColumnName(new PropertyMappingKey(null, inheritance));
                    }
                    columns[i] = newColumn;
                }

                // The new list lands on the root class's key properties under this inheritance's
                // mapping key; SetKeyColumns does nothing unless the inheritance type is
                // TablePerType.
                inheritance.SetKeyColumns(columns);

                // The loop runs backwards so that RemoveAt cannot shift an unvisited property into
                // the index just checked.
                for (int i = dc.Properties.Count - 1; i >= 0; i--)
                {
                    if (dc.Properties[i].PrimaryKey)
                    {
                        dc.Properties.RemoveAt(i);
                    }
                }
            }

            return true;
        }
    }
}
