/*
 * Reacts to model transactions through the mediator-driven base class. When a transaction commits,
 * it asks the source control requestor to check files out; rolled-back transactions trigger
 * nothing.
 */
using Devart.ObjectModel;

namespace EntityDeveloper.SourceControl
{
    public class SourceControlSyncService : SyncServiceBase
    {
        private const string ModifyDeclined = "File modification denied";
        private SourceControlRequestor sourceControlRequstor;

        public SourceControlSyncService(SourceControlRequestor requestor, NotificationMediator mediator)
            : base(mediator)
        {
            sourceControlRequstor = requestor;
        }

        protected override void OnTransactionEnded(TranscationEndedEventArgs e)
        {
            if (e.Commit)
            {
                sourceControlRequstor.AskForCheckout();
            }
        }
    }
}
