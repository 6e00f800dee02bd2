/*
 * Two enum converters that fix the property grid's drop-down to a chosen set of values and mark
 * the list exclusive, so only those values can be picked.
 */
using Devart.Common;

namespace EntityDeveloper.EntityDAC
{
  internal class EntityDacMemberAccessConvertor : System.ComponentModel.EnumConverter
  {
    public EntityDacMemberAccessConvertor()
      : base(typeof(MemberAccess))
    {

    }

    public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }


    /// <summary>
    /// The list is fixed to these three values in this order; because GetStandardValuesExclusive
    /// returns true, the grid offers no other choice.
    /// </summary>
    public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
    {
      MemberAccess[] values = new MemberAccess[3]{
        MemberAccess.Private, 
        MemberAccess.Public, 
        MemberAccess.Protected 
      };
 
      return new System.ComponentModel.TypeConverter.StandardValuesCollection(values);
    }
  }


  internal class EntityDacMemberInheritanceModifierConvertor : System.ComponentModel.EnumConverter
  {
    public EntityDacMemberInheritanceModifierConvertor()
      : base(typeof(MemberInheritanceModifier))
    {

    }

    public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }


    /// <summary>
    /// Same fixed, exclusive three-value list as the access converter, here for the inheritance
    /// modifier.
    /// </summary>
    public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
    {
      MemberInheritanceModifier[] values = new MemberInheritanceModifier[3]{
        MemberInheritanceModifier.None, 
        MemberInheritanceModifier.Virtual, 
        MemberInheritanceModifier.Override 
      };

      return new System.ComponentModel.TypeConverter.StandardValuesCollection(values);
    }
  }
}
