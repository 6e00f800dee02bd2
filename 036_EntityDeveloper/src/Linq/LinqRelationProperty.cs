using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  [DataContract(IsReference = true)]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class LinqRelationProperty : RelationProperty
	{
    [DataMember]
    private RelationPropertyAccess access = RelationPropertyAccess.Public;
    #region Ctors
    public LinqRelationProperty(LinqAssociation association)
      : base(association)
    {
    }
    #endregion

		#region Public properties

		[Browsable(false)]
		public Class ParentClass
		{
			get { return (Class)base.ParentClass; }
		}

        [Browsable(false)]
        public Class RelationClass
        {
            get { return (Class)base.RelationClass; }
            set { base.RelationClass = value; }
        }

      [Description("Specifies the access level of the property.")]
      [RefreshProperties(RefreshProperties.Repaint)]
      [DefaultValue(RelationPropertyAccess.Public)]
      [Browsable(true)]
      [DisplayName("Access")]
      [Category("Code Generation")]
      public RelationPropertyAccess Access
      {
        get { return access; }
        set
        {
          if (access != value)
          {
            SendPropertyChanging("Access");
            access = value;
            SendPropertyChanged("Access");
          }
        }
      }

      public override bool Generate
      {
          get { return base.Generate; }
	        set 
	        {
                if (value != Generate)
                {
                    // The one side of a one-to-many keeps its parent property, and neither side
                    // of the association mapped as ManyToMany may switch it off. Re-assigning the
                    // current value never throws.
                    if (!value && OppositeRelationProperty != null && Multiplicity == Multiplicity.One && OppositeRelationProperty.Multiplicity == Multiplicity.Many)
                    {
                        throw new EDApplicationException("Parent navigation property generation cannot be disabled for a one-to-many association.");
                    }
                    if (!value && OppositeRelationProperty != null && Multiplicity == Multiplicity.Many && OppositeRelationProperty.Multiplicity == Multiplicity.Many)
                    {
                        throw new EDApplicationException("Navigation property generation cannot be disabled for a many-to-many association.");
                    }
                }
                base.Generate = value; 
            }
        }

        /// <summary>
        /// Writes the base field directly, skipping the cardinality checks and change notifications
        /// of Generate.
        /// </summary>
        [Browsable(false)]
        internal bool GenerateInternal
        {
          get { return generate; }
          set { generate = value; }
        }

        [Browsable(false)]
        internal string InternalName
        {
          get { return base.Name; }
          set { base.Name = value; }
        }
        
        /// <summary>
        /// Multiplicity is derived from the association cardinality, not stored. OneToMany: the
        /// parent side is One, the child side Many. OneToOne: both sides One. ManyToMany: both
        /// sides Many. With no association the result is Many.
        /// </summary>
        [Browsable(false)]
        public override Multiplicity Multiplicity
        {
            get
            {
                if (Association != null)
                {
                  switch (((LinqAssociation)Association).Cardinality)
                  {
                    case LinqCardinality.OneToMany:
                      if (Association.Parent == this)
                        return Multiplicity.One;
                      return Multiplicity.Many;
                    case LinqCardinality.OneToOne:
                      return Multiplicity.One;
                    case LinqCardinality.ManyToMany:
                      return Multiplicity.Many;
                    default:
                      break;
                  }
                }
                return Multiplicity.Many;
            }
            // Setting a side rewrites the shared cardinality from this value and the opposite
            // side's. Many against Many, or Many on the parent side, gives ManyToMany, else
            // OneToMany; One or Optional on the parent side against Many gives OneToMany, else
            // OneToOne. Without an opposite property the value is ignored.
            set
            {
                if (OppositeRelationProperty != null)
                {
                    switch (value)
                    {
                        case Multiplicity.Many:
                            if (OppositeRelationProperty.Multiplicity == Multiplicity.Many || Association.Parent == this)
                                ((LinqAssociation)Association).Cardinality = LinqCardinality.ManyToMany;
                            else
                                ((LinqAssociation)Association).Cardinality = LinqCardinality.OneToMany;
                            break;
                        case Multiplicity.Optional:
                        case Multiplicity.One:
                            if (OppositeRelationProperty.Multiplicity == Multiplicity.Many && Association.Parent == this)
                              ((LinqAssociation)Association).Cardinality = LinqCardinality.OneToMany;
                            else
                                ((LinqAssociation)Association).Cardinality = LinqCardinality.OneToOne;
                            break;
                    }
                }
            }
        }

		#endregion
	}
}
