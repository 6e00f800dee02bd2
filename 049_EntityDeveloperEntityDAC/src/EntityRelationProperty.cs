/*
 * Holds the entity-specific settings of one side of an association: access level, delay-loaded
 * flag and link column names, all serialized as data members. Setters wrap assignments in
 * SendPropertyChanging and SendPropertyChanged. Multiplicity is not stored: it is derived from the
 * owning EntityAssociation's Cardinality, and setting it writes Cardinality back using the
 * opposite side's multiplicity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityDAC
{
  /// <summary>
  /// IsReference = true makes the data contract serializer keep object identity, so a property
  /// reached twice in a graph is written once and shared on read.
  /// </summary>
  [DataContract(IsReference = true)]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public sealed class EntityRelationProperty : RelationProperty
  {
    [DataMember]
    private MemberAccess access;

    [DataMember]
    private List<String> linkColumns;

    [DataMember]
    private Boolean delayLoaded;


    /// <summary>
    /// The data contract serializer does not run constructors, so deserialized instances take these
    /// fields only from stored data.
    /// </summary>
    public EntityRelationProperty(EntityAssociation association)
      :base(association)
    {
      this.access = MemberAccess.Public;
      this.linkColumns = new List<String>();
      this.delayLoaded = true;
    }
    
    [Browsable(false)]
    public Class ParentClass
    {
      // The base value is cast, so a parent that is not a Class throws InvalidCastException.
      get { return (Class)base.ParentClass; }
    }

    [Browsable(false)]
    public Class RelationClass
    {
      get { return (Class)base.RelationClass; }
      set { base.RelationClass = value; }
    }

    [TypeConverter(typeof(EntityDacMemberAccessConvertor))]
    [Description("Specifies the access level of the property.")]
    [Category("Code Generation")]
    [Browsable(true)]
    [DisplayName("Access")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(MemberAccess.Public)]
    public MemberAccess Access
    {
      get { return this.access; }
      set
      {
        // Notifications fire only on a real change, Changing before the assignment and Changed
        // after it.
        if (access != value)
        {
          SendPropertyChanging("Access");
          this.access = value;
          SendPropertyChanged("Access");
        }
      }
    }

    
    [Description("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Delay Loaded")]
    [DefaultValue(true)]
    [Browsable(true)]
    [Category("General")]
    public Boolean DelayLoaded 
    {
      get { return delayLoaded; }
      set
      {
        if (delayLoaded != value)
        {
          SendPropertyChanging("DelayLoaded");
          delayLoaded = value;
          SendPropertyChanged("DelayLoaded");
        }
      }
    }


    [Browsable(false)]
    public override Boolean Generate
    {
      // Always true, and assignments are discarded.
      get { return true; }
      set {  }
    }

    [Browsable(false)]
    public override Multiplicity Multiplicity
    {
      get
      {
        // Example: with OneToMany, the association's Child side reads ZeroOrMore and the other
        // side ZeroOrOne; with no association or an unlisted cardinality, it reads ZeroOrOne.
        if (Association != null)
        {
          switch (((EntityAssociation)Association).Cardinality)
          {
            case AssociationCardinality.OneToMany:
              if (Association.Child == this)
                return Multiplicity.ZeroOrMore;
              return Multiplicity.ZeroOrOne;
            case AssociationCardinality.OneToOne:
              return Multiplicity.ZeroOrOne;
            case AssociationCardinality.ManyToMany:
              return Multiplicity.ZeroOrMore;
          }
        }

        return Multiplicity.ZeroOrOne;
      }

      set
      {
        // Without an opposite property the assignment is ignored; otherwise, e.g. ZeroOrMore
        // against ZeroOrOne gives OneToMany, and ZeroOrMore against ZeroOrMore gives ManyToMany.
        if (OppositeRelationProperty != null)
        {
          switch (value)
          {
            case Multiplicity.One:
            case Multiplicity.ZeroOrOne:
              if (OppositeRelationProperty.Multiplicity == Multiplicity.ZeroOrOne ||
                OppositeRelationProperty.Multiplicity == Multiplicity.One)
                ((EntityAssociation)Association).Cardinality = AssociationCardinality.OneToOne;
              else
                ((EntityAssociation)Association).Cardinality = AssociationCardinality.OneToMany;
              break;

            case Multiplicity.ZeroOrMore:
              if (OppositeRelationProperty.Multiplicity == Multiplicity.ZeroOrOne ||
                OppositeRelationProperty.Multiplicity == Multiplicity.One)
                ((EntityAssociation)Association).Cardinality = AssociationCardinality.OneToMany;
              else
                ((EntityAssociation)Association).Cardinality = AssociationCardinality.ManyToMany;
              break;
          }
        }
      }
    }

    [Browsable(false)]
    public List<String> LinkColumns
    {
      get { return this.linkColumns; }
      set
      {
        // Both notifications fire even when the same list is assigned; editing the list in place
        // raises none.
        SendPropertyChanging("LinkColumns");
        this.linkColumns = value;
        SendPropertyChanged("LinkColumns");
      }
    }

    /// <summary>
    /// Redeclared with new only to hide it from the property grid; reads and writes go straight to
    /// the base member.
    /// </summary>
    [Browsable(false)]
    public new MemberInheritanceModifier InheritanceModifier
    {
      get { return base.InheritanceModifier; }
      set { base.InheritanceModifier = value; }
    }

    [Browsable(false)]
    public new Collection<AttributeValue> Attributes
    {
      get { return base.Attributes; }
    }
  }
}
