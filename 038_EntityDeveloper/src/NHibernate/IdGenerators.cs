/*
 * Maps NHibernate generator class names to generator types and defines the generators that this
 * mapping creates. CreateGenerator looks a name up in the Generators table and creates an
 * instance, or wraps an unknown name in a CustomGenerator. Each generator constructor sets name to
 * the same string as its table key. Generators that take parameters replace the inherited
 * parameter set with their own keys, and their properties read and write these as strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper.NHibernate
{
  public static class HibernateGenerators
  {
    /// <summary>
    /// Runs after the Generators field initializer, so the dictionary already exists when it is
    /// filled.
    /// </summary>
    static HibernateGenerators()
    {
      Generators["assigned"] = typeof(AssignedGenerator);
      Generators["foreign"] = typeof(ForeignGenerator);
      Generators["guid"] = typeof(GuidGenerator);
      Generators["guid.comb"] = typeof(GuidCombGenerator);
      Generators["guid.native"] = typeof(GuidNativeGenerator);
      Generators["hilo"] = typeof(HiLoGenerator);
      Generators["identity"] = typeof(IdentityGenerator);
      Generators["increment"] = typeof(IncrementGenerator);
      Generators["native"] = typeof(NativeGenerator);
      Generators["select"] = typeof(SelectGenerator);
      Generators["seqhilo"] = typeof(SeqHiLoGenerator);
      Generators["sequence"] = typeof(SequenceGenerator);
      Generators["sequence-identity"] = typeof(SequenceIdentityGenerator);
      Generators["trigger-identity"] = typeof(TriggerIdentityGenerator);
      Generators["uuid.hex"] = typeof(UuidHexGenerator);
      Generators["uuid.string"] = typeof(UuidStringGenerator);
    }

    /// <summary>
    /// Keys use the default string comparer, so lookups are case-sensitive: "GUID" does not match
    /// "guid".
    /// </summary>
    public static readonly Dictionary<string, Type> Generators =
      new Dictionary<string, Type>();

    public static IdGenerator CreateGenerator(string generatorClass)
    {
      Type generatorType;
      // A null name throws from TryGetValue. A name not in the table, such as "myapp.Gen", becomes
      // a CustomGenerator whose Class is that name. Registered types are created through their
      // parameterless constructors.
      if (Generators.TryGetValue(generatorClass, out generatorType))
      {
        return (IdGenerator)Activator.CreateInstance(generatorType);
      }
      return new CustomGenerator { Class = generatorClass };
    }
  }

  public class AssignedGenerator : IdGenerator
  {
    public AssignedGenerator()
    {
      this.name = "assigned";
    }
  }

  public class GuidGenerator : IdGenerator
  {
    public GuidGenerator()
    {
      this.name = "guid";
    }
  }

  public class GuidCombGenerator : IdGenerator
  {
    public GuidCombGenerator()
    {
      this.name = "guid.comb";
    }
  }

  public class GuidNativeGenerator : IdGenerator
  {
    public GuidNativeGenerator()
    {
      this.name = "guid.native";
    }
  }

  public class HiLoGenerator : TableHiLoGenerator
  {
    public HiLoGenerator()
    {
      this.name = "hilo";
      // Clears the inherited parameters so that only table, column, max_lo and where remain, with
      // max_lo starting at "100".
      Parameters.Clear();
      Parameters.Add("table", "");
      Parameters.Add("column", "");
      Parameters.Add("max_lo", "100");
      Parameters.Add("where", "");
    }

    [DisplayName("Where")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Description("An arbitrary SQL WHERE condition to be used when retrieving objects of hi values.")]
    public string Where
    {
      get
      {
        return Parameters["where"];
      }
      set
      {
        // Notifies only when the stored text differs.
        if (Parameters["where"] != value)
        {
          this.SendPropertyChanging("Where");
          Parameters["where"] = value;
          this.SendPropertyChanged("Where");
        }
      }
    }

    /// <summary>
    /// MaxLo is kept in the parameter table as text and parsed on every read, so a non-numeric
    /// max_lo entry makes both get and set throw. Setting 250 stores "250".
    /// </summary>
    public override long MaxLo
    {
      get
      {
        return long.Parse(Parameters["max_lo"]);
      }
      set
      {
        if (long.Parse(Parameters["max_lo"]) != value)
        {
          this.SendPropertyChanging("MaxLo");
          Parameters["max_lo"] = value.ToString();
          this.SendPropertyChanged("MaxLo");
        }
      }
    }
  }

  public class IdentityGenerator : EntityDeveloper.IdentityGenerator
  {
    public IdentityGenerator()
    {
      this.name = "identity";
    }
  }

  public class IncrementGenerator : IdGenerator
  {
    public IncrementGenerator()
    {
      this.name = "increment";
    }
  }

  public class SelectGenerator : EntityDeveloper.IdentityGenerator
  {
    public SelectGenerator()
    {
      this.name = "select";
    }
  }

  public class SeqHiLoGenerator : SequenceHiLoGenerator
  {
    public SeqHiLoGenerator()
    {
      this.name = "seqhilo";
      // Keeps only sequence and max_lo, with max_lo starting at "100".
      Parameters.Clear();
      Parameters.Add("sequence", "");
      Parameters.Add("max_lo", "100");
    }

    public override long MaxLo
    {
      get
      {
        return long.Parse(Parameters["max_lo"]);
      }
      set
      {
        if (long.Parse(Parameters["max_lo"]) != value)
        {
          this.SendPropertyChanging("MaxLo");
          Parameters["max_lo"] = value.ToString();
          this.SendPropertyChanged("MaxLo");
        }
      }
    }
  }

  public class SequenceGenerator : EntityDeveloper.SequenceGenerator
  {
    public SequenceGenerator()
    {
      this.name = "sequence";
      // Leaves only the sequence parameter, empty at first.
      Parameters.Clear();
      Parameters.Add("sequence", "");
    }
  }

  public class SequenceIdentityGenerator : EntityDeveloper.IdentityGenerator
  {
    public SequenceIdentityGenerator()
    {
      this.name = "sequence-identity";
    }
  }

  public class TriggerIdentityGenerator : EntityDeveloper.IdentityGenerator
  {
    public TriggerIdentityGenerator()
    {
      this.name = "trigger-identity";
    }
  }

  public class UuidHexGenerator : EntityDeveloper.GuidGenerator
  {
    public UuidHexGenerator()
    {
      this.name = "uuid.hex";
      // Replaces the inherited parameters with format and separator, both empty.
      Parameters.Clear();
      Parameters.Add("format", "");
      Parameters.Add("separator", "");
    }

    [DisplayName("Separator")]
    [DefaultValue("")]
    [Description("Separator used when formating values.")]
    [TypeConverter(typeof(SeparatorConverter))]
    public string Separator
    {
      get
      {
        return Parameters["separator"];
      }
      set
      {
        // Compares through the getter, so the separator entry must exist, as the constructor
        // ensures.
        if (Separator != value)
        {
          this.SendPropertyChanging("Separator");
          Parameters["separator"] = value;
          this.SendPropertyChanged("Separator");
        }
      }
    }
  }

  /// <summary>
  /// Offers "-" and "." in the grid's drop-down. The list is not marked exclusive, so other text
  /// can still be typed.
  /// </summary>
  class SeparatorConverter : StringConverter
  {
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(
        new List<string>(new[] { "-", "." }) { }
        );
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }
  }

  public class UuidStringGenerator : IdGenerator
  {
    public UuidStringGenerator()
    {
      this.name = "uuid.string";
    }
  }
}
