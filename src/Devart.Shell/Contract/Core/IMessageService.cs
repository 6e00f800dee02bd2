using System;
using System.Windows.Forms;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("C98B264C-2025-5DD2-A054-C3451B3C3105")]
    public interface IMessageService
    {
        string DefaultCaption { get; }
        bool AskQuestion(IWin32Window owner, string question);
        bool AskQuestion(IWin32Window owner, string question, string caption);
        /// <summary>
        /// Here the caption comes before the format, unlike the overload above, where the caption
        /// comes last.
        /// </summary>
        bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args);
        bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args);
        int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
        int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
        int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon, bool displayShowAgainCheckBox, out bool showAgain);
        void ShowError(IWin32Window owner, Exception ex);
        void ShowError(IWin32Window owner, string message);
        void ShowError(IWin32Window owner, string format, params object[] args);
        void ShowMessage(IWin32Window owner, string message);
        void ShowMessage(IWin32Window owner, string message, string caption);
        /// <summary>
        /// As with AskQuestion, the caption comes before the format here.
        /// </summary>
        void ShowMessage(IWin32Window owner, string caption, string format, params object[] args);
        void ShowMessageFormatted(IWin32Window owner, string format, params object[] args);
        void ShowWarning(IWin32Window owner, string message);
        void ShowWarning(IWin32Window owner, string format, params object[] args);
    }
}
