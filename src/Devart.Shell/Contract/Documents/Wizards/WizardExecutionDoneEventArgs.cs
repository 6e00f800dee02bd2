using System;

namespace Devart.Shell.Wizards
{
    public class WizardExecutionDoneEventArgs : EventArgs
    {
        /// <summary>
        /// exception holds the failure, if there was one; close says whether the wizard should
        /// close.
        /// </summary>
        public WizardExecutionDoneEventArgs(Exception exception, bool close)
        {
            Exception = exception;
            Close = close;
        }

        public Exception Exception { get; private set; }
        public bool Close { get; private set; }
    }
}
