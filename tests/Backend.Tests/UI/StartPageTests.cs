using System;
using System.IO;
using System.Linq;
using Devart.Shell;
using EntityDeveloper.NetShell;
using EntityDeveloper.StartPage;
using Xunit;

namespace Backend.Tests.UI
{
    // The Start Page: shown at start (the default of the General option "At startup"), it lists
    // the recent files and opens one with a click.
    [Collection("Program")]
    public class StartPageTests
    {
        [Fact]
        public void StartPage_ShownAtStart_OpensARecentFile()
        {
            // A unique name, so runs never share the file. The finally deletes it even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "sp_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                File.WriteAllText(file, "notes");
                ShellRunner.Run(mainForm =>
                {
                    IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage);
                    Assert.True(window.Visible);
                    StartPageControl page = (StartPageControl)window.HostedControl;
                    Assert.Equal(new[] { "Create New Model...", "Open Model..." }, page.Actions.Items.Cast<string>());

                    Assert.True(((IUIShell)ServiceManager.Shell).OpenFile(file, null));
                    // Closed again, so Activate below has to reopen the file from the recent list.
                    // That list shows the latest file first.
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                    Assert.Equal(file, page.RecentModels.Items.Cast<string>().First());
                    Assert.Equal("Open " + file, page.RecentModels.GetStatusText(0));
                    // Activating the top entry must make that file the active document.
                    Assert.True(page.RecentModels.Activate(0));
                    Assert.Equal(file, ((IPersistFileFormat)ServiceManager.Documents.ActiveDocument).FileName);
                });
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
