/*
 * Defines the enum type for this model. It starts with Byte as its underlying type, validates with
 * EntityDacValidator, and uses its bare Name for both FullName and ToString. Access, Namespace,
 * IsFlag, UnderlyingType and Attributes are re-declared with Browsable(false), which hides them
 * from the property grid while still forwarding to the base.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using EntityDeveloper;
using Validator = EntityDeveloper.Validator;

#endregion

namespace EntityDeveloper.EntityDAC {

  [DataContract(IsReference = true)]
  public class EntityEnumType : EnumType {

    #region Constructors

    public EntityEnumType() {
      // Byte is only the starting underlying type; it can be changed through UnderlyingType.
      UnderlyingType = typeof(System.Byte);
    }

    #endregion

    #region Methods

    protected override Validator CreateValidator() {
      return new EntityDacValidator(this);
    }

    #endregion

    #region Overrides

    [System.ComponentModel.Browsable(false)]
    public override string FullName {
      get { return Name; }
    }

    public override string ToString() {
      return Name;
    }

    #endregion

    /// <summary>
    /// Returns the full name of the underlying CLR type as a string, for example "System.Byte" on a
    /// new instance.
    /// </summary>
    public override object GetEquivalentOrmType() {
      return UnderlyingType.FullName;
    }

    #region Properties

    [System.ComponentModel.Browsable(false)]
    public new ClassAccess Access {
      get { return base.Access; }
      set { base.Access = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public new string Namespace {
      get { return base.Namespace; }
      set { base.Namespace = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public new bool IsFlag {
      get { return base.IsFlag; }
      set { base.IsFlag = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public new System.Type UnderlyingType {
      get { return base.UnderlyingType; }
      set { base.UnderlyingType = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public new System.Collections.ObjectModel.Collection<EntityDeveloper.AttributeValue> Attributes {
      get { return base.Attributes; }
    }

    #endregion

  }

}
