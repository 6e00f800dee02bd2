using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// Entity Developer Model object - a definition of the enum type used in Entity Framework Core.
	/// </summary>
	[DataContract(IsReference = true)]
	public class EntityEnumType : EnumType
	{
    public EntityEnumType()
    {
    }
    

    /// <summary>
    /// Enum types are given a validator whose Finish does nothing.
    /// </summary>
    protected override Validator CreateValidator()
    {
      return new EmptyValidator(this);
    }

    #region Properties

    /// <summary>
    /// Gets or sets the name of the entity enum type. Inherited from the <see cref="ModelObjectBase.Name" /> property.
    /// </summary>
    /// <value>
    /// The name of the entity enum type.
    /// </value>
    public override string Name
    {
      get { return base.Name; }
      // Accepts a qualified name: the namespace part is split off into Namespace. A name without a
      // namespace leaves the current Namespace unchanged.
      set
      {
        // Comparing against the current Name avoids reparsing and reassigning an unchanged value.
        if (value != Name)
        {
          string name;
          string nspace;
          string ln;
          BaseClass.ParseClassName(value, out name, out nspace, out ln); 

          base.Name = name;   

          if (!String.IsNullOrEmpty(nspace))
          {
            base.Namespace = nspace;
          }          
        }
      }
    }

    /// <summary>
    /// Gets or sets the visibility level of the enum type.
    /// </summary>
    /// <value>
    /// Entity enum type visibility level.
    /// </value>
    [DefaultValue(typeof(ClassAccess), "Default")]
    [Description("Specifies the visibility level of the enum type.")]
    [DisplayName("Modifier")]
    [Category("Code Generation")]
    public new ClassAccess Access
    {
      get { return base.Access; }
      set { base.Access = value; }
    }
        
    #endregion

    /// <summary>
    /// Gets the model namespace or default namespace value if the namespace is not set.
    /// </summary>
    /// <value>
    /// The namespace of the model.
    /// </value>
    [Browsable(false)]
    public override string NamespaceUsed
    {
      get
      {
        // Falls back to the model's default namespace. Without a model, the possibly empty
        // Namespace is returned as it is.
        if (string.IsNullOrEmpty(Namespace) && Model != null)
          return ((EntityContextModel)Model).DefaultNamespace;

        return Namespace;
      }
    }

    /// <summary>
    /// Gets the enum type full name.
    /// </summary>
    /// <value>
    /// The full enum type name.
    /// </value>
    [Browsable(false)]
    public override string FullName
    {
      get { return BaseClass.GetFullName(Name, NamespaceUsed, null); }
    }

    /// <summary>
    /// Gets the enum type <see cref="EntityDataType"/>.
    /// </summary>    
    [Browsable(false)]
    public EntityDataType EntityUnderlyingDataType
    {
      // Derived from UnderlyingType on each read, so it always follows the current underlying
      // type.
      get { return EntityDataTypeUtils.ToEntityDataType(UnderlyingType); }
    }

    /// <summary>
    /// Gets the .Net type mapped to the extention object.
    /// </summary>
    /// <returns>
    /// The .Net type mapped to the extention object.
    /// </returns>
    public override object GetEquivalentOrmType()
    {
      // The ORM equivalent of an enum is its underlying data type, not the enum itself.
      return EntityUnderlyingDataType;
    }



  }

  /// <summary>
  /// Validator that performs no checks at all.
  /// </summary>
  internal class EmptyValidator : Validator
  {
    public EmptyValidator(IValidable validable)
      : base(validable)
    {
    }

    public override void Finish()
    {
    }
  }

}
