/*
 * Shows questions, errors, warnings and information messages, and lets callers show messages with
 * custom button labels. Each standard-button request is turned into localized button labels plus
 * default and cancel indices, sized with CalculateMessageSize, and shown by ShowMessageInternal
 * through CustomMessageForm. The returned button index is then mapped back to a DialogResult. The
 * question, error, warning and information methods show nothing unless the UI shell's GUIMode is
 * Normal, while the ShowCustomMessage overloads do not check it. ShowMessageInternal finds a
 * parent window, saves and restores keyboard focus, and enters modal mode only on its plain
 * MessageBox path.
 */
namespace Devart.Shell
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Globalization;

	using Devart.Common;
	using Devart.Shell.Utils;

	public class MessageService : IMessageService
	{
		/// <summary>
		/// The caption is read once, here, from ServiceManager.Shell, so the shell must exist
		/// before this service is built, and a later change of application name is not seen.
		/// </summary>
		public MessageService()
		{
			defaultCaption = ServiceManager.Shell.ApplicationName;
		}

		//Caption

		private string defaultCaption;

		public string DefaultCaption
		{
			get { return defaultCaption; }
		}

		//Question

		public bool AskQuestion(IWin32Window owner, string question)
		{
			return AskQuestion(owner, question, defaultCaption);
		}

		/// <summary>
		/// When GUIMode is not Normal, nothing is shown and the result is false, so callers treat a
		/// suppressed question as "No"; true comes only from the Yes button.
		/// </summary>
		public bool AskQuestion(IWin32Window owner, string question, string caption)
		{
			return ServiceManager.UIShell.GUIMode == GUIMode.Normal && 
				ShowMessageBox(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// Here the caption comes before the format string, unlike the two-string overload, where
		/// the question comes before the caption.
		/// </summary>
		public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args)
		{
			return AskQuestion(owner, string.Format(CultureInfo.CurrentCulture, format, args), caption);
		}

		public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
		{
			return AskQuestion(owner, defaultCaption, format, args);
		}

		public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
			return ShowCustomMessage(owner, message, caption, string.Empty, buttonTexts, defaultButton, cancelButton, icon);
		}

		/// <summary>
		/// The returned int is whatever CustomMessageForm.Show gives back, which ShowMessageBox
		/// reads as a zero-based index into buttonTexts.
		/// </summary>
		public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
			Size size = CalculateMessageSize(message, caption);
			bool showAgain;
			return ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, size, false, out showAgain);
		}

		/// <summary>
		/// ShowMessageInternal presets showAgain to true, and the form's out value then replaces
		/// it.
		/// </summary>
		public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon, bool displayShowAgainCheckBox, out bool showAgain)
		{
			Size size = CalculateMessageSize(message, caption);
			
			return ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, size, displayShowAgainCheckBox, out showAgain);
		}

		/// <summary>
		/// Only the top-level exception type is checked, so an OperationAbortedException is dropped
		/// silently, but one wrapped inside another exception is still shown.
		/// </summary>
		public void ShowError(IWin32Window owner, Exception ex)
		{
			if (!(ex is OperationAbortedException))
				ShowError(owner, ex.Message);
		}

		public void ShowError(IWin32Window owner, string message)
		{
			if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
				ShowMessageBox(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		public void ShowError(IWin32Window owner, string format, params object[] args)
		{
			ShowError(owner, string.Format(CultureInfo.CurrentCulture, format, args));
		}

		public void ShowMessage(IWin32Window owner, string message)
		{
			ShowMessage(owner, message, defaultCaption);
		}

		public void ShowMessage(IWin32Window owner, string message, string caption)
		{
			if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
				ShowMessageBox(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args)
		{
			ShowMessage(owner, string.Format(CultureInfo.CurrentCulture, format, args), caption);
		}

		public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
		{
			ShowMessage(owner, defaultCaption, format, args);
		}

		public void ShowWarning(IWin32Window owner, string message)
		{
			if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
				ShowMessageBox(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public void ShowWarning(IWin32Window owner, string format, params object[] args)
		{
			ShowWarning(owner, string.Format(CultureInfo.CurrentCulture, format, args));
		}

		/// <summary>
		/// Example: YesNo uses the labels {Yes, No} with default 0 and cancel 1; pressing No makes
		/// the form return 1, which the second switch turns into DialogResult.No.
		/// </summary>
		private DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			Size size = CalculateMessageSize(message, caption);
			string[] buttonTexts = MessageBoxButtonsOK;
			// -1 means no default or cancel button: AbortRetryIgnore keeps both at -1, and
			// YesNoCancel keeps the default at -1 with cancel set to 2.
			int defaultButton = -1;
			int cancelButton = -1;
			switch (buttons)
			{
				case MessageBoxButtons.AbortRetryIgnore:
					buttonTexts = MessageBoxButtonsAbortRetryIgnore;
					break;
				case MessageBoxButtons.OK:
					buttonTexts = MessageBoxButtonsOK;
					defaultButton = 0;
					cancelButton = 0;
					break;
				case MessageBoxButtons.OKCancel:
					buttonTexts = MessageBoxButtonsOKCancel;
					defaultButton = 0;
					cancelButton = 1;
					break;
				case MessageBoxButtons.RetryCancel:
					buttonTexts = MessageBoxButtonsRetryCancel;
					defaultButton = 0;
					cancelButton = 1;
					break;
				case MessageBoxButtons.YesNo:
					buttonTexts = MessageBoxButtonsYesNo;
					defaultButton = 0;
					cancelButton = 1;
					break;
				case MessageBoxButtons.YesNoCancel:
					buttonTexts = MessageBoxButtonsYesNoCancel;
					cancelButton = 2;
					break;
				default:
					// Any other button set throws before anything is shown.
					throw new NotSupportedException(buttons.ToString());
			}

			bool showAgain;
			// buttonTexts is never null here, so ShowMessageInternal always uses CustomMessageForm
			// and never enters modal mode for these calls.
			int result = ShowMessageInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, "", size, false, out showAgain);
			switch (buttons)
			{
				case MessageBoxButtons.AbortRetryIgnore:
					switch (result)
					{
						case 0:
							return DialogResult.Abort;
						case 1:
							return DialogResult.Retry;
						case 2:
							return DialogResult.Ignore;
					}
					break;
				// OK gives DialogResult.OK whatever index comes back, so closing the box in any
				// way counts as OK.
				case MessageBoxButtons.OK:
					return DialogResult.OK;
				case MessageBoxButtons.OKCancel:
					switch (result)
					{
						case 0:
							return DialogResult.OK;
						case 1:
							return DialogResult.Cancel;
					}
					break;
				case MessageBoxButtons.RetryCancel:
					switch (result)
					{
						case 0:
							return DialogResult.Retry;
						case 1:
							return DialogResult.Cancel;
					}
					break;
				case MessageBoxButtons.YesNo:
					switch (result)
					{
						case 0:
							return DialogResult.Yes;
						case 1:
							return DialogResult.No;
					}
					break;
				case MessageBoxButtons.YesNoCancel:
					switch (result)
					{
						case 0:
							return DialogResult.Yes;
						case 1:
							return DialogResult.No;
						case 2:
							return DialogResult.Cancel;
					}
					break;
			}
			//never should be here
			return DialogResult.OK;
		}

        /// <summary>
        /// The order of labels in each array must match the index mapping in ShowMessageBox, for
        /// example Abort=0, Retry=1, Ignore=2.
        /// </summary>
        private static string[] MessageBoxButtonsAbortRetryIgnore = new string[] { GlossaryRes.AbortButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreButton };
        private static string[] MessageBoxButtonsOK = new string[] { GlossaryRes.OkButton };
        private static string[] MessageBoxButtonsOKCancel = new string[] { GlossaryRes.OkButton, GlossaryRes.CancelButton };
        private static string[] MessageBoxButtonsRetryCancel = new string[] { GlossaryRes.RetryButton, GlossaryRes.CancelButton };
        private static string[] MessageBoxButtonsYesNo = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton };
        private static string[] MessageBoxButtonsYesNoCancel = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton };
        
        /// <summary>
        /// buttons means two things: with buttonTexts it is the default-button index, and without
        /// buttonTexts it is cast to MessageBoxButtons for MessageBox.Show.
        /// </summary>
        private int ShowMessageInternal(IWin32Window owner, string message, string caption, int buttons, int cancelButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword, Size messageSize, bool displayShowAgainCheckBox, out bool showAgain)
		{
			// Paths that never show a check box, including MessageBox.Show, leave showAgain at
			// true.
			showAgain = true;
			// A missing or handle-less owner is replaced by the shell's dialog owner, when that
			// service exists.
			if ((owner == null || owner.Handle == IntPtr.Zero) && ServiceManager.Windows != null)
				owner = ServiceManager.Windows.DialogOwner;

			int result;
			// Focus is saved before the box opens and restored in finally; if nothing had focus,
			// the owner's handle is used instead.
			IntPtr prevFocus = UnsafeNativeMethods.GetFocus();
			if (prevFocus == IntPtr.Zero && owner != null)
				prevFocus = owner.Handle;

			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			bool entered = false;
			if (windowService != null && buttonTexts == null)
			{
				windowService.EnterModalMode(IntPtr.Zero);
				entered = true;
			}
			try
			{
				// A null or empty caption becomes defaultCaption here, so every path shows a
				// caption.
				if (string.IsNullOrEmpty(caption))
					caption = defaultCaption;

				if (buttonTexts == null)
					result = (int)MessageBox.Show(owner, message, caption, (MessageBoxButtons)buttons, icon);
				else
					result = CustomMessageForm.Show(owner, message, caption, helpKeyword, buttonTexts, buttons, cancelButton, icon, messageSize, displayShowAgainCheckBox, out showAgain);
			}
			finally
			{
				// Because this runs in finally, modal mode is left and focus is restored even when
				// showing the box throws.
				if (entered)
					windowService.LeaveModalMode();
				UnsafeNativeMethods.SetFocus(prevFocus);
			}
			return result;
		}

		private static Size CalculateMessageSize(string message, string caption)
		{
			// Characters per line are found by dividing MaxMessageWidth by the average width of
			// "ABCDE"; if MaxMessageWidth is 400 and "ABCDE" is 40 px wide, each character is 8
			// px, so lines are rebuilt at 50 characters.
			int symWidth = CustomMessageForm.MaxMessageWidth / (CustomMessageForm.GetStringSize("ABCDE").Width / 5);
			message = MiscUtils.RebuildMessage(message, symWidth);
			Size messageSize = CustomMessageForm.GetStringSize(message);

			Size captionSize = CustomMessageForm.GetStringSize(caption);
			// The caption widens the box only when it is wider than the message but narrower than
			// MaxMessageWidth; 2 px is then added as a margin.
			if (captionSize.Width < CustomMessageForm.MaxMessageWidth && captionSize.Width > messageSize.Width)
				messageSize.Width = captionSize.Width;
			messageSize.Width += 2;
			return messageSize;
		}
	}
}
