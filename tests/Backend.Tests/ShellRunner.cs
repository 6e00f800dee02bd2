using System;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Studio;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests
{
    /// Starts the program as Main does (EdAppShell on the Studio main window), runs the check once
    /// the main window is idle, closes the window and hands back what the check threw.
    internal static class ShellRunner
    {
        public static void Run(Action<IMainForm> check)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                EdAppShell shell = new EdAppShell(new StudioInitParameters(EdProductInfo.Instance));
                EventHandler idle = null;
                idle = delegate
                {
                    Application.Idle -= idle;
                    IMainForm mainForm = (IMainForm)ServiceManager.GetService(typeof(IMainForm));
                    try { check(mainForm); }
                    catch (Exception ex) { failure = ex; }
                    ((Form)mainForm).Close();
                };
                Application.Idle += idle;
                try { shell.Start(); }
                catch (Exception ex) { failure = failure ?? ex; }
                finally { shell.Dispose(); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not close");
            if (failure != null)
                throw new Exception("in the running program", failure);
        }
    }

    [CollectionDefinition("Program", DisableParallelization = true)]
    public class ProgramCollection { }
}
