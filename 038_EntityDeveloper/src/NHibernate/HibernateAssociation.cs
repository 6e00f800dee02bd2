/*
 * Describes an NHibernate association between two relation-property ends, with an optional
 * join-table name, schema and many-to-many component type, and validates it. The constructors
 * point both ends back at this association and settle which end is inverse and which is
 * constrained. CheckAssociation then reorients the ends on local copies and collects error strings
 * about key columns, complex-type ends and repeated mapping columns. Setters raise
 * SendPropertyChanging and SendPropertyChanged only around a real change. Of this class's fields,
 * only table and schema are marked as data-contract members.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Orm.Common;
using System.Collections;
using Devart.ObjectModel;

using System.Windows.Forms.Design;
using EntityDeveloper;
using EntityDeveloper.Mapping;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace EntityDeveloper.NHibernate
{	
	/// <summary>
	/// Represents a hibernate association.
	/// </summary>
            [DataContract(IsReference = true)]
	public class HibernateAssociation : Association
	{

		#region Private Fields

        [DataMember]
		string table;
        [DataMember]
		string schema;
		/// <summary>
		/// Not marked DataMember, so unlike table and schema it is not part of the data contract.
		/// ClearManuToManyComponentColumns unlinks this component's properties from the
		/// association.
		/// </summary>
		HibernateComplexType manyToManyComponent;

		#endregion


		#region Constructors

		/// <summary>
		/// Create a new association object in the default context
		/// </summary>
		public HibernateAssociation()
		{
			HibernateRelationProperty one;
			HibernateRelationProperty many;
			
			// Both ends are created pointing at this association. The first becomes Parent and is
			// set to multiplicity One and Constrained; the second keeps whatever defaults
			// HibernateRelationProperty gives it.
			one = new HibernateRelationProperty(this);
			many = new HibernateRelationProperty(this);
			
			parent = one;
			child = many;
			
			one.Multiplicity = Multiplicity.One;
			one.Constrained = true;
		}

		public HibernateAssociation(HibernateRelationProperty parent, HibernateRelationProperty child)
		{
			// Setting Association on each end ties it to this instance before it is stored as
			// parent or child.
			parent.Association = this;
			this.parent = parent;
			
			child.Association = this;
			this.child = child;

            // The parent's inverse flag is forced to the opposite of the child's, so exactly one
            // end is inverse: a child with Inverse true leaves the parent false, and a child with
            // Inverse false makes the parent true.
            parent.Inverse = !child.Inverse;

            // At most one end stays constrained. A constrained child clears the parent's flag,
            // while an unconstrained child leaves the parent's flag as it was passed.
            if (child.Constrained)
            {
                parent.Constrained = false;
            }			
		}	

		#endregion

		/// <summary>
		/// For each property of the many-to-many component, removes the column mapping references
		/// held for this association. Does nothing when no component is set.
		/// </summary>
		public void ClearManuToManyComponentColumns()
		{
			if (manyToManyComponent != null)
			{
				foreach (HibernateProperty prop in manyToManyComponent.Properties)
				{
					prop.PropertyMapping.ClearRefs(this);
				}
			}
		}
		
		#region HibernateAssociation properties

		/// <summary>
		/// One end of the association.
		/// </summary>
		[DisplayName("End 1")]
		[TypeConverter(typeof(HibernateRelationPropertyConverter))]
		public override RelationProperty Parent
		{
			get	{	return base.Parent;	}
		}

		/// <summary>
		/// The other end of the association.
		/// </summary>
		[DisplayName("End 2")]
		[TypeConverter(typeof(HibernateRelationPropertyConverter))]
		public override RelationProperty Child
		{
			get	{	return base.Child;	}
		}

		[Browsable(false)]
		new public Documentation Documentation
		{
			get
			{
				return base.Documentation;
			}
		}

		/// <summary>
		/// Complex type for mapping extra columns of a many-to-many association table.
		/// </summary>
		[Category("Many-to-many")]
		[TypeConverter(typeof(AssociationTypeConverter)), 
		MergableProperty(false), 
		Editor(typeof(ComplexTypeSelectorEditor), typeof(UITypeEditor)), 
		Description("Complex type for mapping extra columns of a many-to-many association table."), 
		DefaultValue((string) null), 
		DisplayName("Many-To-Many Component")]
		public HibernateComplexType ManyToManyComponent
		{
			get
			{
				return manyToManyComponent;
			}
			set
			{
				// This is a reference comparison, so events fire only when a different object or
				// null replaces the current one.
				if ((value != manyToManyComponent))
				{
					this.SendPropertyChanging("ManyToManyComponent");
					manyToManyComponent = value;
					this.SendPropertyChanged("ManyToManyComponent");
				}
			}
		}

		/// <summary>
		/// Name of a join table for the many-to-many or composite-element mapped association.
		/// </summary>
		[Category("Join Table")]
		[DisplayName("Table")]
		[Description("Name of a join table for the many-to-many or composite-element mapped association.")]
		[MergableProperty(false)]
		[TypeConverter(typeof(AssociationStringConverter))]
		public string Table
		{
			get
			{
				return table;
			}
			set
			{
				if (value != table)
				{
					this.SendPropertyChanging("Table");
					table = value;
					this.SendPropertyChanged("Table");
				}
			}
		}

		/// <summary>
		/// Schema of a join table for the many-to-many or composite-element mapped association.
		/// </summary>
		[Category("Join Table")]
		[DisplayName("Schema")]
		[Description("Schema of a join table for the many-to-many or composite-element mapped association.")]
		[MergableProperty(false)]
		[TypeConverter(typeof(AssociationStringConverter))]
		public string Schema
		{
			get
			{
				return schema;
			}
			set
			{
				if (value != schema)
				{
					this.SendPropertyChanging("Schema");
					schema = value;
					this.SendPropertyChanged("Schema");
				}
			}
		}

		#endregion

		
		#region Association members

		/// <summary>
		/// Produces no warnings for this association type; each call returns a new, empty list.
		/// </summary>
		public override List<string> GetWarnings()
		{
			return new List<string>();
		}

		protected override Validator CreateValidator()
		{
			return new NoOpValidator(this);
		}

		/// <summary>
		/// Returns every problem found as a list of messages rather than stopping at the first.
		/// checkPropertiesType turns on the position-by-position type comparison of key columns.
		/// </summary>
		public override List<string> CheckAssociation(bool throwException, bool checkPropertiesType)
		{
			List<string> errors = new List<string>();
			HibernateRelationProperty parentProperty = (HibernateRelationProperty)parent;
			HibernateRelationProperty childProperty = (HibernateRelationProperty)child;

			// Reorients the ends on local copies only, so the association's Parent and Child are
			// unchanged. Ends (Many, One) become parent One and child Many, and a constrained One
			// child is moved to the parent position, so the checks below always see the same
			// layout.
			if (childProperty.Multiplicity == Multiplicity.One)
			{
				if (parentProperty.Multiplicity == Multiplicity.Many || 
					childProperty.Constrained)
				{
					HibernateRelationProperty temp = parentProperty;
					parentProperty = childProperty;
					childProperty = temp;
				}
			}

			// When the child end is One, the parent has no separate foreign key and both ends are
			// entities, the two root classes must share a key shape: the same number of key
			// columns and, if requested, equal property types at each position.
			if (childProperty.Multiplicity == Multiplicity.One && 
				!parentProperty.SeparateFK &&
				parentProperty.RelationClass is Class && 
				childProperty.RelationClass is Class)
			{
				IList<HibernateColumn> parentKeyColumns = ((HibernateClass)(((Class)(parentProperty.RelationClass)).RootClass)).GetKeyColumns();
				IList<HibernateColumn> childKeyColumns = ((HibernateClass)(((Class)(childProperty.RelationClass)).RootClass)).GetKeyColumns();

				if (parentKeyColumns.Count != childKeyColumns.Count)
				{
					errors.Add(String.Format("Invalid association '{0}'. Different number of primary key columns in '{1}' and '{2}'", 
										Name, parentProperty.RelationClass.Name, childProperty.RelationClass.Name));
				}



				if (checkPropertiesType)
				{
					// Columns are paired by index and the loop stops at the shorter list. With 2
					// parent and 3 child key columns, only indexes 0 and 1 are compared; the count
					// mismatch itself is reported above.
					for (int i = 0; i < parentKeyColumns.Count; i++)
					{
						if (i >= childKeyColumns.Count)
							break;

						HibernateColumn column = parentKeyColumns[i];
						HibernateColumn childColumn = childKeyColumns[i];

						// Each key column's owner is cast to PropertyMappingValue to reach the
						// property whose Type is compared. Object.Equals also treats two null
						// types as equal, so no error is raised for them.
						HibernateProperty prop = ((HibernateProperty)(((PropertyMappingValue)column.Owner).Property));
						HibernateProperty childProp = ((HibernateProperty)(((PropertyMappingValue)childColumn.Owner).Property));

						if (!Object.Equals(prop.Type, childProp.Type))
						{
							errors.Add(String.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'",
								Name, prop.Name, childProp.Name));
						}					
					}
				}
			}

			if (parentProperty.RelationClass is ComplexType && 
                childProperty.RelationClass is ComplexType)
			{
				errors.Add(String.Format("Invalid association '{0}'. Association cannot have complex types at both of its ends.", 
					Name));
			}

            // Rejects a generated entity navigation property to a complex type unless that
            // property's own multiplicity is Many, because only collections of components are
            // allowed.
            if (((parentProperty.ParentClass is Class && parentProperty.RelationClass is ComplexType && parentProperty.Generate && parentProperty.Multiplicity != Multiplicity.Many) ||
                 (childProperty.ParentClass is Class && childProperty.RelationClass is ComplexType && childProperty.Generate && childProperty.Multiplicity != Multiplicity.Many)))
            {
                errors.Add(String.Format("Invalid association '{0}'. Entity cannot have one-multiplicity navigation property that refers to a complex type. NHibernate supports only collections of components, and an entity navigation property type can be only a complex type collection.",
                    Name));
            }

            // Same end test as above, but it checks the opposite end's multiplicity. A component
            // collection requires the other end to be One, which rules out many-to-many.
            if (((parentProperty.ParentClass is Class && parentProperty.RelationClass is ComplexType && parentProperty.Generate && childProperty.Multiplicity != Multiplicity.One) ||
                 (childProperty.ParentClass is Class && childProperty.RelationClass is ComplexType && childProperty.Generate && parentProperty.Multiplicity != Multiplicity.One)))
            {
                errors.Add(String.Format("Invalid association '{0}'. You cannot specify Many-to-many multiplicity for associations that defines collections of components for an entity.",
                    Name));
            }

            // Duplicate columns are checked only for entity-to-entity associations or component
            // collections. Parent-side columns are checked when the child is Many or the parent
            // uses a separate foreign key; child-side columns are checked when the parent is Many.
            if ((parentProperty.RelationClass is Class && childProperty.RelationClass is Class) ||
                (parentProperty.IsParentOfComponentsCollection || childProperty.IsParentOfComponentsCollection))
			{
				if (childProperty.Multiplicity == Multiplicity.Many || parentProperty.SeparateFK)
				{
					IList<HibernateColumn> parentColumns = parentProperty.GetColumns(null);
					CheckAssociationColumns(errors, parentColumns);
				}
			
				if (parentProperty.Multiplicity == Multiplicity.Many)
				{
					IList<HibernateColumn> childColumns = childProperty.GetColumns(null);
					CheckAssociationColumns(errors, childColumns);
				}	
			}

			return errors;
		}

		/// <summary>
		/// Compares each pair of column names once (i &lt; j); lists with zero or one column run no
		/// comparison. The inner break stops after the first match for a given i, so a name used
		/// three times is reported twice, once from each of its first two positions. Names come
		/// from GetUsedName with a key built from Child, for whichever list is passed.
		/// </summary>
		private void CheckAssociationColumns(List<string> errors, IList<HibernateColumn> parentColumns)
		{
			for (int i = 0; i < parentColumns.Count - 1; i++)
			{
				string col = parentColumns[i].GetUsedName(new PropertyMappingKey(null, Child));

				for (int j = i + 1; j < parentColumns.Count; j++)
				{
					string col2 = parentColumns[j].GetUsedName(new PropertyMappingKey(null, Child));

					if (col == col2)
					{
						errors.Add(String.Format("Invalid association '{0}': Repeated column '{1}' in mapping.", 
							Name, col));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Joins the two end names with an underscore after passing each through
		/// NamesValidator.GetValidName with the model-first database naming rules. For example,
		/// ends named Order and Product give Order_Product when the rules leave both names
		/// unchanged.
		/// </summary>
		public string GetDefaultTableName()
		{    
            return ComposeTableName(Parent.Name, Child.Name);
		}

        internal string ComposeTableName(string parentName, string childName)
        {
            return NamesValidator.GetValidName(parentName, Model.Settings.ModelFirstSettings.DbObjectMemberRules) + "_" +
                   NamesValidator.GetValidName(childName, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
        }


		[Browsable(false)]
		public override bool CanBeConvertedToInheritance()
		{
			if (!base.CanBeConvertedToInheritance())
			{
				return false;
			}

			// Needs at least one One end, so a pair of Many ends cannot become an inheritance.
			if (Parent.Multiplicity != Multiplicity.One && Child.Multiplicity != Multiplicity.One)
			{
				return false;
			}


			// The end examined is Child unless Child is constrained, in which case Parent is used.
			// That end qualifies only if it has no separate foreign key and its related class has
			// no base inheritance yet. The cast to Class throws InvalidCastException if that end
			// relates to a non-Class type.
			HibernateRelationProperty inheritedProperty = (HibernateRelationProperty)Child;
			if (inheritedProperty.Constrained)
			{
				inheritedProperty = (HibernateRelationProperty)Parent;
			}

			return !inheritedProperty.SeparateFK && (((Class)inheritedProperty.RelationClass).BaseInheritance == null);
		}
		#endregion

	}
	
}
