/*
 * Decides how the shell's error reporting treats an exception: whether to hide it, treat it as
 * fatal, show it as a plain message, and which product info to attach. Most checks are overridable
 * type tests. The ownership checks rely on CheckMembership, which matches a sender, a type, or any
 * exception in an inner-exception chain against an assembly-name prefix. Subclasses must supply
 * the report text through AddErrorReportText.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Devart.Shell.Studio;
using Devart.Shell.Utils;

namespace Devart.Shell.ErrorReport
{
	public abstract class ErrorHandlerBase : IErrorHandler
	{
        /// <summary>
        /// Read by ShouldShowMessageException and GetProductInfo; the constructor stores it as
        /// given.
        /// </summary>
        protected IShell shell;
        /// <summary>
        /// A newline followed by 25 '=' characters. DelimiterTop adds another newline and a space
        /// after it, so following text starts on a fresh line.
        /// </summary>
        protected static readonly string DelimiterBottom = Environment.NewLine + "".PadRight(25, '=');
		protected static readonly string DelimiterTop = DelimiterBottom + Environment.NewLine + " ";

        public ErrorHandlerBase(IShell shell) {
            this.shell = shell;
        }

        public abstract void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, Exception ex, IProductInfo productInfo);

        /// <summary>
        /// True only when the control's assembly has the same public key as the assembly of the
        /// concrete handler type, meaning MiscUtils.Compare returns 0.
        /// </summary>
        public virtual bool ShouldTrackMessages(Control control) {
            return MiscUtils.Compare(control.GetType().Assembly.GetName().GetPublicKey(), GetType().Assembly.GetName().GetPublicKey()) == 0;
        }

        /// <summary>
        /// A null object gives false. A Type matches when its assembly full name starts with
        /// assemblyName, or with the default prefix when assemblyName is null. Any other object is
        /// tested through its runtime type.
        /// </summary>
        protected static bool CheckMembership(string assemblyName, object obj) {
            if (obj == null)
                return false;
            if (obj is Type)
                return ((Type)obj).Assembly.FullName.StartsWith(assemblyName ?? "Devart.");
            if (obj is Exception) {
                // Walks the outer exception and then each InnerException. A level matches if its
                // throwing method was declared in a matching type, and levels without a TargetSite
                // are skipped.
                for (Exception curr = (Exception)obj; curr != null; curr = curr.InnerException)
                    if (curr.TargetSite != null && CheckMembership(assemblyName, curr.TargetSite.ReflectedType))
                        return true;
                return false;
            }
            return CheckMembership(assemblyName, obj.GetType());
        }

        /// <summary>
        /// Checks whether the specified exception should not appear in the ErrorReport dialog.
        /// </summary>
        /// <param name="sender">object.</param>
        /// <param name="ex">Exception.</param>
        public virtual bool ShouldSuppressException(object sender, Exception ex) {
            return ex is OperationAbortedException ||
                   ex is System.Threading.ThreadAbortException;
        }

        public virtual bool IsFatalException(object sender, Exception ex) {
            return ex is StackOverflowException ||
                   ex is OutOfMemoryException;
        }

        /// <summary>
        /// Gets a custom message for the specified exception.
        /// </summary>
        /// <param name="e">Exception.</param>
        public virtual string GetCustomMessage(Exception e) {
            return null;
        }
        
        /// <summary>
        /// Checks whether the specified exception should be treated as a message.
        /// </summary>
        /// <param name="sender">object.</param>
        /// <param name="ex">Exception.</param>
        public virtual bool IsMessageException(object sender, Exception ex) {
            // IOException counts except for its FileLoadException subtype, which falls through to
            // the normal report.
            return ex is MessageException ||
                   ex is UnauthorizedAccessException ||
                  (ex is System.IO.IOException && !(ex is System.IO.FileLoadException)) ||
                   ex is UriFormatException ||
                   ex is System.ComponentModel.Win32Exception ||
                   ex is NotSupportedException ||
                   ex is DllNotFoundException ||
                   ex is System.Drawing.Printing.InvalidPrinterException ||
                   ex is AccessViolationException ||
                   ex is EntryPointNotFoundException;
        }

        /// <summary>
        /// Checks whether the specified message exception should be shown as a message.
        /// </summary>
        /// <param name="sender">object.</param>
        /// <param name="ex">Exception or our MessageException.</param>
        public virtual bool ShouldShowMessageException(object sender, Exception ex) {
            // Any one condition is enough. In an External IDE every message exception is shown;
            // otherwise a non-MessageException is shown only when the sender, or some exception in
            // the chain, belongs to a matching assembly.
            return shell.IdeType == IdeType.External ||
                   ex is MessageException ||
                   CheckMembership(null, sender) ||
                   CheckMembership(null, ex);
        }

        public virtual IProductInfo GetProductInfo(object sender, Exception ex) {
            // Uses the same ownership test as ShouldShowMessageException but without the
            // MessageException case. A null result means the exception is not attributed to this
            // product.
            if (shell.IdeType == IdeType.External || CheckMembership(null, sender) || CheckMembership(null, ex))
                return shell.ProductInfo;
            return null;
        }
	}
}
