using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Devart.Shell;
using Devart.Shell.ErrorReport;

namespace EntityDeveloper
{
    /// The program's claim on its own errors: one whose stack passes through the designer's or the
    /// shell's assemblies is shown as a message or an error report (the shell's handler looks only
    /// at the method that threw, so an error that the framework throws for the program's work, such
    /// as a file that can't be written, would end the program). The designer's EDApplicationException
    /// tells the user what to correct, so it is shown as a message. The shell's handler writes the report.
    internal sealed class EdErrorHandler : ErrorHandlerBase
    {
        public EdErrorHandler(IShell shell)
            : base(shell)
        {
        }

        public override void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, Exception ex, IProductInfo productInfo)
        {
        }

        public override bool IsMessageException(object sender, Exception ex)
        {
            return ex is EDApplicationException || base.IsMessageException(sender, ex);
        }

        public override bool ShouldShowMessageException(object sender, Exception ex)
        {
            return base.ShouldShowMessageException(sender, ex) || IsOwn(ex);
        }

        public override IProductInfo GetProductInfo(object sender, Exception ex)
        {
            return base.GetProductInfo(sender, ex) ?? (IsOwn(ex) ? shell.ProductInfo : null);
        }

        private static bool IsOwn(Exception ex)
        {
            for (; ex != null; ex = ex.InnerException)
                foreach (StackFrame frame in new StackTrace(ex).GetFrames() ?? new StackFrame[0])
                {
                    MethodBase method = frame.GetMethod();
                    if (method != null && (CheckMembership("EntityDeveloper", method.DeclaringType) || CheckMembership(null, method.DeclaringType)))
                        return true;
                }
            return false;
        }
    }
}
