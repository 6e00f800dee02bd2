/*
 * Base for validators owned by an IValidable object, holding its result list and an optional
 * notification mediator. Validate and BeginValidation throw NotSupportedException unless a
 * subclass overrides them. Clear empties the result. UpdateStatus marks the owner valid when the
 * result holds no Error-severity entries, so warnings alone leave it valid.
 */
using System;
using System.Windows.Forms;
using Devart.ObjectModel;

namespace EntityDeveloper
{
    public abstract class Validator
    {  
        protected IValidable owner;
        protected ValidationErrorList result;
        protected NotificationMediator notificationMediator;

        public Validator(IValidable owner)
        {
            this.owner = owner;
            result = new ValidationErrorList();
        }

        public abstract void Finish();
        #region Public Methods
        public virtual void Clear()
        {
            result.Clear();
        }

        public virtual void Validate()
        {
            throw new NotSupportedException("Partial validation not supported");
        }

        public virtual void BeginValidation()
        {
            throw new NotSupportedException("Partial validation not supported");
        }

        public virtual void UpdateStatus()
        {
            // Example: a result with one warning and no errors calls SetIsValid(true).
            owner.SetIsValid(!result.HasErrors);
        }
        #endregion

        #region Public Properties
        public ValidationErrorList Result
        {
            get { return result; }
        }

        public virtual NotificationMediator NotificationMediator
        {
            get { return notificationMediator; }
            set { notificationMediator = value; }
        }
        #endregion
    }
}
