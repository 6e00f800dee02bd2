using Devart.ObjectModel;

namespace EntityDeveloper.ModelServices
{
    /// <summary>
    /// Represents a subscription to the SelectionService. 
    /// </summary>
    public class SelectionSubscription : Subscription
    {
        /// <summary>
        /// Initializes a new instance of the SelectionSubscription class.
        /// </summary>
        /// <param name="selectionProvider">Selection provider for the SelectionService.</param>
        public SelectionSubscription(ISelectionProvider selectionProvider)
            : base(typeof(SelectionService), selectionProvider)
        {
        }
    }
}
