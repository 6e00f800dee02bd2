/*
 * Table hi/lo generator that adds KeyField, KeyFieldValue and GeneratorFires. All three are stored
 * as strings in Parameters rather than in fields. The constructor seeds KeyField and KeyFieldValue
 * with empty strings and GeneratorFires with OnCreate, so each getter finds its key on a new
 * instance. Each setter raises changing and changed events only when the stored string actually
 * changes.
 */
#region Using Directives

using System;
using System.ComponentModel;

using EntityDeveloper;

#endregion

namespace EntityDeveloper.EntityDAC {

  public class EntityTableHiLoGenerator : TableHiLoGenerator {

    public EntityTableHiLoGenerator() {
      (Parameters).Add("KeyField", "");
      (Parameters).Add("KeyFieldValue", "");
      (Parameters).Add("GeneratorFires", EntityGeneratorFires.OnCreate.ToString());
    }

    #region Properties

    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("KeyField")]
    [Description("Name of the column, used for unique identification of table rows by the KeyFieldValue property.")]
    [Browsable(true)]
    public string KeyField {
      get { return (Parameters)["KeyField"]; }
      set {
        // String != compares by value, so assigning an equal string raises no events. A null value
        // is stored as given.
        if ((Parameters)["KeyField"] != value) {
          SendPropertyChanging("KeyField");
          (Parameters)["KeyField"] = value;
          SendPropertyChanged("KeyField");
        }
      }
    }

    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("KeyFieldValue")]
    [Description("The value that is used for unique identification of table rows by the KeyField column.")]
    [Browsable(true)]
    public string KeyFieldValue {
      get { return (Parameters)["KeyFieldValue"]; }
      set {
        if ((Parameters)["KeyFieldValue"] != value) {
          SendPropertyChanging("KeyFieldValue");
          (Parameters)["KeyFieldValue"] = value;
          SendPropertyChanged("KeyFieldValue");
        }
      }
    }

    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(EntityGeneratorFires.OnCreate)]
    [Description("")]
    [DisplayName("Generator Fires")]
    [Browsable(true)]
    public EntityGeneratorFires GeneratorFires {
      // As with the other generators, each read parses the enum name and throws if the stored text
      // is not a member name.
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
