using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;

namespace EntityDeveloper.NetShell
{
    // The data of a previewed entity (run through the model's query executor) or of a database table
    // (read by a data adapter) in an editable grid, with the executed SQL on a second page. Edits are
    // written back by SaveChanges: the executor gets the added and deleted objects, the adapter
    // updates the table.
    internal class ViewDataFrame : UserControl, IDocumentViewControl
    {
        private readonly ModelQueryExecutor executor;
        private readonly DbDataAdapter dataAdapter;
        private readonly XtraTabControl tabs = new XtraTabControl();
        private readonly XtraTabPage dataPage = new XtraTabPage();
        private readonly GridControl grid = new GridControl();
        private readonly EditGridView gridView = new EditGridView();
        private readonly BindingSource bindingSource = new BindingSource();
        private readonly List<object> addedObjects = new List<object>();
        private readonly List<object> deletedObjects = new List<object>();
        private TextBox sqlText;
        private DataTable table;
        private bool isModified;

        public ViewDataFrame(ModelQueryExecutor executor)
            : this()
        {
            this.executor = executor;
            LoadData();
        }

        public ViewDataFrame(DbDataAdapter dataAdapter)
            : this()
        {
            this.dataAdapter = dataAdapter;
            LoadData();
        }

        /// <summary>
        /// The public constructors run this first, so the grid and binding source exist before
        /// LoadData fills them. Exactly one of executor and dataAdapter is set; the else branches
        /// of LoadData and SaveChanges rely on dataAdapter when executor is null.
        /// </summary>
        private ViewDataFrame()
        {
            grid.Dock = DockStyle.Fill;
            grid.MainView = gridView;
            gridView.GridControl = grid;
            grid.DataSource = bindingSource;
            dataPage.Text = "Data";
            dataPage.Controls.Add(grid);
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(dataPage);
            Controls.Add(tabs);
            bindingSource.ListChanged += bindingSource_ListChanged;
        }

        public IDocument Document { get; set; }

        public bool IsModified
        {
            get { return isModified; }
        }

        // The page with the SQL the data was read with.
        public void AddSQLPage()
        {
            XtraTabPage sqlPage = new XtraTabPage();
            sqlPage.Text = "SQL";
            sqlText = new TextBox();
            sqlText.Multiline = true;
            sqlText.ReadOnly = true;
            sqlText.ScrollBars = ScrollBars.Both;
            sqlText.Dock = DockStyle.Fill;
            sqlPage.Controls.Add(sqlText);
            tabs.TabPages.Add(sqlPage);
            ShowSql();
        }

        private void ShowSql()
        {
            if (sqlText == null)
                return;
            if (executor != null)
                sqlText.Text = executor.ExecutedSql ?? string.Empty;
            else if (dataAdapter != null && dataAdapter.SelectCommand != null)
                sqlText.Text = dataAdapter.SelectCommand.CommandText;
        }

        private void LoadData()
        {
            // The tracked objects belong to the previous load and would otherwise be sent again by
            // the next save.
            addedObjects.Clear();
            deletedObjects.Clear();
            if (executor != null)
            {
                executor.Execute();
                IEnumerable result = executor.Result as IEnumerable;
                // The result is copied into a list the grid can add to and remove from; a null or
                // non-enumerable result gives an empty grid.
                List<object> rows = new List<object>();
                if (result != null)
                    foreach (object row in result)
                        rows.Add(row);
                bindingSource.DataSource = rows;
            }
            else
            {
                table = new DataTable();
                dataAdapter.Fill(table);
                bindingSource.DataSource = table;
            }
            // A column for each field of the rows read.
            gridView.PopulateColumns();
            ShowSql();
            // Rebinding raises a reset, which does not mark a change; this clears any flag left
            // from edits that the reload discarded.
            SetModified(false);
        }

        private void bindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only executor data tracks added objects; a DataTable keeps its own row states, which
            // the adapter's Update reads.
            if (executor != null && e.ListChangedType == ListChangedType.ItemAdded)
                addedObjects.Add(bindingSource[e.NewIndex]);
            if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted || e.ListChangedType == ListChangedType.ItemChanged)
                SetModified(true);
        }

        private void SetModified(bool value)
        {
            // Document and Changed listeners hear only of real transitions, not of every edit.
            if (isModified == value)
                return;
            isModified = value;
            if (Document != null)
                Document.SetModified(value);
            EventHandler handler = changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        // Writes the edits back; with ask set, the user confirms first.
        public void SaveChanges(bool ask)
        {
            if (!isModified)
                return;
            // If the user declines, the edits and the flag stay; OnRefresh then reloads anyway and
            // they are lost.
            if (ask && !ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, "Save changes to the data?"))
                return;
            // Commits the row still being edited so it is part of what gets written.
            bindingSource.EndEdit();
            if (executor != null)
                executor.SaveChanges(addedObjects, deletedObjects);
            else
                dataAdapter.Update(table);
            // After a save the same objects must not be sent as added or deleted again.
            addedObjects.Clear();
            deletedObjects.Clear();
            SetModified(false);
        }

        // Runs the query again; unsaved edits are offered for saving first.
        public void OnRefresh()
        {
            SaveChanges(true);
            LoadData();
        }

        public void ClearDataSource()
        {
            // The grid is detached before the table it shows is disposed.
            bindingSource.DataSource = null;
            if (table != null)
                table.Dispose();
            table = null;
            // The document is closing: its executor is done with (its compiled query and what it hooked).
            if (executor != null)
                executor.Dispose();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Rows removed through the grid are remembered before they leave the list.
            gridView.GridControl.EmbeddedNavigator.ButtonClick += delegate(object sender, DevExpress.XtraEditors.NavigatorButtonClickEventArgs args)
            {
                // An object added and removed before any save is just dropped, so the executor
                // never sees it; otherwise it is queued for deletion. The DataTable path needs
                // none of this.
                if (!args.Handled && executor != null && args.Button == grid.EmbeddedNavigator.Buttons.Remove && bindingSource.Current != null)
                {
                    if (addedObjects.Contains(bindingSource.Current))
                        addedObjects.Remove(bindingSource.Current);
                    else
                        deletedObjects.Add(bindingSource.Current);
                }
            };
        }

        #region IDocumentViewControl

        private EventHandler changed;

        IDocument IDocumentViewControl.Document
        {
            get { return Document; }
            set { Document = value; }
        }

        bool IDocumentViewControl.HasDataToSerialize
        {
            // Nothing is persisted with the document layout, so LoadFromXml and SaveToXml have
            // nothing to do.
            get { return false; }
        }

        bool IDocumentViewControl.Modified
        {
            get { return isModified; }
            set { SetModified(value); }
        }

        void IDocumentViewControl.LoadFromXml(XmlReader reader)
        {
        }

        void IDocumentViewControl.SaveToXml(XmlWriter writer)
        {
        }

        event EventHandler IDocumentViewControl.Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        #endregion
    }
}
