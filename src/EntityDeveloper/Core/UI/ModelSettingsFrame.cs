using System.Collections.Generic;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
  // The model settings dialog: a tree of pages ("Model.General", "Model.Attributes", ...) on the left, the chosen
  // page on the right. Pages are made and loaded from the model when first shown; OK applies every loaded page.
  public class ModelSettingsFrame : BaseDialogFrame
  {
    /// <summary>
    /// With HideSelection off, the current page's node stays highlighted while focus is on the
    /// page.
    /// </summary>
    private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 170, HideSelection = false };
    private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6, 0, 0, 0) };
    private readonly List<IModelSettingsPage> loadedPages = new List<IModelSettingsPage>();
    private readonly string startNode;

    public ModelSettingsFrame(ContextModel model, string startNode)
      : base("Model Settings")
    {
      Model = model;
      this.startNode = startNode;
      Size = new System.Drawing.Size(700, 480);
      // Added before the tree because WinForms docks the last-added control first. The tree takes
      // the left edge and the panel fills what remains.
      Controls.Add(pagePanel);
      Controls.Add(tree);
      // Node names are the keys that startNode refers to: "Model", "Model.General",
      // "Model.Attributes", ...
      TreeNode root = tree.Nodes.Add("Model", "Model");
      AddPage(root, "General", "General", () => new GeneralPage());
      AddPage(root, "Attributes", "Attributes", () => new ModelAttributesPage());
      AddPage(root, "Synchronization", "Synchronization", () => new SynchronizationPage());
      AddPage(root, "AdvancedDatabaseRules", "Advanced Database Rules", () => new AdvancedDatabaseRulesPage());
      // This page is made now, and only if the provider has one; its factory hands back that same
      // instance.
      IModelSettingsPage configuration = DialogProvider == null ? null : DialogProvider.CreateConfigurationModelPage();
      if (configuration != null)
        AddPage(root, "Configuration", "Configuration", () => configuration);
      root.Expand();
      // Hooked after the nodes exist. The selection made in OnLoad raises it for the first page.
      tree.AfterSelect += (s, e) => ShowPage(e.Node);
    }

    private delegate IModelSettingsPage PageFactory();

    private void AddPage(TreeNode parent, string key, string text, PageFactory factory)
    {
      TreeNode node = parent.Nodes.Add(parent.Name + "." + key, text);
      // The Tag holds the factory until the node is first shown, then the page itself.
      node.Tag = factory;
    }

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      // startNode is a full key such as "Model.Attributes". Null or an unknown key selects the
      // first page, General.
      TreeNode[] found = tree.Nodes.Find(startNode ?? string.Empty, true);
      tree.SelectedNode = found.Length > 0 ? found[0] : tree.Nodes[0].Nodes[0];
    }

    private void ShowPage(TreeNode node)
    {
      // A page is made and initialized only once. Only pages the user opened go into loadedPages
      // and get AcceptChanges.
      if (node.Tag is PageFactory)
      {
        IModelSettingsPage created = ((PageFactory)node.Tag)();
        created.Init(Model);
        loadedPages.Add(created);
        node.Tag = created;
      }
      // The root node has no page, so selecting it keeps the current page on screen.
      Control page = node.Tag as Control;
      if (page == null)
        return;
      pagePanel.SuspendLayout();
      pagePanel.Controls.Clear();
      page.Dock = DockStyle.Fill;
      pagePanel.Controls.Add(page);
      pagePanel.ResumeLayout();
      UserControlWithHelp withHelp = page as UserControlWithHelp;
      // A page without help leaves the previous keyword in place.
      if (withHelp != null)
        HelpKeyword = withHelp.HelpKeyword;
    }

    public override void AcceptChanges()
    {
      foreach (IModelSettingsPage page in loadedPages)
        page.AcceptChanges();
    }

    // The model's settings frame of its ORM (applied with OK), or, where the ORM has none, the model's own
    // settings in a property grid (applied as they are edited).
    private class GeneralPage : UserControlWithHelp, IModelSettingsPage
    {
      /// <summary>
      /// Null when the ORM has no properties frame. The grid then edits the model directly, and
      /// AcceptChanges has nothing to do.
      /// </summary>
      private BaseDialogFrame frame;

      public void Init(ContextModel model)
      {
        ModelDialogProvider dialogs = model.GetDialogProvider();
        frame = dialogs == null ? null : dialogs.CreateModelPropertiesFrame();
        if (frame != null)
        {
          frame.Model = model;
          frame.Dock = DockStyle.Fill;
          Controls.Add(frame);
        }
        else
          Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, SelectedObject = model });
      }

      public void AcceptChanges()
      {
        if (frame != null)
          frame.AcceptChanges();
      }
    }
  }
}
