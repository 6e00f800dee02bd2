using System.Windows.Forms;
using DevExpress.XtraBars;
using Devart.Shell;
using Devart.Shell.Studio;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void Start_ShowsMainWindow()
        {
            ShellRunner.Run(mainForm =>
            {
                Assert.True(mainForm.Visible);
                Assert.Same(mainForm, ServiceManager.MainWindow);
                BarManager bars = (BarManager)mainForm.BarManager;
                Assert.NotNull(bars.StatusBar);
            });
        }
    }
}
