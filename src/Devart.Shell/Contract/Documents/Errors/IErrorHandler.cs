using System;
using System.Text;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// <summary>
    /// Registered with IErrorReportService; each method lets the handler judge or enrich one
    /// exception.
    /// </summary>
    public interface IErrorHandler
    {
        /// <summary>
        /// Appends this handler's part of the report to text.
        /// </summary>
        void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, Exception ex, IProductInfo productInfo);
        bool ShouldTrackMessages(Control control);
        bool ShouldSuppressException(object sender, Exception ex);
        bool IsFatalException(object sender, Exception ex);
        string GetCustomMessage(Exception e);
        bool IsMessageException(object sender, Exception ex);
        bool ShouldShowMessageException(object sender, Exception ex);
        IProductInfo GetProductInfo(object sender, Exception ex);
    }
}
