/*
 * Represents a LINQ association between two model classes. It holds the association's two ends,
 * its cardinality, its delete rule and its delete-on-null flag. Each of these is kept in a
 * data-contract field, and its setter raises change notifications only when the value actually
 * changes. CheckAssociation runs the blocking checks on the end classes and their key properties:
 * with validator false it throws EDApplicationException at the first failure, and with validator
 * true it collects every message and returns them. GetWarnings returns softer problems as text,
 * and IsGenerate tells whether both end classes have primary keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using EntityDeveloper.Common.Dynamic;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq {

  /// <summary>
  /// IsReference makes the data-contract serializer write an object shared by several members once
  /// and refer to it afterwards, rather than copying it.
  /// </summary>
  [KnownType(typeof(LinqCardinality))]
  [DataContract(IsReference = true)]
  public abstract class LinqAssociation : Association {

    #region DataMembers
    /// <summary>
    /// Starts as OneToMany, the same value the DefaultValue attribute on Cardinality declares, so a
    /// new association reads as unchanged in the property grid.
    /// </summary>
    [DataMember]
    private LinqCardinality cardinality = LinqCardinality.OneToMany;
    [DataMember]
    private bool unique = false; 
    [DataMember]
    private string deleteRule = null;
    [DataMember]
    private bool deleteOnNull = false;
    #endregion

    /// <summary>
    /// Creates both ends bound to this association. The Parent and Child getters cast the inherited
    /// parent and child fields to LinqRelationProperty, so they rely on the ends being created here
    /// with that type.
    /// </summary>
    public LinqAssociation() {
      parent = new LinqRelationProperty(this);
      child = new LinqRelationProperty(this);
      deleteRule = null;
      deleteOnNull = false;
    }

    /// <summary>
    /// Supplies the LINQ-specific validator through the base class's factory hook.
    /// </summary>
    protected override Validator CreateValidator() {
      return new LinqValidator(this);
    }

    /// <summary>
    /// Every check has two modes: validator false throws at the first failure, and validator true
    /// appends the message and goes on. checkProperties enables only the empty-list and
    /// type-matching checks; the count, name, Generate and duplicate checks always run. An empty
    /// list means every check passed.
    /// </summary>
    public override List<string> CheckAssociation(bool validator, bool checkProperties) {
      List<string> res = new List<string>();

      if (Parent.RelationClass == null) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 1 must be specified.", Name));
        }
        else {
          res.Add(string.Format("Invalid association '{0}'. A End 1 class must be specified.", Name));
        }
      }

      if (Child.RelationClass == null) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 2 must be specified.", Name));
        }
        else {
          res.Add(string.Format("Invalid association '{0}'. A End 2 class must be specified.", Name));
        }
      }

      // In throwing mode, ManyToMany associations are exempt from this throw; in validator mode
      // the message is collected whatever the cardinality.
      if (checkProperties && Parent.Properties.Count == 0) {
        if (!validator) {
          if (Cardinality != LinqCardinality.ManyToMany) {
            throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one Parent property must be specified.", Name));
          }
        }
        else {
          res.Add(string.Format("Invalid association '{0}'. At least one Parent property must be specified.", Name));
        }
      }

      if (checkProperties && Child.Properties.Count == 0) {
        if (!validator) {
          if (Cardinality != LinqCardinality.ManyToMany) {
            throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one Child property must be specified.", Name));
          }
        }
        else {
          res.Add(string.Format("Invalid association '{0}'. At least one Child property must be specified.", Name));
        }
      }

      // Key properties pair by position, so both ends need equal counts. For example, two parent
      // and one child property fail here unless the association is ManyToMany.
      if (Cardinality != LinqCardinality.ManyToMany && Parent.Properties.Count != Child.Properties.Count) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid association '{0}'. The number of Child properties must be same as number of Parent properties.", Name));
        }
        else {
          res.Add(string.Format("Invalid association '{0}'. The number of Child properties must be same as number of Parent properties.", Name));
        }
      }

      if (!NamesValidator.IsValidIdentifier(Name)) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid association name '{0}'.", Name));
        }
        else {
          res.Add(string.Format("Invalid association name '{0}'.", Name));
        }
      }

      // At least one end must have Generate set. In throwing mode the throw exits before the Add,
      // so the Add runs only in validator mode.
      if (!Child.Generate && !Parent.Generate) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid association '{0}'. The Generate property not specified.", Name));
        }
        res.Add(string.Format("Invalid association '{0}'. The Generate property not specified.", Name));
      }

      // Compares every pair of positions with ==, so a list [a, a, a] yields three messages in
      // validator mode, one each for pairs (0,1), (0,2) and (1,2).
      for (int i = 0; i < Parent.Properties.Count; i++) {
        for (int j = i + 1; j < Parent.Properties.Count; j++) {
          if (Parent.Properties[j] == Parent.Properties[i]) {
            if (!validator) {
              throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Parent.Properties[i].Name));
            }
            else {
              res.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Parent.Properties[i].Name));
            }
          }
        }
      }

      for (int i = 0; i < Child.Properties.Count; i++) {
        for (int j = i + 1; j < Child.Properties.Count; j++) {
          if (Child.Properties[j] == Child.Properties[i]) {
            if (!validator) {
              throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Child.Properties[i].Name));
            }
            else {
              res.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", Name, Child.Properties[i].Name));
            }
          }
        }
      }

      // Walks the child list by index; the i < Parent count guard skips surplus child properties,
      // which the count check has already reported. A pair fails when its types differ by
      // object.Equals, or when the parent is nullable and the child is not, for example a nullable
      // parent Int32 against a non-nullable child Int32.
      if (checkProperties && Cardinality != LinqCardinality.ManyToMany) {
        for (int i = 0; i < Child.Properties.Count; i++) {
          if (i < Parent.Properties.Count) {
            if ((Parent.Properties[i].Nullable && !Child.Properties[i].Nullable) || (!object.Equals(Child.Properties[i].Type, Parent.Properties[i].Type))) {
              if (!validator) {
                throw new EDApplicationException(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", Name, Parent.Properties[i].Name, Child.Properties[i].Name));
              }
              else {
                res.Add(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", Name, Parent.Properties[i].Name, Child.Properties[i].Name));
              }
            }
          }
        }
      }

      // Only ever added to the returned list; there is no throwing branch for this check.
      if (validator && DeleteOnNull && Child.Properties.Any(a => a.Nullable)) {
        res.Add(string.Format("Association '{0}' is based on a non-nullable property(ies) and its 'Delete On Null' property is set to True. " +
                "Such combination is forbidden by the runtime, because it may lead to incorrect behaviour. " +
                "It is recommended to set the 'Delete On Null' association property to False for this association.", Name));
      }
      
      return res;
    }

    /// <summary>
    /// Unlike CheckAssociation, this has no throwing mode. Each check adds its own message, so one
    /// association can return several warnings.
    /// </summary>
    public override List<string> GetWarnings() {
      List<string> res = new List<string>();

      // Ends with no class yet are skipped here; CheckAssociation reports those.
      if (Parent.RelationClass != null) {
        if (!Parent.RelationClass.AllProperties.Exists(p => p.PrimaryKey)) {
          res.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Parent.RelationClass.Name, Name));
        }
      }

      if (Child.RelationClass != null) {
        if (!Child.RelationClass.AllProperties.Exists(p => p.PrimaryKey)) {
          res.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Child.RelationClass.Name, Name));
        }
      }

      // An end class not yet set is named as empty text.
      if (!DeleteOnNull && Cardinality != LinqCardinality.ManyToMany) {
        // Adds the message when delete-on-null is off and at least one End 2 property is
        // non-nullable; ManyToMany is excluded by the enclosing test.
        if (Child.Properties.Any(a => !a.Nullable)) {
          res.Add(string.Format("Association '{0}' is based on a non-nullable property(ies). " +
                  "In case any '{1}' object is removed from '{2}'.'{3}', an exception will be thrown." +
                  "It is recommended to set the 'Delete On Null' association property to True for this association.", Name, Child.RelationClass?.Name, Child.ParentClass?.Name, Child.Name));
        }
      }

      // check association end properties
      if (Cardinality != LinqCardinality.ManyToMany && Parent.RelationClass != null) {
        // All over an empty sequence is true, so an End 1 class with no primary-key properties
        // passes this test and gets no warning. The warning needs both conditions:
        // Parent.Properties misses some key property and also misses some property flagged
        // Unicode.
        if (!Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey).All(p => Parent.Properties.Contains(p))) {
          if (!Parent.RelationClass.AllProperties.Where(p => p.Unicode).All(p => Parent.Properties.Contains(p))) {
            res.Add(string.Format("Association '{0}' points to the columns, which do not contain the primary or unique key of the parent side '{1}'. " +
                    "This may result in a runtime error because of trying to load multiple entities to a singleton navigation property.", Name, Parent.Name));
          }
        }
      }

      return res;
    }

    /// <summary>
    /// Hidden from the property grid. It only reads the base documentation and adds no setter.
    /// </summary>
    [Browsable(false)]
    public new Documentation Documentation {
      get { return base.Documentation; }
    }

    [Category("General")]
    [Description("Controls whether an association is One or Many.")]
    [DisplayName("Cardinality")]
    [Browsable(true)]
    [DefaultValue(LinqCardinality.OneToMany)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public virtual LinqCardinality Cardinality {
      get { return this.cardinality; }
      // Raises SendPropertyChanging before the store and SendPropertyChanged after it; assigning
      // the current value raises neither. The Unique, DeleteRule and DeleteOnNull setters follow
      // the same pattern.
      set {
        if (cardinality != value) {
          this.SendPropertyChanging("Cardinality");
          cardinality = value;
          this.SendPropertyChanged("Cardinality");
        }
      }
    }

    /// <summary>
    /// Not shown in the grid, but persisted through its DataMember field.
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool Unique {
      get { return this.unique; }
      set {
        if (unique != value) {
          this.SendPropertyChanging("Unique");
          unique = value;
          this.SendPropertyChanged("Unique");
        }
      }
    }

    /// <summary>
    /// Read-only; MergableProperty(false) keeps the end out of the grid when several objects are
    /// selected at once.
    /// </summary>
    [Category("Ends")]
    [Description("The property on the End 2 class that is a collection or reference to End 1 class records.")]
    [DisplayName("End 1")]
    [MergableProperty(false)]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public LinqRelationProperty Parent {
      get { return (LinqRelationProperty)this.parent; }
    }

    [Category("Ends")]
    [Description("The property on the End 1 class that is a collection or reference to End 2 class records.")]
    [DisplayName("End 2")]
    [MergableProperty(false)]
    [Browsable(true)]
	[RefreshProperties(RefreshProperties.Repaint)]
    public LinqRelationProperty Child {
      get { return (LinqRelationProperty)this.child; }
    }

    [Category("General")]
    [Description("Gets the behavior when the child is deleted.")]
    [DisplayName("Delete Rule")]
    [MergableProperty(false)]
    [Editor(typeof(DeleteRuleEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(AssociationStringConverter))]
    [DefaultValue(null)]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string DeleteRule {
      get { return this.deleteRule; }
      set {
        if (this.deleteRule != value) {
          this.SendPropertyChanging("DeleteRule");
          this.deleteRule = value;
          this.SendPropertyChanged("DeleteRule");
        }
      }
    }

    [Category("General")]
    [Description("Gets whether the object should be deleted when the association is set to null.")]
    [DisplayName("Delete On Null")]
    [TypeConverter(typeof(AssociationBooleanConverter))]
    [DefaultValue(false)]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool DeleteOnNull {
      get { return this.deleteOnNull; }
      set {
        if (this.deleteOnNull != value) {
          this.SendPropertyChanging("DeleteOnNull");
          this.deleteOnNull = value;
          this.SendPropertyChanged("DeleteOnNull");
        }
      }
    }

    /// <summary>
    /// True only when both end classes are set and each has at least one primary-key property, the
    /// same condition the no-primary-key warnings test. The casts expect both end classes to be
    /// LinqClass instances.
    /// </summary>
    [Browsable(false)]
    public bool IsGenerate {
      get {
        if (Parent.RelationClass != null && Child.RelationClass != null) {
          if (((LinqClass)Parent.RelationClass).AllProperties.Any(p => p.PrimaryKey)) {
            if (((LinqClass)Child.RelationClass).AllProperties.Any(p => p.PrimaryKey)) {
              return true;
            }
          }
          return false;
        }
        return false;
      }
    }

    /// <summary>
    /// Re-types the base Model as LinqContextModel; the direct cast throws InvalidCastException if
    /// the association belongs to another kind of model.
    /// </summary>
    [Browsable(false)]
    public new LinqContextModel Model {
      get {
        return (LinqContextModel)base.Model;
      }
    }
  }
}
