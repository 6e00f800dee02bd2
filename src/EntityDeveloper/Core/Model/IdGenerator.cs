using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // How the key value of a new object is produced; the parameters are stored as name/value text.
  [DataContract(IsReference = true)]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class IdGenerator : NotifiedPropertyObjectBase
  {
    [DataMember]
    protected string name = string.Empty;
    [DataMember]
    private Dictionary<string, string> parameters = new Dictionary<string, string>();

    [Browsable(false)]
    public string Name
    {
      get { return name; }
    }

    [Browsable(false)]
    public Dictionary<string, string> Parameters
    {
      get { return parameters; }
    }

    // Whether the generator has settings the user may edit (its browsable properties).
    [Browsable(false)]
    public virtual bool AllowCustomizationProperties
    {
      // Counts properties not marked Browsable(false). Generators with no settings of their own,
      // such as Identity and Guid, report false.
      get { return TypeDescriptor.GetProperties(this, new System.Attribute[] { BrowsableAttribute.Yes }).Count > 0; }
    }

    public override string ToString()
    {
      return name;
    }
  }

  public class IdentityGenerator : IdGenerator
  {
    public IdentityGenerator()
    {
      name = "Identity";
    }
  }

  public class GuidGenerator : IdGenerator
  {
    public GuidGenerator()
    {
      name = "Guid";
    }
  }

  public class SequenceGenerator : IdGenerator
  {
    public SequenceGenerator()
    {
      name = "Sequence";
      // The key must exist from construction, because the Sequence getter indexes it directly and
      // would throw otherwise.
      Parameters.Add("sequence", "");
    }

    [Browsable(true)]
    [DisplayName("Sequence")]
    [Description("Name of the database sequence.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Sequence
    {
      get { return Parameters["sequence"]; }
      set
      {
        if (Parameters["sequence"] != value)
        {
          SendPropertyChanging("Sequence");
          Parameters["sequence"] = value;
          SendPropertyChanged("Sequence");
        }
      }
    }
  }

  public class SequenceHiLoGenerator : SequenceGenerator
  {
    public SequenceHiLoGenerator()
    {
      name = "SequenceHiLo";
      // This adds to the base's "sequence" entry. Add throws if the key is already present.
      Parameters.Add("max_lo", "100");
    }

    [Browsable(true)]
    [DisplayName("MaxLo")]
    [Description("The number of keys taken from one high value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public virtual long MaxLo
    {
      // long.Parse throws if the stored text isn't an integer.
      get { return long.Parse(Parameters["max_lo"]); }
      set
      {
        // Compares with the parsed current value, so a stored "0100" and a new 100 count as equal
        // and raise no change.
        if (MaxLo != value)
        {
          SendPropertyChanging("MaxLo");
          Parameters["max_lo"] = value.ToString();
          SendPropertyChanged("MaxLo");
        }
      }
    }
  }

  public class TableHiLoGenerator : IdGenerator
  {
    public TableHiLoGenerator()
    {
      name = "TableHiLo";
      // All three keys must exist before the getters run. max_lo starts at "100", as in
      // SequenceHiLoGenerator.
      Parameters.Add("table", "");
      Parameters.Add("column", "");
      Parameters.Add("max_lo", "100");
    }

    [Browsable(true)]
    [DisplayName("Table")]
    [Description("The table that holds the high value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Table
    {
      get { return Parameters["table"]; }
      set
      {
        if (Parameters["table"] != value)
        {
          SendPropertyChanging("Table");
          Parameters["table"] = value;
          SendPropertyChanged("Table");
        }
      }
    }

    [Browsable(true)]
    [DisplayName("Column")]
    [Description("The column that holds the high value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Column
    {
      get { return Parameters["column"]; }
      set
      {
        if (Parameters["column"] != value)
        {
          SendPropertyChanging("Column");
          Parameters["column"] = value;
          SendPropertyChanged("Column");
        }
      }
    }

    [Browsable(true)]
    [DisplayName("MaxLo")]
    [Description("The number of keys taken from one high value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public virtual long MaxLo
    {
      get { return long.Parse(Parameters["max_lo"]); }
      set
      {
        if (MaxLo != value)
        {
          SendPropertyChanging("MaxLo");
          Parameters["max_lo"] = value.ToString();
          SendPropertyChanged("MaxLo");
        }
      }
    }
  }

  public class CustomGenerator : IdGenerator
  {
    /// <summary>
    /// Unlike the other settings, the class name is its own serialized field and not an entry in
    /// Parameters.
    /// </summary>
    [DataMember]
    private string generatorClass = string.Empty;

    public CustomGenerator()
    {
      name = "Custom";
    }

    [Browsable(true)]
    [DisplayName("Class")]
    [Description("The generator class.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Class
    {
      get { return generatorClass; }
      set
      {
        if (generatorClass != value)
        {
          SendPropertyChanging("Class");
          generatorClass = value;
          SendPropertyChanged("Class");
        }
      }
    }
  }
}
