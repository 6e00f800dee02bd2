using System;
using System.Diagnostics;
using System.Text;

namespace Devart.Shell.Utils
{
  // Opens a new message in the user's mail program (through a mailto: address). A mailto: message
  // cannot carry files, so the files to attach (filesPath: one path a line) are listed at its end.
  // Where no mail program can be started, the user is told so.
  public static class SendMail
  {
    public static void Send(string toAddress, string toName, string fromName, string subject, string noteText, string filesPath, IntPtr parentHandle)
    {
      string to = string.IsNullOrEmpty(toName) ? toAddress : toName + " <" + toAddress + ">";
      StringBuilder body = new StringBuilder(noteText);
      if (!string.IsNullOrEmpty(filesPath))
      {
        body.AppendLine().AppendLine().AppendLine(StringsRes.SendMailAttachFiles);
        foreach (string file in filesPath.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
          body.AppendLine(file);
      }
      if (!string.IsNullOrEmpty(fromName))
        body.AppendLine().Append(fromName);
      string uri = "mailto:" + Uri.EscapeDataString(to) + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty) +
        "&body=" + Escape(body.ToString());
      try
      {
        Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
        string message = string.Format(StringsRes.SendMailFailed, ex.Message, to);
        if (ServiceManager.Messages != null)
          ServiceManager.Messages.ShowError(null, message);
        else
          System.Windows.Forms.MessageBox.Show(message);
      }
    }

    // Uri.EscapeDataString refuses a string longer than 32766 characters (an error report's text
    // can be), so a long text is escaped in parts.
    private static string Escape(string text)
    {
      StringBuilder escaped = new StringBuilder();
      for (int start = 0; start < text.Length; start += 30000)
        escaped.Append(Uri.EscapeDataString(text.Substring(start, Math.Min(30000, text.Length - start))));
      return escaped.ToString();
    }
  }
}
