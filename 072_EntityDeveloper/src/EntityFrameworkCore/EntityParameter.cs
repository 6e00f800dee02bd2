using System;
using System.ComponentModel;
using System.Data;

namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// A method parameter that also carries the database server type. The dialog's parameter page
  /// binds to this class through methodParameterBindingSource.
  /// </summary>
  public class EntityParameter : MethodParameter
  {
    private string serverType;

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityParameter"/> class.
    /// </summary>
    public EntityParameter()
      : this("")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityParameter"/> class.
    /// </summary>
    /// <param name="name">The name of the parameter.</param>
    public EntityParameter(string name)
        : this(name, EntityDataType.String, ParameterDirection.Input)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityParameter"/> class.
    /// </summary>
    /// <param name="name">The name of the parameter.</param>
    /// <param name="type">The type of the parameter.</param>
    /// <param name="direction">The direction of the parameter.</param>
    public EntityParameter(string name, EntityDataType type, ParameterDirection direction)
        : base(name)
    {
      Type = type;
      // The direction is written to the field directly, so no change notification is raised while
      // the object is being constructed.
      this.direction = direction;
    }

    [MergableProperty(false)]
    [Category("General")]
    [DisplayName("Server Type")]
    [Description("The server type of the parameter.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ServerType
    {
      get
      {
        return this.serverType;
      }
      set
      {
        // Unlike Procedure and SQL, null is stored as null here, so a parameter with no server
        // type set holds null.
        if (serverType != value)
        {
          SendPropertyChanging("ServerType");
          this.serverType = value;
          SendPropertyChanged("ServerType");
        }
      }
    }
  }
}
