/*
 * Adds two options to the custom id generator. GeneratorFires is stored as an enum name in
 * Parameters, and IsDbGenerated is held in a field. Both setters raise changing and changed events
 * only when the value actually differs.
 */
#region Using Directives

using System;
using System.ComponentModel;

using EntityDeveloper;

#endregion

namespace EntityDeveloper.EntityDAC {

  public class EntityCustomGenerator : CustomGenerator {

    /// <summary>
    /// Seeding the "GeneratorFires" entry here gives the getter a value to parse on a new instance.
    /// </summary>
    public EntityCustomGenerator() {
      (Parameters).Add("GeneratorFires", EntityGeneratorFires.OnCreate.ToString());
    }

    #region Properties

    private bool isDbGenerated;
    [Description("Determines whether the value is generated at the server side during the insert operation. True if value is generated during the insert, False if it is generated before the insert and bound to the insert command as a parameter.")]
    [DisplayName("IsDbGenerated")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(false)]
    public bool IsDbGenerated {
      get { return isDbGenerated; }
      set {
        if (isDbGenerated != value) {
          SendPropertyChanging("IsDbGenerated");
          isDbGenerated = value;
          SendPropertyChanged("IsDbGenerated");
        }
      }
    }

    [DefaultValue(EntityGeneratorFires.OnCreate)]
    [Description("")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Generator Fires")]
    public EntityGeneratorFires GeneratorFires {
      // The enum is parsed from its stored name on every read. If the Parameters text is not an
      // EntityGeneratorFires member name, Enum.Parse throws.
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
