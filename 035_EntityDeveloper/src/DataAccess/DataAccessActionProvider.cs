/*
 * Decides whether a model property may be deleted, and turns associations into table-per-type
 * inheritances for the data access model. Deletion is refused for properties in an association: an
 * error is shown, and an exception is thrown if asked for. The conversion runs in two passes.
 * First each inheritance is added and its association removed. Then each derived class gets copied
 * key columns on its inheritance and loses its primary-key properties.
 */
using System.Collections.Generic;
using EntityDeveloper.DataAccess.Schema;
using EntityDeveloper.Mapping;
using EntityDeveloper.Mapping.DataAccess.Schema;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Mapping.Schema;

namespace EntityDeveloper.DataAccess
{
    public class DataAccessActionProvider : ModelActionProvider
    {
        public DataAccessActionProvider()
            : base()
        {
        }

        /// <summary>
        /// Complex parents return true before the cast to DataAccessProperty, so only other
        /// properties reach it. The error dialog appears in both modes; throwException only chooses
        /// between throwing and returning false.
        /// </summary>
        public override bool CanDeleteProperty(Property property, bool throwException)
        {
            if (property.IsComplexParent)
                return true;

            if (((DataAccessProperty)property).IsAssociation)
            {
                string message = string.Format("The property '{0}' cannot be " +
                    "deleted because it is participating in the association.", property.Name);
                Messages.ShowError(Windows.DialogOwner, message);
                if (throwException)
                    throw new OperationAbortException(message);
                return false;
            }

            return true;
        }

        public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
        {
            foreach (var inheritance in convertibleAssociations)
            {
                Model.AddInheritance(inheritance.Key);

                // Returns false at the first association that cannot be removed, before the second
                // pass sets key columns on any inheritance.
                if (!Model.RemoveAssociation(inheritance.Value))
                    return false;
            }

            foreach (DataAccessInheritance inheritance in convertibleAssociations.Keys)
            {
                DataAccessClass derivedClass = (DataAccessClass)inheritance.DerivedClass;
                IList<DataAccessColumn> keys = derivedClass.GetKeyColumns();
                for (int i = 0; i < keys.Count; i++)
                {
                    DataAccessColumn key = keys[i];
                    // Each key is copied and the copy replaces it in the list. A copy with an
                    // empty name gets a keyed name built for this inheritance.
                    DataAccessColumn keyColumn = new DataAccessColumn(key);
                    if (keyColumn.Name == "")
                        keyColumn.Name = key.GetKeyedColumnName(new PropertyMappingKey(null, inheritance));
                    keys[i] = keyColumn;
                }
                inheritance.SetKeyColumns(keys);

                // For TPT remove all properties with primary key flags.
                for (int i = derivedClass.Properties.Count - 1; i >= 0; i--)
                {
                    if (derivedClass.Properties[i].PrimaryKey)
                        derivedClass.Properties.RemoveAt(i);
                }
            }

            return true;
        }
    }
}
