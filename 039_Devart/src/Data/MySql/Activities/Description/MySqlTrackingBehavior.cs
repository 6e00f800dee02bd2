using System;
using System.Configuration;
using System.Collections.ObjectModel;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Activities;
using System.ServiceModel.Activities.Tracking.Configuration;
using System.Activities.Tracking;


using Devart.Data.MySql;
using Devart.Data.MySql.Activities.Configuration;
using Devart.Data.MySql.ActivitiesTracking;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.MySql.Activities.Description
{
  /// <summary>
  /// Class describing Tracking settings that will be applied to workflows hosted in System.ServiceModel.
  /// </summary>
  public class MySqlTrackingBehavior : IServiceBehavior
  {
      /// <summary>
      /// This single participant is the object added to the host. Settings changed on this behavior
      /// after it is applied still reach the participant already registered.
      /// </summary>
      MySqlTrackingParticipant trackingParticipant;
      private string name;

      public MySqlTrackingBehavior()
        : this(null)
      { }

      /// <summary>
      /// Initializes a new instance of the <see cref="MySqlTrackingBehavior"/> class.
      /// </summary>
      /// <param name="connectionString">Connection string.</param>
      public MySqlTrackingBehavior(string connectionString)
      {
          trackingParticipant = new MySqlTrackingParticipant(connectionString);
      }

      /// <summary>
      /// Connection string.
      /// </summary>
      public string ConnectionString
      {
          get
          {
              // The connection string lives only in the participant, so it is never out of step
              // with what tracking uses.
              return trackingParticipant.ConnectionString;
          }

          set
          {
              trackingParticipant.ConnectionString = value;
          }
      }

      /// <summary>
      /// Gets or sets the name of tracking profile.
      /// </summary>
      /// <value>The name of the profile.</value>
      public string ProfileName
      {
          get
          {
              return name;
          }

          set
          {
              name = value;
          }
      }

      #region IServiceBehavior members

      /// <summary>
      /// Does nothing.
      /// </summary>
      /// <param name="serviceDescription"></param>
      /// <param name="serviceHostBase"></param>
      /// <param name="endpoints"></param>
      /// <param name="bindingParameters"></param>
      public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
          Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
      {
      }

      /// <summary>
      /// Applies settings of the MySqlTrackingBehavior to WorkflowServiceHost.
      /// </summary>
      /// <param name="serviceDescription"></param>
      /// <param name="serviceHostBase"></param>
      public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
      {
          if (serviceHostBase == null)
              throw new ArgumentNullException("serviceHostBase");

          // Hosts that are not WorkflowServiceHost are skipped without error, and no tracking
          // participant is registered for them.
          var host = serviceHostBase as WorkflowServiceHost;
          if (host != null)
          {
              // The root activity's display name serves as the definition id used to match
              // configured profiles.
              var activityDefinitionId = host.Activity.DisplayName;

              var profile = GetTrackingProfile(ProfileName, activityDefinitionId);
              // If no configured profile matches, a profile with the requested name and definition
              // id is built with no queries of its own.
              if (profile == null)
                  profile = new TrackingProfile { Name = ProfileName, ActivityDefinitionId = activityDefinitionId };

              trackingParticipant.TrackingProfile = profile;
              // Applying the same behavior to a second host adds this same participant again and
              // replaces its profile for both hosts.
              host.WorkflowExtensions.Add(trackingParticipant);
          }
      }

      /// <summary>
      /// Does nothing.
      /// </summary>
      /// <param name="serviceDescription"></param>
      /// <param name="serviceHostBase"></param>
      public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
      {
      }

      #endregion

      TrackingProfile GetTrackingProfile(string name, string activityDefinitionId)
      {
          // A missing tracking section gives null, and the caller then falls back to a new
          // profile.
          var section = (TrackingSection)ConfigurationManager.GetSection("system.serviceModel/tracking");
          if (section == null)
              return null;

          // The first match in file order wins, so a "*" profile listed before an exact match for
          // the same name hides it. Name comparison is ordinal and case-sensitive.
          foreach (TrackingProfile profile in section.TrackingProfiles)
          {
              if (profile.Name == name)
              {
                  if (profile.ActivityDefinitionId == activityDefinitionId || profile.ActivityDefinitionId == "*")
                      return profile;
              }
          }

          return null;
      }
    }
}
