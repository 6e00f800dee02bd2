/*
 * Defines two small data-holding hierarchies. The first is an abstract mapping that stores its
 * owning Class and a behavior value, both set once in the constructor. The second is a set of name
 * records for tables, columns and constraints, where the column and constraint records also carry
 * their table's name.
 */
using S = System;
using System.Data.Sql;
using System.Windows.Forms;

namespace EntityDeveloper
{   
    public abstract class ClassMethodMapping : NotifiedPropertyObjectBase
    {
        protected ClassMethodMappingBehavior behavior;
        protected Class parentClass;
        /// <summary>
        /// Each concrete mapping decides what counts as empty; the base class keeps no state for
        /// this.
        /// </summary>
        public abstract bool IsEmpty { get;}
        public ClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
        {
            this.parentClass = parentClass;
            this.behavior = behavior;
        }
        public ClassMethodMappingBehavior Behavior
        {
            get { return this.behavior; }
        }
        public Class ParentClass
        {
            get { return this.parentClass; }
        }
    }

    public abstract class UpdateWizardExcludeObject
    {
        /// <summary>
        /// Public field with no check, so null or repeated names pass through unchanged.
        /// </summary>
        public string Name;
        public UpdateWizardExcludeObject(string name)
        {
            this.Name = name;
        }
    }

    public class UpdateWizardExcludeTable : UpdateWizardExcludeObject
    {
        public UpdateWizardExcludeTable(string name)
            : base(name)
        {
        }
    }

    public class UpdateWizardExcludeColumn : UpdateWizardExcludeObject
    {
        /// <summary>
        /// Kept alongside Name so that the record identifies both the column and the table it is
        /// in.
        /// </summary>
        public string Table;
        public UpdateWizardExcludeColumn(string name, string table)
            : base(name)
        {
            this.Table = table;
        }
    }

    public class UpdateWizardExcludeConstraint : UpdateWizardExcludeObject
    {
        public string Table;
        public UpdateWizardExcludeConstraint(string name, string table)
            : base(name)
        {
            this.Table = table;
        }
    }
}
