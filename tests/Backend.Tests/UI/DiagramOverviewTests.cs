using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backend.Tests.Core;
using Devart.Diagram;
using Devart.Shell;
using DevExpress.XtraBars;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // Diagram Overview (View menu, Diagram toolbar): the active diagram drawn small; a click on it scrolls the diagram there.
    [Collection("Program")]
    public class DiagramOverviewTests
    {
        [Fact]
        public void DiagramOverview_ShowsTheActiveDiagram_AClickScrollsThere()
        {
            // A fresh name for each run. The cleanup deletes every file whose name starts with
            // this one, and also the .edps beside it.
            string file = Path.Combine(Path.GetTempPath(), "ov_" + Guid.NewGuid().ToString("N") + ".stm");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new StoreDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    foreach (string name in new[] { "Order", "Customer", "Invoice" })
                    {
                        Class c = model.CreateNewClass();
                        model.AddClass(c);
                        c.Name = name;
                    }
                    Services.GetModelSerializer(model).Save(file);
                    ModelProject project = ModelProjectManager.Current.CreateProject(file, model, false);
                    project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Diagram diagram = ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram;
                    // At scale 5 the diagram is larger than its view, so it has room to scroll. It
                    // starts unscrolled at (0,0).
                    diagram.Scale = 5f;
                    Assert.Equal(Point.Empty, diagram.AutoScrollPosition);

                    // The Diagram toolbar's button opens it.
                    ((BarManager)mainForm.BarManager).Items.OfType<BarButtonItem>().Single(i => i.Name == "EdViewCommands.DiagramOverview").PerformClick();
                    IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.DiagramOverview);
                    DiagramOverviewControl overview = (DiagramOverviewControl)window.HostedControl;
                    Assert.Same(diagram, overview.Diagram);

                    // A click at the far corner of the overview shows the diagram's far end.
                    Point corner = new Point(overview.ClientSize.Width - 1, overview.ClientSize.Height - 1);
                    // OnMouseDown is not public, so it is called through reflection to make a left
                    // click without real input.
                    typeof(DiagramOverviewControl).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(overview, new object[] { new MouseEventArgs(MouseButtons.Left, 1, corner.X, corner.Y, 0) });
                    // Scrolling away from the origin shows as negative coordinates, so both being
                    // below zero means it scrolled toward the far end.
                    Assert.True(diagram.AutoScrollPosition.X < 0 && diagram.AutoScrollPosition.Y < 0, diagram.AutoScrollPosition.ToString());
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                    ModelProjectManager.Current.RemoveProject(project);
                    // Once the document closes and the project is removed, the overview no longer
                    // holds the diagram.
                    Assert.Null(overview.Diagram);
                });
            }
            finally
            {
                // Saving leaves files whose names start with the model file's name. They are
                // removed along with the .edps project file.
                foreach (string f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(file) + "*"))
                    File.Delete(f);
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }
    }
}
