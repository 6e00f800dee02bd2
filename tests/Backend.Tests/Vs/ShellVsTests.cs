using System.Diagnostics;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The Visual Studio hosted shell (parts 025 and 026, assembly Devart.Shell.Vs).
    [Collection("Program")]
    public class ShellVsTests
    {
        // Run as VsHost runs it (the shell package makes and starts VsShell on the IDE's services, after
        // the IDE's setup pass built its UI cache), the shell's documents, commands and windows are its Visual
        // Studio services, and a shell tool window is one of the IDE's tool window frames. In a process of its
        // own: the shell's service manager is one per process here.
        [Fact]
        public void VsShellStartsWithItsServices()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(ShellHost).Assembly.Location + "\" --shell")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            string output;
            using (Process host = Process.Start(start))
            {
                output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                Assert.True(host.ExitCode == 0, output + host.StandardError.ReadToEnd());
            }

            Assert.Contains("shell: Devart.Shell.Vs.VsShell", output);
            Assert.Contains("documents: Devart.Shell.Vs.VsDocumentService", output);
            Assert.Contains("commands: Devart.Shell.Vs.VsCommandService", output);
            Assert.Contains("windows: Devart.Shell.Vs.VsWindowService", output);
            Assert.Contains("output window: Devart.Shell.Vs.VsToolWindow 34e76e81-ee4a-11d0-ae2e-00a0c90fffc3", output);
        }
    }
}
