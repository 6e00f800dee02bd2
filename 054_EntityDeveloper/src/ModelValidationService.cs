/*
 * Turns model change notifications into calls to the validator's BeginValidation. Event groups can
 * nest, and transactionDepth counts the open ones. While any group is open, single changes are
 * ignored, so the whole group triggers one validation when the outermost group ends.
 */
using System;
using Devart.ObjectModel;

namespace EntityDeveloper
{
    internal class ModelValidationService : SyncServiceBase
    {
        private int transactionDepth;
        private ModelValidator modelValidator;

        public ModelValidationService(NotificationMediator notificationMediator, ModelValidator modelValidator)
            : base(notificationMediator)
        {
            if (modelValidator == null)
                throw new ArgumentNullException("ModelValidator");
            this.modelValidator = modelValidator;
        }

        protected override void OnListChanged(DomModelCollectionChangedEventArgs e)
        {
            if (transactionDepth == 0)
                modelValidator.BeginValidation();
        }

        protected override void OnPropertyChanged(DomModelPropertyChangedEventArgs e)
        {
            // Changes to IsValid are skipped. Validators write that flag themselves through
            // SetIsValid, and reacting to it would start another round.
            if (transactionDepth == 0 && e.EventArgs.PropertyName != "IsValid")
                modelValidator.BeginValidation();
        }

        protected override void OnEventGroupStarted()
        {
            transactionDepth++;
        }

        protected override void OnEventGroupEnded()
        {
            // Example: two nested groups raise depth to 2. The first end leaves 1 and does
            // nothing; the second brings it to 0 and validates.
            transactionDepth--;
            if (transactionDepth == 0)
                modelValidator.BeginValidation();
        }

    }
}
