using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backend.Tests.Core;
using Devart.Diagram;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The model diagram of the running program: the model's elements drawn, edited on the shapes,
    // and the model edits (clipboard, delete, undo) made from it.
    [Collection("Program")]
    public class DiagramModelTests
    {
        private class ShopEnum : EnumType { protected override Validator CreateValidator() { return new StoreObjectValidator(this); } }
        private class ShopAssociation : Association { }
        private class ShopActions : ModelActionProvider { }
        /// <summary>
        /// Overrides the factories so new complex types, enums and associations are of these test
        /// types.
        /// </summary>
        private class ShopModel : StoreModel
        {
            public override ComplexType CreateNewComplexType() { return new StoreComplexType(); }
            public override EnumType CreateNewEnumType() { return new ShopEnum(); }
            public override Association CreateNewAssociation() { return new ShopAssociation(); }
        }
        private class ShopDescriptor : StoreDescriptor
        {
            protected override ContextModel CreateContextModelInstance() { return new ShopModel(); }
            protected override ModelActionProvider CreateActionProvider() { return new ShopActions(); }
        }

        /// <summary>
        /// The item is created, added to its owner, and only then named.
        /// </summary>
        private static T Add<T>(Func<T> create, Action<T> add, string name) where T : ModelObjectBase
        {
            T item = create();
            add(item);
            item.Name = name;
            return item;
        }

        // Customer (Id, State: enum Status, Home: complex type Address) and Order (Id, Total), joined
        // by an association; the diagram shows Customer only. Returns the diagram view.
        private static Diagram Open(string file, out ModelProject project)
        {
            ContextModel m = new ShopDescriptor().CreateContextModel();
            m.Name = "Shop";
            m.FullFileName = file;
            Class customer = Add(m.CreateNewClass, m.AddClass, "Customer");
            Class order = Add(m.CreateNewClass, m.AddClass, "Order");
            EnumType status = Add(m.CreateNewEnumType, m.AddEnumType, "Status");
            Add(m.CreateNewEnumTypeMember, status.AddMember, "Open");
            ComplexType address = Add(m.CreateNewComplexType, m.AddComplexType, "Address");
            Add(m.CreateNewProperty, address.AddProperty, "Street");
            Add(m.CreateNewProperty, customer.AddProperty, "Id");
            Add(m.CreateNewProperty, customer.AddProperty, "State").Type = status;
            Add(m.CreateNewProperty, customer.AddProperty, "Home").Type = address;
            Add(m.CreateNewProperty, order.AddProperty, "OrderId");
            Add(m.CreateNewProperty, order.AddProperty, "Total");
            Association association = m.CreateNewAssociation();
            association.Parent.RelationClass = customer;
            association.Child.RelationClass = order;
            m.AddAssociation(association);
            project = ModelProjectManager.Current.CreateProject(file, m, false);
            // Only Customer is on the diagram. Include Related brings in the rest.
            project.CreateDiagram("ShopDiagram", new[] { customer }.ToList(), true);
            return ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram;
        }

        private static void Run(Action<Diagram, ModelProject> check)
        {
            // A unique name per run, so two runs never share files.
            string file = Path.Combine(Path.GetTempPath(), "dg2_" + Guid.NewGuid().ToString("N") + ".stm");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project;
                    Diagram diagram = Open(file, out project);
                    try { check(diagram, project); }
                    finally
                    {
                        // Closes without saving and removes the project even when the check fails,
                        // so the next test starts with none open.
                        ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                        ModelProjectManager.Current.RemoveProject(project);
                    }
                });
            }
            finally
            {
                // Deletes the model file and every file whose name starts with it.
                foreach (string f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(file) + "*"))
                    File.Delete(f);
                // Also deletes the .edps file beside it. For example, dg2_x.stm becomes
                // dg2_x.edps.
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }

        private static Controller Shape(Diagram diagram, string name)
        {
            // Classes and complex types come from ShapeObjectControllerBase, enums from
            // EnumTypeController. Returns null when the name has no shape.
            return diagram.ControllerService.Controllers.OfType<ShapeObjectControllerBase>().SingleOrDefault(c => c.Class.Name == name)
                ?? diagram.ControllerService.Controllers.OfType<EnumTypeController>().SingleOrDefault(c => c.GetEnumType().Name == name);
        }

        private static Controller Row(Controller shape, string name)
        {
            // Property rows are grandchildren of the shape. A row is matched by the name of the
            // domain object the sync service maps its view model to.
            return shape.Children.SelectMany(c => c.Children).Single(c => c.Model is PropertyVwModel && ((ModelObjectBase)shape.ControllerService.Diagram.GetService<DiagramSyncService>().GetDomainModel(c.Model)).Name == name);
        }

        private static void Mouse(Diagram diagram, string handler, Point at)
        {
            // AutoScrollPosition is zero or negative, so adding it shifts a diagram point by the
            // scroll offset.
            at += new Size(diagram.AutoScrollPosition);
            typeof(Diagram).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(diagram, new object[] { new MouseEventArgs(MouseButtons.Left, handler == "OnMouseMove" ? 0 : 1, at.X, at.Y, 0) });
        }

        private static Point Center(Controller c)
        {
            RectangleF b = c.Shape.SelectBounds;
            // For example, bounds at (100, 40) sized 80×60 give (140, 70).
            return new Point((int)(b.X + b.Width / 2), (int)(b.Y + b.Height / 2));
        }

        private static CommandStatus Invoke(string command, string group)
        {
            return ServiceManager.Commands.InvokeCommand(command, group, null);
        }

        [Fact]
        public void ModelDiagram_DrawsTheModel_EditsItOnTheShapes()
        {
            Run((diagram, project) =>
            {
                ContextModel model = project.Model;
                ControllerService controllers = diagram.ControllerService;
                ActionService actions = controllers.InteractionService.ActionService;
                // Shape menu > Include Related: the complex type, the enum and the class at the other
                // end of the association come with their connector.
                controllers.SelectionService.SetSelection(Shape(diagram, "Customer"));
                Assert.Equal(CommandStatus.Handled, Invoke("IncludeRelatedToDiagram", "EdDiagramCommands"));
                Assert.IsType<ComplexTypeController>(Shape(diagram, "Address"));
                Assert.NotNull(Shape(diagram, "Status"));
                Assert.NotNull(Shape(diagram, "Order"));
                Assert.Single(controllers.Controllers.OfType<LinkController>(), l => l.Model is AssociationVwModel);
                // The zoom is set back to actual size after the check, since Mouse applies no
                // scale to the points of the drags below.
                Invoke("Zoom50", "EdDiagramCommands");
                Assert.Equal(0.5f, diagram.Scale);
                Invoke("ActualZoomDiagram", "EdDiagramCommands");

                // The "Total" row dragged onto the Customer shape moves the property there; Add Note adds a note.
                Class order = model.Classes.Single(c => c.Name == "Order"), customer = model.Classes.Single(c => c.Name == "Customer");
                Controller total = Row(Shape(diagram, "Order"), "Total");
                controllers.SelectionService.SetSelection(total);
                Point from = Center(total);
                Mouse(diagram, "OnMouseDown", from);
                // A short move first starts the drag before the pointer reaches the target shape.
                Mouse(diagram, "OnMouseMove", from + new Size(5, 5));
                Mouse(diagram, "OnMouseMove", Center(Shape(diagram, "Customer")));
                Mouse(diagram, "OnMouseUp", Center(Shape(diagram, "Customer")));
                Assert.Contains(customer.Properties, p => p.Name == "Total");
                Assert.DoesNotContain(order.Properties, p => p.Name == "Total");
                Assert.NotNull(Row(Shape(diagram, "Customer"), "Total"));
                Invoke("AddNote", "EdModelCommands");
                Assert.Single(controllers.Controllers, c => c.Model is NoteVwModel);

                // Quick actions: Add Property on a class and Add Member on an enum add the member and
                // open its name in place; the name typed there is the member's name.
                Assert.True(((ShapeObjectControllerBase)Shape(diagram, "Order")).GetAddChildAction(false).Execute(Shape(diagram, "Order")));
                Property added = order.Properties.Last();
                // The count is 2 because Total has moved to Customer, leaving OrderId and the new
                // property.
                Assert.Equal(2, order.Properties.Count);
                TextBox editor = diagram.Controls.OfType<TextBox>().Single();
                editor.Text = "Placed";
                // Return commits the in-place edit.
                typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Return) });
                Assert.Equal("Placed", added.Name);
                EnumType status = model.EnumTypes.Single();
                Assert.True(actions.GetAction<AddEnumMemberAction>().Execute(Shape(diagram, "Status")));
                Assert.Equal(2, status.Members.Count);
                // Exactly one in-place editor is open: the property's closed on Return, and the
                // member's is open.
                Assert.Single(diagram.Controls.OfType<TextBox>());
            });
        }

        [Fact]
        public void ModelEdits_CutPasteDeleteUndoRedo_FindInModel()
        {
            Run((diagram, project) =>
            {
                ContextModel model = project.Model;
                ControllerService controllers = diagram.ControllerService;
                // Edit > Cut takes the shape off the diagram (the class stays in the model); Paste puts it back.
                controllers.SelectionService.SetSelection(Shape(diagram, "Customer"));
                Invoke("Cut", "Standard");
                Assert.Null(Shape(diagram, "Customer"));
                Assert.Contains(model.Classes, c => c.Name == "Customer");
                Invoke("Paste", "Standard");
                Assert.NotNull(Shape(diagram, "Customer"));

                // Edit > Delete removes the selected class from the model with its shape; Undo and Redo
                // bring it back and take it away again.
                controllers.SelectionService.SetSelection(Shape(diagram, "Customer"));
                Invoke("Delete", "Standard");
                Assert.DoesNotContain(model.Classes, c => c.Name == "Customer");
                Assert.Null(Shape(diagram, "Customer"));
                // Undo and Redo must both report Handled.
                Assert.Equal(CommandStatus.Handled, Invoke("Undo", "Standard"));
                Assert.Contains(model.Classes, c => c.Name == "Customer");
                Assert.NotNull(Shape(diagram, "Customer"));
                Assert.Equal(CommandStatus.Handled, Invoke("Redo", "Standard"));
                Assert.DoesNotContain(model.Classes, c => c.Name == "Customer");
                Assert.Null(Shape(diagram, "Customer"));

                // Edit > Find in Model: the Find window searches the names in the model.
                Invoke("Find", "EdEditCommands");
                Assert.True(FindReplaceHelper.FindReplaceWindow.Visible);
                // FindWhat is not public, so it is set by reflection.
                typeof(FindReplaceControl).GetProperty("FindWhat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(FindReplaceHelper.FindReplaceControl, "order");
                var found = new System.Collections.Generic.List<ISearchResult>();
                FindReplaceHelper.FindAll(found);
                // "order" matches Order and OrderId, in that order, with no other names. Customer
                // has been deleted by this point.
                Assert.Equal(new[] { "Order", "OrderId" }, found.Cast<Devart.Shell.Utils.SearchResult>().Select(r => r.LineText));
            });
        }
    }
}
