using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class ToolWindowsTests
    {
        /// <summary>
        /// Ids passed to FindToolWindow for the find, find results and outline tool windows.
        /// </summary>
        private static readonly Guid FindReplaceId = new Guid("6B756468-B215-4468-8EEC-53A50F1E4FED");
        private static readonly Guid FindResultsId = new Guid("EE938E4B-A05F-41CE-AA85-35B9636AD8C5");
        private static readonly Guid OutlineId = new Guid("25F7E850-FFA1-11D0-B63F-00A0C922E851");

        // The named control below root, or with no name the first that is a T.
        private static T Child<T>(Control root, string name = "") where T : class
        {
            // Find searches all descendants. [0] throws if nothing matches, and the cast throws if
            // the control is not a T.
            if (name.Length > 0)
                return (T)(object)root.Controls.Find(name, true)[0];
            foreach (Control child in root.Controls)
            {
                // Depth first: a child's whole subtree is searched before its next sibling.
                T found = child as T ?? Child<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Finds the item with exactly this text on any ToolStrip below root.
        /// </summary>
        private static ToolStripItem Item(Control root, string text)
        {
            foreach (Control child in root.Controls)
            {
                ToolStrip strip = child as ToolStrip;
                if (strip != null)
                    foreach (ToolStripItem item in strip.Items)
                        if (item.Text == text)
                            return item;
                ToolStripItem found = Item(child, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        // Lets the program run (timers, posted calls) until done says so or 5 seconds are over.
        private static void RunUntil(Func<bool> done)
        {
            // done is checked before each pump, with 20 ms between pumps.
            for (DateTime end = DateTime.Now.AddSeconds(5); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }

        private static ITextEditor OpenText(string name, string text)
        {
            // The name is fixed, so each run overwrites the file from the last one.
            string path = Path.Combine(Path.GetTempPath(), "b4_" + name);
            File.WriteAllText(path, text);
            return (ITextEditor)ServiceManager.UIShell.OpenEditor(path, null, Guid.Empty, null, null, null).ActiveView.Control;
        }

        [Fact]
        public void Find_SelectsNextMatch_ReplaceChangesText()
        {
            ShellRunner.Run(mainForm =>
            {
                ITextEditor editor = OpenText("find.txt", "Alpha alphabet alpha beta alpha");
                ISearchable target = (ISearchable)((ITextSearchProvider)editor).SearchTarget;
                ServiceManager.Commands.InvokeCommand("Find", "Standard", null);
                Control find = ServiceManager.Windows.FindToolWindow(FindReplaceId).HostedControl;
                Child<MRUEdit>(find, "cbFind").Text = "alpha";
                Child<CheckEdit>(find, "chkCase").Checked = true;
                Child<CheckEdit>(find, "chkWord").Checked = true;
                Child<SimpleButton>(find, "btnFind").PerformClick();
                Assert.Equal("alpha", target.CurrentText);
                // With case and whole word on, "Alpha" and "alphabet" are skipped. The match
                // starts after "Alpha " (6) and "alphabet " (9), at 15.
                Assert.Equal(15, editor.CaretPosition.X);

                ServiceManager.Commands.InvokeCommand("Replace", "Standard", null);
                Child<MRUEdit>(find, "cbReplace").Text = "gamma";
                Child<SimpleButton>(find, "btnReplace").PerformClick();
                Assert.Equal("Alpha alphabet gamma beta alpha", editor.Text);
                // Replace also selects the next match. "gamma beta " ends at 15 + 11 = 26.
                Assert.Equal(26, editor.CaretPosition.X);

                // the dialog's own syntax: < > word bounds, {} a tagged expression, \1 in the replace text
                Child<CheckEdit>(find, "chkCase").Checked = false;
                Child<CheckEdit>(find, "chkWord").Checked = false;
                Child<CheckEdit>(find, "chkUse").Checked = true;
                // Index 0 selects the dialog's own syntax described above.
                Child<ComboBoxEdit>(find, "cbUse").SelectedIndex = 0;
                Child<MRUEdit>(find, "cbFind").Text = "<{al}pha>";
                Child<MRUEdit>(find, "cbReplace").Text = "\\1to";
                Child<SimpleButton>(find, "btnReplaceAll").PerformClick();
                // Case is off, so {al} takes "Al" or "al" and keeps it, while > keeps "alphabet"
                // out of the match.
                Assert.Equal("Alto alphabet gamma beta alto", editor.Text);
            });
        }

        [Fact]
        public void FindInFiles_ListsMatchesOfFolderFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "b4_fif");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "one needle\nneedle two");
            File.WriteAllText(Path.Combine(dir, "b.log"), "needle");
            File.WriteAllText(Path.Combine(dir, "sub", "c.txt"), "no Needles, needle");
            ShellRunner.Run(mainForm =>
            {
                // The designer enables the search commands only over a document that can be searched.
                new TestDocument("notes.test", (IDocumentViewControl)ServiceManager.TextEditors.CreateEditor(TextEditorType.Plain)).Open();
                ServiceManager.Commands.InvokeCommand("FindInFiles", "Standard", null);
                Control find = ServiceManager.Windows.FindToolWindow(FindReplaceId).HostedControl;
                Child<MRUEdit>(find, "cbFind").Text = "n?edle";
                Child<CheckEdit>(find, "chkCase").Checked = true;
                Child<CheckEdit>(find, "chkUse").Checked = true;
                // Index 1 selects wildcards, so "n?edle" matches "needle".
                Child<ComboBoxEdit>(find, "cbUse").SelectedIndex = 1;
                Child<ComboBoxEdit>(find, "cbLookIn").Text = dir;
                Child<MRUEdit>(find, "cbFileTypes").Text = "*.txt";
                Child<SimpleButton>(find, "btnFindAll").PerformClick();
                IToolWindow window = ServiceManager.Windows.FindToolWindow(FindResultsId);
                Assert.True(window.Visible);
                FindResultsControl results = (FindResultsControl)window.HostedControl;
                // the wildcard matches in the .txt files (subfolders too), case kept: not "Needles", nor the .log file
                Assert.Equal(3, results.Count);
                string text = Child<ITextEditor>(results).Text;
                // Lines and columns are 1-based: "needle" follows "one " and starts at column 5.
                Assert.Contains(Path.Combine(dir, "a.txt") + "(1,5): one needle", text);
                Assert.Contains(Path.Combine(dir, "a.txt") + "(2,1): needle two", text);
                // The lowercase "needle" follows "no Needles, " (12 characters), so it is at
                // column 13.
                Assert.Contains(Path.Combine(dir, "sub", "c.txt") + "(1,13): no Needles, needle", text);
            });
        }

        [Fact]
        public void OutputPaneText_ShowsInOutputWindow()
        {
            ShellRunner.Run(mainForm =>
            {
                ServiceManager.Commands.InvokeCommand("ShowOutput", "Standard", null);
                IWindow window = ServiceManager.Output.Window;
                ServiceManager.Output.OutputString("General", "Model validated", true);
                ITextEditor editor = Child<ITextEditor>(((IToolWindow)window).HostedControl);
                // Output text shows up later, so wait for it before checking.
                RunUntil(() => editor.Text.Contains("Model validated"));
                // The pane held nothing before, and the string is followed by exactly one newline.
                Assert.Equal("Model validated" + Environment.NewLine, editor.Text);
            });
        }

        /// <summary>
        /// Adds its errors straight to the error list. None of them can be navigated to.
        /// </summary>
        private sealed class ErrorProvider : IErrorProvider
        {
            public IError AddError(ErrorCategory category, string description, string moniker, TextSpan span)
            {
                Error error = new Error(this, category, description, moniker, span);
                ServiceManager.ErrorList.Add(error);
                return error;
            }

            public bool CanNavigate(IError error) { return false; }
            public void NavigateToError(IError error) { }
            public void OnRemoveError(IError error) { }
        }

        [Fact]
        public void ProviderErrors_ShowInErrorList_CountedAndFilteredByKind()
        {
            ShellRunner.Run(mainForm =>
            {
                ServiceManager.Commands.InvokeCommand("ShowErrorList", "Standard", null);
                Control list = ((IToolWindow)ServiceManager.ErrorList.Window).HostedControl;
                GridView view = (GridView)Child<GridControl>(list, "gridControl").MainView;
                ErrorProvider provider = new ErrorProvider();
                provider.AddError(ErrorCategory.Error, "Entity has no key", "model.edml", new TextSpan(new Point(4, 2), new Point(9, 2)));
                provider.AddError(ErrorCategory.Warning, "Property is unused", "model.edml", null);
                provider.AddError(ErrorCategory.Critical, "Model can't be read", "other.edml", null);
                // Rows arrive in the grid asynchronously.
                RunUntil(() => view.RowCount == 3);
                Assert.Equal(3, view.RowCount);
                Assert.Equal("3", view.GetRowCellValue(0, "Line").ToString());
                Assert.NotNull(Item(list, "1 Warnings"));
                Assert.NotNull(Item(list, "0 Messages"));

                // The Critical entry counts among the errors, giving 2. Clicking hides the errors
                // and leaves only the warning.
                Item(list, "2 Errors").PerformClick();
                Assert.Equal(1, view.RowCount);
                Assert.Equal("Property is unused", view.GetRowCellValue(0, "Description"));
                Assert.NotNull(Item(list, "1 of 3 items displayed"));
            });
        }

        public class Entity
        {
            public string Name { get; set; } = "Customer";
            /// <summary>
            /// A read-only property, so it appears with its value but cannot be set.
            /// </summary>
            public int Version { get { return 3; } }
        }

        [Fact]
        public void SelectedObject_ShowsInPropertyBrowser()
        {
            ShellRunner.Run(mainForm =>
            {
                ServiceManager.Commands.InvokeCommand("ShowProperties", "Standard", null);
                Control browser = ((IToolWindow)ServiceManager.PropertyBrowser.Window).HostedControl;
                Entity entity = new Entity();
                ServiceManager.PropertyBrowser.SelectedObject = entity;
                PropertyGrid grid = Child<PropertyGrid>(browser);
                Assert.Same(entity, grid.SelectedObject);
                GridItem root = grid.SelectedGridItem;
                // Walks up to the grid's root item, which holds the properties.
                while (root.Parent != null)
                    root = root.Parent;
                // sorted by name, without categories
                Assert.Equal("Customer", root.GridItems["Name"].Value);
                Assert.Equal(3, root.GridItems["Version"].Value);
            });
        }

        private sealed class OutlineNode : IOutlineNode
        {
            private readonly IOutlineNode[] nodes;

            public OutlineNode(string text, VisibilityState visibility, params OutlineNode[] nodes)
            {
                Text = text;
                Visibility = visibility;
                this.nodes = nodes;
                // The constructor sets each child's Parent, so a tree is built from the leaves
                // upward.
                foreach (OutlineNode node in nodes)
                    node.Parent = this;
            }

            public string Text { get; }
            public int ImageIndex => -1;
            public TextSpan TextSpan => null;
            public IOutlineNode Parent { get; private set; }
            public bool HasChildren => nodes.Length > 0;
            public IEnumerable<IOutlineNode> Nodes => nodes;
            public VisibilityState Visibility { get; }
        }

        private sealed class Outline : IOutlineAdvanced
        {
            public IOutlineNode Root { get; set; }
            public IOutlineNode ActiveNode { get { return null; } }
            public bool AutoRefresh { get; set; }
            public void Synchronize(IOutlineNode node) { }
            public bool Navigate(IOutlineNode node) { return false; }
            /// <summary>
            /// Raises OutlineChanged with the root so the outline control rebuilds its tree.
            /// </summary>
            public void Refresh() { OutlineChanged(Root, false, null); }
            public event OutlineChangedEventHandler OutlineChanged;
            public event OutlineChangingEventHandler OutlineChanging;
        }

        // A document of one view, opened through its own factory.
        private sealed class TestDocument : Document, IDocumentFactory
        {
            public readonly Outline Outline = new Outline();
            private Control outlineControl;

            public TestDocument(string name, IDocumentViewControl control) : base(null, null, "Text")
            {
                Name = name;
                Views.Add(new DocumentView("Text", "Text", null, null, -1) { Control = control, Visible = true });
            }

            public override Control OutlineControl
            {
                // Created on first use and reused after that.
                get { return outlineControl ?? (outlineControl = new AdvancedTreeOutlineControl(Outline)); }
            }

            public void Open()
            {
                // A new factory id on each call, so each document registers its own factory.
                Guid factoryId = Guid.NewGuid();
                ServiceManager.Documents.RegisterDocumentFactory(factoryId, this);
                ServiceManager.UIShell.OpenEditor(Name, "Text", factoryId, null, null, null);
            }

            public bool IsDocumentViewSupported(string moniker, string view) { return true; }
            /// <summary>
            /// Any moniker gives this same document, which is how Open reaches it.
            /// </summary>
            public IDocument CreateDocument(string moniker, ref string view, bool createNew, System.Text.Encoding encoding, IHierarchy hierarchy, INode item) { return this; }
            public IDocument CreateDocument(string moniker, ref string view, bool createNew, System.Text.Encoding encoding, IHierarchy hierarchy, INode item, bool isModal) { return this; }
        }

        [Fact]
        public void OutlineProviderNodes_ShowInOutlineWindow()
        {
            ShellRunner.Run(mainForm =>
            {
                TestDocument document = new TestDocument("model.test", (IDocumentViewControl)ServiceManager.TextEditors.CreateEditor(TextEditorType.Plain));
                document.Open();
                ServiceManager.Commands.InvokeCommand("ShowDocOutline", "Standard", null);
                Control outlineWindow = ServiceManager.Windows.FindToolWindow(OutlineId).HostedControl;
                // The outline control appears only after the window has processed messages.
                RunUntil(() => Child<TreeOutlineControl>(outlineWindow) != null);
                document.Outline.Root = new OutlineNode("Model", VisibilityState.Visible,
                    new OutlineNode("Entities", VisibilityState.Visible,
                        new OutlineNode("Customer", VisibilityState.Visible), new OutlineNode("Draft", VisibilityState.Hidden)),
                    new OutlineNode("Associations", VisibilityState.Collapsed, new OutlineNode("Customer_Orders", VisibilityState.Visible)));
                // Root has to be set before Refresh, because Refresh passes it along.
                document.Outline.Refresh();
                TreeOutlineControl tree = Child<TreeOutlineControl>(outlineWindow);
                Crownwood.DotNetMagic.Controls.Node root = tree.Nodes[0];
                Assert.Equal("Model", root.Text);
                // The Hidden node "Draft" is left out. The Collapsed "Associations" still shows.
                Assert.Equal(2, root.Nodes.Count);
                Assert.Equal("Entities", root.Nodes[0].Text);
                Assert.Equal("Customer", root.Nodes[0].Nodes[0].Text);
                Assert.Single(root.Nodes[0].Nodes);
                Assert.Equal("Customer_Orders", root.Nodes[1].Text);
            });
        }

        // A data view: a grid of a table.
        private sealed class GridHost : UserControl, IDocumentViewControl, ITextSearchProvider
        {
            public readonly CustomGridControl Grid = new CustomGridControl();

            public GridHost(DataTable table)
            {
                Grid.Dock = DockStyle.Fill;
                Grid.MainView = new CustomGridView();
                Grid.DataSource = table;
                ((GridView)Grid.MainView).PopulateColumns();
                Controls.Add(Grid);
            }

            public IDocument Document { get; set; }
            public bool HasDataToSerialize { get { return false; } }
            public bool Modified { get; set; }
            public void LoadFromXml(System.Xml.XmlReader reader) { }
            public void SaveToXml(System.Xml.XmlWriter writer) { }
            public event EventHandler Changed;
            /// <summary>
            /// The grid is the only search target. There is one item and no next target.
            /// </summary>
            public int ItemCount { get { return 1; } }
            public ITextSearchProvider NextTarget { get { return null; } }
            public ITextSearchProvider SearchTarget { get { return Grid; } }
            public void SetSearchFilter(string filter) { }
        }

        [Fact]
        public void Find_InDataGrid_FocusesMatchingCells()
        {
            ShellRunner.Run(mainForm =>
            {
                DataTable table = new DataTable("Entities");
                table.Columns.Add("Name");
                table.Columns.Add("Table");
                table.Rows.Add("Customer", "CUSTOMERS");
                table.Rows.Add("Order", "ORDERS");
                table.Rows.Add("Line", "ORDER_LINES");
                GridHost host = new GridHost(table);
                new TestDocument("data.test", host).Open();
                ServiceManager.Commands.InvokeCommand("Find", "Standard", null);
                Control find = ServiceManager.Windows.FindToolWindow(FindReplaceId).HostedControl;
                Child<MRUEdit>(find, "cbFind").Text = "order";
                Child<CheckEdit>(find, "chkCase").Checked = false;
                SimpleButton findNext = Child<SimpleButton>(find, "btnFind");
                GridView view = (GridView)host.Grid.MainView;
                findNext.PerformClick();
                // "order" with case off: row 0 has no match, and row 1 matches in Name ("Order")
                // before Table ("ORDERS").
                Assert.Equal(1, view.FocusedRowHandle);
                Assert.Equal("Name", view.FocusedColumn.FieldName);
                findNext.PerformClick();
                Assert.Equal(1, view.FocusedRowHandle);
                Assert.Equal("Table", view.FocusedColumn.FieldName);
                findNext.PerformClick();
                // Row 1 is done, so the search moves to the next row, where "ORDER_LINES" matches
                // in Table.
                Assert.Equal(2, view.FocusedRowHandle);
                Assert.Equal("Table", view.FocusedColumn.FieldName);
            });
        }

        [Fact]
        public void FindInFiles_InOpenDataGrid_EachResultGoesToItsCell()
        {
            string dir = Path.Combine(Path.GetTempPath(), "b4_fifgrid");
            Directory.CreateDirectory(dir);
            // The file on disk is empty. The matches come from the grid open under this path.
            File.WriteAllText(Path.Combine(dir, "data.test"), "");
            ShellRunner.Run(mainForm =>
            {
                DataTable table = new DataTable("Entities");
                table.Columns.Add("Name");
                table.Columns.Add("Table");
                table.Rows.Add("Order", "ORDERS");
                table.Rows.Add("Line", "ORDER_LINES");
                table.Rows.Add("Customer", "CUSTOMERS");
                GridHost host = new GridHost(table);
                new TestDocument(Path.Combine(dir, "data.test"), host).Open();
                ServiceManager.Commands.InvokeCommand("FindInFiles", "Standard", null);
                Control find = ServiceManager.Windows.FindToolWindow(FindReplaceId).HostedControl;
                Child<MRUEdit>(find, "cbFind").Text = "order";
                Child<ComboBoxEdit>(find, "cbLookIn").Text = dir;
                Child<MRUEdit>(find, "cbFileTypes").Text = "*.test";
                Child<SimpleButton>(find, "btnFindAll").PerformClick();
                Control results = ServiceManager.Windows.FindToolWindow(FindResultsId).HostedControl;
                // Row 0 matches in Name and Table, row 1 in Table, and row 2 ("Customer") not at
                // all.
                Assert.Equal(3, ((FindResultsControl)results).Count);
                GridView view = (GridView)host.Grid.MainView;
                Item(results, "Go To Next Location").PerformClick();
                Assert.Equal(0, view.FocusedRowHandle);
                Assert.Equal("Name", view.FocusedColumn.FieldName);
                Item(results, "Go To Next Location").PerformClick();
                Item(results, "Go To Next Location").PerformClick();
                // The third location is row 1's Table cell.
                Assert.Equal(1, view.FocusedRowHandle);
                Assert.Equal("Table", view.FocusedColumn.FieldName);
            });
        }
    }
}
