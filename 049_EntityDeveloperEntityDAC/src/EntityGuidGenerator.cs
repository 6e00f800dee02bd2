/*
 * Extends the GUID generator with a GeneratorFires option. The option is seeded to OnCreate in the
 * constructor and stored by name in Parameters.
 */
#region Using Directives

using System;
using System.ComponentModel;

using EntityDeveloper;

#endregion

namespace EntityDeveloper.EntityDAC {

  public class EntityGuidGenerator : GuidGenerator {

    public EntityGuidGenerator() {
      (Parameters).Add("GeneratorFires", EntityGeneratorFires.OnCreate.ToString());
    }

    #region Properties

    [Description("")]
    [DefaultValue(EntityGeneratorFires.OnCreate)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Generator Fires")]
    [Browsable(true)]
    public EntityGeneratorFires GeneratorFires {
      // Reads parse the stored name each time. Writes compare by name and raise changing and
      // changed events only when the value actually changes.
      get { return (EntityGeneratorFires)Enum.Parse(typeof(EntityGeneratorFires), (Parameters)["GeneratorFires"]); }
      set {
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
