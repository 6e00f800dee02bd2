/*
 * Enumerates six delete actions for an association; three members carry spaced Description texts,
 * and CustomMemberNameEnumConverter handles conversion.
 */
using System;
using System.ComponentModel;
using EntityDeveloper;

namespace EntityDeveloper.EntityDAC
{
  [TypeConverter(typeof(CustomMemberNameEnumConverter<AssociationDeleteAction>))]
  public enum AssociationDeleteAction
  {
    None,
    Cascade,
    Restrict,
    [Description("No Action")]
    NoAction,
    [Description("Set NULL")]
    SetNULL,
    [Description("Set Default")]
    SetDefault
  }
}
