using System;

namespace Devart.Shell
{
    /// <summary>
    /// Reports an exception together with its source.
    /// </summary>
    public delegate void ExceptionHandler(object sender, Exception ex);
}
