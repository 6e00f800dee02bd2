using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The model edits the designer makes through the model's action provider (drag and drop of
    // properties on the diagram), undone with the program's Undo command.
    [Collection("Program")]
    public class ModelActionsTests
    {
        /// <summary>
        /// Adds nothing to the base provider. The descriptor below hands it out, so the model has
        /// an action provider to call.
        /// </summary>
        private class Actions : ModelActionProvider { }

        private class ActionsDescriptor : StoreDescriptor
        {
            /// <summary>
            /// Models made by this descriptor get their provider from here through
            /// GetActionProvider.
            /// </summary>
            protected override ModelActionProvider CreateActionProvider() { return new Actions(); }
        }

        [Fact]
        public void PropertyDroppedOnAnotherClass_MovesThere_UndoPutsItBack_RedoAgain()
        {
            // A fresh name for each run. The finally block removes every file starting with it and
            // the .edps beside it.
            string file = Path.Combine(Path.GetTempPath(), "md_" + Guid.NewGuid().ToString("N") + ".stm");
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
                    project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Class order = model.Classes[0], invoice = model.Classes[1];
                    // Index 1 is OrderTotal, because properties keep the order they were added in:
                    // Id, then Total.
                    Property total = order.Properties[1];

                    // Target index 0 puts the moved property before Invoice's own properties. The
                    // result lists the objects actually moved.
                    List<ModelObjectBase> moved = model.GetActionProvider().MoveProperties(new List<ModelObjectBase> { total }, invoice, 0);

                    Assert.Equal(new ModelObjectBase[] { total }, moved);
                    // The name keeps its "Order" prefix because moving does not rename. It comes
                    // first because it was dropped at index 0.
                    Assert.Equal(new[] { "OrderTotal", "InvoiceId", "InvoiceTotal" }, invoice.Properties.Select(p => p.Name).ToArray());
                    Assert.Same(invoice, total.ParentClass);
                    // The move is undone through the program's Undo command, so a single Undo must
                    // reverse the whole move.
                    ServiceManager.Commands.InvokeCommand("Undo", "Standard", null);
                    Assert.Same(order, total.ParentClass);
                    // Undo puts the property back in its old position, after OrderId.
                    Assert.Equal(new[] { "OrderId", "OrderTotal" }, order.Properties.Select(p => p.Name).ToArray());
                    Assert.Equal(2, invoice.Properties.Count);
                    ServiceManager.Commands.InvokeCommand("Redo", "Standard", null);
                    Assert.Same(invoice, total.ParentClass);
                    Assert.Equal(3, invoice.Properties.Count);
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
