using System;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using Devart.Data.Salesforce;
using System.Text;

namespace DemoCenter
{
    public static class UIUtils
    {
        public static void ShowInfo(string message)
        {
            MessageBox.Show(Application.Current.MainWindow, message, Application.Current.MainWindow.Title,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        public static void ShowWarning(string message)
        {
            MessageBox.Show(Application.Current.MainWindow, message, Application.Current.MainWindow.Title,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        public static void ShowError(string message)
        {
            MessageBox.Show(Application.Current.MainWindow, message, Application.Current.MainWindow.Title,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Runs the action on the calling thread under a wait cursor and returns its elapsed
        /// milliseconds, or -1 after showing the error; exceptions from the action are not
        /// rethrown.
        /// </summary>
        public static long InvokeAction(Action a)
        {
            Stopwatch stopwatch = new Stopwatch();
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            try
            {
                stopwatch.Start();
                try { a(); }
                finally { stopwatch.Stop(); }
                Application.Current.MainWindow.Cursor = Cursors.Arrow;
                return stopwatch.ElapsedMilliseconds;
            }
            catch (Exception ex)
            {
                // The cursor is restored here as well because there is no outer finally.
                Application.Current.MainWindow.Cursor = Cursors.Arrow;
                StringBuilder sb = new StringBuilder();
                TraceException(ex, sb);
                UIUtils.ShowError(sb.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Appends the message, then each non-empty service error, then recurses into the inner
        /// exception, so the outermost message comes first.
        /// </summary>
        private static void TraceException(Exception ex, StringBuilder text)
        {
            text.AppendLine(ex.Message);
            SalesforceException sex = ex as SalesforceException;
            if (sex != null && sex.Errors != null)
            {
                foreach (SalesforceError error in sex.Errors)
                {
                    if (!string.IsNullOrEmpty(error.Message))
                        text.AppendLine(error.Message);
                }
            }
            if (ex.InnerException != null)
                TraceException(ex.InnerException, text);
        }
    }
}
