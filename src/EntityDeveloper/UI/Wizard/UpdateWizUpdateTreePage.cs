using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Shows the differences the compare page found, one node per schema and per added, dropped or
  // changed table, view and routine, all checked. Leaving it forward builds the wizard's
  // UpdateService from the checked nodes: a model update (Update From Database, Create Model) or
  // a database script (Update To Database, Generate Script).
  internal class UpdateWizUpdateTreePage : UpdateWizardPageBase
  {
    private TreeView tvDifferences;
    private Label lbEmpty;
    /// <summary>
    /// Set while checks are cascaded: setting a child's Checked raises AfterCheck again, and the
    /// flag keeps that to one level.
    /// </summary>
    private bool checking;

    public UpdateWizUpdateTreePage(UpdateWizard wizard)
      : base(wizard)
    {
      lbHeaderTitle.Text = "Choose changes";
      switch (Wizard.WizardMode)
      {
        case UpdateWizardMode.UpdateFromDatabase:
        case UpdateWizardMode.CreateNewModel:
          lbHeaderSubtitle.Text = "Select the database objects to add to, update in or remove from the model.";
          HelpKeyword = Wizard.WizardMode == UpdateWizardMode.CreateNewModel ? HelpKeywords.CreateWizardChooseDatabaseObjects : HelpKeywords.UpdateFromDatabaseWizardReference;
          break;
        case UpdateWizardMode.UpdateToDatabase:
          lbHeaderSubtitle.Text = "Select the changes to make in the database.";
          HelpKeyword = HelpKeywords.UpdateToDatabaseWizardReference;
          break;
        default:
          lbHeaderSubtitle.Text = "Select the database objects to create in the script.";
          HelpKeyword = HelpKeywords.GenerateScriptWizardChooseDatabaseObjects;
          break;
      }

      tvDifferences = new TreeView { Name = "tvDifferences", CheckBoxes = true, Dock = DockStyle.Fill, HideSelection = false };
      tvDifferences.AfterCheck += tvDifferences_AfterCheck;
      tvDifferences.BeforeExpand += tvDifferences_BeforeExpand;
      lbEmpty = new Label { Name = "lbEmpty", Dock = DockStyle.Top, Height = 24, Visible = false, Text = "The model and the database are identical; there is nothing to update." };
      pnPage.Controls.Add(tvDifferences);
      pnPage.Controls.Add(lbEmpty);
      pnPage.Padding = new Padding(10);
    }

    protected override bool OnActivate(bool forward)
    {
      if (forward)
      {
        // The Create Model wizard has no compare page: everything in the database is new to the
        // empty model, and only the current schema starts checked.
        if (Wizard.WizardMode == UpdateWizardMode.CreateNewModel)
        {
          try
          {
            Devart.Shell.ServiceManager.Wait.Start();
            Vendor vendor = Services.GetVendor(Wizard.Model);
            // The database side against an empty source, so every object shows up as added; case
            // sensitivity follows the vendor's server.
            Wizard.DbDatabaseDifference = DbDatabaseDifference.GetDifference(
              new LazyDbDataSource(vendor, Services.GetModelDescriptor(Wizard.Model).IsMethodSupported),
              new DbDataSource(),
              new ComparisonOptions(vendor.ServerInfo.CaseSensitive));
          }
          catch (Exception ex)
          {
            // The inner message is preferred when there is one; false keeps the wizard on the
            // previous page.
            wizard.ShowError(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            return false;
          }
          finally
          {
            Devart.Shell.ServiceManager.Wait.Stop();
          }
        }
        FillTree();
      }
      return base.OnActivate(forward);
    }

    private void FillTree()
    {
      // EndUpdate in finally so the tree repaints even when filling fails.
      tvDifferences.BeginUpdate();
      try
      {
        tvDifferences.Nodes.Clear();
        DbDatabaseDifference difference = Wizard.DbDatabaseDifference;
        if (difference != null)
        {
          foreach (DbSchema schema in difference.Schemas.AddedObjects)
            AddSchemaNode(schema, "add", null);
          foreach (DbSchemaDifference schemaDiff in difference.Schemas.ChangedObjects)
            AddSchemaNode(schemaDiff.Source ?? schemaDiff.Target, null, schemaDiff);
          foreach (DbSchema schema in difference.Schemas.DroppedObjects)
            AddSchemaNode(schema, "remove", null);
        }
        // Added and dropped schema nodes stay collapsed: expanding an added one would load its
        // objects through BeforeExpand.
        foreach (TreeNode node in tvDifferences.Nodes)
        {
          if (!(node.Tag is DbSchema))
            node.Expand();
        }
      }
      finally
      {
        tvDifferences.EndUpdate();
      }
      lbEmpty.Visible = tvDifferences.Nodes.Count == 0;
    }

    private void AddSchemaNode(DbSchema schema, string action, DbSchemaDifference schemaDiff)
    {
      // A schema with no name is shown as "< Default >".
      string name = string.IsNullOrEmpty(schema.Name) ? "< Default >" : schema.Name;
      // The Tag is the schema difference for a changed schema and the DbSchema otherwise;
      // GetIgnoreList tells them apart by that.
      TreeNode node = NewNode(action == null ? name : string.Format("{0} ({1})", name, action), schemaDiff != null ? (object)schemaDiff : schema);
      tvDifferences.Nodes.Add(node);
      if (schemaDiff == null)
      {
        // A whole added schema: its objects are listed when the node is first expanded.
        if (action == "add")
        {
          // An empty placeholder child with a null Tag makes the node expandable; BeforeExpand
          // recognises it by that.
          node.Nodes.Add(new TreeNode());
          if (Wizard.WizardMode == UpdateWizardMode.CreateNewModel && Services.GetVendor(Wizard.Model) != null)
            node.Checked = string.Equals(schema.Name, Services.GetVendor(Wizard.Model).CurrentSchema, StringComparison.Ordinal) || tvDifferences.Nodes.Count == 1 && string.IsNullOrEmpty(schema.Name);
        }
        return;
      }
      AddObjectNodes(node, schemaDiff.TablesAndViews.AddedObjects, "add");
      AddObjectNodes(node, schemaDiff.TablesAndViews.ChangedObjects, "update");
      AddObjectNodes(node, schemaDiff.TablesAndViews.DroppedObjects, "remove");
      AddObjectNodes(node, schemaDiff.ProceduresAndFunctions.AddedObjects, "add");
      AddObjectNodes(node, schemaDiff.ProceduresAndFunctions.ChangedObjects, "update");
      AddObjectNodes(node, schemaDiff.ProceduresAndFunctions.DroppedObjects, "remove");
      // A changed schema with no listed objects is not shown.
      if (node.Nodes.Count == 0)
        node.Remove();
    }

    private void AddObjectNodes(TreeNode parent, IList objects, string action)
    {
      foreach (object obj in objects)
      {
        DbObject dbObject = obj as DbObject;
        if (dbObject == null)
        {
          IDifference diff = obj as IDifference;
          // Items are either database objects or differences; a difference is named by its source,
          // else its target, else by ToString.
          dbObject = diff != null ? (diff.Source ?? diff.Target) : null;
        }
        string name = dbObject != null ? dbObject.Name : obj.ToString();
        TreeNode node = NewNode(string.Format("{0} ({1})", name, action), obj);
        // Database objects the model does not describe are dropped only when the user asks so.
        if (action == "remove" && Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase)
          node.Checked = false;
        parent.Nodes.Add(node);
      }
    }

    private void tvDifferences_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      DbSchema schema = e.Node.Tag as DbSchema;
      // Loads only once: afterwards the children have Tags; a dropped schema has no placeholder at
      // all.
      if (schema == null || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
        return;
      try
      {
        Devart.Shell.ServiceManager.Wait.Start();
        e.Node.Nodes.Clear();
        // Set so that checking the new children does not cascade back through AfterCheck.
        checking = true;
        AddObjectNodes(e.Node, schema.Tables, "add");
        AddObjectNodes(e.Node, schema.Views, "add");
        AddObjectNodes(e.Node, schema.Procedures, "add");
        AddObjectNodes(e.Node, schema.Functions, "add");
        foreach (TreeNode child in e.Node.Nodes)
          child.Checked = e.Node.Checked;
      }
      catch (Exception ex)
      {
        wizard.ShowError(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
      }
      finally
      {
        checking = false;
        Devart.Shell.ServiceManager.Wait.Stop();
      }
    }

    private static TreeNode NewNode(string text, object tag)
    {
      // Every node starts checked; callers clear it where needed.
      return new TreeNode(text) { Tag = tag, Checked = true };
    }

    private void tvDifferences_AfterCheck(object sender, TreeViewEventArgs e)
    {
      // A schema node checks or clears all its objects.
      if (checking)
        return;
      checking = true;
      try
      {
        foreach (TreeNode child in e.Node.Nodes)
          child.Checked = e.Node.Checked;
      }
      finally
      {
        checking = false;
      }
    }

    private List<object> GetIgnoreList()
    {
      List<object> ignores = new List<object>();
      foreach (TreeNode schemaNode in tvDifferences.Nodes)
      {
        // An unchecked added or dropped schema is ignored whole; under a changed schema only its
        // unchecked objects are.
        if (!schemaNode.Checked && schemaNode.Tag is DbSchema)
        {
          ignores.Add(schemaNode.Tag);
          continue;
        }
        foreach (TreeNode node in schemaNode.Nodes)
        {
          // The placeholder child (null Tag) of a schema never expanded is skipped.
          if (node.Checked || node.Tag == null)
            continue;
          ignores.Add(node.Tag);
          // For a difference, the difference and each non-null side all go into the list.
          IDifference diff = node.Tag as IDifference;
          if (diff != null)
          {
            if (diff.Source != null) ignores.Add(diff.Source);
            if (diff.Target != null) ignores.Add(diff.Target);
          }
        }
      }
      return ignores;
    }

    protected override bool OnDeactivate(bool forward)
    {
      if (forward)
      {
        try
        {
          Wizard.UpdateService = CreateUpdateService();
        }
        catch (Exception ex)
        {
          wizard.ShowError(ex.Message);
          // A failure keeps the wizard on this page.
          return false;
        }
      }
      return base.OnDeactivate(forward);
    }

    private UpdateService CreateUpdateService()
    {
      List<object> ignores = GetIgnoreList();
      // With no difference (nothing compared or nothing found) the service has no steps.
      DbDatabaseDifference difference = Wizard.DbDatabaseDifference;
      if (Wizard.WizardMode == UpdateWizardMode.UpdateFromDatabase || Wizard.WizardMode == UpdateWizardMode.CreateNewModel)
      {
        List<UpdateAction> actions = new List<UpdateAction>();
        if (difference != null)
          new DifferenciesVisitorWithIgnoreList(ignores).Visit(difference, new DifferenceToActionConverter(actions));
        return new ModelUpdateService(Services.GetModelBuilder(Wizard.Model), actions);
      }

      List<ScriptAction> scriptActions = difference != null
        ? DifferenceConverter.Convert(Wizard.TargetServer, Wizard.ServerVersion, difference, ignores)
        : new List<ScriptAction>();
      // Recreate Database Tables / Include Drop: each table to create is dropped first, the
      // last created first, so that tables referring to others go before them.
      if (Wizard.GenerateDropCommands)
      {
        List<ScriptAction> drops = new List<ScriptAction>();
        // Creates of tables A, B, C give drops C, B, A, all placed ahead of the script.
        foreach (ScriptAction action in scriptActions)
        {
          if (action.Type == ScriptActionType.Create && action.Object is DbTable)
            drops.Insert(0, new ScriptAction(ScriptActionType.Drop, action.Object));
        }
        scriptActions.InsertRange(0, drops);
      }
      // Only Update To Database gets a vendor to execute against; Generate Script only produces
      // text.
      Vendor vendor = Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase ? Services.GetVendor(Wizard.Model) : null;
      return new DatabaseUpdateService(vendor, Wizard.TargetServer, Wizard.ServerVersion, scriptActions);
    }
  }
}
