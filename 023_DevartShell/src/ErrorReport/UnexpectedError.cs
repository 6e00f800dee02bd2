/*
 * Builds an unhandled-error report, saves it to a fixed file in the user's application data
 * folder, shows it in a dialog, and can mail the report or restart the application. The
 * constructor takes product info from the registered error handlers, has every handler append text
 * for each report category, and writes the file immediately. ShowReportForm builds the content
 * control, which also compresses the trace log. It then shows the dialog and calls
 * SendErrorReport, which may prepend the user's steps and comments before mailing the report with
 * the log attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Utils;
using System.Threading;
using Devart.Shell.Studio;
namespace Devart.Shell.ErrorReport
{
  /// <summary>
  /// Represents error containing all needed information.
  /// </summary>
  public sealed class UnexpectedError
  {
    private static readonly string reportFileName = "Devart Error Report.txt";
    /// <summary>
    /// Computed once per process, so every report overwrites the same file.
    /// </summary>
    private static readonly string reportFilePath = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), reportFileName);

    private string applicationName = string.Empty;
    private Exception exception;
    private object catcher;
    private bool terminating;
    private bool fatalError;
    private StringBuilder autoReportText;
    private IProductInfo productInfo;

    /// <summary>
    /// Set only by CreateErrorContentControl. SendErrorReport attaches nothing unless that method
    /// ran first, as it does inside ShowReportForm.
    /// </summary>
    private string compressedLog;

    /// <summary>
    /// Specifies whether the additional info form should be shown.
    /// </summary>
    public bool SpecifyAdditionalInfo = true;

    /// <summary>
    /// Makes a second ShowReportForm call return at once while one is in progress. It is cleared in
    /// that method's finally block, even if the dialog throws.
    /// </summary>
    private bool isShown = false;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="ex">Exception.</param>
    /// <param name="catcher">Catcher of exception.</param>
    public UnexpectedError(Exception ex, object catcher, bool terminating, bool fatalError)
    {
      IList<IErrorHandler> handlers = UnhandledExceptionHelper.ErrorHandlers;
      // Walks the handlers from last to first and keeps the first non-null product info, so a
      // handler later in the list takes priority over earlier ones.
      for (int i = handlers.Count - 1; i >= 0; i--)
        if ((productInfo = handlers[i].GetProductInfo(catcher, ex)) != null)
          break;
      // With no product info, the constructor throws the given exception itself. In that case no
      // report object or file is created.
      if (productInfo == null)
        throw ex;

      this.exception = ex;
      this.catcher = catcher;
      this.terminating = terminating;
      this.fatalError = fatalError;

      // The report is built and saved before any dialog appears, so the file exists even if the
      // form is never shown.
      autoReportText = this.GenerateReport();
      ReWriteFile(reportFilePath, autoReportText);
    }

    /// <summary>
    /// Path of the report file.
    /// </summary>
    public string ReportFilePath
    {
      get
      {
        return reportFilePath;
      }
    }

    /// <summary>
    /// CreateErrorContentControl.
    /// </summary>
    /// <returns>new ErrorContentControl.</returns>
    public Control CreateErrorContentControl()
    {
      ErrorContentControl errorContentControl = new ErrorContentControl();
      // Each call compresses the trace log again and replaces the stored attachment path.
      compressedLog = this.GetAttachment();
      // With an attachment, the control lists two paths, one per line: the report file and the
      // compressed log.
      if (!string.IsNullOrEmpty(compressedLog))
        errorContentControl.Initialize(autoReportText.ToString(),
          reportFilePath + Environment.NewLine + compressedLog);
      else
        errorContentControl.Initialize(autoReportText.ToString(), reportFilePath);
      return errorContentControl;
    }

    /// <summary>
    /// Sends given error information to the server.
    /// </summary>
    /// <remarks>
    /// Method sends the given information by e-mail
    /// to the product's support address.
    /// </remarks>
    public void SendErrorReport()
    {
      bool cancelReport = true;
      string reportStepText = string.Empty;

      bool specifyInfo = false;

      cancelReport = false;

      // The form is always created but shown only when SpecifyAdditionalInfo is true. Otherwise no
      // question is asked and the report goes straight to mailing.
      AdditionalInfoForm infoForm = new AdditionalInfoForm();

      if (SpecifyAdditionalInfo)
      {
        if (infoForm.ShowDialog() == DialogResult.Yes)
          specifyInfo = true;
        else
        {
          // Declining to add details asks for confirmation, using the message service if it is
          // loaded and a plain message box otherwise. Answering no cancels the whole report.
          if (ServiceManager.IsServiceLoaded(typeof(IMessageService)))
            cancelReport = !ServiceManager.Messages.AskQuestion(null, StringsRes.AdditionalCancel);
          else
            cancelReport = DialogResult.No ==
              MessageBox.Show(StringsRes.AdditionalCancel,
              Application.SafeTopLevelCaptionFormat, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
      }

      if (!cancelReport && specifyInfo)
      {
        // Steps and comments are each added only when non-empty, so either one can appear alone.
        if (infoForm.Steps.Length > 0)
          reportStepText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
            ShellSR.ErrorReport_StepsToReproduce,
            Environment.NewLine, infoForm.Steps);
        if (infoForm.Comments.Length > 0)
          reportStepText += string.Format(System.Globalization.CultureInfo.CurrentCulture,
            ShellSR.ErrorReport_UserComments,
            Environment.NewLine, infoForm.Comments);
      }

      if (reportStepText != string.Empty)
      {
        // Prepends the user text followed by three line breaks, then rewrites the file to match.
        // The builder is changed in place, so every call that has user text adds another block at
        // the front.
        autoReportText.Insert(0,
          string.Format(
          System.Globalization.CultureInfo.CurrentCulture,
          "{0}{1}{1}{1}",
          reportStepText,
          Environment.NewLine));
        ReWriteFile(reportFilePath, autoReportText);
      }

      if (!cancelReport)
      {
        // Mail fields come from the product info chosen in the constructor. filesPath is null when
        // no log was compressed.
        string mailToAddress = productInfo.GetString(ProductInfoString.SupportEmail);
        string mailToName = string.Format(System.Globalization.CultureInfo.CurrentCulture,
          ShellSR.ErrorReport_MailToName, productInfo.GetString(ProductInfoString.Company));
        string mailFromName = string.Format(System.Globalization.CultureInfo.CurrentCulture,
          ShellSR.ErrorReport_MailFromName, productInfo.GetString(ProductInfoString.Product));
        string mailSubject = string.Format(System.Globalization.CultureInfo.CurrentCulture,
          ShellSR.ErrorReport_MailSubject, productInfo.GetString(ProductInfoString.Product));
        string mailNoteText = autoReportText.ToString();
        string filesPath = compressedLog;
        SendMail.Send(mailToAddress, mailToName, mailFromName, mailSubject, mailNoteText, filesPath, IntPtr.Zero);
      }
    }

    /// <summary>
    /// Shows report form.
    /// </summary>
    public void ShowReportForm()
    {
      if (isShown)
        return;

      isShown = true;

      try
      {
        ErrorReportContentsForm contentsForm = new ErrorReportContentsForm(this.CreateErrorContentControl());

        ErrorReportForm reportForm = new ErrorReportForm(
          applicationName,
          productInfo.GetString(ProductInfoString.Product),
          contentsForm, terminating, fatalError,
          productInfo.GetImage(ProductImage.Icon));

        reportForm.Icon = ServiceManager.Shell.ProductInfo.Icon;

        // The dialog runs on the calling thread only when the main window has a handle. Otherwise
        // a new thread shows it while this thread processes messages every 50 ms until that thread
        // ends.
        bool safeThread = ServiceManager.MainWindow != null && ServiceManager.MainWindow.Handle != IntPtr.Zero;
        DialogResult res = DialogResult.None;
        if (safeThread)
          res = reportForm.ShowDialog();
        else
        {
          // res is captured by the anonymous method and read below, after the thread has stopped.
          Thread thread = new Thread(new ThreadStart(delegate
          {
            res = reportForm.ShowDialog();
          }));
          thread.Start();
          while (thread.IsAlive)
          {
            Thread.Sleep(50);
            Application.DoEvents();
          }
        }

        if (res == DialogResult.Yes)
        {
          // The dialog's choice replaces SpecifyAdditionalInfo before sending, overriding any
          // value a caller set.
          SpecifyAdditionalInfo = reportForm.ShowAdditional;
          this.SendErrorReport();
        }
        if (reportForm.NeedRestart)
        {
          // Closes the tracer and starts a new instance. When the error is not terminating, the
          // current process is then ended at once with exit code 0.
          Tracer.Close();
          AppRestart();
          if (!terminating)
            UnsafeNativeMethods.TerminateProcess(UnsafeNativeMethods.GetCurrentProcess(), 0);
        }
      }
      finally
      {
        isShown = false;
      }
    }

    /// <summary>
    /// Restart the application.
    /// </summary>
    private static void AppRestart()
    {
      string commandLine = Environment.CommandLine;

      // Skips past the program path: a quoted path ends at the closing quote, an unquoted one at
      // the first space. For "a b.exe" /s the closing quote is at 8, so the arguments are " /s"
      // with a leading space. For app.exe /s the space is at 7, giving "/s". With no space, or no
      // closing quote, IndexOf returns -1, index becomes 0 and no arguments are passed.
      int index = (commandLine.StartsWith("\"")
        ? commandLine.IndexOf('"', 1) : commandLine.IndexOf(' ')) + 1;
      string arguments = index > 0 ? commandLine.Substring(index) : string.Empty;

      Process process = new Process();
      ProcessStartInfo psi = new ProcessStartInfo(Application.ExecutablePath, arguments);
      process.StartInfo = psi;
      process.Start();
    }

    /// <summary>
    /// Generate error report.
    /// </summary>
    /// <returns>Error report text.</returns>
    private StringBuilder GenerateReport()
    {
      // Sections follow this fixed category order. Within each category, every handler appends in
      // list order, the reverse of the order the constructor searches.
      StringBuilder text = new StringBuilder();
      this.AddErrorReportText(text, ErrorReportInfoType.Steps);
      this.AddErrorReportText(text, ErrorReportInfoType.Application);
      this.AddErrorReportText(text, ErrorReportInfoType.Assemblies);
      this.AddErrorReportText(text, ErrorReportInfoType.OS);
      this.AddErrorReportText(text, ErrorReportInfoType.Exception);
      this.AddErrorReportText(text, ErrorReportInfoType.Hierarchy);
      this.AddErrorReportText(text, ErrorReportInfoType.Processes);
      this.AddErrorReportText(text, ErrorReportInfoType.CatcherInfo);
      return text;
    }

    private void AddErrorReportText(StringBuilder text, ErrorReportInfoType category)
    {
      foreach (IErrorHandler handler in UnhandledExceptionHelper.ErrorHandlers)
        handler.AddErrorReportText(category, text, catcher, exception, productInfo);
    }

    private void ReWriteFile(string filePath, StringBuilder reportText)
    {
      try
      {
        // An existing file is made writable and deleted first. If an IOException occurs here, it
        // is traced and the write below is still attempted.
        if (File.Exists(filePath))
        {
          FileAttributes attributes = File.GetAttributes(filePath);
          if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          {
            attributes &= ~FileAttributes.ReadOnly;
            File.SetAttributes(filePath, attributes);
          }
          File.Delete(filePath);
        }
      }
      catch (IOException ex)
      {
        UnhandledExceptionHelper.TraceException(this, ex);
      }
      try
      {
        // Opens the file to overwrite, not append. Only IOException is caught in either step;
        // other exception types reach the caller, which includes the constructor.
        using (TextWriter writer = new StreamWriter(filePath, false))
        {
          writer.Write(reportText);
        }
      }
      catch (IOException ex)
      {
        UnhandledExceptionHelper.TraceException(this, ex);
      }
    }

    private string GetAttachment()
    {
      TraceLevel traceLevel = (TraceLevel)ServiceManager.Options.GetValue(
        OptionGroups.Shell, Options.TraceLevel);
      // With tracing off, nothing is attached. Otherwise an existing log is compressed beside
      // itself with .gz appended, for example app.log to app.log.gz.
      if (traceLevel == TraceLevel.Off)
        return null;
      else if (File.Exists(Tracer.LogFilePath))
      {
        string logTempZipPath = Tracer.LogFilePath + ".gz";
        FileUtils.CompressFile(Tracer.LogFilePath, logTempZipPath);
        return logTempZipPath;
      }
      else
        return null;
    }
  }
}
