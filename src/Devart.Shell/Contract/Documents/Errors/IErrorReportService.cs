using System;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("B9C71E7D-553F-5BC5-91C2-11598E1375F0")]
    public interface IErrorReportService
    {
        /// <summary>
        /// A handler added here takes part in reports until RemoveErrorHandler is called.
        /// </summary>
        void AddErrorHandler(IErrorHandler handler);
        void RemoveErrorHandler(IErrorHandler handler);
        bool IsMessageException(object sender, Exception ex);
    }
}
