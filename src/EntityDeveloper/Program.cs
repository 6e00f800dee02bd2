using System;
using System.Windows.Forms;
using Devart.Shell.Studio;

namespace EntityDeveloper
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Must be called before the first window is created, or it throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            EdAppShell shell = new EdAppShell(new StudioInitParameters(EdProductInfo.Instance));
            // The shell is disposed even when Start throws.
            try
            {
                shell.Start();
            }
            finally
            {
                shell.Dispose();
            }
        }
    }
}
