/*
 * Shows application message boxes, questions and custom-button dialogs, and suppresses them unless
 * the UI shell's GUIMode is Normal. The public overloads format text with the current culture,
 * fill in the application-name caption, and funnel into ShowMessageBox or ShowCustomMessage.
 * ShowMessageBox turns a standard MessageBoxButtons choice into localized button texts and maps
 * the clicked index back to a DialogResult. Every dialog goes through ShowMessageInternal, which
 * picks an owner window, may enter global modal mode, and restores keyboard focus afterwards.
 * CalculateMessageSize gives the text area size from the message and caption.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell.Utils;

using Devart.Common;

namespace Devart.Shell
{
   public class MessageService : IMessageService
   {
      /// <summary>
      /// Read once in the constructor from the shell's ApplicationName, so the shell service must
      /// already be available when this service is created. Later changes to the name are not
      /// picked up.
      /// </summary>
      private string defaultCaption;

      public MessageService() {
         defaultCaption = ServiceManager.Shell.ApplicationName;
      }

      #region IMessageService members
      public string DefaultCaption {
         get { return defaultCaption; }
      }

      public bool AskQuestion(IWin32Window owner, string question) {
         return AskQuestion(owner, question, defaultCaption);
      }

      public bool AskQuestion(IWin32Window owner, string question, string caption) {
         // Outside Normal GUI mode no dialog appears and the question counts as answered No.
         if(ServiceManager.UIShell.GUIMode == GUIMode.Normal)
            return ShowMessageBox(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
         return false;
      }

      public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args) {
         string question = string.Format(CultureInfo.CurrentCulture, format, args);
         return AskQuestion(owner, question, caption);
      }

      public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args) {
         return AskQuestion(owner, this.defaultCaption, format, args);
      }

      public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) {
         return ShowCustomMessage(owner, message, caption, string.Empty, buttonTexts, defaultButton, cancelButton, icon);
      }

      public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) {
         Size messageSize = CalculateMessageSize(message, caption);
         bool showAgain;
         // showAgain is ignored here because the check box is never shown.
         return ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, messageSize, false, out showAgain);
      }

      public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon, bool displayShowAgainCheckBox, out bool showAgain) {
         Size messageSize = CalculateMessageSize(message, caption);
         return ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, messageSize, displayShowAgainCheckBox, out showAgain);
      }

      public void ShowError(IWin32Window owner, Exception ex) {
         // OperationAbortedException is skipped silently, so an aborted operation produces no
         // error box.
         if(!(ex is OperationAbortedException)) {
            ShowError(owner, ex.Message);
         }
      }

      public void ShowError(IWin32Window owner, string message) {
         if(ServiceManager.UIShell.GUIMode == GUIMode.Normal)
            ShowMessageBox(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      public void ShowError(IWin32Window owner, string format, params object[] args) {
         ShowError(owner, string.Format(CultureInfo.CurrentCulture, format, args));
      }

      public void ShowMessage(IWin32Window owner, string message) {
         ShowMessage(owner, message, defaultCaption);
      }

      public void ShowMessage(IWin32Window owner, string message, string caption) {
         if(ServiceManager.UIShell.GUIMode == GUIMode.Normal)
            ShowMessageBox(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }

      public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args) {
         string message = string.Format(CultureInfo.CurrentCulture, format, args);
         ShowMessage(owner, message, caption);
      }

      public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args) {
         ShowMessage(owner, this.defaultCaption, format, args);
      }

      public void ShowWarning(IWin32Window owner, string message) {
         if(ServiceManager.UIShell.GUIMode == GUIMode.Normal)
            ShowMessageBox(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      public void ShowWarning(IWin32Window owner, string format, params object[] args) {
         ShowWarning(owner, string.Format(CultureInfo.CurrentCulture, format, args));
      }
      #endregion

      /// <summary>
      /// Shared localized button sets, one per MessageBoxButtons value. The position of each text
      /// is the index the custom form returns, which ShowMessageBox maps back to a DialogResult.
      /// </summary>
      private static string[] messageBoxButtonsAbortRetryIgnore = new string[] {
            GlossaryRes.AbortButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreButton
         };
      private static string[] messageBoxButtonsOK = new string[] {
            GlossaryRes.OkButton
         };
      private static string[] messageBoxButtonsOKCancel = new string[] {
            GlossaryRes.OkButton, GlossaryRes.CancelButton
         };
      private static string[] messageBoxButtonsRetryCancel = new string[] {
            GlossaryRes.RetryButton, GlossaryRes.CancelButton
         };
      private static string[] messageBoxButtonsYesNo = new string[] {
            GlossaryRes.YesButton, GlossaryRes.NoButton
         };
      private static string[] messageBoxButtonsYesNoCancel = new string[] {
            GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton
         };

      private DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
         Size messageSize = CalculateMessageSize(message, caption);

         string[] buttonTexts = messageBoxButtonsOK;
         // The value -1 stays for AbortRetryIgnore (no default and no cancel button) and for
         // YesNoCancel's default button.
         int defaultButton = -1;
         int cancelButton = -1;
         switch(buttons) {
            case MessageBoxButtons.AbortRetryIgnore:
               buttonTexts = messageBoxButtonsAbortRetryIgnore;
               break;
            case MessageBoxButtons.OK:
               buttonTexts = messageBoxButtonsOK;
               defaultButton = 0;
               cancelButton = 0;
               break;
            case MessageBoxButtons.OKCancel:
               buttonTexts = messageBoxButtonsOKCancel;
               defaultButton = 0;
               cancelButton = 1;
               break;
            case MessageBoxButtons.RetryCancel:
               buttonTexts = messageBoxButtonsRetryCancel;
               defaultButton = 0;
               cancelButton = 1;
               break;
            case MessageBoxButtons.YesNo:
               buttonTexts = messageBoxButtonsYesNo;
               defaultButton = 0;
               cancelButton = 1;
               break;
            case MessageBoxButtons.YesNoCancel:
               buttonTexts = messageBoxButtonsYesNoCancel;
               cancelButton = 2;
               break;
            default:
               // Unsupported enum values throw before any dialog is shown.
               throw new NotSupportedException(buttons.ToString());
         }
         bool showAgain;

         // buttonTexts is never null here, so the custom form is always used and the standard
         // MessageBox path is never taken.
         int result = ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, "", messageSize, false, out showAgain);

         // Maps the clicked index back by position in the chosen array. For example, YesNo
         // returning 1 gives DialogResult.No.
         switch(buttons) {
            case MessageBoxButtons.AbortRetryIgnore:
               if(result == 0) {
                  return DialogResult.Abort;
               }
               else if(result == 1) {
                  return DialogResult.Retry;
               }
               else if(result == 2) {
                  return DialogResult.Ignore;
               }
               break;
            case MessageBoxButtons.OK:
               if(result == 0) {
                  return DialogResult.OK;
               }
               break;
            case MessageBoxButtons.OKCancel:
               if(result == 0) {
                  return DialogResult.OK;
               }
               else if(result == 1) {
                  return DialogResult.Cancel;
               }
               break;
            case MessageBoxButtons.RetryCancel:
               if(result == 0) {
                  return DialogResult.Retry;
               }
               else if(result == 1) {
                  return DialogResult.Cancel;
               }
               break;
            case MessageBoxButtons.YesNo:
               if(result == 0) {
                  return DialogResult.Yes;
               }
               else if(result == 1) {
                  return DialogResult.No;
               }
               break;
            case MessageBoxButtons.YesNoCancel:
               if(result == 0) {
                  return DialogResult.Yes;
               }
               else if(result == 1) {
                  return DialogResult.No;
               }
               else if(result == 2) {
                  return DialogResult.Cancel;
               }
               break;
         }
         // Any index that matches no case, such as one from an unexpected close, falls through and
         // is reported as OK.
         return DialogResult.OK;
      }

      /// <summary>
      /// The buttons argument is the default-button index for the custom form. When buttonTexts is
      /// null, it is instead cast to MessageBoxButtons for the standard box, and the returned int
      /// is then a DialogResult value rather than an index.
      /// </summary>
      private int ShowMessageInternal(IWin32Window owner, string message, string caption, int buttons, int cancelButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword, Size messageSize, bool displayShowAgainCheckBox, out bool showAgain) {
         // Stays true unless the custom form sets it, so callers without the check box always get
         // true.
         showAgain = true;
         // A missing owner, or one whose handle is zero, is replaced by the window service's
         // dialog owner when that service exists. The owner may still be null.
         if((owner == null || owner.Handle == IntPtr.Zero) && ServiceManager.Windows != null)
            owner = ServiceManager.Windows.DialogOwner;
         int result;
         // Remembers the focused window, or the owner's handle if nothing has focus, so the
         // finally block can give focus back after the dialog closes.
         IntPtr hFocus = UnsafeNativeMethods.GetFocus();
         if(hFocus == IntPtr.Zero && owner != null)
            hFocus = owner.Handle;
         IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
         bool isModalModeEntered = false;
         // Global modal mode is entered only for the standard MessageBox path. The flag ensures
         // LeaveModalMode is called only when EnterModalMode was.
         if(windowService != null && buttonTexts == null) {
            windowService.EnterModalMode(IntPtr.Zero); //set global modal state in addition to owner-dependent, because message is possibly used outside form message loops  
            isModalModeEntered = true;
         }
         try {
            // An empty or null caption falls back to the application name here as well, which
            // covers direct ShowCustomMessage callers.
            if(string.IsNullOrEmpty(caption))
               caption = defaultCaption;
            if(buttonTexts == null) {
               result = (int)MessageBox.Show(owner, message, caption, (MessageBoxButtons)buttons, icon);
            }
            else {
               result = CustomMessageForm.Show(owner, message, caption, helpKeyword, buttonTexts, buttons, cancelButton, icon, messageSize, displayShowAgainCheckBox, out showAgain);
            }
         }
         finally {
            if(isModalModeEntered)
               windowService.LeaveModalMode();
            UnsafeNativeMethods.SetFocus(hFocus);
         }
         return result;
      }

      private static Size CalculateMessageSize(string message, string caption) {
         // Estimates characters per row from the average width of five capital letters. For
         // example, if MaxMessageWidth were 400 and "ABCDE" measured 35, each character is 7 wide
         // and a row holds 57 characters, after integer division.
         int defaultCharByRow = CustomMessageForm.MaxMessageWidth / (CustomMessageForm.GetStringSize("ABCDE").Width / 5);
         // Only this local copy is rewrapped for measuring. The callers still pass their original
         // message text to the dialog.
         message = MiscUtils.RebuildMessage(message, defaultCharByRow);

         Size messageSize = CustomMessageForm.GetStringSize(message);
         Size captionSize = CustomMessageForm.GetStringSize(caption);
         // A wider caption widens the area only while it stays under MaxMessageWidth, so a very
         // long caption cannot stretch the dialog.
         if(captionSize.Width < CustomMessageForm.MaxMessageWidth && captionSize.Width > messageSize.Width)
            messageSize.Width = captionSize.Width;
         // Two pixels are added on top of the measured width.
         messageSize.Width += 2;
         return messageSize;
      }
   }
}
