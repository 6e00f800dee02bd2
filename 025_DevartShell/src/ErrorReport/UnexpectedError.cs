/*
 * Builds a report for an exception, saves it as a text file in the user's application data folder,
 * shows it in a dialog, and can mail it with a compressed trace log or restart the application.
 * The constructor takes the product info from the registered error handlers, lets every handler
 * add text for each report category, and saves the result. ShowReportForm drives the rest: it
 * builds the content control, which also compresses the log, and on Yes calls SendErrorReport,
 * which may put user-entered details first, rewrite the file and send mail. The shared
 * autoReportText builder and compressedLog link these steps, so the log is attached only if
 * CreateErrorContentControl ran before sending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.CommonRes;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using System.Diagnostics;
using System.Threading;
using Devart.Common;

namespace Devart.Shell.ErrorReport {

	public sealed class UnexpectedError {

		private static readonly string reportFileName = "Devart Error Report.txt";
		private static readonly string reportFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), reportFileName);

		private string applicationName = string.Empty;
		private Exception exception;
		private object catcher;
		private bool terminating;
		private bool fatalError;
		public bool SpecifyAdditionalInfo = true;
		private StringBuilder autoReportText;
		private IProductInfo productInfo;
		private string compressedLog;
		private bool isShown;

		public UnexpectedError(Exception ex, object catcher, bool terminating, bool fatalError) {
			IList<IErrorHandler> handlers = UnhandledExceptionHelper.ErrorHandlers;
			// Handlers are asked from last to first, and the first non-null answer wins, so
			// handlers registered later take precedence; if none answers, the exception is thrown
			// again.
			for (int i = handlers.Count - 1; i >= 0; i--)
				if (null != (productInfo = handlers[i].GetProductInfo(catcher, ex)))
					break;
			if (null == productInfo)
				throw ex;

			this.exception = ex;
			this.catcher = catcher;
			this.terminating = terminating;
			this.fatalError = fatalError;
			// The report is built and saved before any form is shown, so the file exists even if
			// the dialog never appears.
			autoReportText = GenerateReport();
			ReWriteFile(reportFilePath, autoReportText);
		}

		public string ReportFilePath {
			get { return reportFilePath; }
		}

		public Control CreateErrorContentControl() {
			ErrorContentControl content = new ErrorContentControl();
			compressedLog = GetAttachment();
			if (!string.IsNullOrEmpty(compressedLog))
				content.Initialize(autoReportText.ToString(), reportFilePath + Environment.NewLine + compressedLog);
			else
				content.Initialize(autoReportText.ToString(), reportFilePath);
			return content;
		}

		public void SendErrorReport() {
			// When SpecifyAdditionalInfo is false no dialog is shown, sending is not cancelled and
			// the report goes without extra text.
			bool cancelSend = true;
			string additionalInformationText = string.Empty;
			bool showCreation = false;
			cancelSend = false;
			AdditionalInfoForm info = new AdditionalInfoForm();
			if (SpecifyAdditionalInfo) {
				// Yes means the user entered details; any other result asks a follow-up question,
				// through the message service when it is loaded or else a plain message box, and
				// that answer decides whether sending is cancelled.
				if (info.ShowDialog() == DialogResult.Yes)
					showCreation = true;
				else if (ServiceManager.IsServiceLoaded(typeof(IMessageService)))
					cancelSend = !ServiceManager.Messages.AskQuestion(null, StringsRes.AdditionalCancel);
				else
					cancelSend = DialogResult.No == MessageBox.Show(StringsRes.AdditionalCancel, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			}
			if (!cancelSend && showCreation) {
				if (info.Steps.Length > 0)
					additionalInformationText = string.Format(CultureInfo.CurrentCulture, ShellSR.ErrorReport_StepsToReproduce, Environment.NewLine, info.Steps);
				if (info.Comments.Length > 0)
					additionalInformationText = additionalInformationText + string.Format(CultureInfo.CurrentCulture, ShellSR.ErrorReport_UserComments, Environment.NewLine, info.Comments);
			}
			if (additionalInformationText != string.Empty) {
				// The user text is inserted at index 0 with three line breaks after it, so it
				// heads both the saved file and the mailed body.
				autoReportText.Insert(0, string.Format(CultureInfo.CurrentCulture, "{0}{1}{1}{1}", additionalInformationText, Environment.NewLine));
				ReWriteFile(reportFilePath, autoReportText);
			}
			if (!cancelSend) {
				string mailTo = productInfo.GetString(ProductInfoString.ErrorReportMail);
				string mailToName = string.Format(CultureInfo.CurrentCulture, ShellSR.ErrorReport_MailToName, productInfo.GetString(ProductInfoString.Vendor));
				string mailFromName = string.Format(CultureInfo.CurrentCulture, ShellSR.ErrorReport_MailFromName, productInfo.GetString(ProductInfoString.Title));
				string mailSubject = string.Format(CultureInfo.CurrentCulture, ShellSR.ErrorReport_MailSubject, productInfo.GetString(ProductInfoString.Title));
				string mailerReportFile = autoReportText.ToString();
				// This is null unless CreateErrorContentControl ran while tracing was on and a log
				// file existed.
				string mailerLogFile = compressedLog;
				SendMail.Send(mailTo, mailToName, mailFromName, mailSubject, mailerReportFile, mailerLogFile, IntPtr.Zero);
			}
		}

		public void ShowReportForm() {
			// The flag blocks a second report form while one is open; the finally block clears it
			// so a later error can show the form again.
			if(isShown)
				return;
			isShown = true;
			try {
				ErrorReportContentsForm contentsForm = new ErrorReportContentsForm(CreateErrorContentControl());
				ErrorReportForm reportForm = new ErrorReportForm(applicationName, productInfo.GetString(ProductInfoString.Title), contentsForm, terminating, fatalError, productInfo.GetImage(ProductImage.ErrorReport));
				reportForm.Icon = ServiceManager.Shell.ProductInfo.Icon;
				// With a live main window the dialog runs on this thread; otherwise it runs on a
				// new thread while this thread pumps messages every 50 ms until that thread ends.
				bool useMainWindowAsOwner = (ServiceManager.MainWindow != null) && (ServiceManager.MainWindow.Handle != IntPtr.Zero);
				DialogResult res = DialogResult.None;
				if (useMainWindowAsOwner)
					res = reportForm.ShowDialog();
				else {
					Thread thread = new Thread(() => {
						res = reportForm.ShowDialog();
					});
					thread.Start();
					while (thread.IsAlive) {
						Thread.Sleep(50);
						Application.DoEvents();
					}
				}
				if (res == DialogResult.Yes) {
					SpecifyAdditionalInfo = reportForm.ShowAdditional;
					SendErrorReport();
				}
				if (reportForm.NeedRestart) {
					Tracer.Close();
					AppRestart();
					// When the app is not already terminating, the current process is killed after
					// the new instance starts.
					if (!terminating)
						UnsafeNativeMethods.TerminateProcess(UnsafeNativeMethods.GetCurrentProcess(), 0);
				}
			}
			finally {
				isShown = false;
			}
		}

		private static void AppRestart() {
			string command = Environment.CommandLine;

			// Skips the executable part of the command line. Quoted "x.exe" -a b: the closing
			// quote's index plus one leaves " -a b". Unquoted x.exe -a: space index 5 plus one
			// gives "-a". With no space, -1 plus one gives 0 and empty arguments.
			int argsIndex = (command.StartsWith("\"") ? command.IndexOf('"', 1) : command.IndexOf(' ')) + 1;
			string args = argsIndex > 0 ? command.Substring(argsIndex) : string.Empty;
			new Process() { StartInfo = new ProcessStartInfo(Application.ExecutablePath, args) }.Start();
		}

		private StringBuilder GenerateReport() {
			StringBuilder reportText = new StringBuilder();

			// Categories are filled in this fixed order, and each one takes text from all handlers
			// in registration order.
			AddErrorReportText(reportText, ErrorReportInfoType.PrimaryProduct);
			AddErrorReportText(reportText, ErrorReportInfoType.System);
			AddErrorReportText(reportText, ErrorReportInfoType.Version);
			AddErrorReportText(reportText, ErrorReportInfoType.LoadedPackages);
			AddErrorReportText(reportText, ErrorReportInfoType.Documents);
			AddErrorReportText(reportText, ErrorReportInfoType.Project);
			AddErrorReportText(reportText, ErrorReportInfoType.Files);
			AddErrorReportText(reportText, ErrorReportInfoType.RecentException);
			return reportText;
		}

		private void AddErrorReportText(StringBuilder text, ErrorReportInfoType category) {
			foreach (IErrorHandler handler in UnhandledExceptionHelper.ErrorHandlers)
				handler.AddErrorReportText(category, text, catcher, exception, productInfo);
		}

		/// <summary>
		/// Any old file is deleted, after clearing its read-only flag, and then written fresh;
		/// IOException is only traced, but other exceptions such as UnauthorizedAccessException
		/// propagate.
		/// </summary>
		private void ReWriteFile(string filePath, StringBuilder reportText) {
			try {
				if (File.Exists(filePath)) {
					FileAttributes attributes = File.GetAttributes(filePath);
					if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
						attributes &= ~FileAttributes.ReadOnly;
						File.SetAttributes(filePath, attributes);
					}
					File.Delete(filePath);
				}
			}
			catch (IOException e) {
				UnhandledExceptionHelper.TraceException(this, e);
			}
			try {
				using (TextWriter errorWriter = new StreamWriter(filePath, false))
					errorWriter.Write(reportText);
			}
			catch (IOException e) {
				UnhandledExceptionHelper.TraceException(this, e);
			}
		}
		
		private string GetAttachment() {
			object val = ServiceManager.Options.GetValue("Shell", "TraceLevel");
			// The stored option is cast straight to TraceLevel; when it is Off, no log is
			// attached.
			TraceLevel level = (TraceLevel)val;
			if (level == TraceLevel.Off)
				return null;
			if (File.Exists(Tracer.LogFilePath)) {
				// The existing log is compressed next to itself with ".gz" appended, and that path
				// is returned.
				string compFile = Tracer.LogFilePath + ".gz";
				FileUtils.CompressFile(Tracer.LogFilePath, compFile);
				return compFile;
			}
			return null;
		}
	}
}
