/*
 * Models an association between two data-access classes: its two ends, an optional join table name
 * and schema, and the rules that check the association. Both constructors attach the two ends to
 * the association, and the typed Parent and Child properties cast the base ends back to
 * DataAccessRelationProperty. GetCardinality turns the two end multiplicities into a cardinality,
 * and CheckAssociation, GetWarnings and CanBeConvertedToInheritance all branch on that result.
 * CheckAssociation either throws on the first failure or gathers every message into a list,
 * depending on its validator flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using EntityDeveloper.DataAccess;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
	/// <summary>
	/// Defines an association between two type elements in a model.
	/// </summary>
	[DataContract(IsReference = true)]
	public class DataAccessAssociation: Association
	{
		/// <summary>
		/// Join table name, serialized with the data contract and changed through JoinTable so that
		/// change notifications are raised.
		/// </summary>
		[DataMember]
		private string joinTable;

		[DataMember]
		private string joinTableSchema;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataAccessAssociation"/> class.
		/// </summary>
		public DataAccessAssociation()
		{
			// Each end gets this association passed in, so both ends point back to it before they
			// are stored in the base parent and child fields.
			DataAccessRelationProperty end1 = new DataAccessRelationProperty(this);
			DataAccessRelationProperty end2 = new DataAccessRelationProperty(this);
			
			parent = end1;
			child = end2;

			// By default End 1 is the single, constrained side, so a new association starts as
			// one-to-many.
			end1.Multiplicity = Multiplicity.One;
			end1.Constrained = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataAccessAssociation"/> class.
		/// </summary>
		public DataAccessAssociation(DataAccessRelationProperty parent, DataAccessRelationProperty child)
		{
			// Each end is re-pointed at this association before it is stored, so ends taken from
			// another association follow the new one.
			parent.Association = this;
			this.parent = parent;

			child.Association = this;
			this.child = child;

			// When the child is constrained, the parent's flag is cleared so that both ends are
			// not left constrained; if the child is not constrained, the parent keeps its flag.
			if (child.Constrained)
			{
				parent.Constrained = false;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the parent object relation property.
		/// </summary>
		/// <value>The parent.</value>
		[DisplayName("End 1")]
		[TypeConverter(typeof(DataAccessRelationPropertyConverter))]
		public DataAccessRelationProperty Parent
		{
			get
			{
				// The cast holds for ends set by this class's constructors, which only store
				// DataAccessRelationProperty instances.
				return (DataAccessRelationProperty)base.Parent;
			}
		}

		/// <summary>
		/// Gets the end 2 relation.
		/// </summary>
		[DisplayName("End 2")]
		[TypeConverter(typeof(DataAccessRelationPropertyConverter))]
		public DataAccessRelationProperty Child
		{
			get
			{
				return (DataAccessRelationProperty)base.Child;
			}
		}

		/// <summary>
		/// Gets documentation for the <see cref="MappedObject"/>.
		/// </summary>
		[Browsable(false)]
		public new Documentation Documentation
		{
			get
			{
				// Hidden from the property grid by Browsable(false), but it still returns the base
				// documentation.
				return base.Documentation;
			}
		}
		
		[Description("Name of a join table for the many-to-many association.")]
		[DisplayName("Join Table")]
		[TypeConverter(typeof(AssociationConverter))]
		[Category("Join Table")]
		[MergableProperty(false)]
		public string JoinTable
		{
			get
			{
				return joinTable;
			}
			set
			{
				// Notifications are raised only on a real change, so setting the same string twice
				// raises no events.
				if (value != joinTable)
				{
					SendPropertyChanging("JoinTable");
					joinTable = value;
					SendPropertyChanged("JoinTable");
				}
			}
		}
		
		[DisplayName("Join Table Schema")]
		[Description("Schema of a join table for the many-to-many or mapped association.")]
		[Category("Join Table")]
		[TypeConverter(typeof(AssociationConverter))]
		[MergableProperty(false)]
		public string JoinTableSchema
		{
			get
			{
				return joinTableSchema;
			}
			set
			{
				// Same pattern as JoinTable: changing, then store, then changed, and only when the
				// value differs.
				if (value != joinTableSchema)
				{
					SendPropertyChanging("JoinTableSchema");
					joinTableSchema = value;
					SendPropertyChanged("JoinTableSchema");
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Maps the two end multiplicities to a cardinality. Parent One and Child Many gives
		/// OneToMany. Parent Many and Child Many gives ManyToMany. Parent
		/// Many and Child One also gives OneToMany. Any pairing not matched here falls back to
		/// OneToMany.
		/// </summary>
		internal Cardinality GetCardinality()
		{
			// Both ends One or ZeroOrOne give OneToOne, for example One and ZeroOrOne; a
			// many-valued parent gives ManyToMany only with a Many child.
			Cardinality cardinality = Cardinality.OneToMany;
			if (Parent.Multiplicity == Multiplicity.One || Parent.Multiplicity == Multiplicity.ZeroOrOne)
			{
				if (Child.Multiplicity == Multiplicity.One || Child.Multiplicity == Multiplicity.ZeroOrOne)
				{
					cardinality = Cardinality.OneToOne;
				}
			}
			else if (Child.Multiplicity == Multiplicity.Many)
			{
				cardinality = Cardinality.ManyToMany;
			}
			return cardinality;
		}

		protected override Validator CreateValidator()
		{
			return new DataAccessEnumTypeValidator(this);
		}
		/// <summary>
		/// With validator false, the first failed rule throws EDApplicationException; with
		/// validator true, each failed rule adds a message and checking goes on. checkProperties
		/// turns on the property-count and property-pairing rules.
		/// </summary>
		public override List<string> CheckAssociation(bool validator, bool checkProperties)
		{
			List<string> validationErrors = new List<string>();

			if (Parent.RelationClass == null)
			{
				if (!validator)
					throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 1 must be specified.", Name));
				validationErrors.Add(string.Format("Invalid association '{0}'. A End 1 class must be specified.", Name));
			}
			if (Child.RelationClass == null)
			{
				if (!validator)
					throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 2 must be specified.", Name));
				validationErrors.Add(string.Format("Invalid association '{0}'. A End 2 class must be specified.", Name));
			}
			// In throw mode an empty End1 property list is accepted for many-to-many associations,
			// but in list mode it is always reported.
			if (checkProperties && Parent.Properties.Count == 0)
			{
				if (!validator)
				{
					if (GetCardinality() != Cardinality.ManyToMany)
						throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one End1 property must be specified.", Name));
				}
				else
					validationErrors.Add(string.Format("Invalid association '{0}'. At least one End1 property must be specified.", Name));

			}
			if (checkProperties && Child.Properties.Count == 0)
			{
				if (!validator)
				{
					if (GetCardinality() != Cardinality.ManyToMany)
						throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one End2 property must be specified.", Name));
				}
				else
					validationErrors.Add(string.Format("Invalid association '{0}'. At least one End2 property must be specified.", Name));

			}
			// This rule only adds a message in list mode; in throw mode a one-to-one association
			// over non-key properties passes.
			if (GetCardinality() == Cardinality.OneToOne && (Parent.Properties.Any(p => !p.PrimaryKey) || Child.Properties.Any(p => !p.PrimaryKey)))
			{
				string error = string.Format("Invalid association '{0}'. Telerik Data Access supports only one-to-one associations defined as a foreign key constraint pointing from the primary key column of the source table to the primary key column of the target table.", Name);

				if (validator)
					validationErrors.Add(error);
			}
			// For example, two End1 properties against one End2 property fails unless the
			// association is many-to-many.
			if (GetCardinality() != Cardinality.ManyToMany && Parent.Properties.Count != Child.Properties.Count)
			{
				if (!validator)
					throw new EDApplicationException(string.Format("Invalid association '{0}'. The number of End2 properties must be same as number of End1 properties.", Name));
				validationErrors.Add(string.Format("Invalid association '{0}'. The number of End2 properties must be same as number of End1 properties.", Name));
			}

			if (!NamesValidator.IsValidIdentifier(Name))
			{
				if (!validator)
					throw new EDApplicationException(string.Format("Invalid association name '{0}'.", Name));
				validationErrors.Add(string.Format("Invalid association name '{0}'.", Name));
			}

			// At least one of the two ends must have Generate set.
			if (!Child.Generate && !Parent.Generate)
			{
				if (!validator)
					throw new EDApplicationException(string.Format("Invalid association '{0}'. The Generate property not specified.", Name));
				validationErrors.Add(string.Format("Invalid association '{0}'. The Generate property not specified.", Name));
			}
			// Duplicates are found by reference, so two distinct property objects with the same
			// name are not reported. Each duplicate pair gives one message, so a property listed
			// three times gives three messages.
			for(int i = 0; i< Parent.Properties.Count; i++)
			{
				for (int j = i + 1; j < Parent.Properties.Count; j++)
				{
					if (object.ReferenceEquals(Parent.Properties[j], Parent.Properties[i]))
					{
						if (!validator)
							throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Parent.Properties[i].Name));
						validationErrors.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Parent.Properties[i].Name));
					}
				}
			}
			for (int i = 0; i < Child.Properties.Count; i++)
			{
				for (int j = i + 1; j < Child.Properties.Count; j++)
				{
					if (object.ReferenceEquals(Child.Properties[j], Child.Properties[i]))
					{
						if (!validator)
							throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Child.Properties[i].Name));
						validationErrors.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Child.Properties[i].Name));
					}
				}
			}

			if (checkProperties)
			{
				if (GetCardinality() != Cardinality.ManyToMany)
				{
					// Properties are paired by position, and the index guard stops at the shorter
					// list when the counts differ. A pair fails when the types differ, or when
					// End1 is nullable and End2 is not; a nullable End2 paired with a non-nullable
					// End1 is accepted.
					for (int index = 0; index < Child.Properties.Count; index++)
					{
						if (index < Parent.Properties.Count)
						{
							if (Parent.Properties[index].Nullable && !Child.Properties[index].Nullable ||
								!object.Equals(Child.Properties[index].Type, Parent.Properties[index].Type))
							{
								if (!validator)
									throw new EDApplicationException(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", Name, Parent.Properties[index].Name, Child.Properties[index].Name));
								validationErrors.Add(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", Name, Parent.Properties[index].Name, Child.Properties[index].Name));
							}
						}
					}
				}
				else
				{
					// For many-to-many, each end property's mapped column name becomes a property
					// name of the join table, so it must be a valid identifier.
					string errorFormat = "Invalid association '{0}'. The name '{1}' is not valid for join table primary key column, because this name will be used as a property name and cause a compilation error when configuring mapping for a many-to-many association.";
					foreach (DataAccessProperty prop in Parent.Properties)
					{
						// The column is looked up with a mapping key for this end, and the same
						// key resolves the name actually used for that column.
						string columnName = prop.GetColumn(new PropertyMappingKey(null, Parent)).GetUsedName(new PropertyMappingKey(null, Parent));
						if (!NamesValidator.IsValidIdentifier(columnName))
						{
							if (!validator)
								throw new EDApplicationException(string.Format(errorFormat, Name, columnName));
							validationErrors.Add(string.Format(errorFormat, Name, columnName));
						}
					}
					foreach (DataAccessProperty prop in Child.Properties)
					{
						string columnName = prop.GetColumn(new PropertyMappingKey(null, Child)).GetUsedName(new PropertyMappingKey(null, Child));
						if (!NamesValidator.IsValidIdentifier(columnName))
						{
							if (!validator)
								throw new EDApplicationException(string.Format(errorFormat, Name, columnName));
							validationErrors.Add(string.Format(errorFormat, Name, columnName));
						}
					}
				}
			}
			
			return validationErrors;
		}

		/// <summary>
		/// Warnings never throw; a null RelationClass on an end only skips the checks for that end.
		/// </summary>
		public override List<string> GetWarnings()
		{
			List<string> warningsList = new List<string>();

			if (Parent.RelationClass != null)
			{
				if (!Parent.RelationClass.AllProperties.Exists(p => p.PrimaryKey))
				{
					warningsList.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Parent.RelationClass.Name, Name));
				}
			}

			if (Child.RelationClass != null)
			{
				if (!Child.RelationClass.AllProperties.Exists(p => p.PrimaryKey))
				{
					warningsList.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Child.RelationClass.Name, Name));
				}
			}

			// Only checked when the cardinality is OneToMany, that is when at least one end is
			// single-valued and the other is not many-to-many.
			if (GetCardinality() == Cardinality.OneToMany && Parent.RelationClass != null)
			{
				// All returns true for an empty sequence, so an End1 class with no primary key
				// properties never reaches the inner check. The warning is added only when some
				// key property and some property with Unicode set are both missing from
				// Parent.Properties.
				if (!Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey).All(IsParentKeyProperty))
				{
					if (!Parent.RelationClass.AllProperties.Where(p => p.Unicode).All(IsParentUniqueProperty))
						warningsList.Add(string.Format("Association '{0}' points to the columns, which do not contain the primary or unique key of the End1 side '{1}'. This may result in a runtime error because of trying to load multiple entities to a singleton navigation property.", Name, Parent.Name));
				}				
			}


			return warningsList;
		}

		public string GetDefaultJoinTableName()
		{
			// Joins the two end names, so ends named Order and Product give Order_Product,
			// provided GetValidName leaves both names unchanged under the model's rules.
			return BuildJoinTableName(Parent.Name, Child.Name);
		}

		internal string BuildJoinTableName(string relationClassName, string relatedObjectName)
		{
			// Each part is normalized on its own under the model-first member rules, and the parts
			// are then joined with an underscore. Model and its settings must be set.
			return NamesValidator.GetValidName(relationClassName,
					 Model.Settings.ModelFirstSettings.DbObjectMemberRules) + "_" +
					 NamesValidator.GetValidName(relatedObjectName,
					 Model.Settings.ModelFirstSettings.DbObjectMemberRules);
		}

		[Browsable(false)]
		public override bool CanBeConvertedToInheritance()
		{
			// The base rules are checked first; this override can only add further restrictions.
			if (!base.CanBeConvertedToInheritance())
				return false;

			// At least one end must be exactly One; ZeroOrOne on both ends is rejected.
			if (Parent.Multiplicity != Multiplicity.One && Child.Multiplicity != Multiplicity.One)
				return false;

			// The unconstrained end is taken by default; when the child is constrained, the parent
			// is taken instead. Conversion is allowed only if that end's class has no base
			// inheritance yet.
			DataAccessRelationProperty single = Child;
			if (single.Constrained)
				single = Parent;

			return single.RelationClass.BaseInheritance == null;
		}

		private bool IsParentKeyProperty(Property property)
		{
			// Used as the predicate in GetWarnings: true when the property is one of the End1
			// association properties.
			return Parent.Properties.Contains(property);
		}

		private bool IsParentUniqueProperty(Property property)
		{
			return Parent.Properties.Contains(property);
		}

		#endregion
	}
}
