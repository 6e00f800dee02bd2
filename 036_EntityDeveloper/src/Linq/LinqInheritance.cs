/*
 * Models a LINQ inheritance link between a base and a derived class, together with its
 * table-per-hierarchy discriminator settings. These settings are the discriminator property, the
 * base and derived discriminator values, and the inheritance default class. The value setters turn
 * empty text into null, check that a value converts to the discriminator property's type, reject
 * clashes and raise change events. CheckInheritance adds CheckTPHInheritance to the base checks,
 * throwing or collecting messages according to the validator flag. Several members first walk up
 * BaseInheritance links to the top inheritance, then visit the ChildInheritances of its base
 * class; derived values must be unique within that set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using EntityDeveloper.Common.Dynamic;

namespace EntityDeveloper.Linq {

  /// <summary>
  /// IsReference keeps one serialized instance of objects shared across the model, such as the
  /// discriminator property and default class held here.
  /// </summary>
  [DataContract(IsReference = true)]
  public class LinqInheritance : Inheritance {
    /// <summary>
    /// Held as object because the value's type follows the discriminator property; null means no
    /// value, and the public setters store null when given empty text.
    /// </summary>
    [DataMember]
    private object baseClassDiscriminatorValue = null;
    [DataMember]
    private object derivedClassDiscriminatorValue = null;
    [DataMember]
    private LinqProperty discriminatorProperty = null;
    [DataMember]
    private LinqClass inheritanceDefault = null;

    public LinqInheritance() {
      baseClassDiscriminatorValue = null;
      derivedClassDiscriminatorValue = null;
    }

    protected override Validator CreateValidator() {
      return new LinqValidator(this);
    }

    /// <summary>
    /// Base checks run first and the discriminator checks second, so base messages come first in
    /// the returned list.
    /// </summary>
    public override List<string> CheckInheritance(bool validator) {
      List<string> res = base.CheckInheritance(validator);
      res.AddRange(CheckTPHInheritance(validator));

      return res;
    }

    /// <summary>
    /// The discriminator warnings apply only to TablePerHierarchy; every other inheritance type
    /// gets just the base warnings.
    /// </summary>
    public override List<string> GetWarnings() {
      List<string> res = base.GetWarnings();

      if (Type == InheritanceType.TablePerHierarchy) {
        if (InheritanceDefault == null) {
          res.Add(string.Format("Invalid inheritance '{0}'. Value for property Inheritance Default cannot be empty.", Name));
        }

        // DiscriminatorProperty.Type is compared by object.Equals against type-name strings, so it
        // is held as a full name such as System.Int32. Any name outside the twelve listed, for
        // example System.Decimal, adds a warning.
        if (DiscriminatorProperty == null) {
          res.Add(string.Format("Invalid inheritance '{0}'. Value for property Discriminator Property cannot be empty.", Name));
        }
        else if (!object.Equals(DiscriminatorProperty.Type, "System.Boolean") 
                 && !object.Equals(DiscriminatorProperty.Type, "System.Byte")
                 && !object.Equals(DiscriminatorProperty.Type, "System.Char")
                 && !object.Equals(DiscriminatorProperty.Type, "System.Int16")
                 && !object.Equals(DiscriminatorProperty.Type, "System.Int32")
                 && !object.Equals(DiscriminatorProperty.Type, "System.Int64")
                 && !object.Equals(DiscriminatorProperty.Type, "System.SByte")
                 && !object.Equals(DiscriminatorProperty.Type, "System.String")
                 && !object.Equals(DiscriminatorProperty.Type, "System.Data.Linq.Binary")
                 && !object.Equals(DiscriminatorProperty.Type, "System.UInt16")
                 && !object.Equals(DiscriminatorProperty.Type, "System.UInt32")
                 && !object.Equals(DiscriminatorProperty.Type, "System.UInt64")) {
          res.Add(string.Format("Invalid inheritance '{0}'. The Column element '{1}' of the Type element '{2}' cannot be used as a discriminator because its Type is '{3}'.", Name, DiscriminatorProperty.Name, DiscriminatorProperty.ParentClass.Name, DiscriminatorProperty.Type));
        }
      }

      return res;
    }

    /// <summary>
    /// Runs three checks in order: the base and derived values must differ, each set value must
    /// convert to the discriminator type, and the derived value must be unique among the top
    /// class's child inheritances. validator true collects the messages; false throws at the first
    /// failure.
    /// </summary>
    protected List<string> CheckTPHInheritance(bool validator) {
      List<string> res = new List<string>();

      // Uses Equals on the boxed values, so an Int32 1 and the string "1" count as different.
      if (BaseClassDiscriminatorValue != null
          && DerivedClassDiscriminatorValue != null
          && DerivedClassDiscriminatorValue.Equals(BaseClassDiscriminatorValue)) {
        if (validator) {
          res.Add(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", Name));
        }
        else {
          throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", Name));
        }
      }

      if (BaseClassDiscriminatorValue != null || DerivedClassDiscriminatorValue != null) {
        // Type must be a non-empty name string. Type.GetType returns null for a name it cannot
        // resolve, and the value checks are then skipped rather than failing.
        if (discriminatorProperty != null && discriminatorProperty.Type != null && discriminatorProperty.Type is string && (string)discriminatorProperty.Type != string.Empty) {
          Type type = System.Type.GetType(discriminatorProperty.Type as string);

          if (type != null) {
            if (BaseClassDiscriminatorValue != null) {
              if (!CheckValueType(BaseClassDiscriminatorValue, type)) {
                if (validator) {
                  res.Add(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, BaseClassDiscriminatorValue, discriminatorProperty.Name));
                }
                else {
                  throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, BaseClassDiscriminatorValue, discriminatorProperty.Name));
                }
              }
            }

            if (DerivedClassDiscriminatorValue != null) {
              if (!CheckValueType(DerivedClassDiscriminatorValue, type)) {
                if (validator) {
                  res.Add(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, DerivedClassDiscriminatorValue, discriminatorProperty.Name));
                }
                else {
                  throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, DerivedClassDiscriminatorValue, discriminatorProperty.Name));
                }
              }
            }
          }
        }
      }

      // Walks to the top inheritance. For A <- B <- C checked from B->C, BaseClass B has
      // BaseInheritance A->B, whose base A has none, so direct is A->B and A's child inheritances
      // are scanned. When BaseClass has no base inheritance, this inheritance is the top.
      if (DerivedClassDiscriminatorValue != null) {
        LinqInheritance direct = BaseClass.BaseInheritance as LinqInheritance;
        if (direct != null) {
          while (direct.BaseClass.BaseInheritance != null) {
            direct = direct.BaseClass.BaseInheritance as LinqInheritance;
          }
        }
        else {
          direct = this;
        }
        foreach (LinqInheritance inh in ((LinqClass)direct.BaseClass).ChildInheritances) {
          // Skips itself by reference and ignores siblings that have no derived value.
          if (inh != this && inh.DerivedClassDiscriminatorValue != null && this.DerivedClassDiscriminatorValue.Equals(inh.DerivedClassDiscriminatorValue)) {
            if (validator) {
              res.Add(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", Name, DerivedClassDiscriminatorValue));
            }
            else {
              throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", Name, DerivedClassDiscriminatorValue));
            }
          }
        }
      }

      return res;
    }

    /// <summary>
    /// Returns true when Convert.ChangeType finishes without an exception: "12" to Int32 passes and
    /// "abc" fails. The converted result is discarded, and any exception type yields false.
    /// </summary>
    private bool CheckValueType(object value, Type type) {
      try {
        Convert.ChangeType(value, type);
        return true;
      }
      catch {
        return false;
      }
    }

    /// <summary>
    /// When inh is lower in the hierarchy, this copies its settings up to the top inheritance
    /// first. It then copies the top's settings to every child inheritance of the top base class,
    /// so siblings share the property, base value and default. DiscriminatorProperty is assigned
    /// before BaseClassDiscriminatorValue at each step, so the value setter checks against the new
    /// property type; that setter can throw EDApplicationException.
    /// </summary>
    internal static void PropagateDiscriminatorSettings(LinqInheritance inh) {
      LinqInheritance direct = inh.BaseClass.BaseInheritance as LinqInheritance;
      if (direct != null) {
        while (direct.BaseClass.BaseInheritance != null) {
          direct = direct.BaseClass.BaseInheritance as LinqInheritance;
        }

        direct.DiscriminatorProperty = inh.DiscriminatorProperty;
        direct.BaseClassDiscriminatorValue = inh.BaseClassDiscriminatorValue;
        direct.InheritanceDefault = inh.InheritanceDefault;
      }
      else {
        direct = inh;
      }

      foreach (LinqInheritance inheritance in ((LinqClass)direct.BaseClass).ChildInheritances) {
        inheritance.DiscriminatorProperty = direct.DiscriminatorProperty;
        inheritance.BaseClassDiscriminatorValue = direct.BaseClassDiscriminatorValue;
        inheritance.InheritanceDefault = direct.InheritanceDefault;
      }
    }

    /// <summary>
    /// Starts with the top inheritance's base and derived classes, then adds the base and derived
    /// classes of each child inheritance of the top base class. The Contains tests skip classes
    /// already collected, keeping the order of first appearance.
    /// </summary>
    internal List<LinqClass> GetHierarchyClasses() {
      List<LinqClass> result = new List<LinqClass>();

      LinqInheritance direct = BaseClass.BaseInheritance as LinqInheritance;
      if (direct != null) {
        while (direct.BaseClass.BaseInheritance != null) {
          direct = direct.BaseClass.BaseInheritance as LinqInheritance;
        }
      }
      else {
        direct = this;
      }

      if (direct.BaseClass != null) {
        result.Add(direct.BaseClass as LinqClass);
      }

      if (direct.DerivedClass != null) {
        result.Add(direct.DerivedClass as LinqClass);
      }

      foreach (LinqInheritance inh in ((LinqClass)direct.BaseClass).ChildInheritances) {
        if (inh.BaseClass != null && !result.Contains(inh.BaseClass as LinqClass)) {
          result.Add(inh.BaseClass as LinqClass);
        }
        if (direct.DerivedClass != null && !result.Contains(inh.DerivedClass as LinqClass)) {
          result.Add(inh.DerivedClass as LinqClass);
        }
      }

      return result;
    }

    /// <summary>
    /// Hides Type from the property grid; get and set pass straight through to base.Type.
    /// </summary>
    [Browsable(false)]
    public new InheritanceType Type {
      get { return base.Type; }
      set { base.Type = value; }
    }

    [Category("Inheritance Discriminator")]
    [DisplayName("Base Class Discriminator Value")]
    [Description("Discriminator property value that specifies the base class type.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Browsable(true)]
    [TypeConverter(typeof(TypeConverter))]
    public object BaseClassDiscriminatorValue {
      get { return this.baseClassDiscriminatorValue; }
      set {
        // Empty text is stored as null, so clearing the value removes it instead of keeping an
        // empty string.
        if (string.Empty.Equals(value)) {
          value = null;
        }
        // != on object compares references, so assigning a boxed value equal to the current one
        // still runs the checks and raises change events.
        if (this.baseClassDiscriminatorValue != value) {
          if (value != null) {
            if (DerivedClassDiscriminatorValue != null && value.Equals(DerivedClassDiscriminatorValue)) {
              throw new EDApplicationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");
            }

            if (discriminatorProperty != null && discriminatorProperty.Type != null && discriminatorProperty.Type is string && (string)discriminatorProperty.Type != string.Empty) {
              Type type = System.Type.GetType(discriminatorProperty.Type as string);

              if (type != null) {
                if (value != null) {
                  try {
                    // Convert.ChangeType cannot produce a Guid, so a string is parsed with the
                    // Guid constructor and the parsed Guid becomes the stored value. For other
                    // types the conversion result is discarded and the original value is stored.
                    if (type == typeof(Guid) && value is string) {
                      value = new Guid(value as string);
                    }
                    else {
                      Convert.ChangeType(value, type);
                    }
                  }
                  catch {
                    throw new EDApplicationException(string.Format("Value '{0}' is not valid for property '{1}' in inheritance relation.", value, discriminatorProperty.Name));
                  }
                }
              }
            }
          }

          this.SendPropertyChanging("BaseClassDiscriminatorValue");
          this.baseClassDiscriminatorValue = value;
          this.SendPropertyChanged("BaseClassDiscriminatorValue");
        }
      }
    }

    [Category("Inheritance Default")]
    [TypeConverter(typeof(TypeConverter))]
    [DisplayName("Derived Class Discriminator Value")]
    [Description("Discriminator property value used to specify the derived class type.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Browsable(true)]
    public object DerivedClassDiscriminatorValue {
      get { return this.derivedClassDiscriminatorValue; }
      set {
        if (string.Empty.Equals(value)) {
          value = null;
        }
        // Same normalization, reference comparison and Guid handling as the base value setter,
        // plus a uniqueness check among siblings.
        if (this.derivedClassDiscriminatorValue != value) {
          if (value != null) {
            if (BaseClassDiscriminatorValue != null && value.Equals(BaseClassDiscriminatorValue)) {
              throw new EDApplicationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");
            }

            if (discriminatorProperty != null && discriminatorProperty.Type != null && discriminatorProperty.Type is string && (string)discriminatorProperty.Type != string.Empty) {
              Type type = System.Type.GetType(discriminatorProperty.Type as string);

              if (type != null) {
                try {
                  if (type == typeof(Guid) && value is string) {
                    value = new Guid(value as string);
                  }
                  else {
                    Convert.ChangeType(value, type);
                  }
                }
                catch {
                  throw new EDApplicationException(string.Format("Value '{0}' is not valid for property '{1}' in inheritance relation.", value, discriminatorProperty.Name));
                }
              }
            }

            // Same walk to the top inheritance as CheckTPHInheritance. A sibling already using the
            // value makes the setter throw before anything is stored or any event is raised.
            LinqInheritance direct = BaseClass.BaseInheritance as LinqInheritance;
            if (direct != null) {
              while (direct.BaseClass.BaseInheritance != null) {
                direct = direct.BaseClass.BaseInheritance as LinqInheritance;
              }
            }
            else {
              direct = this;
            }
            foreach (LinqInheritance inh in ((LinqClass)direct.BaseClass).ChildInheritances) {
              if (inh != this && inh.DerivedClassDiscriminatorValue != null && value.Equals(inh.DerivedClassDiscriminatorValue)) {
                throw new EDApplicationException(string.Format("Discriminator Value \"{0}\" is already being used.", value));
              }
            }
          }
          this.SendPropertyChanging("DerivedClassDiscriminatorValue");
          this.derivedClassDiscriminatorValue = value;
          this.SendPropertyChanged("DerivedClassDiscriminatorValue");
        }
      }
    }

    /// <summary>
    /// These internal accessors write the fields directly, skipping the empty-text normalization,
    /// the conversion and clash checks, and the change events of the public properties.
    /// </summary>
    [Browsable(false)]
    internal object DerivedClassDiscriminatorValueInternal {
      get { return this.derivedClassDiscriminatorValue; }
      set { this.derivedClassDiscriminatorValue = value; }
    }

    [Browsable(false)]
    internal object BaseClassDiscriminatorValueInternal {
      get { return this.baseClassDiscriminatorValue; }
      set { this.baseClassDiscriminatorValue = value; }
    }

    [Category("Inheritance Default")]
    [Description("Member Property that represents the column in the database that is used to discriminate between entities.")]
    [DisplayName("Discriminator Property")]
    [Browsable(true)]
    [ReadOnly(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(StringConverter))]
    public LinqProperty DiscriminatorProperty {
      get { return this.discriminatorProperty; }
      set {
        if (this.discriminatorProperty != value) {
          this.SendPropertyChanging("DiscriminatorProperty");
          this.discriminatorProperty = value;
          this.SendPropertyChanged("DiscriminatorProperty");
        }
      }
    }

    [Category("Inheritance Default")]
    [Description("A type in an inheritance hierarchy that is used when loading rows that do not match on any defined inheritance codes.")]
    [DisplayName("Inheritance Default")]
    [Browsable(true)]
    [ReadOnly(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [TypeConverter(typeof(StringConverter))]
    public LinqClass InheritanceDefault {
      get { return this.inheritanceDefault; }
      set {
        if (this.inheritanceDefault != value) {
          this.SendPropertyChanging("InheritanceDefault");
          this.inheritanceDefault = value;
          this.SendPropertyChanged("InheritanceDefault");
        }
      }
    }
  }
}
