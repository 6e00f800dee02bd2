/*
 * Enumerates the two association update actions, None and Cascade, converted by
 * CustomMemberNameEnumConverter.
 */
using System.ComponentModel;
using EntityDeveloper;

namespace EntityDeveloper.EntityDAC
{
  [TypeConverter(typeof(CustomMemberNameEnumConverter<AssociationUpdateAction>))]
  public enum AssociationUpdateAction
  {
    None,
    Cascade
  }
}
