/*
 * Models one navigation end of an entity association: getter and setter access, the Constrained
 * and Lazy flags, and an effective multiplicity derived from the opposite end. The Multiplicity
 * getter turns a stored One or ZeroOrOne into the other depending on the nullability of the
 * opposite end's properties and on which end is constrained, and setting Constrained on one end
 * clears it on the other. GetForeignKeyColumnName builds foreign-key column names only for
 * many-to-many associations and adds numeric suffixes on the child end to avoid clashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using EntityDeveloper.Common;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore
{
  [TypeConverter(typeof(EntityRelationPropertyConverter))]
  [DataContract(IsReference=true)]
  public class EntityRelationProperty : RelationProperty
  {
    [DataMember]
    MemberAccess getterModifier;

    [DataMember]
    MemberAccess setterModifier;

    [DataMember]
    bool constrained;

    [DataMember]
    bool lazy;

    public EntityRelationProperty(EntityAssociation association)
      : base(association)
    {
    	// Navigation properties are virtual by default, matching the DefaultValue on
    	// InheritanceModifier; lazy fetching is off.
    	this.inheritanceModifier = MemberInheritanceModifier.Virtual;
      this.getterModifier = MemberAccess.Public;
      this.setterModifier = MemberAccess.Public;
      this.lazy = false;
    }

    internal string GetForeignKeyColumnName(EntityProperty keyProperty)
    {
      string name = null;
      // A name is produced only when both ends are many; in every other case the method returns
      // null.
      if (this.Association != null && Multiplicity == Multiplicity.Many && OppositeRelationProperty.Multiplicity == Multiplicity.Many)
      {
        name = Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(keyProperty.Name,
                                                                     keyProperty.Column.GetUsedName(),
                                                                     this.RelationClass.Name,
                                                                     this.ParentClass.Name);
        name = NamesValidator.GetValidName(name, Model.Settings.ModelFirstSettings.DbObjectMemberRules);

        // On the child end, the name is made unique against the columns already used by the
        // opposite end's properties. Example: if "ProductId" is taken, "ProductId1" is tried, then
        // "ProductId2", and so on.
        if (this.Association.Child == this)
        {
          List<string> existNames = new List<string>();
          foreach (EntityColumn column in ((EntityRelationProperty)this.OppositeRelationProperty).Properties
            .Select(x => ((EntityProperty)x).GetColumn(new PropertyMappingKey(null))))
          {
            existNames.Add(column.GetUsedName());
          }
          int k = 1;
          string tmpName = name;
          while (existNames.Contains(tmpName))
          {
            tmpName = name + k.ToString();
            k++;
          }
          return tmpName;
        }
      }

      return name;
    }

    [Browsable(false)]
    public Class ParentClass
    {
      // This getter returns the base parent cast to Class.
      get { return (Class)base.ParentClass; }
    }

    [Browsable(false)]
    public new Class RelationClass
    {
      get { return (Class)base.RelationClass; }
      set { base.RelationClass = value; }
    }

    [DefaultValue(MemberInheritanceModifier.Virtual)]
    public new MemberInheritanceModifier InheritanceModifier
    {
      get
      {
        return base.InheritanceModifier;
      }
      set
      {
        base.InheritanceModifier = value;
      }
    }

    [DefaultValue(MemberAccess.Public)]
    [DisplayName("Getter Modifier")]
    [Category("Code Generation")]
    [Description("Determines access for the property Getter.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public MemberAccess GetterModifier
    {
      get
      {
        return this.getterModifier;
      }
      set
      {
        if (this.getterModifier != value)
        {
          SendPropertyChanging("GetterModifier");

          this.getterModifier = value;

          SendPropertyChanged("GetterModifier");
        }
      }
    }

    [DefaultValue(MemberAccess.Public)]
    [DisplayName("Setter Modifier")]
    [Category("Code Generation")]
    [Description("Determines access for the property Setter.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public MemberAccess SetterModifier
    {
      get
      {
        return this.setterModifier;
      }
      set
      {
        if (this.setterModifier != value)
        {
          SendPropertyChanging("SetterModifier");

          this.setterModifier = value;

          SendPropertyChanged("SetterModifier");
        }
      }
    }

    [ReadOnly(true)]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public override Multiplicity Multiplicity
    {
      get
      {
        var oe = (EntityRelationProperty) this.OppositeRelationProperty;
        if (base.Multiplicity == Multiplicity.One && oe != null)
        {
          // With a base of One, the end becomes ZeroOrOne if any opposite property is nullable, or
          // if the opposite end is not many and this end is constrained.
          if (oe.Properties.Any(p => p.Nullable) || (!oe.IsManyEnd && this.Constrained))
          {
            return Multiplicity.ZeroOrOne;
          }
        }
        if (base.Multiplicity == Multiplicity.ZeroOrOne && oe != null)
        {
          // With a base of ZeroOrOne, the end becomes One if the opposite end has properties and
          // none are nullable, or if the opposite end is not many and this end is not constrained;
          // && binds tighter than ||, which gives this grouping.
          if (oe.Properties.Count > 0 && oe.Properties.All(p => !p.Nullable) || (!oe.IsManyEnd && !this.Constrained))
          {
            return Multiplicity.One;
          }
        }
        return base.Multiplicity;
      }
      set
      {
        base.Multiplicity = value;
      }
    }

    [DefaultValue(true)]
    [DisplayName("Constrained")]
    [Category("General")]
    [Description("Specifies that a foreign key constraint on the primary key of the mapped table references the table of the associated class.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [OneToOne]
    public bool Constrained
    {
      get
      {
        return constrained;
      }

      set
      {
        if (value != constrained)
        {
          SendPropertyChanging("Constrained");

          constrained = value;

          // Only one end can be constrained. The opposite end's field is cleared directly, so that
          // end raises no change notifications.
          if (value && this.OppositeRelationProperty != null)
          {
            ((EntityRelationProperty)this.OppositeRelationProperty).constrained = false;
          }

          SendPropertyChanged("Constrained");
        }
      }
    }

    [DefaultValue(false)]
    [DisplayName("Lazy")]
    [Category("Code Generation")]
    [Description("Enables or disables lazy fetching.")]
    public bool Lazy
    {
      get
      {
        return lazy;
      }
      set
      {
        if (value != lazy)
        {
          SendPropertyChanging("Lazy");

          lazy = value;

          SendPropertyChanged("Lazy");
        }
      }
    }

    internal bool IsManyEnd
    {
      // This uses the stored multiplicity rather than the override, because the override reads the
      // opposite end's IsManyEnd; reading the override here would make the two ends' getters call
      // each other without end.
      get { return base.Multiplicity == Multiplicity.Many; }
    }
  }
}
