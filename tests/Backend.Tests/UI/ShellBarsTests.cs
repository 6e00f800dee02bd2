using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using Xunit;

namespace Backend.Tests.UI
{
    // The designer's toolbars as the shell builds them at start: Undo is a button with a
    // drop-down part, and the zoom is edited in a combo that keeps the values typed.
    [Collection("Program")]
    public class ShellBarsTests
    {
        [Fact]
        public void DesignerToolbars_UndoIsASplitButton_ZoomIsAnMruCombo()
        {
            ShellRunner.Run(mainForm =>
            {
                BarManager manager = (BarManager)mainForm.BarManager;
                Assert.Single(manager.Items.OfType<BarButtonItem>(), i => i.Name == "Standard.Undo" && i.ButtonStyle == BarButtonStyle.DropDown);
                BarEditItem zoom = manager.Items.OfType<BarEditItem>().Single(i => i.Name == "EdDiagramCommands.ZoomDiagram");
                Assert.IsType<RepositoryItemMRUEdit>(zoom.Edit);
            });
        }
    }
}
