using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // The column side of a property mapping.
  [DataContract(IsReference = true)]
  public class MappableDbColumn : NotifiedPropertyObjectBase, ICloneable, EntityDeveloper.Mapping.IDbColumn
  {
    [DataMember] private string name = string.Empty;

    [Category("General")]
    [Description("The name of the column.")]
    public virtual string Name
    {
      get { return name ?? string.Empty; }
      set
      {
        if (name != value)
        {
          SendPropertyChanging("Name");
          name = value;
          SendPropertyChanged("Name");
        }
      }
    }

    // What the column is held by (a property mapping value or a discriminator).
    [Browsable(false)]
    public object Owner { get; set; }

    public virtual object Clone()
    {
      return MemberwiseClone();
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
