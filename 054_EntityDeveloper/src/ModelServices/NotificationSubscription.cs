using Devart.ObjectModel;

namespace EntityDeveloper.ModelServices
{
    /// <summary>
    /// Represents a subscription to the NotificationService. 
    /// </summary>
    public class NotificationSubscription : Subscription
    {
        /// <summary>
        /// Initializes a new instance of the NotificationSubscription class.
        /// </summary>
        /// <param name="listener">Listener of notifications.</param>
        public NotificationSubscription(INotificationListener listener)
            : base(typeof(NotificationService), listener)
        {
        }
    }
}
