using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public class ErrorListEventArgs : EventArgs
    {
        /// <summary>
        /// The list is stored as given, so it is shared with the caller.
        /// </summary>
        public ErrorListEventArgs(IList<IError> errors)
        {
            Errors = errors;
        }

        public IList<IError> Errors { get; private set; }
    }
}
