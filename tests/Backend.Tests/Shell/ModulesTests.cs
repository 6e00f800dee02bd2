using System;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.ErrorReport;
using Devart.Shell.Studio;
using EntityDeveloper;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class ModulesTests
    {
        private static readonly Guid HelpModuleId = new Guid("2C4783A1-9CD5-47D8-BDE6-F36E537381D4");

        [Fact]
        public void Start_LoadsRegisteredModules_HelpCommandsFallBackWithoutHelp2()
        {
            ShellRunner.Run(mainForm =>
            {
                IModuleManager modules = ServiceManager.Modules;
                Assert.True(modules.IsModuleLoaded(typeof(ShellBase).GUID));
                Assert.True(modules.IsModuleLoaded(HelpModuleId));
                Assert.NotNull(ServiceManager.Help);
                Assert.NotNull(ServiceManager.Commands.FindCommand("ShowContents", "Help"));
                // No Help 2 and no help file: the module's handler says the documentation is not there.
                string warning = null;
                // Set up before invoking the command, because the message box is modal and the
                // command returns only once it closes.
                OnShown(f => f.GetType().Name == "CustomMessageForm", f => warning = Texts(f));
                ServiceManager.Commands.InvokeCommand("ShowContents", "Help", null);
                Assert.Contains("not available", warning);
            });
        }

        [Fact]
        public void ModuleWithMissingClass_IsReported_OthersStayLoaded()
        {
            Guid badId = Guid.NewGuid();
            // A module entry, under the product's registry root, whose class does not exist.
            string key = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot + @"Modules\" + badId.ToString("B");
            using (RegistryKey module = Registry.LocalMachine.CreateSubKey(key))
            {
                // The key's default value is the module name, which the report must show.
                module.SetValue(null, "Broken");
                module.SetValue("Assembly", "Devart.Shell");
                module.SetValue("Class", "Devart.Shell.NoSuchModule");
            }
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    string report = null;
                    OnShown(f => f is ModuleLoadingErrorForm, f => report = Texts(f));
                    // A failed load returns null and shows the report instead of throwing.
                    Assert.Null(ServiceManager.Modules.LoadModule(badId));
                    Assert.Contains("Broken", report);
                    Assert.Contains("NoSuchModule", report);
                    Assert.True(ServiceManager.Modules.IsModuleLoaded(HelpModuleId));
                });
            }
            finally
            {
                // Passing false means no exception is thrown if the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void UIThreadException_ReachesErrorReport_MailSaysItCannotSend()
        {
            ShellRunner.Run(mainForm =>
            {
                // Cleared so that a delegate set by another test in this process does not take the
                // report, leaving it to the forms.
                UnhandledExceptionHelper.ReportDelegate = null;
                string header = null, mailMessage = null;
                OnShown(f => f is ErrorReportForm, f => { header = Texts(f); f.DialogResult = DialogResult.Yes; });
                OnShown(f => f is AdditionalInfoForm, f => f.DialogResult = DialogResult.Yes);
                OnShown(f => f.GetType().Name == "CustomMessageForm", f => mailMessage = Texts(f));
                Control failing = new FailingControl();
                ((Form)mainForm).Controls.Add(failing);
                DateTime end = DateTime.Now.AddSeconds(30);
                // Pumps messages for up to 30 s until the mail message box has been read.
                while (mailMessage == null && DateTime.Now < end)
                    Application.DoEvents();
                failing.Dispose();

                Assert.Contains("ORM Model Designer has encountered a problem", header);
                string report = File.ReadAllText(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Devart Error Report.txt"));
                Assert.Contains("Application: ORM Model Designer", report);
                Assert.Contains("is not registered", report);
                Assert.Contains("could not be opened in a mail program", mailMessage);
            });
        }

        [Fact]
        public void About_ShowsProductVersionAndLicenceState()
        {
            ShellRunner.Run(mainForm =>
            {
                string about = null;
                bool licenceLine = false;
                // The licence label is private, so reflection reads its Visible state while the
                // form is open.
                OnShown(f => f is AboutForm, f => { about = Texts(f); licenceLine = ((Control)typeof(AboutForm).GetField("lbLaysense", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Visible; });
                ServiceManager.Commands.InvokeCommand("About", "Standard", null);
                Version version = EdProductInfo.Instance.Version;
                Assert.Contains("About ORM Model Designer", about);
                Assert.Contains(string.Format("Version: {0}.{1}.{2}", version.Major, version.Minor, version.Build), about);
                // Not licensed: the licence line shows (its text is named by a hidden resource name).
                Assert.True(licenceLine);
            });
        }

        [Fact]
        public void Splash_ShowsAtStart_HiddenOnceMainWindowRuns()
        {
            bool shown = false;
            ServiceCreatedEventHandler seen = delegate
            {
                SplashForm splash = Application.OpenForms.OfType<SplashForm>().FirstOrDefault();
                // Records whether the splash was ever visible, with its image, while services were
                // being created.
                shown |= splash != null && splash.Visible && splash.BackgroundImage != null;
            };
            ServiceManager.ServiceCreated += seen;
            try
            {
                ShellRunner.Run(mainForm => Assert.Empty(Application.OpenForms.OfType<SplashForm>()));
            }
            finally
            {
                // Removed so that the static event does not call into later runs.
                ServiceManager.ServiceCreated -= seen;
            }
            Assert.True(shown);
        }

        /// Its first paint fails in the shell's code (an unregistered module is asked for).
        private sealed class FailingControl : Control
        {
            private bool failed;

            protected override void OnPaint(PaintEventArgs e)
            {
                // The assignment sets the flag, so only the first paint fails and later repaints
                // do not raise again.
                if (!failed && (failed = true))
                    ServiceManager.Modules.GetModuleInfo(Guid.Empty);
            }
        }

        /// Once a form that matches is shown, hands it to act and closes it (unless act set its
        /// DialogResult).
        private static void OnShown(Func<Form, bool> match, Action<Form> act)
        {
            // Polls every 50 ms on the UI thread. The first match disposes the timer, so only one
            // form is handled.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null)
                    return;
                timer.Dispose();
                act(form);
                // A DialogResult set by act already closes the form.
                if (form.DialogResult == DialogResult.None)
                    form.Close();
            };
            timer.Start();
        }

        private static string Texts(Control control)
        {
            // Writes each control's text on its own line, followed by its children's text, depth
            // first.
            StringBuilder text = new StringBuilder(control.Text).AppendLine();
            foreach (Control child in control.Controls)
                text.Append(Texts(child));
            return text.ToString();
        }
    }
}
