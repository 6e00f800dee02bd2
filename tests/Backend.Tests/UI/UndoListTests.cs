using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.Tests.Core;
using DevExpress.XtraBars;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The drop-down lists of the Undo and Redo buttons on the designer's Edit toolbar.
    [Collection("Program")]
    public class UndoListTests
    {
        /// <summary>
        /// Overrides nothing; it exists only so CreateActionProvider below has a
        /// ModelActionProvider to return.
        /// </summary>
        private class Actions : ModelActionProvider { }

        private class ActionsDescriptor : StoreDescriptor
        {
            protected override ModelActionProvider CreateActionProvider() { return new Actions(); }
        }

        // Opens the button's drop-down as a click on its arrow does; gives the list it shows.
        private static ListBoxInfoControl DropDown(BarManager manager, string name)
        {
            // Matching on both name and DropDown style picks the split button, not another item
            // with the same name.
            BarButtonItem item = manager.Items.OfType<BarButtonItem>().Single(i => i.Name == name && i.ButtonStyle == BarButtonStyle.DropDown);
            Assert.True(item.DropDownEnabled);
            ((EventHandler)typeof(BarButtonItem).GetField("BeforePopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item))(item, EventArgs.Empty);
            return ((PopupControlContainer)item.DropDownControl).Controls.OfType<ListBoxInfoControl>().Single();
        }

        private static void Pick(ListBoxInfoControl list, int index)
        {
            // OnItemClick takes no arguments and acts on the current selection, so the index is
            // set first.
            list.SelectedIndex = index;
            typeof(ListBoxInfoControl).GetMethod("OnItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, null);
        }

        [Fact]
        public void UndoDropDown_ListsTheEdits_PickingOneUndoesDownToIt()
        {
            // Temp model file. The finally removes every file whose name starts with this one,
            // plus the .edps project file.
            string file = Path.Combine(Path.GetTempPath(), "ul_" + Guid.NewGuid().ToString("N") + ".stm");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new ActionsDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    foreach (string name in new[] { "Order", "Invoice" })
                    {
                        Class cls = model.CreateNewClass();
                        model.AddClass(cls);
                        cls.Name = name;
                        foreach (string p in new[] { "Id", "Total" })
                        {
                            Property property = model.CreateNewProperty();
                            property.Name = name + p;
                            cls.AddProperty(property);
                        }
                    }
                    Services.GetModelSerializer(model).Save(file);
                    ModelProject project = ModelProjectManager.Current.CreateProject(file, model, false);
                    // Adding the shapes is the oldest undo entry, "Element(s) added".
                    project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Class order = model.Classes[0], invoice = model.Classes[1];
                    // Two separate moves, Total first and then Id, each to index 0 of Invoice.
                    // That makes two "Properties migration" entries.
                    model.GetActionProvider().MoveProperties(new List<ModelObjectBase> { order.Properties[1] }, invoice, 0);
                    model.GetActionProvider().MoveProperties(new List<ModelObjectBase> { order.Properties[0] }, invoice, 0);
                    Assert.Empty(order.Properties);

                    BarManager manager = (BarManager)mainForm.BarManager;
                    ListBoxInfoControl undoList = DropDown(manager, "Standard.Undo");
                    // The most recent edit first; the diagram's shapes were added before the moves.
                    Assert.Equal(new[] { "Properties migration", "Properties migration", "Element(s) added" }, undoList.Items.Cast<string>());
                    // The second entry is the older move: both moves are undone, the shapes stay.
                    Pick(undoList, 1);
                    // Undoing both moves restores Order's properties in their original order.
                    Assert.Equal(new[] { "OrderId", "OrderTotal" }, order.Properties.Select(p => p.Name).ToArray());
                    Assert.Equal(2, DropDown(manager, "Standard.Redo").Items.Count);
                    // Only the shape entry is left to undo; the two moves are now on the Redo
                    // list.
                    Assert.Single(DropDown(manager, "Standard.Undo").Items);
                    // Closed and removed, so later tests in the "Program" collection don't start
                    // with this project.
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                    ModelProjectManager.Current.RemoveProject(project);
                });
            }
            finally
            {
                foreach (string f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(file) + "*"))
                    File.Delete(f);
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }
    }
}
