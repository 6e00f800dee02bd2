using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  [DataContract(IsReference = true)]
  public class EnumTypeMember : AttributedModelObject
  {
    [DataMember] private EnumType parentEnum;
    /// <summary>
    /// Null means the value follows from the previous member, as the Value description states.
    /// </summary>
    [DataMember] private object value;

    [Browsable(false)]
    public EnumType ParentEnum
    {
      get { return parentEnum; }
      set
      {
        if (parentEnum != value)
        {
          SendPropertyChanging("ParentEnum");
          parentEnum = value;
          SendPropertyChanged("ParentEnum");
        }
      }
    }

    [Browsable(false)]
    public override ContextModel Model
    {
      // A member attached to an enum belongs to that enum's model. Its own model is used only
      // while it is detached.
      get { return parentEnum != null ? parentEnum.Model : base.Model; }
      set { base.Model = value; }
    }

    [Category("General")]
    [Description("The value of the member; empty means the next value after the previous member.")]
    public object Value
    {
      get { return value; }
      set
      {
        if (!Equals(this.value, value))
        {
          SendPropertyChanging("Value");
          this.value = value;
          SendPropertyChanged("Value");
        }
      }
    }
  }
}
