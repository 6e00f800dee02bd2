/*
 * Extends the sequence hi/lo generator with a GeneratorFires option. Its value lives in Parameters
 * as the enum member name and is seeded to OnCreate.
 */
#region Using Directives

using System;
using System.ComponentModel;

using EntityDeveloper;

#endregion

namespace EntityDeveloper.EntityDAC {

  public class EntitySequenceHiLoGenerator : SequenceHiLoGenerator {

    public EntitySequenceHiLoGenerator() {
      (Parameters).Add("GeneratorFires", EntityGeneratorFires.OnCreate.ToString());
    }

    #region Properties

    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(EntityGeneratorFires.OnCreate)]
    [Browsable(true)]
    [DisplayName("Generator Fires")]
    [Description("")]
    public EntityGeneratorFires GeneratorFires {
      get { return (EntityGeneratorFires)Enum.Parse(typeof(EntityGeneratorFires), (Parameters)["GeneratorFires"]); }
      set {
        // The comparison is on the string form, so only a different enum name triggers the
        // changing and changed events.
        if ((Parameters)["GeneratorFires"] != value.ToString()) {
          SendPropertyChanging("GeneratorFires");
          (Parameters)["GeneratorFires"] = value.ToString();
          SendPropertyChanged("GeneratorFires");
        }
      }
    }

    #endregion
  }

}
