using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // Summary and long description of a model object, shown in the property grid and written into
  // the generated code.
  [DataContract(IsReference = true)]
  public class Documentation : NotifiedPropertyObjectBase
  {
    [DataMember]
    private string summary = string.Empty;
    [DataMember]
    private string longDescription = string.Empty;
    /// <summary>
    /// The owner is not a data member, so it is null after loading. Only the owner constructor sets
    /// it.
    /// </summary>
    private readonly object owner;

    public Documentation()
    {
    }

    public Documentation(object owner)
    {
      this.owner = owner;
    }

    [Browsable(false)]
    public object Owner
    {
      get { return owner; }
    }

    [DefaultValue("")]
    [DisplayName("Summary")]
    [Description("A brief description of the item.")]
    public string Summary
    {
      get { return summary ?? string.Empty; }
      set
      {
        // The comparison goes through the getter, so null and empty count as equal and send no
        // events.
        if (Summary != value)
        {
          SendPropertyChanging("Summary");
          summary = value;
          SendPropertyChanged("Summary");
        }
      }
    }

    [DefaultValue("")]
    [DisplayName("Long Description")]
    [Description("A detailed description of the item.")]
    public string LongDescription
    {
      get { return longDescription ?? string.Empty; }
      set
      {
        if (LongDescription != value)
        {
          SendPropertyChanging("LongDescription");
          longDescription = value;
          SendPropertyChanged("LongDescription");
        }
      }
    }

    [Browsable(false)]
    public bool IsEmpty
    {
      // The fields are read directly, so null and empty both count as empty. ToString then gives
      // empty text, leaving the grid cell blank.
      get { return string.IsNullOrEmpty(summary) && string.IsNullOrEmpty(longDescription); }
    }

    public override string ToString()
    {
      return IsEmpty ? string.Empty : "(Documentation)";
    }
  }
}
