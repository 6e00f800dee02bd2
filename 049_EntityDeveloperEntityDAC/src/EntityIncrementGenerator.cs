/*
 * Id generator named "Increment" that carries a GeneratorFires option. The option is stored by
 * name in Parameters and is OnCreate by default.
 */
#region Using Directives

using System;
using System.ComponentModel;

using EntityDeveloper;

#endregion

namespace EntityDeveloper.EntityDAC {

  public class EntityIncrementGenerator : IdGenerator {

    public EntityIncrementGenerator() {
      // Sets the base name field to "Increment", which matches the key this type is registered
      // under in EntityIdGeneratorConverter.
      name = "Increment";
      (Parameters).Add("GeneratorFires", EntityGeneratorFires.OnCreate.ToString());
    }

    #region Properties

    [DisplayName("Generator Fires")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Description("")]
    [DefaultValue(EntityGeneratorFires.OnCreate)]
    [Browsable(true)]
    public EntityGeneratorFires GeneratorFires {
      // Because the value is parsed on every read, an unrecognised stored name makes Enum.Parse
      // throw here.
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
