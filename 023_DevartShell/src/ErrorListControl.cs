/*
 * Mirrors the errors reported by the error list service into a DataTable bound to a grid, with a
 * toolbar of category filters and a context menu. The initial synchronization loads every error at
 * once. After that, add, change and remove notifications are queued and replayed in one batch by a
 * 300 ms timer that stops itself after each run. The control keeps per-category and
 * active-document counters beside the table, shows them in the toolbar captions, and builds a grid
 * filter over the hidden Category and Moniker columns. A dictionary maps each error to its row
 * index, and the Number column holds that index plus one, which removal relies on when it
 * renumbers. Column widths and the word-wrap choice are written under the current user's registry
 * branch and read back at startup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.Shell
{
    internal class ErrorListControl : ToolWindowControl, IClipboardUser
    {
        /// <summary>
        /// Registry value names under the tool window's branch; SaveToRegistry writes both and
        /// LoadFromRegistry reads them back.
        /// </summary>
        private const string WidthKey = "Columns width";
        private const string WrapKey = "Word Wrap";
        /// <summary>
        /// These two names are used literally inside the filter expressions, so InitializeColumns
        /// assigns them and InitializeStrings never localizes them.
        /// </summary>
        private const string CategoryColumnName = "Category";
        private const string MonikerColumnName = "Moniker";

        private delegate void RemoveCachedErrorsDelegate();

        /// <summary>
        /// Positions of the DataTable columns; InitializeColumns adds the columns in exactly this
        /// order, and every row access by (int)ColumnIndex depends on that.
        /// </summary>
        private enum ColumnIndex
        {
            Image = 0,
            Number = 1,
            Description = 2,
            Location = 3,
            Line = 4,
            Column = 5,
            Error = 6,
            Category = 7,
            Moniker = 8
        }

        /// <summary>
        /// Pairs a handler with the event arguments it received, so a service notification can be
        /// replayed later on the timer tick in arrival order.
        /// </summary>
        private class CachedAction
        {
            public Action<ErrorListEventArgs> Action;
            public ErrorListEventArgs Args;

            public CachedAction(Action<ErrorListEventArgs> action, ErrorListEventArgs args)
            {
                Action = action;
                Args = args;
            }

            public void Go()
            {
                Action(Args);
            }
        }

        /// <summary>
        /// Height reserved for the toolbar; SetupVisualStyles places the grid just below it.
        /// </summary>
        private const int BarHeight = 26;

        /// <summary>
        /// Filter fragments of the form "[Category] = n", built once in the static constructor and
        /// joined with OR by FilterButton_ItemClick.
        /// </summary>
        private static readonly string FilterErrors;
        private static readonly string FilterWarnings;
        private static readonly string FilterMessages;
        private static readonly string FilterDefault;

        /// <summary>
        /// Running totals kept in step by AddError, InternalRemoveErrorAt and
        /// Documents_ActiveDocumentChanged; they feed the toolbar captions and the "x of y" label.
        /// </summary>
        private int warningCount = 0;
        private int errorCount = 0;
        private int messageCount = 0;
        private int activeDocumentCount = 0;

        /// <summary>
        /// Row index of the last successful IndexOfError match, checked first on the next lookup.
        /// </summary>
        private int lastIndexHit = -1;
        /// <summary>
        /// Maps each error to its current 0-based row in dtErrors; RemoveErrors rewrites the
        /// entries after a deletion so they stay true.
        /// </summary>
        private Dictionary<IError, int> errorToIndexMap = new Dictionary<IError, int>();
        /// <summary>
        /// Notifications waiting for the next timer tick; the tick drains the whole queue inside
        /// one data update.
        /// </summary>
        private Queue<CachedAction> actionCache = new Queue<CachedAction>();
        private Timer timer = null;
        private System.ComponentModel.IContainer components;
        private GridControl gridControl;
        private DataTable dtErrors;
        private DataSet dataSet;
        private GridView gridView;
        private DataColumn colImage;
        private DataColumn colNumber;
        private DataColumn colDescription;
        private DataColumn colLocation;
        private DataColumn colLine;
        private DataColumn colColumn;
        private DataColumn colError;
        private DataColumn colCategory;
        private DataColumn colMoniker;
        private DevExpress.XtraBars.PopupMenu contextMenu;
        private BarButtonItem miGotoError;
        private BarButtonItem miCopy;
        private BarCheckItem miWordWrap;
        private BarButtonItem miClear;
        private RepositoryItemMemoEdit memoEdit;
        private RepositoryItemTextEdit textEdit;
        private StyledBarAndDockingController barAndDockingController;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Bar toolBar;
        private BarManager barManager;
        private BarButtonItem btnWarnings;
        private BarButtonItem btnErrors;
        private BarButtonItem btnMessages;
        private BarButtonItem btnActiveDocument;
        private BarStaticItem lbDisplayedItemsCount;
        private Image errorImage;
        private Image warningImage;
        private Image infoImage;

        static ErrorListControl()
        {
            // FilterErrors covers both Error and Critical, matching how AddError counts both as
            // errors.
            string filterStringFormat = "[{0}] = {1}";
            // Used as the active filter when no category button is down.
            FilterDefault = string.Format(filterStringFormat, CategoryColumnName, -1);
            FilterMessages = string.Format(filterStringFormat, CategoryColumnName, (int)ErrorCategory.Information);
            FilterWarnings = string.Format(filterStringFormat, CategoryColumnName, (int)ErrorCategory.Warning);
            FilterErrors = string.Format(filterStringFormat, CategoryColumnName, (int)ErrorCategory.Error) + " OR " + string.Format(filterStringFormat, CategoryColumnName, (int)ErrorCategory.Critical);
        }

        #region Constructor

        /// <summary>
        /// The order of these calls matters: the columns must exist before InitializeGridView
        /// populates the grid from them, and InitializeGridView creates memoEdit and textEdit,
        /// which LoadFromRegistry (called from InitializeContextMenu) uses through UpdateWordWrap.
        /// </summary>
        public ErrorListControl()
        {
            InitializeComponent();
            InitializeColumns();
            InitializeStrings();
            InitializeTimer();
            InitializeGridView();
            InitializeContextMenu();
            InitializeBarButtons();

            ServiceManager.VisualStyle.StyleChanged += VisualStyleChanged;
            SetupVisualStyles();

            MiscUtils.SetToolWindowControlLayout(this, gridControl);
            this.HelpKeyword = CommonHelpKeywords.ErrorList;

            errorImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageIndex.ErrorInList)];
            warningImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageIndex.WarningInList)];
            infoImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageIndex.InfoInList)];

            ErrorListService service = (ErrorListService)ServiceManager.ErrorList;
            service.ErrorsAdded += errorList_errorsAdded;
            service.ErrorsChanged += errorList_errorsChanged;
            service.ErrorsRemoved += errorList_errorsRemoved;
            service.ErrorsSelected += service_ErrorsSelected;
            // Handlers are attached before the synchronization is requested, so the
            // InitialSynchronize event is caught and sets initialized; add, change and remove
            // notifications are ignored until then.
            service.InitialSynchronize += errorList_InitialSynchronize;
            service.RequestInitialSynchronization();
            ServiceManager.Documents.ActiveDocumentChanged += Documents_ActiveDocumentChanged;
        }
        

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Services are looked up with TryGetService and checked for null, so teardown
                // still works when a service is already gone.
                IVisualStyleService styleService = ServiceManager.TryGetService<IVisualStyleService>();
                if (styleService != null)
                    styleService.StyleChanged -= VisualStyleChanged;
                IDocumentService docService = ServiceManager.TryGetService<IDocumentService>();
                if (docService != null)
                    docService.ActiveDocumentChanged -= Documents_ActiveDocumentChanged;
                IErrorListService errorListService = ServiceManager.TryGetService<IErrorListService>();
                if (errorListService != null)
                {
                    errorListService.ErrorsAdded -= errorList_errorsAdded;
                    errorListService.ErrorsChanged -= errorList_errorsChanged;
                    errorListService.ErrorsRemoved -= errorList_errorsRemoved;
                    ErrorListService service = (ErrorListService)errorListService;
                    service.ErrorsSelected -= service_ErrorsSelected;
                    service.InitialSynchronize -= errorList_InitialSynchronize;
                }

                // Persists widths and word wrap before the bar manager and components are
                // disposed.
                SaveToRegistry();

                if (barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Returns the error object kept in the hidden Error column of the focused row, or null
        /// when nothing is selected.
        /// </summary>
        private IError SelectedItem
        {
            get
            {
                if (gridView.SelectedRowsCount > 0)
                    return (IError)gridView.GetDataRow(gridView.FocusedRowHandle)[(int)ColumnIndex.Error];
                else
                    return null;
            }
        }
        #endregion

        #region Control Events
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Saving when the window is hidden keeps the layout even if the control is never
            // disposed.
            if (!Visible)
                SaveToRegistry();
            base.OnVisibleChanged(e);

        }
        #endregion

        #region controls
        private bool CanNavigateToError()
        {
            IError currentError = SelectedItem;
            // An error with no provider counts as navigable; otherwise the provider decides.
            return currentError != null && (currentError.ErrorProvider == null || currentError.ErrorProvider.CanNavigate(currentError));
        }
        #endregion

        #region IClipboardUser Members

        public bool CanCopy
        {
            get
            {
                ColumnView view = null;
                // Copying is offered only while the grid itself has focus and its view has at
                // least one row.
                if (this.ActiveControl == this.gridControl)
                    view = this.gridControl.FocusedView as ColumnView;
                return view != null && view.RowCount > 0;
            }
        }

        public bool CanCut
        {
            get { return false; }
        }

        public bool CanPaste
        {
            get { return false; }
        }

        /// <summary>
        /// Joins the visible cell values of the focused row with spaces, starting at column 1 so
        /// the image column is left out. Hidden columns are skipped, and nothing is copied when the
        /// result is empty.
        /// </summary>
        public void Copy()
        {
            StringBuilder s = new StringBuilder();
            ColumnView gridView = gridControl.FocusedView as ColumnView;
            for (int i = 1; i < gridView.Columns.Count; i++)
            {
                if (!gridView.Columns[i].Visible)
                    continue;
                s.Append(gridView.GetRowCellValue(gridView.FocusedRowHandle, gridView.Columns[i]).ToString());
                if (i != gridView.Columns.Count - 1)
                    s.Append(" ");
            }

            if (s.Length > 0)
            MiscUtils.SetDataToClipboard(s.ToString(), true); 
        }

        public void Cut()
        {
        }

        public void Paste()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Appends a row and records its index, which equals the new row count minus one because
        /// rows are only ever added at the end. It then bumps the matching category counter,
        /// treating any category other than Error, Critical or Warning as a message.
        /// </summary>
        private void AddError(IError error) 
        {
            DataRow row = dtErrors.NewRow();
            FillErrorDataRow(row, error);
            dtErrors.Rows.Add(row);
            errorToIndexMap.Add(error, dtErrors.Rows.Count - 1);

            if (error.Category == ErrorCategory.Error || error.Category == ErrorCategory.Critical)
                errorCount++;
            else
                if (error.Category == ErrorCategory.Warning)
                    warningCount++;
                else
                    messageCount++;

            IDocument doc = ServiceManager.Documents.ActiveDocument;
            // An error counts toward the active document when its Moniker equals the document's
            // Moniker.
            if (doc != null && error.Moniker == doc.Moniker)
                activeDocumentCount++;
        }

        /// <summary>
        /// Replays every queued notification inside BeginDataUpdate/BeginLoadData, so the grid
        /// redraws once per batch rather than once per event. The timer is then stopped until the
        /// next notification re-enables it. Also runs directly after Clear All.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Notifications can still be queued while the control is being torn down; the grid is
            // not touched then.
            if (gridControl.GridDisposing || gridControl.IsDisposed)
                return;

            gridView.BeginDataUpdate();
            dtErrors.BeginLoadData();

            while (actionCache.Count > 0)
                actionCache.Dequeue().Go();

            dtErrors.EndLoadData();
            gridView.EndDataUpdate();

            timer.Stop();
            // Restores the focused-row highlight that InternalRemoveErrorAt may have switched off.
            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;

            UpdateHeaderButtons();
        }

        void UpdateHeaderButtons()
        {
            btnErrors.Caption = String.Format(ShellRes.ErrorListControl_btnErrors_Caption, errorCount);
            btnWarnings.Caption = String.Format(ShellRes.ErrorListControl_btnWarnings_Caption, warningCount);
            btnMessages.Caption = String.Format(ShellRes.ErrorListControl_btnMessages_Caption, messageCount);
            btnActiveDocument.Caption = String.Format(ShellRes.ErrorListControl_btnActiveDocument_Caption, activeDocumentCount);

            SetDisplayedItems();
        }

        void SetDisplayedItems()
        {
            // The first number is the rows passing the current filter, and the second is the sum
            // of the three category counters.
            lbDisplayedItemsCount.Caption = String.Format(ShellRes.ErrorListControl_lbDisplayedItemsCount_Caption, gridView.RowCount, errorCount + warningCount + messageCount);
        }

        /// <summary>
        /// Writes every column of a row from an error. A Line or Column of zero or less becomes
        /// DBNull, so the cell shows blank. Number is set only when it is still empty: for a new
        /// row it is Rows.Count + 1 before the Add, so the first row gets 1. A change to an
        /// existing row therefore keeps its number.
        /// </summary>
        private void FillErrorDataRow(DataRow row, IError error)
        {
            Image mainImage;
            if (error.Category == ErrorCategory.Error || error.Category == ErrorCategory.Critical)
                mainImage = errorImage;
            else
                if (error.Category == ErrorCategory.Warning)
                    mainImage = warningImage;
                else
                    mainImage = infoImage;

            object line = DBNull.Value;
            if (error.Line > 0)
                line = error.Line.ToString();

            object column = DBNull.Value;
            if (error.Column > 0)
                column = error.Column.ToString();
            
            row[(int)ColumnIndex.Image] = mainImage;
            if (row[(int)ColumnIndex.Number] == null || row[(int)ColumnIndex.Number] == DBNull.Value)
                row[(int)ColumnIndex.Number] = dtErrors.Rows.Count + 1;
            row[(int)ColumnIndex.Description] = error.Description;
            row[(int)ColumnIndex.Location] = error.Location;
            row[(int)ColumnIndex.Line] = line;
            row[(int)ColumnIndex.Column] = column;
            row[(int)ColumnIndex.Error] = error;
            row[(int)ColumnIndex.Category] = error.Category;
            row[(int)ColumnIndex.Moniker] = error.Moniker;
        }


        /// <summary>
        /// Only the first error in the arguments is selected.
        /// </summary>
        private void service_ErrorsSelected(object sender, ErrorListEventArgs e)
        {
            SelectError(e.Errors[0]);
        }

        /// <summary>
        /// Maps the DataTable index to a grid row handle, since the grid's filter and sort make
        /// handles differ from table positions. It then focuses that row and makes it the only
        /// selected one. Errors not in the table are ignored.
        /// </summary>
        private void SelectError(IError error)
        {
            int index = IndexOfError(error);
            if (index < 0)
                return;
            int rowHandle = gridView.GetRowHandle(index);
            gridView.FocusedRowHandle = rowHandle;
            gridView.ClearSelection();
            gridView.SelectRow(rowHandle);
        }

        private void LoadFromRegistry()
        {
            // Widths are stored as one space-separated string in column order, hidden columns
            // included. Entries beyond the grid's column count are ignored.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Tool Windows\Error List");
            if (key != null)
            {
                // setup width column
                string widthString = (string)key.GetValue(WidthKey);
                if (widthString != null && widthString != "")
                {
					string[] sizes = widthString.Split(new char[] { ' ' });
					for (int i = 0; i < sizes.Length; i++)
					{
						if (i < gridView.Columns.Count)
							gridView.Columns[i].Width = Convert.ToInt32(sizes[i]);
						else
						{
							break;
						}
					}
				}

                //setup word wrap
                miWordWrap.Checked = Convert.ToBoolean((string)key.GetValue(WrapKey));
                UpdateWordWrap();
            }
        }

        /// <summary>
        /// Deletes and recreates the whole branch, so only the two current values remain in it.
        /// Failures are traced and swallowed, and the key is closed in every case.
        /// </summary>
        private void SaveToRegistry()
        {
            string rootReg = ServiceManager.Shell.RegistryRoot;
            string branchKeyName = rootReg + @"Tool Windows\Error List";
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(branchKeyName);
                if (key != null)
                {
                    key.Close();
                    Registry.CurrentUser.DeleteSubKeyTree(branchKeyName);
                }

                key = Registry.CurrentUser.CreateSubKey(branchKeyName);

                string widthString = "";
                for (int i = 0; i < gridView.Columns.Count; i++)
                {
                    if (widthString != "")
                        widthString += " ";
                    widthString += gridView.Columns[i].Width.ToString();
                }
                key.SetValue(WidthKey, widthString);

                // SetValue stores the bool as its text form ("True"/"False"), which
                // LoadFromRegistry parses back.
                key.SetValue(WrapKey, miWordWrap.Checked);
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// Undoes AddError's counting for the row at index and then deletes it; the map entry must
        /// be removed by the caller. The row's focus state is captured before the delete because
        /// the handle no longer exists afterwards.
        /// </summary>
        private void InternalRemoveErrorAt(int index)
        {
            DataRow row = dtErrors.Rows[index];
            ErrorCategory category = (ErrorCategory)row.ItemArray[(int)ColumnIndex.Category];

            // If the deleted row had focus, the focused-row highlight is switched off until a
            // mouse click or the next tick turns it back on.
            bool focused = (gridView.FocusedRowHandle == gridView.GetRowHandle(index));

            if (category == ErrorCategory.Error || category == ErrorCategory.Critical)
                errorCount--;
            else
                if (category == ErrorCategory.Warning)
                    warningCount--;
                else
                    if (category == ErrorCategory.Information)
                        messageCount--;

            IError currentError = (IError)row.ItemArray[(int)ColumnIndex.Error];

            IDocument doc = ServiceManager.Documents.ActiveDocument;
            if (doc != null && currentError.Moniker == doc.Moniker)
                activeDocumentCount--;

            dtErrors.Rows.RemoveAt(index);

            if (focused)
                gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
        }

        /// <summary>
        /// Compares the stored object with == on object, so the match is by reference. The cached
        /// hit is tried first, then the table is scanned from the last row backward. On a miss,
        /// lastIndexHit ends at -1.
        /// </summary>
        private int IndexOfError(IError error)
        {
            int count = dtErrors.Rows.Count;
            if (lastIndexHit >= 0 && lastIndexHit < count)
                if (dtErrors.Rows[lastIndexHit][(int)ColumnIndex.Error] == error)
                    return lastIndexHit;
            lastIndexHit = count - 1;

            for (; lastIndexHit >= 0; lastIndexHit--)
                if (dtErrors.Rows[lastIndexHit][(int)ColumnIndex.Error] == error)
                    return lastIndexHit;

            return -1;
        }

        /// <summary>
        /// Expects 0-based row indexes. Sorts them, then walks the table once from the smallest
        /// one. A row is deleted when its Number equals the next pending index plus one; every
        /// other row is renumbered to i + 1 and its map entry updated. Example with rows numbered
        /// 1..5 and indexes {3,1}: sorted to {1,3}; row 1 (Number 2) is deleted; the old Number 3
        /// becomes 2; Number 4 is deleted; Number 5 becomes 3. The list is cleared even if the walk
        /// fails.
        /// </summary>
        private void RemoveErrors(List<int> removedErrors)
        {
            if (gridControl.GridDisposing)
                return;

            removedErrors.Sort();

            try
            {
                int removedIndex = 0;
                for (int i = removedErrors[0]; i < dtErrors.Rows.Count; )
                {
                    // Comparing against the old Number rather than the current position keeps the
                    // match right while rows shift up after each deletion.
                    if (removedIndex < removedErrors.Count && removedErrors[removedIndex] + 1 == (int)dtErrors.Rows[i][(int)ColumnIndex.Number])
                    {
                        errorToIndexMap.Remove((IError)dtErrors.Rows[i][(int)ColumnIndex.Error]);
                        InternalRemoveErrorAt(i);
                        removedIndex++;
                    }
                    else
                    {
                        dtErrors.Rows[i][(int)ColumnIndex.Number] = i + 1;
                        errorToIndexMap[(IError)dtErrors.Rows[i][(int)ColumnIndex.Error]] = i;
                        ++i;
                    }
                }
            }
            finally
            {
                removedErrors.Clear();
            }
        }

        /// <summary>
        /// Switches the Description and Location columns between the multi-line memo editor and the
        /// single-line text editor. Without wrapping, Description gets ellipsis trimming.
        /// LayoutChanged makes the grid recompute row heights.
        /// </summary>
        private void UpdateWordWrap()
        {
            GridColumn descriptionColumn = gridView.Columns[(int)ColumnIndex.Description];
            GridColumn locationColumn = gridView.Columns[(int)ColumnIndex.Location];
            if (miWordWrap.Checked)
            {
                descriptionColumn.ColumnEdit = memoEdit;
                descriptionColumn.AppearanceCell.TextOptions.Trimming = Trimming.Default;
                descriptionColumn.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
                locationColumn.ColumnEdit = memoEdit;
            }
            else
            {
                descriptionColumn.ColumnEdit = textEdit;
                descriptionColumn.AppearanceCell.TextOptions.Trimming = Trimming.EllipsisCharacter;
                descriptionColumn.AppearanceCell.TextOptions.WordWrap = WordWrap.NoWrap;
                locationColumn.ColumnEdit = textEdit;
            }
            gridControl.MainView.LayoutChanged();
        }
        #endregion

        #region Initialization

        private void InitializeBarButtons()
        {
            barManager.Images = ServiceManager.Images.ImageList;
            btnErrors.ImageIndex = ServiceManager.Images.GetImageIndex(ImageIndex.ErrorInList);
            btnWarnings.ImageIndex = ServiceManager.Images.GetImageIndex(ImageIndex.WarningInList);
            btnMessages.ImageIndex = ServiceManager.Images.GetImageIndex(ImageIndex.InfoInList);
            btnActiveDocument.ImageIndex = ServiceManager.Images.GetImageIndex(ImageIndex.Document);

            // All three category buttons start pressed; the Active Document button starts
            // released.
            btnWarnings.Down = true;
            btnErrors.Down = true;
            btnMessages.Down = true;
        }

        private void InitializeContextMenu()
        {
            contextMenu.Manager = barManager;

            miCopy.Manager = barManager;
            miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(ImageIndex.Copy);
            miWordWrap.Manager = barManager;
            miClear.Manager = barManager;
            miGotoError.Manager = barManager;

            contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(miGotoError));
            contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(miCopy, true));
            contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(miWordWrap));
            contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(miClear, true));
            // Runs here because the menu's word-wrap item and the grid columns it configures must
            // both exist before the saved settings are applied.
            LoadFromRegistry();
        }

        private void InitializeGridView()
        {
            if (!DesignMode)
            {
                // Skipped in design mode, where neither the data table nor the services behind it
                // are used.
                gridControl.DataSource = dtErrors;

                gridView.PopulateColumns(dtErrors);

                // Hides the Category, Error and Moniker columns; they carry data for filtering and
                // lookups but are never displayed.
                gridView.Columns[7].VisibleIndex = -1;
                gridView.Columns[6].VisibleIndex = -1;
                gridView.Columns[8].VisibleIndex = -1;

                gridView.Columns[(int)ColumnIndex.Image].Width = 16;
                gridView.Columns[(int)ColumnIndex.Number].Width = 16;
                gridView.Columns[(int)ColumnIndex.Description].Width = 260;
                gridView.Columns[(int)ColumnIndex.Location].Width = 180;
                gridView.Columns[(int)ColumnIndex.Line].Width = 50;
                gridView.Columns[(int)ColumnIndex.Column].Width = 50;

                gridView.Columns[(int)ColumnIndex.Image].OptionsColumn.AllowSize = false;
                gridView.Columns[(int)ColumnIndex.Image].OptionsColumn.FixedWidth = true;
                gridView.Columns[(int)ColumnIndex.Number].OptionsColumn.FixedWidth = true;

                for (int i = 0; i < gridView.Columns.Count; i++)
                {
                    gridView.Columns[i].OptionsColumn.AllowFocus = false;
                    gridView.Columns[i].OptionsColumn.AllowMove = false;
                }

                RepositoryItemPictureEdit repositoryItemPictureEdit = new RepositoryItemPictureEdit();
                gridView.Columns[0].OptionsColumn.ShowCaption = false;
                gridView.Columns[1].OptionsColumn.ShowCaption = false;
                gridView.Columns[0].ColumnEdit = repositoryItemPictureEdit;
                repositoryItemPictureEdit.CustomHeight = 16;
                repositoryItemPictureEdit.SizeMode = PictureSizeMode.Clip;

                memoEdit = new RepositoryItemMemoEdit();
                // LinesCount 0 leaves the memo height free, which RowAutoHeight uses to grow rows
                // for wrapped text.
                memoEdit.LinesCount = 0;
                textEdit = new RepositoryItemTextEdit();
                gridControl.RepositoryItems.AddRange(new RepositoryItem [] { memoEdit, textEdit });

                gridView.Columns[2].ColumnEdit = memoEdit;
                AppearanceObjectEx editor = gridView.Columns[2].AppearanceCell;
                editor.Name = "memoWordWrap";
                editor.TextOptions.WordWrap = WordWrap.Wrap;

                gridView.Columns[3].ColumnEdit = memoEdit;
                gridView.Columns[3].AppearanceCell.Name = "memoWordWrap";

                // The captions still hold the format strings from InitializeStrings, so this fills
                // in the initial zero counts.
                btnErrors.Caption = String.Format(btnErrors.Caption, errorCount);
                btnWarnings.Caption = String.Format(btnWarnings.Caption, warningCount);
                btnMessages.Caption = String.Format(btnMessages.Caption, messageCount);
                btnActiveDocument.Caption = String.Format(btnActiveDocument.Caption, activeDocumentCount);

                RegistryKey key = null;
                try
                {
                    // Machine-wide column visibility, read once from the tool window's branch
                    // under LocalMachine. The key is opened read-only, and an error opening it is
                    // only traced.
                    key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Tool Windows\\" + ToolWindows.ErrorList.ToString("B"), false);
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);
                }
                if (key != null)
                {
                    try
                    {
                        object result = key.GetValue("Columns", null);
                        // Only integer registry values are used. Bits 0 to 5 stand for the six
                        // visible columns, and a cleared bit hides its column; for example 0x3D
                        // clears bit 1 and hides Number. A value of zero changes nothing.
                        if (result != null && (result is int || result is uint || result is long || result is ulong))
                        {
                            int value = Convert.ToInt32(result);
                            if (value != 0)
                            {
                                for (int i = 0; i < 6; i++)
                                    if ((value & (1 << i)) == 0)
                                        gridView.Columns[i].VisibleIndex = -1;
                            }
                        }
                    }
                    finally
                    {
                        key.Close();
                    }
                }
            }
        }

        private void InitializeTimer()
        {
            timer = new Timer();
            // 300 ms is the batching window: notifications arriving within it are applied together
            // on one tick.
            timer.Interval = 300;
            timer.Enabled = false;
            this.timer.Tick += new EventHandler(this.timer_Tick);
        }

        /// <summary>
        /// Fixes the names of the three data-only columns used by filters and lookups, then adds
        /// all nine columns in ColumnIndex order.
        /// </summary>
        private void InitializeColumns()
        {
            this.colError.ColumnName = "Error";
            this.colCategory.ColumnName = CategoryColumnName;
            this.colMoniker.ColumnName = MonikerColumnName;
            this.dtErrors.Columns.AddRange(new DataColumn[] { colImage, colNumber, colDescription, colLocation, colLine, colColumn, colError, colCategory, colMoniker });
        }

        /// <summary>
        /// Creates and wires every child component: grid and view options, the nine data columns,
        /// the toolbar with its check buttons, and the context menu items. Several column names and
        /// captions set here are replaced later by InitializeColumns and InitializeStrings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dtErrors = new System.Data.DataTable();
            this.colImage = new System.Data.DataColumn();
            this.colNumber = new System.Data.DataColumn();
            this.colDescription = new System.Data.DataColumn();
            this.colLocation = new System.Data.DataColumn();
            this.colLine = new System.Data.DataColumn();
            this.colColumn = new System.Data.DataColumn();
            this.colError = new System.Data.DataColumn();
            this.colCategory = new System.Data.DataColumn();
            this.colMoniker = new System.Data.DataColumn();
            this.dataSet = new System.Data.DataSet();
            this.contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            miGotoError = new DevExpress.XtraBars.BarButtonItem();
            miCopy = new DevExpress.XtraBars.BarButtonItem();
            miWordWrap = new DevExpress.XtraBars.BarCheckItem();
            miClear = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.toolBar = new DevExpress.XtraBars.Bar();
            this.btnErrors = new DevExpress.XtraBars.BarButtonItem();
            this.btnWarnings = new DevExpress.XtraBars.BarButtonItem();
            this.btnMessages = new DevExpress.XtraBars.BarButtonItem();
            this.btnActiveDocument = new DevExpress.XtraBars.BarButtonItem();
            this.lbDisplayedItemsCount = new DevExpress.XtraBars.BarStaticItem();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
            this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
            this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyUp);
            this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDown);
            this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
            // 
            // gridView
            // 
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            //
            // dtErrors
            // 
            this.dtErrors.TableName = "Errors";
            //
            // colImage
            //
            this.colImage.DataType = typeof(object);
            this.colImage.ColumnName = "Image";
            //
            // colNumber
            //
            this.colNumber.DataType = typeof(int);
            this.colNumber.ColumnName = "Number";
            //
            // colLine
            //
            this.colLine.DataType = typeof(int);
            this.colLine.ColumnName = "Line";
            //
            // colColumn
            //
            this.colColumn.DataType = typeof(int);
            this.colColumn.ColumnName = "Column";
            //
            // colError
            //
            this.colError.ColumnMapping = System.Data.MappingType.Element;
            this.colError.DataType = typeof(object);
            //
            // colCategory
            //
            this.colCategory.ColumnMapping = System.Data.MappingType.Element;
            this.colCategory.DataType = typeof(int);
            //
            // colMoniker
            //
            this.colMoniker.DataType = typeof(string);
            this.colMoniker.ColumnMapping = System.Data.MappingType.Element;
            //
            // colDescription
            //
            this.colDescription.ColumnName = "Description";
            //
            // colLocation
            //
            this.colLocation.ColumnName = "Location";
            //
            // dataSet
            // 
            this.dataSet.DataSetName = "ErrorsDataSet";
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.dtErrors});
            //
            // contextMenu
            //
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            //
            // miGotoError
            //
            this.miGotoError.Id = -1;
            this.miGotoError.Name = "miGotoError";
            this.miGotoError.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGotoError_Click);
            this.miGotoError.Caption = "&Go to Error";
            //
            // miCopy
            //
            this.miCopy.Id = -1;
            this.miCopy.Name = "miCopy";
            this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopy_Click);
            this.miCopy.Caption = "&Copy";
            //
            //miWordWrap
            //
            this.miWordWrap.Checked = true;
            this.miWordWrap.Id = -1;
            this.miWordWrap.Name = "miWordWrap";
            this.miWordWrap.ItemClick += new ItemClickEventHandler(this.miWordWrap_Click);
            this.miWordWrap.Caption = "&Word Wrap";
            //
            // miClear
            //
            this.miClear.Id = -1;
            this.miClear.Name = "miClear";
            this.miClear.ItemClick += new ItemClickEventHandler(this.miClear_Click);
            this.miClear.Caption = "C&lear All"; 
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnErrors,
            this.btnWarnings,
            this.btnMessages,
            this.btnActiveDocument,
            this.lbDisplayedItemsCount});
            this.barManager.MaxItemId = 5;
            this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
            // 
            // toolBar
            // 
            this.toolBar.BarName = "toolBar";
            this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.toolBar.DockCol = 0;
            this.toolBar.DockRow = 0;
            this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnErrors, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnWarnings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMessages, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnActiveDocument, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.lbDisplayedItemsCount, true)});
            this.toolBar.OptionsBar.AllowQuickCustomization = false;
            this.toolBar.OptionsBar.DisableClose = true;
            this.toolBar.OptionsBar.DisableCustomization = true;
            this.toolBar.OptionsBar.DrawDragBorder = false;
            this.toolBar.OptionsBar.UseWholeRow = true;
            // 
            // btnErrors
            // 
            this.btnErrors.Id = -2;
            this.btnErrors.Name = "btnErrors";
            this.btnErrors.Manager = this.barManager;
            this.btnErrors.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnErrors.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnErrors.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FilterButton_ItemClick);
            this.btnErrors.Caption = "{0} Errors";
            // 
            // btnWarnings
            // 
            this.btnWarnings.Id = 4;
            this.btnWarnings.Name = "btnWarnings";
            this.btnWarnings.Manager = this.barManager;
            this.btnWarnings.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnWarnings.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnWarnings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FilterButton_ItemClick);
            this.btnWarnings.Caption = "{0} Warnings";
            // 
            // btnMessages
            // 
            this.btnMessages.Id = -3;
            this.btnMessages.Name = "btnMessages";
            this.btnMessages.Manager = this.barManager;
            this.btnMessages.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnMessages.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnMessages.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FilterButton_ItemClick);
            this.btnMessages.Caption = "{0} Messages";
            // 
            // btnActiveDocument
            // 
            this.btnActiveDocument.Id = -4;
            this.btnActiveDocument.Name = "btnActiveDocument";
            this.btnActiveDocument.Manager = this.barManager;
            this.btnActiveDocument.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnActiveDocument.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnActiveDocument.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FilterButton_ItemClick);
            this.btnActiveDocument.Caption = "{0} In Active Document";
            // 
            // lbDisplayedItemsCount
            // 
            this.lbDisplayedItemsCount.Id = -5;
            this.lbDisplayedItemsCount.Name = "lblDesplayedItemsCount";
            this.lbDisplayedItemsCount.Manager = this.barManager;
            this.lbDisplayedItemsCount.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lbDisplayedItemsCount.Caption = "{0} of {1} items displayed";
            this.lbDisplayedItemsCount.Border = BorderStyles.NoBorder;
            // 
            // ErrorListControl
            // 
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlBottom);
            this.Name = "ErrorListControl";
            this.Size = new System.Drawing.Size(771, 570);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Localizes the visible column names and captions. The button captions are composite
        /// formats that InitializeGridView and UpdateHeaderButtons fill with counts.
        /// </summary>
        private void InitializeStrings()
        {
            colImage.ColumnName = ShellRes.ErrorListControl_colImage_ColumnName;
            colNumber.ColumnName = ShellRes.ErrorListControl_colNumber_ColumnName;
            colLine.ColumnName = ShellRes.ErrorListControl_colLine_ColumnName;
            colColumn.ColumnName = ShellRes.ErrorListControl_colColumn_ColumnName;
            colDescription.ColumnName = ShellRes.ErrorListControl_colDescription_ColumnName;
            colLocation.ColumnName = ShellRes.ErrorListControl_colLocation_ColumnName;
            miGotoError.Caption = ShellRes.ErrorListControl_miGotoError_Caption;
            miCopy.Caption = ShellRes.ErrorListControl_miCopy_Caption;
            miWordWrap.Caption = ShellRes.ErrorListControl_miWordWrap_Caption;
            miClear.Caption = ShellRes.ErrorListControl_miClear_Caption;
            btnErrors.Caption = ShellRes.ErrorListControl_btnErrors_Caption;
            btnWarnings.Caption = ShellRes.ErrorListControl_btnWarnings_Caption;
            btnMessages.Caption = ShellRes.ErrorListControl_btnMessages_Caption;
            btnActiveDocument.Caption = ShellRes.ErrorListControl_btnActiveDocument_Caption;
            lbDisplayedItemsCount.Caption = ShellRes.ErrorListControl_lbDisplayedItemsCount_Caption;
        }
        #endregion

        #region IErrorListService Events

        /// <summary>
        /// Also used for the initial load, outside the timer.
        /// </summary>
        private void ErrorsAdded(ErrorListEventArgs args) 
        {
            for (int i = 0; i < args.Errors.Count; i++)
                AddError(args.Errors[i]);
        }

        /// <summary>
        /// Looks up each error's row through the map before any row is deleted, then hands all the
        /// indexes to RemoveErrors at once so renumbering happens in one pass.
        /// </summary>
        private void ErrorsRemoved(ErrorListEventArgs args)
        {
            List<int> errorIndexes = new List<int>();
            foreach (IError error in args.Errors)
                errorIndexes.Add(errorToIndexMap[error]);            
            RemoveErrors(errorIndexes);
        }

       /// <summary>
       /// Rows are rewritten in place at their mapped index; AcceptChanges then marks all row edits
       /// in the data set as committed.
       /// </summary>
       private void ErrorsChanged(ErrorListEventArgs args) 
        {
            for (int i = 0; i < args.Errors.Count; i++)
            {
                int index = errorToIndexMap[args.Errors[i]];
                FillErrorDataRow(dtErrors.Rows[index], args.Errors[i]);
            }
            dataSet.AcceptChanges();
        }
        #endregion

        #region Service Events

        /// <summary>
        /// Recounts errors for the new active document across all rows, refreshes the captions, and
        /// reapplies the filter because the Active Document filter depends on the current
        /// document's Moniker. The null event arguments are fine, since FilterButton_ItemClick does
        /// not read them.
        /// </summary>
        private void Documents_ActiveDocumentChanged(object sender, System.EventArgs e)
        {
            activeDocumentCount = 0;
            if (dtErrors.Rows != null)
            {
                IDocument doc = ServiceManager.Documents.ActiveDocument;
                foreach (DataRow row in dtErrors.Rows)
                {
                    IError error = (IError)row.ItemArray[(int)ColumnIndex.Error];
                    bool isActiveDocumentError = doc != null && error.Moniker == doc.Moniker;
                    if (isActiveDocumentError) activeDocumentCount++;
                }
            }

            UpdateHeaderButtons();
            FilterButton_ItemClick(this, null);
        }
        #endregion
        #region errorList Events
        private bool initialized = false;

        /// <summary>
        /// Bulk-loads the full error set without the timer and then sets initialized, which lets
        /// the queued handlers below start accepting notifications.
        /// </summary>
        private void errorList_InitialSynchronize(object sender, ErrorListEventArgs e)
        {
            if (gridControl.GridDisposing || gridControl.IsDisposed)
                return;
            gridView.BeginDataUpdate();
            dtErrors.BeginLoadData();
            ErrorsAdded(e);
            initialized = true;
            dtErrors.EndLoadData();
            gridView.EndDataUpdate();

            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
            UpdateHeaderButtons();
        }

        /// <summary>
        /// Each handler enables the timer and queues the work; several notifications arriving
        /// before a tick are applied together in one batch.
        /// </summary>
        private void errorList_errorsAdded(object sender, ErrorListEventArgs e)
        {
            if (initialized)
            {
                timer.Enabled = true;
                this.actionCache.Enqueue(new CachedAction(ErrorsAdded, e));
            }
        }

        private void errorList_errorsChanged(object sender, ErrorListEventArgs e)
        {
            if (initialized)
            {
                timer.Enabled = true;
                this.actionCache.Enqueue(new CachedAction(ErrorsChanged, e));
            }
        }

        private void errorList_errorsRemoved(object sender, ErrorListEventArgs e)
        {
            if (initialized)
            {
                timer.Enabled = true;
                this.actionCache.Enqueue(new CachedAction(ErrorsRemoved, e));
            }
        }
        #endregion
        #region Control Events
        private void gridControl_DoubleClick(object sender, EventArgs e)
        {
            if (gridView.SelectedRowsCount > 0)
            {
                // Navigation happens only when the double-click lands on a row cell, not on a
                // header or empty space.
                GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
                if (hitInfo.InRowCell && this.CanNavigateToError())
                    ((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);
            }
        }

        private void gridControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (gridView.SelectedRowsCount > 0)
            {
                if (e.KeyCode == Keys.Return && this.CanNavigateToError())
                    ((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);
            }
        }

        private void gridControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Any click on a row turns the focused-row highlight back on after a removal switched
            // it off.
            GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
            if (hitInfo.RowHandle != GridControl.InvalidRowHandle)
                gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
        }

        private void gridControl_MouseUp(object sender, MouseEventArgs e)
        {
            GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
            // A right-click opens the menu over a row or the empty area below the rows, but not
            // over headers.
            if (e.Button == MouseButtons.Right && (hitInfo.InRow || hitInfo.HitTest == GridHitTest.EmptyRow))
                contextMenu.ShowPopup(Cursor.Position);
        }
        #endregion

        #region Context Menu Events
        private void miCopy_Click(object sender, ItemClickEventArgs e)
        {
            Copy();
        }

        private void miWordWrap_Click(object sender, ItemClickEventArgs e)
        {
            UpdateWordWrap();
        }

        private void miClear_Click(object sender, ItemClickEventArgs e)
        {
            if (this.initialized)
            {
                ServiceManager.ErrorList.Clear();
                // Posts timer_Tick through the shell's invoker, so whatever the queue holds is
                // applied then rather than on the next timer interval.
                ServiceManager.SyncInvoke.BeginInvoke(new EventHandler(timer_Tick), new object[] { null, EventArgs.Empty });
            }
        }

        private void miGotoError_Click(object sender, ItemClickEventArgs e)
        {
            if (this.initialized)
                ((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);
        }

        private void contextMenu_Popup(object sender, EventArgs e)
        {
            miCopy.Enabled = this.CanCopy;
            // Each item is enabled from the current grid state every time the menu opens.
            miGotoError.Enabled = gridView.SelectedRowsCount > 0 && this.CanNavigateToError();
            miClear.Enabled = gridView.RowCount > 0;
        }

        private void gridControl_KeyUp(object sender, KeyEventArgs e)
        {
            // The keyboard menu key opens the menu at the grid's top-left corner, since there is
            // no mouse position to use.
            if (e.KeyCode == Keys.Apps)
                contextMenu.ShowPopup(gridControl.PointToScreen(new System.Drawing.Point(0, 0)));
        }
        #endregion

        #region Other Events
        /// <summary>
        /// Builds an OR of the fragments for each pressed category button, for example errors and
        /// warnings give "[Category] = e OR [Category] = c OR [Category] = w". With Active Document
        /// pressed, a document open and some category chosen, the result is wrapped as "(...) AND
        /// [Moniker] = '...'", with single quotes doubled, so a'b becomes 'a''b'. With no category
        /// chosen FilterDefault is used, and the displayed-count label is then refreshed.
        /// </summary>
        private void FilterButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            string filterString = string.Empty;
            if (this.btnErrors.Down) filterString += FilterErrors;
            if (this.btnWarnings.Down)
            {
                filterString += string.IsNullOrEmpty(filterString)
                    ? FilterWarnings
                    : " OR " + FilterWarnings;
            }
            if (this.btnMessages.Down)
            {
                filterString += string.IsNullOrEmpty(filterString)
                    ? FilterMessages
                    : " OR " + FilterMessages;
            }
            IDocument activeDoc = ServiceManager.Documents.ActiveDocument;
            if (this.btnActiveDocument.Down && activeDoc != null && !string.IsNullOrEmpty(filterString))
                filterString = "(" + filterString + ") AND [Moniker] = '" + (activeDoc.Moniker ?? string.Empty).Replace("'", "''") + "'";
            this.gridView.ActiveFilterString = string.IsNullOrEmpty(filterString) ? FilterDefault : filterString;
            SetDisplayedItems();
        }
        #endregion

        #region Visual Styles
        void VisualStyleChanged(object sender, EventArgs e)
        {
            SetupVisualStyles();
        }

        void SetupVisualStyles()
        {
            VisualStyle vs = ServiceManager.VisualStyle.Style;
            // Relies on the enum's ordering: every style from Office2007Blue up gets a borderless
            // grid flush under the toolbar, VS2005 keeps a one-pixel border on each side, and any
            // other style leaves the layout unchanged.
            if (vs >= VisualStyle.Office2007Blue)
            {
                gridView.BorderStyle = BorderStyles.NoBorder;

                gridControl.Top = BarHeight;
                gridControl.Left = 0;
                gridControl.Width = this.Width;
                gridControl.Height = this.Height - gridControl.Top;
            }
            else
                if (vs == VisualStyle.VS2005)
                {
                    gridView.BorderStyle = BorderStyles.Default;

                    gridControl.Top = BarHeight + 1;
                    gridControl.Left = 1;
                    gridControl.Width = this.Width - 2;
                    gridControl.Height = this.Height - gridControl.Top - 1;
                }
        }
        #endregion
    }
}
