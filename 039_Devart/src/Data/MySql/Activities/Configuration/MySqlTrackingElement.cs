using System;
using System.Configuration;

using Devart.Data.MySql;
using Devart.Data.MySql.Activities.Description;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using Devart.Common.WorkflowFoundation.Configuration;

namespace Devart.Data.MySql.Activities.Configuration
{
  /// <summary>
  /// Configuration element describing Tracking settings that will be applied to workflows hosted in System.ServiceModel.
  /// </summary>  
  public class MySqlTrackingElement : DbTrackingElement
  {
    public MySqlTrackingElement()
    {
    }

    /// <summary>
    /// Creates the instance of the MySqlTrackingBehavior class.
    /// </summary>
    /// <param name="connectionString">Connection string.</param>
    /// <returns>An instance of the MySqlTrackingBehavior class.</returns>    
    public override object CreateTrackingBehavior(string connectionString)
    {
      // Only the connection string and profile name are carried over. The tracking profile itself
      // is looked up later, when the behavior is applied to a host.
      var behavior = new MySqlTrackingBehavior();
      behavior.ConnectionString = connectionString;
      behavior.ProfileName = ProfileName;
      return behavior;
    }

    /// <summary>
    /// Gets the type of the MySqlTrackingBehavior class.
    /// </summary>    
    public override Type BehaviorType
    {
      get { return typeof(MySqlTrackingBehavior); }
    }
  }
}
