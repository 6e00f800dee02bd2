using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Studio;
using DevExpress.XtraBars;
using EntityDeveloper;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests.Shell
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, so these never run alongside other
    /// tests that start the program.
    /// </summary>
    [Collection("Program")]
    public class ServicesTests
    {
        // Runs act on the first visible open form that matches, once it is up (modal loops raise Idle too).
        private static EventHandler WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            EventHandler idle = null;
            idle = delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null)
                    return;
                // This handler is removed before act runs. Act may open a modal loop whose Idle
                // events would otherwise run this handler again on the same form.
                Application.Idle -= idle;
                act(form);
            };
            Application.Idle += idle;
            // The handler is returned so the caller can unsubscribe it if no matching form ever
            // shows.
            return idle;
        }

        private static bool IsMessageBox(Form form) { return form.GetType().Name == "CustomMessageForm"; }

        private static void Click(Form form, string text)
        {
            // Button texts carry '&' for mnemonics, so "&Yes" matches "Yes". Single throws if no
            // button matches or if several do.
            form.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        private static string MessageText(Form form)
        {
            // The message is the only TextBox inside the box's panels.
            return form.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<TextBox>()).Single().Text;
        }

        [Fact]
        public void MessageBox_ReturnsPressedButton()
        {
            ShellRunner.Run(mainForm =>
            {
                string shown = null;
                // This has to be registered before AskQuestion, because that call blocks in the
                // box's modal loop until a button is pressed.
                WhenShown(IsMessageBox, form => { shown = MessageText(form); Click(form, "Yes"); });
                Assert.True(ServiceManager.Messages.AskQuestion(mainForm, "Go on?"));
                Assert.Equal("Go on?", shown);
            });
        }

        [Fact]
        public void VisualStyle_OptionChange_RaisesStyleChanged_ControlsFollow()
        {
            ShellRunner.Run(mainForm =>
            {
                IVisualStyleService styles = ServiceManager.VisualStyle;
                object old = ServiceManager.Options.GetValue("Shell", "VisualStyle");
                int raised = 0;
                styles.StyleChanged += delegate { raised++; };
                try
                {
                    ServiceManager.Options.SetValue("Shell", "VisualStyle", VisualStyle.Office2007Black);
                    // One option change raises StyleChanged once.
                    Assert.Equal(1, raised);
                    Assert.Equal(VisualStyle.Office2007Black, styles.Style);
                    Assert.Equal("Skin", ((BarManager)mainForm.BarManager).Controller.PaintStyleName);
                    var docking = (Crownwood.DotNetMagic.Docking.DockingManager)((IStudioWindowService)ServiceManager.Windows).DockingManager;
                    Assert.Equal(Crownwood.DotNetMagic.Common.VisualStyle.Office2007Black, docking.Style);
                }
                finally { ServiceManager.Options.SetValue("Shell", "VisualStyle", old); }
                // Restoring the old value in finally raised StyleChanged a second time.
                Assert.Equal(2, raised);
                Assert.NotEqual("Skin", ((BarManager)mainForm.BarManager).Controller.PaintStyleName);
            });
        }

        private sealed class Navigable : INavigable
        {
            private readonly string root;
            public Navigable(string root) { this.root = root; }
            public bool IsPathSupported(NavigationPath path) { return path.Parts[0] == root; }
        }

        [Fact]
        public void Navigation_GivesTheNavigablesOfAPath_InRegistrationOrder()
        {
            ShellRunner.Run(mainForm =>
            {
                INavigationService navigation = ServiceManager.GetService<INavigationService>();
                Navigable model = new Navigable("Model"), model2 = new Navigable("Model"), db = new Navigable("Database");
                navigation.RegisterNavigable(model);
                navigation.RegisterNavigable(db);
                navigation.RegisterNavigable(model2);
                IList<INavigable> found = navigation.GetNavigables(new NavigationPath("Model/Entities/Customer"));
                Assert.Equal(new INavigable[] { model, model2 }, found);
                // The returned list belongs to the caller. Clearing it leaves db registered for
                // the next query.
                found.Clear();
                // With a leading slash the first part is still "Database".
                Assert.Equal(new INavigable[] { db }, navigation.GetNavigables(new NavigationPath("/Database/Tables")));
            });
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped so the update
            // server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Starts the program with the update service at url, runs "Check for Updates" and hands the
        // wait dialog to onWait and the next dialog to act; none may be open once the check is done.
        private static void CheckUpdates(string url, Action<Form> onWait, Action<Form> act)
        {
            string root = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot;
            // Written before the program starts, so the update service uses this URL.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(root + @"Options\Update"))
                key.SetValue("UpdateServiceUrl", url);
            ShellRunner.Run(mainForm =>
            {
                EventHandler wait = WhenShown(f => f is WaitControlDialog, onWait);
                // This excludes the main form and the wait dialog, so it catches the dialog that
                // reports the result.
                EventHandler next = WhenShown(f => f != mainForm && !(f is WaitControlDialog), act);
                try
                {
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("CheckUpdates", "Standard", null));
                    Stopwatch time = Stopwatch.StartNew();
                    // Polls for up to 30 seconds, pumping messages so the async check and its
                    // dialogs can proceed.
                    while (ServiceManager.GetService<IAsyncOperationService>().IsRunning("CheckUpdates") && time.Elapsed.TotalSeconds < 30)
                        Application.DoEvents();
                    Assert.False(ServiceManager.GetService<IAsyncOperationService>().IsRunning("CheckUpdates"));
                    // Only the main form may still be visible.
                    Assert.Single(Application.OpenForms.Cast<Form>(), f => f.Visible);
                }
                finally { Application.Idle -= wait; Application.Idle -= next; }
            });
        }

        private static string ServeUpdate(string version, StringWriter log, Action<string> check)
        {
            string folder = Path.Combine(Path.GetTempPath(), "b6-updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The info file lists the installer name and the version the server offers.
            File.WriteAllText(Path.Combine(folder, "info.txt"), "Name=Setup.exe\nVersion=" + version + "\n");
            // The file is 1234 bytes. The size label is only checked for "234", so any digit
            // grouping passes.
            File.WriteAllBytes(Path.Combine(folder, "Setup.exe"), new byte[1234]);
            // The server is disposed before the folder is deleted. The log is read after both.
            using (UpdateServer.Server server = new UpdateServer.Server(FreePort(), folder, log))
                check(server.Url);
            Directory.Delete(folder, true);
            return log.ToString();
        }

        [Fact]
        public void CheckUpdates_NewerVersion_OpensUpdateForm_AsUnlicensed()
        {
            string version = null, size = null;
            string log = ServeUpdate("99.1.2", new StringWriter(), url => CheckUpdates(url, f => { }, form =>
            {
                version = form.Controls.Find("lbVersion", true).Single().Text;
                size = form.Controls.Find("lbSize", true).Single().Text;
                form.Controls.Find("btCancel", true).OfType<Button>().Single().PerformClick();
            }));
            Assert.Equal("99.1.2", version);
            Assert.Contains("234", size);
            Assert.Contains("/info?", log);
            // Unlicensed, the request is marked trial=1 and sends no login.
            Assert.Contains("trial=1", log);
            Assert.DoesNotContain("login=", log);
        }

        [Fact]
        public void CheckUpdates_SameVersion_SaysUpToDate()
        {
            string text = null;
            // The served version equals the program's own, so there is nothing newer.
            ServeUpdate(EdProductInfo.Instance.Version.ToString(), new StringWriter(), url => CheckUpdates(url, f => { },
                form => { text = MessageText(form); Click(form, "OK"); }));
            Assert.Contains("is up to date", text);
        }

        [Fact]
        public void CheckUpdates_ServerDown_ShowsError()
        {
            string text = null;
            // Nothing listens on a fresh free port, so the connection is refused.
            CheckUpdates("http://127.0.0.1:" + FreePort() + "/", f => { }, form => { text = MessageText(form); Click(form, "OK"); });
            Assert.Contains("refused", text, StringComparison.OrdinalIgnoreCase);
        }

        // The installer can't be written (a folder has its name) and the user declines another folder:
        // the download is not told complete and no update path is stored.
        [Fact]
        public void CheckUpdates_InstallerNotSaved_UserDeclines_NothingStored()
        {
            string folder = Path.Combine(Path.GetTempPath(), "b6-save-" + Guid.NewGuid().ToString("N"));
            // A directory named Setup.exe stands where the installer would be written.
            Directory.CreateDirectory(Path.Combine(folder, "Setup.exe"));
            List<string> shown = new List<string>();
            // Answers every message box, not just the first. A WinForms Timer also ticks inside
            // modal loops.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && IsMessageBox(f));
                if (box == null)
                    return;
                shown.Add(MessageText(box));
                // "No" declines choosing another folder. Boxes with only OK are acknowledged.
                Click(box, box.Controls.OfType<Button>().Any(b => b.Text.Replace("&", "") == "No") ? "No" : "OK");
            };
            ServeUpdate("99.1.2", new StringWriter(), url => CheckUpdates(url, f => { }, form =>
            {
                form.Controls.Find("chkSaveFile", true).OfType<CheckBox>().Single().Checked = true;
                form.Controls.Find("chkJustDownload", true).OfType<CheckBox>().Single().Checked = false;
                form.Controls.Find("edFilePath", true).Single().Text = folder;
                answer.Start();
                form.Controls.Find("btUpdate", true).OfType<Button>().Single().PerformClick();
                Stopwatch time = Stopwatch.StartNew();
                while (shown.Count == 0 && time.Elapsed.TotalSeconds < 30)
                    Application.DoEvents();
                answer.Dispose();
                // The form closes itself at the first download progress, which a small file may not report.
                form.Close();
            }));
            string root = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(root + @"Options\Update"))
                Assert.Equal("", key.GetValue("ProductUpdatePath", "") as string);
            Assert.Equal(new[] { "Cannot save the installation file. Do you want to choose another folder?" }, shown);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CheckUpdates_CancelInWaitDialog_CancelsRequest()
        {
            // This listener accepts connections but never answers, so the request stays pending
            // until it is cancelled.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Form after = null;
            try
            {
                CheckUpdates("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/",
                    wait => Click(wait, "Cancel"), form => { after = form; form.Close(); });
            }
            finally { silent.Stop(); }
            // Act never ran, so no dialog followed the cancel.
            Assert.Null(after);
        }
    }
}
