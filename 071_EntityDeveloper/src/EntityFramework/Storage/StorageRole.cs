/*
 * Represents one end of a storage relation: the entity at that end, its columns and its
 * multiplicity, plus a reference back to the owning relation. The constructor supplies the
 * relation, and Name, Multiplicity and OppositeRole all consult the relation's other end. Columns
 * are also exposed as the referential-constraint property references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using EntityDeveloper.Storage;
using Devart.ObjectModel;
using System.ComponentModel;

namespace EntityDeveloper.EntityFramework.Storage
{
    [DataContract(IsReference = true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class StorageRole : StorageModelObjectBase, EntityDeveloper.IReferentialConstraintNode, IStorageRole
	{
		#region Variables

		[DataMember]
        private Collection<StorageColumn> fColumns = new Devart.ObjectModel.ObservableCollection<StorageColumn>();

		[DataMember]
		private StorageRelation fRelation;

		[DataMember]
		private StorageEntity fRelationEntity;

		[DataMember]
		private Multiplicity fMultiplicity;

		#endregion

		#region Constructors

		public StorageRole(StorageRelation relation)
		{
			// A new role starts with multiplicity One; the related entity and columns are assigned
			// afterwards.
			this.fRelation = relation;
			this.fMultiplicity = Multiplicity.One;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the properties holding the value for the primary key of the target entity type.
		/// </summary>
		[Browsable(false)]
		public Collection<StorageColumn> Columns
		{
			get { return this.fColumns; }
			set
			{
				// Replacing the whole collection raises notifications here. Adding to the existing
				// collection relies on the collection's own events.
				if (this.fColumns != value)
				{
					SendPropertyChanging("Columns");
					this.fColumns = value;
					SendPropertyChanged("Columns");
				}
			}
		}

		/// <summary>
		/// Gets or sets the relation.
		/// </summary>
		[Browsable(false)]
		public StorageRelation Relation
		{
			get { return this.fRelation; }
			// Unlike the other setters, this one raises no change notifications.
			set { this.fRelation = value; }
		}

		/// <summary>
		/// Gets or sets the relation entity.
		/// </summary>
		/// <value>The relation entity.</value>
		[Browsable(false)]
		public StorageEntity RelationTable
		{
			get { return this.fRelationEntity; }
			set
			{
				if (this.fRelationEntity != value)
				{
					SendPropertyChanging("RelationTable");
					this.fRelationEntity = value;
					SendPropertyChanged("RelationTable");
				}
			}
		}

		#region Overrides

		/// <summary>
		/// Gets or sets the role name of this end of the constraint.
		/// </summary>
		[Description("Determines the entity role member for this end of the constraint.")]
		[DisplayName("Role")]
		[ReadOnly(true)]
		public override string Name
		{
			get
			{
				// With no stored name, the role takes the related entity's name. In a
				// self-referencing relation the child end gets "1" appended so the two role names
				// differ: with both ends on Employee, the parent is "Employee" and the child
				// "Employee1". RelationTable must be set.
				if (String.IsNullOrEmpty(this.InternalName))
				{
					if (this.fRelation != null)
						if (this.fRelation.Parent.RelationTable == this.fRelation.Child.RelationTable)
						{
							if (this.fRelation.Parent == this)
								return this.fRelationEntity.Name;
							else
								return this.fRelationEntity.Name + "1";
						}
					return this.fRelationEntity.Name;
				}
				return base.Name;
			}
			set
			{
				// Assigning the currently derived name stores nothing, so the role keeps following
				// the entity's name. Any other value becomes a fixed InternalName.
				if (value != this.Name)
					this.InternalName = value;
			}
		}

		internal string InternalName
		{
			get { return base.InternalName; }
			set { base.InternalName = value; }
		}

		/// <summary>
		/// Validates the name.
		/// </summary>
		/// <param name="name">The name.</param>
		public override void ValidateName(string name)
		{
			
		}

		#endregion

		/// <summary>
		/// Gets or sets the multiplicity of the ends in a relationship.
		/// </summary>
		[Description("Determines the multiplicity for this end of the constraint.")]
		[TypeConverter(typeof(MultiplicityConverter))]
		[DisplayName("Multiplicity")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Multiplicity Multiplicity
		{
			get { return this.fMultiplicity; }
			set
			{
				if (this.fMultiplicity != value)
				{
					// Many is refused when the opposite end is already Many, so a relation can
					// never become many-to-many. For example, with the parent at Many, setting the
					// child to Many throws. The check is skipped when the role has no relation,
					// and values other than Many are accepted without checks.
					if (this.Relation != null && value == Multiplicity.Many)
                    {
                        if (this.Relation.Child == this)
                        {
                            if (this.Relation.Parent.Multiplicity == Multiplicity.Many)
                                throw new EDApplicationException("Cannot create many to many constraint.");
                        }
                        else
                        {
                            if (this.Relation.Child.Multiplicity == Multiplicity.Many)
                                throw new EDApplicationException("Cannot create many to many constraint.");
                        }
                    }
					SendPropertyChanging("Multiplicity");
					this.fMultiplicity = value;
					SendPropertyChanged("Multiplicity");
				}
			}
		}


		#endregion

		[Browsable(false)]
		public StorageRole OppositeRole
		{
			get
			{
				// Returns the other end of the relation; the relation must be set.
				if (this.fRelation.Parent == this)
					return this.fRelation.Child;
				return this.fRelation.Parent;
			}
		}

		#region Overrides

		/// <summary>
		/// Converts value of the current instance to string representation.
		/// </summary>
		/// <returns>String value of the current instance.</returns>
		public override string ToString()
		{
			// Gives the role name followed by the multiplicity in parentheses, with the
			// multiplicity text formatted by MultiplicityConverter.
			return this.Name + " (" +
				MultiplicityConverter.ToString(this.fMultiplicity) + ")";
		}

		#endregion
        #region IReferentialConstraintNode members

        IEnumerable IReferentialConstraintNode.PropertyRefs
        {
            get { return this.Columns; }
        }

        #endregion
    }
}
