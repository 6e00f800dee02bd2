/*
 * Runs model validation on a BackgroundWorker and restarts it when changes arrive during a run.
 * BeginValidation starts the worker. If the worker is still running, it flags a restart and asks
 * the worker to cancel. When the run completes, the completion handler clears the results and then
 * does one of three things: starts again, runs a synchronous Validate instead, or calls BindErrors
 * if nothing is pending and the run did not fail. Setting NotificationMediator creates a
 * ModelValidationService over that mediator, and that service calls BeginValidation when the model
 * changes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Devart.ObjectModel;

namespace EntityDeveloper
{
    public abstract class AsyncModelValidator : ModelValidator
    {
        private const int revalidationInterval = 500;
        private bool synchroValidationWaiting;
        protected bool asyncValidationWaiting;
        private ModelValidationService modelSyncService;
        private BackgroundWorker background;
        private int suspendCounter;

        public AsyncModelValidator(ContextModel model)
            : base(model)
        {
            asyncValidationWaiting = false;
            synchroValidationWaiting = false;
            suspendCounter = 0;

            // WorkerSupportsCancellation must be true, or the CancelAsync calls below would throw
            // InvalidOperationException.
            background = new BackgroundWorker();
            background.WorkerSupportsCancellation = true;
            background.DoWork += new DoWorkEventHandler(AsyncValidateModel);
            background.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundCompleted);
        }

        public override void BeginValidation()
        {
            if (suspendCounter == 0)
            {
                if (!background.IsBusy)
                {
                    // PrepareModel, by default Clear, empties old results and rebuilds the
                    // validable object list on this thread before the worker starts.
                    PrepareModel();
                    background.RunWorkerAsync();
                }
                else
                {
                    // CancelAsync only requests a stop. The restart happens in BackgroundCompleted
                    // once the subclass's DoWork handler returns.
                    asyncValidationWaiting = true;
                    background.CancelAsync();
                }
            }
        }

        protected abstract void AsyncValidateModel(object sender, DoWorkEventArgs e);

        protected virtual void BindErrors()
        {
        }

        /// <summary>
        /// A pending asynchronous restart is checked first. If both flags are set, the synchronous
        /// flag survives this pass and is served when the restarted run completes. Results are
        /// bound only after a run that was not superseded and raised no exception.
        /// </summary>
        private void BackgroundCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (asyncValidationWaiting)
            {
                asyncValidationWaiting = false;
                Clear();
                BeginValidation();
            }
            else if (synchroValidationWaiting)
            {
                synchroValidationWaiting = false;
                Clear();
                Validate();
            }
            else if (e.Error == null)
                BindErrors();
        }

        public override void Validate()
        {
            if (suspendCounter == 0)
            {
                if (!background.IsBusy)
                    base.Validate();
                else
                {
                    synchroValidationWaiting = true;
                    background.CancelAsync();
                }
            }
        }

        public bool IsBusy
        {
            get { return background.IsBusy; }
        }

        /// <summary>
        /// Pumps the message loop while spinning, so the completion handler, which is posted back
        /// to the UI thread that started the worker, can run while this method waits.
        /// </summary>
        public void WaitResult()
        {
            while (background.IsBusy)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Calls are counted, so nested Suspend calls need the same number of Resume calls. While
        /// the count is above zero, both validation entry points do nothing. Those requests are
        /// dropped, not queued, and Resume does not start validation.
        /// </summary>
        public void Suspend()
        {
            suspendCounter++;
        }

        public void Resume()
        {
            // Extra Resume calls leave the counter at zero instead of going negative.
            if (suspendCounter > 0)
                suspendCounter--;
        }

        public override NotificationMediator NotificationMediator
        {
            get { return base.NotificationMediator; }
            set
            {
                // Null or the current mediator is ignored. The old service is detached before the
                // base setter replaces the field, because RemoveListener is called on that field.
                if (value != null && value != NotificationMediator)
                {
                    if (modelSyncService != null)
                        notificationMediator.RemoveListener(modelSyncService);

                    base.NotificationMediator = value;
                    modelSyncService = new ModelValidationService(value, this);
                }
            }
        }
    }
}
