using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
    // A tree of the designer's components to pick one from (with a "(none)" node when asked).
    public class TreeViewControl : TreeView
    {
        public const string NoneText = "(none)";
        private readonly bool showNone;

        public TreeViewControl(bool showNone)
        {
            this.showNone = showNone;
            Name = "treeViewControl";
            // Keeps the preselected node highlighted while the drop-down tree has no focus.
            HideSelection = false;
            BorderStyle = BorderStyle.None;
            Size = new Size(200, 160);
        }

        public object SelectedComponent
        {
            // The "(none)" node has no Tag, so picking it yields null.
            get { return SelectedNode == null ? null : SelectedNode.Tag; }
        }

        public void Fill(IEnumerable<IComponent> components, object current)
        {
            // The same tree is refilled on every edit, so old nodes and the old selection go
            // first.
            Nodes.Clear();
            if (showNone)
                Nodes.Add(new TreeNode(NoneText));
            foreach (IComponent component in components)
            {
                TreeNode node = new TreeNode(component.Site != null ? component.Site.Name : component.ToString()) { Tag = component };
                Nodes.Add(node);
                // The current value is matched by reference; a current value not in the list
                // leaves nothing selected.
                if (component == current)
                    SelectedNode = node;
            }
        }
    }

    // Picks a component of parentComponentType among the designer's components, in a drop-down tree.
    public class ParentTypeEditor : UITypeEditor
    {
        protected Type parentComponentType;
        private readonly TreeViewControl treeView;

        public ParentTypeEditor(TreeViewControl treeView)
        {
            this.treeView = treeView;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editor = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service or a container there is nothing to list, and the value
            // stays as it is.
            if (editor == null || context == null || context.Container == null)
                return value;
            List<IComponent> components = new List<IComponent>();
            // parentComponentType must be set before editing; the edited component itself is left
            // out, so it can never be picked as its own parent.
            foreach (IComponent component in context.Container.Components)
                if (parentComponentType.IsInstanceOfType(component) && component != context.Instance)
                    components.Add(component);
            // Fill runs before AfterSelect is hooked, so selecting the current node does not close
            // the drop-down at once.
            treeView.Fill(components, value);
            // Any change of selection closes the drop-down, so one click picks.
            TreeViewEventHandler picked = delegate { editor.CloseDropDown(); };
            treeView.AfterSelect += picked;
            try
            {
                editor.DropDownControl(treeView);
            }
            finally
            {
                // The tree is kept across edits, so the handler bound to this edit's service must
                // be removed.
                treeView.AfterSelect -= picked;
            }
            // With nothing selected the old value is kept; "(none)" gives null.
            return treeView.SelectedNode == null ? value : treeView.SelectedComponent;
        }
    }

    // Edits a command builder's list of fields: the columns of its adapter's select, checked as the list has them.
    public abstract class CommandBuilderFieldsEditor : UITypeEditor
    {
        /// <summary>
        /// The names currently in the list; they decide which columns start checked.
        /// </summary>
        protected abstract string[] GetCheckedItems(object instance);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            DbCommandBuilder builder = context == null ? null : context.Instance as DbCommandBuilder;
            // Without an adapter there is no select whose columns could be listed.
            if (builder == null || builder.DataAdapter == null)
                return value;
            List<string> items = new List<string>(GetCheckedItems(builder));
            using (Form form = new Form { Text = context.PropertyDescriptor == null ? "Fields" : context.PropertyDescriptor.DisplayName, ClientSize = new Size(280, 300),
                StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                CheckedListBox list = new CheckedListBox { Name = "lbFields", Location = new Point(8, 8), Size = new Size(264, 248), CheckOnClick = true };
                DataTable schema = new DataTable();
                // This runs the adapter's select command to learn its columns; any error it raises
                // goes to the designer.
                builder.DataAdapter.FillSchema(schema, SchemaType.Source);
                foreach (DataColumn column in schema.Columns)
                    list.Items.Add(column.ColumnName, items.Contains(column.ColumnName));
                Button ok = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 266) };
                Button cancel = new Button { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(196, 266) };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel or closing the dialog keeps the old value.
                if (DesignDialogs.Show(provider, form) != DialogResult.OK)
                    return value;
                List<string> checkedItems = new List<string>();
                foreach (object item in list.CheckedItems)
                    checkedItems.Add((string)item);
                // The checked names in column order joined by ';', e.g. "ID;NAME"; nothing checked
                // gives an empty string.
                return string.Join(";", checkedItems.ToArray());
            }
        }
    }
}
