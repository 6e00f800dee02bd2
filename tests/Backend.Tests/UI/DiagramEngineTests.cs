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
using EntityDeveloper.Options.Diagram;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The diagram engine under a model diagram of the running program: the look of the shapes
    // (skin), dragging them with the mouse and removing them from the diagram.
    [Collection("Program")]
    public class DiagramEngineTests
    {
        // A saved model of the test ORM with the classes "Order" and "Customer" (with the
        // properties "<class>Id" and "<class>Total" when withMembers).
        private static string SaveModel(bool withMembers = false)
        {
            string file = Path.Combine(Path.GetTempPath(), "dge_" + Guid.NewGuid().ToString("N") + ".stm");
            ContextModel model = new StoreDescriptor().CreateContextModel();
            model.Name = "Shop";
            foreach (string name in new[] { "Order", "Customer" })
            {
                Class c = model.CreateNewClass();
                model.AddClass(c);
                c.Name = name;
                if (!withMembers)
                    continue;
                foreach (string member in new[] { "Id", "Total" })
                {
                    Property property = model.CreateNewProperty();
                    property.Name = name + member;
                    c.AddProperty(property);
                }
            }
            Services.GetModelSerializer(model).Save(file);
            return file;
        }

        private class ShopAssociation : Association { }

        // Opens the model with a diagram of all its classes (and the associations added by
        // addLinks); returns the diagram view.
        private static Diagram OpenDiagram(string file, out ModelProject project, Action<ContextModel> addLinks = null)
        {
            ContextModel model = new StoreDescriptor().CreateContextModel();
            Services.GetModelSerializer(model).Load(file);
            if (addLinks != null)
                addLinks(model);
            project = ModelProjectManager.Current.CreateProject(file, model, false);
            project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
            return ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram;
        }

        // Drops the project unsaved, so closing the program asks nothing.
        private static void Discard(ModelProject project)
        {
            ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
            ModelProjectManager.Current.RemoveProject(project);
        }

        private static void Delete(string file)
        {
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + "*"))
                File.Delete(f);
            File.Delete(Path.ChangeExtension(file, ".edps"));
        }

        // Raises a mouse event of the diagram view as the window would, at view coordinates.
        private static void Mouse(Diagram diagram, string handler, int clicks, Point at)
        {
            typeof(Diagram).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(diagram, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, at.X, at.Y, 0) });
        }

        // Raises a key event of the diagram view (OnKeyDown or OnKeyPress) as the window would.
        private static void Key(Diagram diagram, string handler, EventArgs args)
        {
            typeof(Diagram).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(diagram, new object[] { args });
        }

        private static ShapeObjectControllerBase Box(Diagram diagram, string name)
        {
            return diagram.ControllerService.Controllers.OfType<ShapeObjectControllerBase>().Single(c => c.Class.Name == name);
        }

        [Fact]
        public void SkinOption_RebuildsTheShapesInThatSkin()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project;
                    Diagram diagram = OpenDiagram(file, out project);
                    try
                    {
                        // The document's Skin option (Tools > Options > Diagram > Notation) switches
                        // the skin; the shapes are built again in it: rounded corners by default,
                        // square ones and a grey border in the simple skin.
                        EdDiagramOptions options = diagram.GetService<EdDiagramOptions>();
                        options.SkinType = SkinType.Default;
                        Assert.Same(ShapeSkin.DefaultSkin, diagram.ViewService.GetService<ShapeSkin>());
                        CustomShadowPanelShape shape = (CustomShadowPanelShape)Box(diagram, "Order").Shape;
                        Assert.Equal(9f, shape.RoundRadius.Value);

                        options.SkinType = SkinType.Simple;
                        Assert.Same(ShapeSkin.SimpleSkin, diagram.ViewService.GetService<ShapeSkin>());
                        shape = (CustomShadowPanelShape)Box(diagram, "Order").Shape;
                        Assert.True(shape.RoundRadius.IsEmpty);
                        Assert.Equal(Color.DarkGray.ToArgb(), shape.Pen.Color.ToArgb());
                        using (Bitmap image = diagram.CreateImage())
                            Assert.True(image.Width > shape.SelectBounds.Width);
                    }
                    finally
                    {
                        Discard(project);
                    }
                });
            }
            finally
            {
                Delete(file);
            }
        }

        [Fact]
        public void RemoveFromDiagram_TakesTheShapesConnectors_UndoBringsThemBack()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project;
                    Diagram diagram = OpenDiagram(file, out project, model =>
                    {
                        ShopAssociation association = new ShopAssociation { Name = "CustomerOrders" };
                        association.Parent.RelationClass = model.Classes.Single(c => c.Name == "Customer");
                        association.Child.RelationClass = model.Classes.Single(c => c.Name == "Order");
                        model.AddAssociation(association);
                    });
                    try
                    {
                        ControllerService controllers = diagram.ControllerService;
                        Assert.Single(controllers.Controllers.OfType<LinkController>());
                        ShapeObjectControllerBase order = Box(diagram, "Order");

                        // Shape menu > Remove from Diagram: the shape goes with its connector; the
                        // model keeps both classes and the association.
                        controllers.SelectionService.SetSelection(order);
                        ActionService actions = controllers.InteractionService.ActionService;
                        Assert.True(actions.GetAction<DeleteFromDiagramAction>().Execute(order));
                        Assert.Empty(controllers.Controllers.OfType<LinkController>());
                        Assert.Equal("Customer", controllers.Controllers.OfType<ShapeObjectControllerBase>().Single().Class.Name);
                        Assert.Equal(2, project.Model.Classes.Count);
                        Assert.Single(project.Model.Associations);

                        // Ctrl+Z in the diagram.
                        diagram.UndoService.Undo();
                        Assert.Equal(2, controllers.Controllers.OfType<ShapeObjectControllerBase>().Count());
                        Assert.Single(controllers.Controllers.OfType<LinkController>());
                    }
                    finally
                    {
                        Discard(project);
                    }
                });
            }
            finally
            {
                Delete(file);
            }
        }

        [Fact]
        public void DraggingAShapeOrItsGrip_MovesOrResizesIt()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project;
                    Diagram diagram = OpenDiagram(file, out project);
                    try
                    {
                        ShapeObjectControllerBase order = Box(diagram, "Order");
                        PointF before = order.Model.Location.ToPointF(diagram.ViewService.MeasureConverter);
                        RectangleF bounds = order.Shape.SelectBounds;
                        Point press = new Point((int)bounds.X + 40 + diagram.AutoScrollPosition.X, (int)bounds.Y + 8 + diagram.AutoScrollPosition.Y);

                        // Pressed on the header, dragged 60 right and 100 down (at 100% zoom), released:
                        // the shape follows the mouse from where it was pressed (onto the grid, if on).
                        Mouse(diagram, "OnMouseDown", 1, press);
                        Mouse(diagram, "OnMouseMove", 0, press + new Size(30, 50));
                        Mouse(diagram, "OnMouseMove", 0, press + new Size(60, 100));
                        Mouse(diagram, "OnMouseUp", 1, press + new Size(60, 100));
                        Assert.True(diagram.ControllerService.SelectionService.IsSelected(order));
                        // The Properties window shows the class whose shape was pressed.
                        Assert.Same(order.Class, ServiceManager.PropertyBrowser.SelectedObject);
                        PointF dropped = diagram.Snap(new PointF(before.X + 60, before.Y + 100));
                        Assert.Equal(dropped, order.Model.Location.ToPointF(diagram.ViewService.MeasureConverter));

                        diagram.UndoService.Undo();
                        Assert.Equal(before, order.Model.Location.ToPointF(diagram.ViewService.MeasureConverter));

                        // The grip at the bottom-right corner of the selected shape resizes it; the
                        // height of a class shape follows its members, so only the width changes.
                        bounds = order.Shape.SelectBounds;
                        Point grip = new Point((int)bounds.Right + diagram.AutoScrollPosition.X, (int)bounds.Bottom + diagram.AutoScrollPosition.Y);
                        Mouse(diagram, "OnMouseDown", 1, grip);
                        Mouse(diagram, "OnMouseMove", 0, grip + new Size(40, 40));
                        Mouse(diagram, "OnMouseUp", 1, grip + new Size(40, 40));
                        Assert.Equal(new SizeF((int)bounds.Right + 40 - bounds.X, bounds.Height), order.Model.Size.ToSizeF(diagram.ViewService.MeasureConverter));
                    }
                    finally
                    {
                        Discard(project);
                    }
                });
            }
            finally
            {
                Delete(file);
            }
        }

        [Fact]
        public void Keys_F2EditsTheName_TypingOnAMemberEditsIt_ReturnCommits()
        {
            string file = SaveModel(true);
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project;
                    Diagram diagram = OpenDiagram(file, out project);
                    try
                    {
                        SelectionService selection = diagram.ControllerService.SelectionService;
                        ShapeObjectControllerBase order = Box(diagram, "Order");
                        selection.SetSelection(order);
                        selection.FocusedController = order;

                        // F2 on the focused shape puts an editor with its name over the title.
                        Key(diagram, "OnKeyDown", new KeyEventArgs(Keys.F2));
                        Assert.Equal("Order", diagram.Controls.OfType<TextBox>().Single().Text);

                        // A letter typed on a member row ends that edit and edits the row, starting
                        // with the letter; Return commits the new name.
                        Controller row = order.Children.SelectMany(c => c.Children).First(c => c.Model is PropertyVwModel);
                        selection.SetSelection(row);
                        selection.FocusedController = row;
                        Key(diagram, "OnKeyPress", new KeyPressEventArgs('Q'));
                        TextBox editor = diagram.Controls.OfType<TextBox>().Single();
                        Assert.Equal("Q", editor.Text);
                        editor.Text = "Quantity";
                        typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Return) });
                        Assert.Empty(diagram.Controls.OfType<TextBox>());
                        Assert.Equal(new[] { "Quantity", "OrderTotal" }, ((Class)order.Class).Properties.Select(p => p.Name).ToArray());
                        Assert.Equal("Order", order.Class.Name);
                    }
                    finally
                    {
                        Discard(project);
                    }
                });
            }
            finally
            {
                Delete(file);
            }
        }
    }
}
