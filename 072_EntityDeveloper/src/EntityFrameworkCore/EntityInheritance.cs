/*
 * Represents an inheritance link between two EF Core entity classes and checks it against the
 * rules of its mapping type. Table-per-hierarchy links are checked for missing or clashing
 * discriminator values, and the validator flag chooses between throwing and collecting messages.
 * Table-per-type links are checked for a shared table and for repeated key column names. Key
 * columns of a table-per-type link are held on the root class's key properties under a mapping key
 * that names this inheritance. GetKeyColumns, SetKeyColumns and ClearColumns read, replace and
 * drop that set, and do nothing for other types.
 */
using Devart.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.Mapping;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
    [DataContract(IsReference = true)]
    public class EntityInheritance : Inheritance
    {
        public EntityInheritance()
            : base()
        {
        }

		/// <summary>
		/// Shown read-only in the property grid, while code can still set the base Type through it.
		/// </summary>
		[ReadOnly(true)]
		public new InheritanceType Type
		{
			get
			{
				return base.Type;
			}
			set
			{
				base.Type = value;
			}
		}

        protected override Validator CreateValidator()
        {
            return new EmptyValidator(this);
        }

        public override List<string> GetWarnings()
        {
            List<string> warnings = base.GetWarnings();

            if (Type == InheritanceType.TablePerHierarchy)
            {
                EntityClass ec_Base = (EntityClass)BaseClass;
                EntityClass ec_Derived = (EntityClass)DerivedClass;

                // Only a non-abstract derived class with no discriminator value produces this
                // warning.
                if(string.IsNullOrEmpty(ec_Derived.DiscriminatorValue) && !ec_Derived.IsAbstract)
                {
                    warnings.Add(string.Format("Inheritance '{0}'. Derived Class Discriminator Value is not specified.", Name));
                }
            }

            return warnings;
        }

        public override List<string> CheckInheritance(bool validator)
        {
            List<string> result = base.CheckInheritance(validator);

            if (Type == InheritanceType.TablePerHierarchy)
            {
                result.AddRange(CheckTPHInheritance(validator));
            }
            else if (Type == InheritanceType.TablePerType)
            {
                EntityClass ec_Base = (EntityClass)BaseClass;
                EntityClass ec_Derived = (EntityClass)DerivedClass;

                // Used names are compared, so two classes with no Table clash when their default
                // names match, and two classes on table "Items" with the same schema clash too.
                string baseTableName = ec_Base.GetUsedTableName();
                string derivedTableName = ec_Derived.GetUsedTableName();


                if (baseTableName == derivedTableName && ec_Base.Schema == ec_Derived.Schema)
                {
                    result.Add(string.Format("Invalid inheritance '{0}': Base and derived classes use the same table: '{1}'",
                        Name, baseTableName));
                }

                // The per-inheritance key columns are then checked for names used more than once.
                IList<EntityColumn> columns = GetKeyColumns();
                CheckColumnCount(result, columns);
            }

            return result;
        }

        protected List<string> CheckTPHInheritance(bool validator)
        {
            
            List<string> result = new List<string>();
            EntityClass ec_Base = (EntityClass)BaseClass;
            EntityClass ec_Derived = (EntityClass)DerivedClass;

            // The equality only counts when both values are set, and it is ordinal, so "A" and "a"
            // do not clash.
            if (!string.IsNullOrEmpty(ec_Base.DiscriminatorValue) &&
                !string.IsNullOrEmpty(ec_Derived.DiscriminatorValue) &&
                ec_Derived.DiscriminatorValue.Equals(ec_Base.DiscriminatorValue))
            {
                // With validator false the first conflict throws; with validator true the message
                // is collected and checking continues.
                if (!validator)
                {
                    throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. " +
                        "Base Class Discriminator Value and Derived Class Discriminator Value properties " +
                        "of Inheritance cannot contain the same value.", Name));
                }
                else
                {
                    result.Add(string.Format("Invalid inheritance '{0}'. " +
                        "Base Class Discriminator Value and Derived Class Discriminator Value properties " +
                        "of Inheritance cannot contain the same value.", Name));
                }
            }

            if (!string.IsNullOrEmpty(ec_Derived.DiscriminatorValue))
            {
                Inheritance baseParentInheritance = this.BaseClass.BaseInheritance;
                if (baseParentInheritance != null)
                {
                    // Climbs BaseInheritance links until the one whose base class has no base. For
                    // A <- B <- C, checking link B <- C starts at A <- B; A has no base, so the
                    // loop stops and A's DerivedClasses are scanned. When the base class is
                    // already the root, this link is used.
                    while (true)
                    {
                        if (baseParentInheritance.BaseClass.BaseInheritance == null)
                        {
                            break;
                        }
                        baseParentInheritance = baseParentInheritance.BaseClass.BaseInheritance;
                    }
                }
                else
                {
                    baseParentInheritance = this;
                }

                // Every other derived class carrying the same non-empty value yields one message;
                // the derived class itself is skipped. Each entry must be an EntityClass, or the
                // cast throws.
                foreach (EntityClass childClass in baseParentInheritance.BaseClass.DerivedClasses)
                {
                    if (childClass != ec_Derived && !string.IsNullOrEmpty(childClass.DiscriminatorValue)
                        && string.Equals(ec_Derived.DiscriminatorValue, 
                        childClass.DiscriminatorValue))
                    {
                        if (!validator)
                        {
                            throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. " +
                                "Discriminator Value \"{1}\" is already being used.", Name, ec_Derived.DiscriminatorValue));
                        }
                        else
                        {
                            result.Add(string.Format("Invalid inheritance '{0}'. " +
                                "Discriminator Value \"{1}\" is already being used.", Name, ec_Derived.DiscriminatorValue));
                        }
                    }
                }
            }
            return result;
        }

        internal string GetTptPrimaryKeyColumnName(string propertyName)
        {
            // The name comes from the model-first template fed with the property, base and derived
            // class names, then is validated against DbObjectMemberRules.
            return NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.
                GetTPTPrimaryKeyColumnName(propertyName, 
                BaseClass.Name, DerivedClass.Name), 
                Model.Settings.ModelFirstSettings.DbObjectMemberRules);
        }

        public IList<EntityColumn> GetKeyColumns()
        {
            List<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = new List<KeyValuePair<PropertyMappingKey, EntityColumn>>();
            GetKeyColumns(columns);
            return columns.ConvertAll(p => p.Value);
        }

        public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns)
        {
            if (Type != InheritanceType.TablePerType)
            {
                return;
            }

            Class rootClass = BaseClass.RootClass;
            // Tagging the key with this inheritance keeps these columns apart from the class-level
            // columns that EntityClass.GetKeyColumns reads with a null key.
            PropertyMappingKey pmk = new PropertyMappingKey(new object[] { this });
            foreach (EntityProperty p in rootClass.Properties)
            {
                if (p.PrimaryKey)
                {
                    p.GetColumns(pmk, columns);
                }
            }
        }

        public void SetKeyColumns(IList<EntityColumn> columns)
        {
            if (Type != InheritanceType.TablePerType)
            {
                return;
            }

            Class rootClass = BaseClass.RootClass;
            PropertyMappingKey pmk = new PropertyMappingKey(new object[] { this });
            // The root key properties are walked in the same order as GetKeyColumns, so a list
            // read there can be edited and passed back. position moves forward as each property
            // takes its columns; the first failure stops the rest without undoing earlier
            // properties.
            int position = 0;
            foreach (EntityProperty p in rootClass.Properties)
            {
                if (p.PrimaryKey)
                {
                    if (!p.SetColumns(pmk, rootClass, columns, ref position))
                    {
                        return;
                    }
                }
            }
        }

        public void ClearColumns()
        {
            if (Type != InheritanceType.TablePerType)
            {
                return;
            }

            foreach (EntityProperty p in BaseClass.RootClass.Properties)
            {
                if (p.PrimaryKey)
                {
                    // Drops only the references held for this inheritance on each root key
                    // property.
                    p.PropertyMapping.ClearRefs(this);
                }
            }
        }

        private void CheckColumnCount(List<string> result, IList<EntityColumn> columns)
        {
            // Compares every pair once and stops at the first match for each column. Three columns
            // named "Id" give two messages: 0 against 1, then 1 against 2.
            for (int i = 0; i < columns.Count - 1; i++)
            {
                string colName = columns[i].GetUsedName(new PropertyMappingKey(null, this));
                for (int next = i + 1; next < columns.Count; next++)
                {
                    string nextColName = columns[next].GetUsedName(new PropertyMappingKey(null, this));
                    if (colName == nextColName)
                    {
                        result.Add(string.Format("Invalid inheritance '{0}': Repeated column '{1}' in mapping.",
                            Name, colName));
                        break;
                    }
                }
            }
        }

        [ReadOnly(false)]
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public new Class DerivedClass
        {
            get
            {
                return derivedClass;
            }
            set
            {
                // Unlike the read-only Type, this property is editable in the grid, and a change
                // raises the changing and changed notifications.
                if (derivedClass != value)
                {
                    this.SendPropertyChanging("DerivedClass");
                    derivedClass = value;
                    this.SendPropertyChanged("DerivedClass");
                }
            }
        }

        [ReadOnly(false)]
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public new Class BaseClass
        {
            get
            {
                return baseClass;
            }
            set
            {
                if (baseClass != value)
                {
                    this.SendPropertyChanging("BaseClass");
                    baseClass = value;
                    this.SendPropertyChanged("BaseClass");
                }
            }
        }
    }
}
