using System;

namespace Devart.Shell
{
    public interface IErrorReportService
    {
        void AddErrorHandler(IErrorHandler handler);
        void RemoveErrorHandler(IErrorHandler handler);
        bool IsMessageException(object sender, Exception ex);
    }
}
