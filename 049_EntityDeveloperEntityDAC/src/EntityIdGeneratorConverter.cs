/*
 * Gives the base converter the entity-specific generator types, keyed by generator name, and names
 * EntityCustomGenerator as the custom generator type. Both base constructor flags are passed as
 * true.
 */
#region Using Directives

using System;

using Devart.ObjectModel;

#endregion

namespace EntityDeveloper.EntityDAC {
  internal class EntityIdGeneratorConverter : PropertyIdGeneratorConverter {

    public EntityIdGeneratorConverter()
      : base(true, true) {
    }

    protected override void FillGenerators() {
      generators["Identity"] = typeof(EntityIdentityGenerator);
      generators["Increment"] = typeof(EntityIncrementGenerator);
      generators["Sequence"] = typeof(EntitySequenceGenerator);
      generators["TableHiLo"] = typeof(EntityTableHiLoGenerator);
      generators["SequenceHiLo"] = typeof(EntitySequenceHiLoGenerator);
      generators["Guid"] = typeof(EntityGuidGenerator);
    }

    protected override Type GetCustomGeneratorType() {
      return typeof(EntityCustomGenerator);
    }

  }

}
