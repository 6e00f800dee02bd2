using System;

namespace Devart.Shell
{
    // The part of the error list service that tells providers about removed errors and runs
    // queued calls on the UI thread.
    internal partial class ErrorListService
    {
        private void NotifyProviderOfErrorRemoval(IError error)
        {
            if (error.ErrorProvider != null)
                error.ErrorProvider.OnRemoveError(error);
        }

        private sealed class ActionCaller<T> where T : class
        {
            private readonly Action<T> method;
            private readonly T parameter;

            public ActionCaller(Action<T> method, T parameter)
            {
                this.method = method;
                this.parameter = parameter;
            }

            public void Call()
            {
                method(parameter);
            }
        }
    }
}
