using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.ErrorReport;
using Devart.Shell.Studio;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests
{
    /// Starts the program as Main does (EdAppShell on the Studio main window), runs the check once
    /// the main window is idle, closes the window and hands back what the check threw or the
    /// program reported.
    internal static class ShellRunner
    {
        // Each test run starts from a new install: its own machine registry (Mono reads
        // MONO_REGISTRY_PATH when first used) and config folder, and no user settings of the program.
        static ShellRunner()
        {
            string dir = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Vendor\ORM Model Designer", false);
        }

        public static void Run(Action<IMainForm> check)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                // Mono's WindowsFormsSynchronizationContext posts to a control of the first thread
                // that used it; each run has its own UI thread, so async completions go to this one.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new ThreadContext());
                // An error the program reports (error report or message) fails the run instead of
                // waiting for a click; a check that wants the dialogs sets ReportDelegate to null.
                UnhandledExceptionHelper.ReportDelegate = delegate(object sender, Exception ex, bool terminating, bool fatal, bool showMessage) { failure = failure ?? ex; };
                EdAppShell shell = new EdAppShell(new StudioInitParameters(EdProductInfo.Instance));
                EventHandler idle = null;
                idle = delegate
                {
                    Application.Idle -= idle;
                    IMainForm mainForm = (IMainForm)ServiceManager.GetService(typeof(IMainForm));
                    try { check(mainForm); }
                    catch (Exception ex) { failure = ex; }
                    // What the check left modified is discarded, so closing asks nothing.
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                    ((Form)mainForm).Close();
                };
                Application.Idle += idle;
                try { shell.Start(); }
                catch (Exception ex) { failure = failure ?? ex; }
                finally
                {
                    shell.Dispose();
                    UnhandledExceptionHelper.ReportDelegate = null;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not close");
            if (failure != null)
                throw new Exception("in the running program", failure);
        }
    }

    /// Runs the action in a window message of the main window, as a menu click runs its command:
    /// what it throws takes the program's error path (Application.ThreadException).
    internal sealed class WindowMessage : Control
    {
        private Action action;

        public static void Run(IMainForm mainForm, Action action)
        {
            WindowMessage control = new WindowMessage { action = action };
            ((Form)mainForm).Controls.Add(control);
            DateTime end = DateTime.Now.AddSeconds(30);
            while (control.action != null && DateTime.Now < end)
                Application.DoEvents();
            control.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Action run = action;
            action = null;
            if (run != null)
                run();
        }
    }

    internal sealed class ThreadContext : SynchronizationContext
    {
        private readonly Control control = new Control();

        public ThreadContext() { IntPtr handle = control.Handle; }
        public override void Post(SendOrPostCallback d, object state) { control.BeginInvoke(d, state); }
        public override void Send(SendOrPostCallback d, object state) { control.Invoke(d, state); }
        public override SynchronizationContext CreateCopy() { return this; }
    }

    [CollectionDefinition("Program", DisableParallelization = true)]
    public class ProgramCollection { }
}
