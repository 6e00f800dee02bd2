/*
 * Adds find support to the DevExpress grid across nested master-detail views, and also handles
 * navigation counts, print preview of the focused level, the context menu and edit gating on mouse
 * input. A search position is a path of row handles, one per detail level, whose last entry is the
 * row in the deepest view, plus a column index. GetTextToSearch returns cell text one cell at a
 * time, and MoveForward with its standard and selection variants moves the path on, expanding
 * master rows as it descends. Two stacks run in step, one entry per level: one holds each level's
 * earlier expanded state, the other whether a match was shown there, so rows can be put back when
 * the walk leaves a level. A third stack holds the selected row handles of each level for
 * selection-only searches. Find or FindAll must set up this state before FindNext can continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraBars;

using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraPrinting.Preview.Native;

using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	// TextSearchProvider will contain ColumnView that has last focus
	public class CustomGridControl : DevExpress.XtraGrid.GridControl, INavigatableControl, ITextSearchProvider, ISearchable, ITargetSelection {
		#region Constants
		/// <summary>
		/// Appended to the shell registry root in ShowPrintPreview to form the preview layout key;
		/// PrintBarManager is then appended to that key for the bar layout.
		/// </summary>
		public const string FolderKeyPrinting = "Printing\\";
		public const string PrintBarManager = "PrintManager";
		#endregion
		#region Members
		// Can show popup menu on right mouse click
		private bool canShowMenu = false;
		// User defined popup menu
		private PopupMenu popupMenu = null;
		/// <summary>
		/// The view's Editable option as saved by ForbidToEdit, written back by AllowToEdit.
		/// </summary>
		private bool editable = false;
		/// <summary>
		/// Added to the count and position reported to the navigator, so a grid showing one page of
		/// a larger set reports absolute numbers; with offset 100 and focused row 4 the position is
		/// 104.
		/// </summary>
		private int currentPageOffset = 0;
		/// <summary>
		/// View whose editing ForbidToEdit turned off on a right mouse down; stays non-null until
		/// AllowToEdit restores it.
		/// </summary>
		private DevExpress.XtraGrid.Views.Base.ColumnView mouseDownView = null;
		/// <summary>
		/// Backing field of EditImmediatelly; when false, ForbidToEdit and AllowToEdit do nothing.
		/// </summary>
		private bool editImmediatelly = false;
		// chars that bound words
		private char[] delimiters = null;
		// text that we search
		private string searchText = null;
		// direction of search
		private int searchDirection = 1;
		// searchers
		private Devart.Shell.Utils.FindReplaceUtils textSearcher = null;
		// options
		private TextSearchOptions searchOptions = TextSearchOptions.None;
		// true when Find command initialized
		private bool IsSearchInitialized = false;
		// true when search flow passed bounds
		private bool IsBoundPassed = false;
		// true when we change location through marking
		private bool InMarkProcess = false;
		// true when we allow masterView search
		private bool processMasterRow = true;
		// contain selection row handles. we use stack not to
		// lose last selection when move to detail gridviews.
		private Stack selection = new Stack();
		// flag used only when searching
		private bool firstSearch = false; 
		// expanded state of the last restored view
		private bool lastState = false;
		// contain gridview states
		private Stack states = new Stack();
		// contain gridview search continue status of corresponding state
		private Stack statuses = new Stack();
		// search starts from this position
		private SearchPosition startPosition = new SearchPosition(new int[1], 0);
		// current search position
		private SearchPosition currentPosition = new SearchPosition(new int[1], 0);
		// event that notify owner about selection changes
		private EventHandler externalSelectionHandler = null;
		// selection change event handler of the current view
		private DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler focusedColumnChangedHandler;
		// focus change event handler of the current view
		private DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler focusedRowChangedHandler;
		// row expanding event handler of the current view
		private DevExpress.XtraGrid.Views.Grid.CustomMasterRowEventHandler viewMasterRowExpandedHandler;
		// row collapsing event handler of the current view
		private DevExpress.XtraGrid.Views.Grid.MasterRowCanExpandEventHandler viewMasterRowCollapsingHandler;
		// collection of views been subscribed
		private ArrayList subscribedViews = new ArrayList();
		// list of columns by which search performs (null - all columns)
		private List<string> columnsToSearch = null;
		// scrollbar of the gridview
		private VCrkScrollBar vScrollBar = null;
		// true when we allow to display current text in cell on toolbar
		private bool allowDisplayCurrentText = true;
		/// <summary>
		/// Set when the user declines the large-data prompt in CanStartSearch; FindNext then
		/// reports not found without searching.
		/// </summary>
		private bool canceledByUser = false;
		// maximum rows to search
		private const int rowsSearchLimit = 10000;
		#endregion
		#region Events
		/// <summary>
		/// Raised with the screen point just before the popup menu is shown, so a subscriber can
		/// adjust the menu first.
		/// </summary>
		public event ShowPopupMenuHandler BeforeShowPopupMenu;
		#endregion
		#region ctor
		/// <summary>
		/// Handlers are kept in fields so that subscribing and unsubscribing views always use the
		/// same delegate instances.
		/// </summary>
		public CustomGridControl() {
			this.UseDisabledStatePainter = false;
			this.MouseUp += new MouseEventHandler(gridControl_MouseUp);

			// Fills the word delimiter table from control characters and DefaultDelimiters, which
			// as a static field is already set.
			InitDelimiters();

			focusedColumnChangedHandler = new FocusedColumnChangedEventHandler(FocusedColumnChangedHandler);
			focusedRowChangedHandler = new FocusedRowChangedEventHandler(FocusedRowChangedHandler);
			viewMasterRowExpandedHandler = new CustomMasterRowEventHandler(GridView_MasterRowExpanded);
			viewMasterRowCollapsingHandler = new MasterRowCanExpandEventHandler(GridView_MasterRowCollapsing);
		}
		#endregion
		#region Properties
		public bool CanShowMenu { get { return canShowMenu; } }
		public PopupMenu PopupMenu { get { return popupMenu; } set { popupMenu = value; } }

		public List<string> ColumnsToSearch {
			get { return columnsToSearch; }
			set { columnsToSearch = value; }
		}
		public int CurrentPageOffset {get { return this.currentPageOffset; } set { this.currentPageOffset = value; } }
		// flag indicating whether allow changed immediately or after next mousedown (for grids that used 
		// in selection table editor). When this flag set to true changes applies after next mousedown
		public bool EditImmediatelly { get { return editImmediatelly; } set { editImmediatelly = value; } }
		/// <summary>
		/// Rows of the navigation view plus the page offset; 0 when there is no navigation view.
		/// </summary>
		int INavigatableControl.RecordCount {
			get  {
				if (NavView == null) return 0;
				else return NavView.RowCount + currentPageOffset;
			}
		}
		/// <summary>
		/// int.MinValue or a handle at or past RowCount maps to 0. The new-item row maps to the
		/// last row index, so with 10 rows and offset 20 it reports 29; any other handle is shifted
		/// by the offset.
		/// </summary>
		int INavigatableControl.Position {
			get {
				if (NavView == null) return 0;
				int pos = NavView.FocusedRowHandle;
				if ((pos == int.MinValue)||(pos >= NavView.RowCount)) return 0;
				if(pos==GridControl.NewItemRowHandle) return Math.Max(NavView.RowCount - 1, 0) + currentPageOffset;
				else return pos + currentPageOffset;
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Resubscribes to every view, but only while an external selection handler is attached, so
		/// the views of the new main view also forward selection changes.
		/// </summary>
		public void OnMainViewChanged() {
			if (this.externalSelectionHandler != null) {
				this.UnregisterEventListeners();
				this.RegisterEventListeners();
			}
		}
		/// <summary>
		/// Keeps the first child control that is a VCrkScrollBar; MarkTargetCell scrolls with it.
		/// The variable ends up null if no child matches.
		/// </summary>
		public override void EndInit() {
			foreach (Control item in this.Controls) {
				vScrollBar = item as VCrkScrollBar;
				if (vScrollBar != null) 
					break;
			}
			base.EndInit();
		}
		/// <summary>
		/// Swaps the default view for the one GetViewToExport picks, so the preview covers only
		/// that level, and puts back the earlier default view after the preview dialog call
		/// returns.
		/// </summary>
		public override void ShowPrintPreview() {
			ColumnView viewToExport = GetViewToExport();
			BaseView currentView = base.DefaultView;
			SetDefaultView(viewToExport);
			// Layout keys are set before the link is built, so the preview stores its layout under
			// the shell's registry root.
			PrintPreviewFormExBase.fLayoutKey = ServiceManager.Shell.RegistryRoot + FolderKeyPrinting;
			PrintBarManagerConfigurator.LayoutVersionKey = PrintPreviewFormExBase.fLayoutKey + PrintBarManager;

			PrintableComponentLink components = new PrintableComponentLink(PrintHelper.GetCurrentPS() as PrintingSystem);
			components.Component = this;
			components.ShowPreviewDialog((IWin32Window)this, this.LookAndFeel);

			// Card views get ShowEmptyFields turned on once the preview call returns, before the
			// default view is swapped back.
			if (viewToExport is CardView)
				(viewToExport as CardView).OptionsView.ShowEmptyFields = true;
			SetDefaultView(currentView);
		}
		#endregion
		#region Protected Methods
		/// <summary>
		/// Virtual hook: GetTextToSearch skips any cell for which this returns null, so derived
		/// grids can exclude cells. The default returns the cell's display text.
		/// </summary>
		protected virtual string GetCellValue (ColumnView view, int row, int column) {
			return view.GetRowCellDisplayText(row, view.Columns[column]);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Flattens a row into data-row handles. A data row is added once; a group row is walked
		/// recursively, so a group holding a subgroup with rows 3 and 4 plus row 5 yields 3, 4, 5.
		/// Handles already in the collection are not added twice.
		/// </summary>
		private void RetrieveChildRowsHandles(GridView gridView, int rowHandle, IList rowsCollection) {
			if (!gridView.IsGroupRow(rowHandle)) {
				if (!rowsCollection.Contains(rowHandle))
					rowsCollection.Add(rowHandle);
				return;
			}
			int childHandle;
			for (int i = 0; i < gridView.GetChildRowCount(rowHandle); i++) {
				childHandle = gridView.GetChildRowHandle(rowHandle, i);
				if (gridView.IsGroupRow(childHandle))
					RetrieveChildRowsHandles(gridView, childHandle, rowsCollection);
				else { if (!rowsCollection.Contains(childHandle)) rowsCollection.Add(childHandle); }
			}
		}
		/// <summary>
		/// An entry of -1 marks a whole level as selected. The selection walkers push { -1, -1 }
		/// when they enter the detail of a selected collapsed master row, so every row of that
		/// detail matches.
		/// </summary>
		private bool IsRowSelected(int[] selectedRows, int row) {
			return Array.IndexOf(selectedRows, row) != -1 || (Array.IndexOf(selectedRows, -1) != -1);
		}
		// if searching only through selection
		// searc can pass bounds
		private void MoveForward() {
			try {
				if ((searchOptions & TextSearchOptions.SelectionOnly) != 0) {
					if (searchDirection > 0) 
						MoveForwardSelection();
					else MoveBackwardSelection(false);
				}
				else MoveForwardStandard(false);
			} finally { 
				// Runs even if the move throws: it puts the column at the first column (forward)
				// or the last column (backward) of the view now on the path, so the next row is
				// scanned from its starting edge.
				currentPosition.column = searchDirection < 0 ? GetView(currentPosition.viewLocation).Columns.Count - 1 : 0;
			}
		}
		// forward move with check on master rows
		// onlyMasterCheck - forwarding to the next row search (use this to step back when all rows enumerated)
		private void MoveForwardStandard(bool onlyMasterCheck) {
			List<int> viewLocation = currentPosition.viewLocation;
			ColumnView activeView = GetView(viewLocation);
			GridView currentMasterView = activeView as GridView;
			int row = viewLocation[viewLocation.Count - 1];
			
			// A master row with a non-empty detail is entered, unless processMasterRow is false.
			// Its current expanded state is pushed so RestoreViewState can put it back when the
			// walk climbs out.
			if (currentMasterView !=  null && currentMasterView.IsMasterRow(row) && !currentMasterView.IsMasterRowEmpty(row) && processMasterRow) {
				if (searchDirection > 0) {
					viewLocation.Add(0);
					UpdateViewInfo(currentMasterView.GetMasterRowExpanded(row), false);
				}
				else {
					// Works on a copy so GetView can expand the detail and read its row count
					// before the real path is extended. The walk then starts at the detail's last
					// row and may descend further if that row is a master too.
					List<int> parent = new List<int>(viewLocation);
					parent.Add(0);
					UpdateViewInfo(currentMasterView.GetMasterRowExpanded(row), false);
					activeView = GetView(parent);
					viewLocation.Add(activeView.DataRowCount - 1);
					MoveForwardStandard(true);
				}
			}
			else {
				// In master-check mode a row that needs no descent is left for scanning as is.
				if (onlyMasterCheck) return;
				processMasterRow = true;
				int index = 0;
				int detailRow = 0;
				// Forward from the last row: levels are popped, each pop restoring the parent
				// row's expansion, until a level has a following row. With main rows 0..2 and path
				// [2,4] over a 5-row detail, the pop gives [2], and since 2 is the last main row
				// the top bound is passed. With 5 main rows the path would become [3].
				if (row == activeView.DataRowCount - 1 && searchDirection > 0) {
					do {
						if (viewLocation.Count == 1) {
							IsBoundPassed = true;
							// Only with WrapAround does a passed bound restart at main row 0 with
							// fresh level stacks; otherwise the path stays where it was.
							if ((searchOptions & TextSearchOptions.WrapAround) != 0) {
								viewLocation.Clear();
								ClearViewInfo();
								UpdateViewInfo(true, false);
								viewLocation.Add(0);
							}
							return;
						}
						index = viewLocation.Count - 1;
						viewLocation.RemoveAt(index--);
						RestoreViewState();
						detailRow = viewLocation[index];
					} while (!(detailRow < GetView(viewLocation).DataRowCount - 1));
					viewLocation[index] = detailRow + 1;
				}
				else if (row == 0 && searchDirection < 0) {
					if (viewLocation.Count == 1) {
						IsBoundPassed = true;
						if ((searchOptions & TextSearchOptions.WrapAround) != 0) {
							viewLocation.Clear();
							ClearViewInfo();
							UpdateViewInfo(true, false);
							viewLocation.Add(MainView.DataRowCount - 1);
							processMasterRow = true;
							MoveForwardStandard(true);
						}
					}
					else {
						// Inside a detail the path climbs to the owning master row.
						// processMasterRow is set to false so that row's own cells are scanned
						// next rather than entered again, which puts a master row after its detail
						// rows when searching up.
						viewLocation.RemoveAt(viewLocation.Count - 1);
						RestoreViewState();
						processMasterRow = false;
						MoveForwardStandard(true);
					}
				}
				else {
					// Steps one row in the search direction, then checks in master-check mode.
					// Landing on a master row with a non-empty detail descends into it right away
					// in either direction.
					viewLocation[viewLocation.Count - 1] = row + searchDirection;
					MoveForwardStandard(true);
				}
			}
		}
		/// <summary>
		/// Forward walk for selection-only search. It enters a selected collapsed master row with
		/// the { -1, -1 } marker and records it as collapsed. It enters an expanded master row with
		/// that detail's own selected rows. It steps past an unselected collapsed master row, or
		/// leaves the level if it is the last row.
		/// </summary>
		private void MoveForwardSelection() {
			List<int> viewLocation = currentPosition.viewLocation;
			ColumnView activeView = GetView(viewLocation);
			GridView currentMasterView = activeView as GridView;
			int row = viewLocation[viewLocation.Count - 1];
			int[] temp = null; bool isRowSelected = false;
			
			if (currentMasterView != null && currentMasterView.IsMasterRow(row) && !currentMasterView.IsMasterRowEmpty(row)) {
				temp = (int[])selection.Peek();
				isRowSelected = IsRowSelected(temp, row);
				bool goForward = false;
				if (!currentMasterView.GetMasterRowExpanded(row)) {
					if (isRowSelected) {
						viewLocation.Add(0);
						UpdateViewInfo(false, false);
						selection.Push(new int[] { -1, -1 });
					}
					else {
						if (row == activeView.DataRowCount - 1)
							goForward = true;
						else viewLocation[viewLocation.Count - 1] = ++row;
					}
				}
				else {
					viewLocation.Add(0);
					UpdateViewInfo(true, false);
					ColumnView childView = (ColumnView)currentMasterView.GetDetailView(row, 0);
					selection.Push(childView.GetSelectedRows());
				}
				if(!goForward)
					return;
			}
			// Leaving a level pops its selection entry and selects those rows again in the view,
			// since MarkTargetCell clears selection. At the top level this walk wraps to row 0 and
			// marks the bound passed, whatever WrapAround is set to.
			if (row == activeView.DataRowCount - 1) {
				int index = 0;
				do {
					RestoreSelection(activeView, (int[])selection.Pop());
					if (viewLocation.Count == 1) {
						viewLocation.Clear();
						ClearViewInfo();
						UpdateViewInfo(true, false);
						viewLocation.Add(0);
						IsBoundPassed = true;
						return;
					}
					index = viewLocation.Count - 1;
					viewLocation.RemoveAt(index--);
					RestoreViewState();
					row = viewLocation[index];
					activeView = GetView(viewLocation);
				} while (!(row < activeView.DataRowCount - 1));
				viewLocation[index] = row + 1;
			}
			else viewLocation[viewLocation.Count - 1] = row + searchDirection;
		}
		/// <summary>
		/// Backward walk for selection-only search. Selected collapsed and expanded master rows are
		/// entered at their last detail row, the same way the forward walk enters them. An
		/// unselected collapsed master row is treated as an ordinary row.
		/// </summary>
		private void MoveBackwardSelection(bool onlyMasterCheck) {
			List<int> viewLocation = currentPosition.viewLocation;
			ColumnView activeView = GetView(viewLocation);
			GridView currentMasterView = activeView as GridView;
			int row = viewLocation[viewLocation.Count - 1];
			int[] temp = null; bool goForward = false;

			if (currentMasterView != null && currentMasterView.IsMasterRow(row) && !currentMasterView.IsMasterRowEmpty(row) && processMasterRow) {
				temp = (int[])selection.Peek();
				bool isRowSelected = IsRowSelected(temp, row);
				if (!currentMasterView.GetMasterRowExpanded(row)) {
					if (isRowSelected) {
						viewLocation.Add(0);
						UpdateViewInfo(false, false);
						viewLocation[viewLocation.Count - 1] = GetView(viewLocation).DataRowCount - 1;
						selection.Push(new int[] { -1, -1 });
						MoveBackwardSelection(true);
					}
					else goForward = true;
				}
				else {
					ColumnView childView = (ColumnView)currentMasterView.GetDetailView(row, 0);
					selection.Push(childView.GetSelectedRows());
					viewLocation.Add(childView.DataRowCount - 1);
					UpdateViewInfo(true, false);
					MoveBackwardSelection(true);
				}
				if(!goForward)
					return;
			}
			// In master-check mode nothing more happens unless the current row was an unselected
			// collapsed master that needs a step.
			if(onlyMasterCheck && !goForward)
				return;
			processMasterRow = true;
			// At row 0 the level's selection is popped and selected again. At the top the bound is
			// marked passed and Clone is called with the start position. Inside a detail the walk
			// climbs and sets processMasterRow false so the parent row is scanned next.
			if ( row == 0) {
				RestoreSelection(activeView, (int[])selection.Pop());
				if (viewLocation.Count == 1) {
					currentPosition.Clone(startPosition);
					IsBoundPassed = true;
				}
				else {
					viewLocation.RemoveAt(viewLocation.Count - 1);
					RestoreViewState();
					processMasterRow = false;
				}
			}
			else {
				viewLocation[viewLocation.Count - 1] = row + searchDirection;
				MoveBackwardSelection(true);
			}
		}

		/// <summary>
		/// Right-click release shows the menu only when OnMouseDown allowed it for this press.
		/// </summary>
		private void gridControl_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right && this.CanShowMenu) {
				this.ShowPopupMenu(Cursor.Position);
			}
		}
		/// <summary>
		/// Once passed, the bound stays passed until InitSearchPosition clears the flag.
		/// </summary>
		private bool IsBoundReached() {
			if (IsBoundPassed) return IsBoundPassed;
			IsBoundPassed = CheckBounds();
			return IsBoundPassed;
		}
		// IsBoundPassed = True when we reach the last row and
		private bool CheckBounds() {
			ColumnView activeView = null;
			// if search down
			if (searchDirection > 0) {
				for(int i = 0; i < currentPosition.viewLocation.Count; i++){
					activeView = GetView(currentPosition.viewLocation.GetRange(0, i + 1));
					if (currentPosition.viewLocation[i] < activeView.DataRowCount - 1)
						return false;
				}
				GridView currentMasterView = activeView as GridView;
				int row = currentPosition.viewLocation[currentPosition.viewLocation.Count - 1];
				if (currentMasterView != null && currentMasterView.IsMasterRow(row) && !currentMasterView.IsMasterRowEmpty(row))
					return false;
				if (currentPosition.column == activeView.Columns.Count) return true;
			}
			else if(currentPosition.viewLocation.Count == 1 && currentPosition.viewLocation[0] == 0 && currentPosition.column == -1)
				return true;
			return false;
		}
		/// <summary>
		/// Without WrapAround the bound ends the search. With WrapAround it ends only once the
		/// bound was passed and currentPosition == startPosition holds.
		/// </summary>
		private bool IsEndReached() {
			if (IsBoundReached()) {
				if ((searchOptions & TextSearchOptions.WrapAround) == 0)
					return true;
				if (currentPosition == startPosition)
					return true;
			}
			return false;
		}
		#region Column View drill down
		/// <summary>
		/// Builds a path from a view's focused row upward, of length DetailLevel + 1. A focused
		/// group row is replaced by its first descendant data row. Each earlier entry is the
		/// SourceRowHandle of an ancestor, so a level-1 detail focused on row 3 that was opened
		/// from main row 7 gives [7,3].
		/// </summary>
		private int[] ObtainViewLocation(ColumnView view) {
			BaseView tempView = view;
			int[] viewLocation = new int[view.DetailLevel + 1];
			int index = viewLocation.Length - 1;
			int row = view.FocusedRowHandle;
			GridView gridView = view as GridView;
			if (gridView != null && gridView.IsGroupRow(row)) {
				while (gridView.IsGroupRow(row = gridView.GetChildRowHandle(row, 0))) {}
			}
			viewLocation[index] = row;
			index--;
			while(index >= 0) {
				viewLocation[index] = tempView.SourceRowHandle;
				tempView = tempView.ParentView;
				index--;
			}
			return viewLocation;
		}
		// Down to this View
		private ColumnView GetView(List<int> viewLocation) {
			// Walks from MainView, expanding each master row on the path and taking its first
			// detail (relation 0). It stops at a non-master row or a non-grid view and returns the
			// deepest view reached. It has the side effect of expanding rows; a one-entry path
			// gives MainView.
			ColumnView result = MainView as ColumnView;
			if (viewLocation.Count > 1) {
				GridView temp = MainView as GridView;
				for (int i = 0; i < viewLocation.Count - 1; i++) {
					if (temp != null) {
						if (!temp.IsMasterRow(viewLocation[i])) 
							break;
						temp.SetMasterRowExpanded(viewLocation[i], true);
						result = temp.GetDetailView(viewLocation[i], 0) as ColumnView;
						temp = result as GridView;
					}
				}
			}
			return result;
		}
		#endregion
		// Update Focus on MarkingCell
		private void MarkTargetCell(List<int> viewLocation, int column) {
			// InMarkProcess keeps the focus changes made here from reaching the external selection
			// handler; the finally clears it even on failure.
			try {
				InMarkProcess = true;
				ColumnView foundView = GetView(viewLocation);
				CardView cardView = foundView as CardView;
				GridView gridView = foundView as GridView;
				int row = viewLocation[viewLocation.Count - 1];
				// scroll rows
				if (foundView != MainView && (cardView != null || (gridView != null && gridView.IsRowVisible(row) != RowVisibleState.Visible)))
					vScrollBar.Value = viewLocation[0];

				// For a detail view that is a card view, or whose row is not fully visible, the
				// main scrollbar is first set to the top-level row index to bring the owning
				// master row into view. Then the row, column and view get focus and the old
				// selection is cleared.
				foundView.FocusedRowHandle = row;
				foundView.FocusedColumn = foundView.Columns[column];
				FocusedView = foundView;
				foundView.ClearSelection();

				// Unless selection is inverted, the cell is selected in multi-select cell mode,
				// and the row in every other mode.
				if (gridView != null && !gridView.OptionsSelection.InvertSelection) {
					if (gridView.OptionsSelection.MultiSelect && gridView.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
						gridView.SelectCell(row, foundView.FocusedColumn);
					else gridView.SelectRow(row);
					foundView.Focus();
				}
			} finally {
				InMarkProcess = false;
			}
		}
		#region State Messages
		private void ProcessResult(SearchStatus status) {
			// Starts from the find status format filled with the search text, then adds not-found
			// or passed-end text. Every status except Continue is shown with highlight colors.
			string result = string.Format(StringsRes.FindStatus, searchText);
			switch(status) {
				case SearchStatus.NotFound:
					result += " " + StringsRes.NotFoundStatus;
					break;
				case SearchStatus.End:
					result += " " + StringsRes.PassedEnd;
					break;
			}
			if (status != SearchStatus.Continue)
				ServiceManager.StatusBar.SetText(result, SystemColors.HighlightText, SystemColors.Highlight);
			else ServiceManager.StatusBar.SetText(result);
		}
		#endregion
		#region Cloning View state and settings
		/// <summary>
		/// Selects again every stored handle of a level as it is left, including the -1 entries of
		/// the whole-level marker.
		/// </summary>
		private void RestoreSelection(ColumnView view, int[] selectedRows) {
			foreach (int rowHandle in selectedRows)
				view.SelectRow(rowHandle);
		}
		private void RestoreViewState() {
			// Called after a level is popped, so the path ends at the master row whose detail was
			// just left.
			List<int> viewLocation = currentPosition.viewLocation;
			GridView activeView = GetView(viewLocation) as GridView;
			int rowHandle = viewLocation[viewLocation.Count - 1];
			// lastState keeps the popped expanded state for IsRowSearchable.
			lastState = (bool)states.Pop();

			if (activeView != null) {
				// If a match was shown in that detail, the row stays expanded so the marked cell
				// remains visible; otherwise its earlier expanded state comes back.
				if ((bool)statuses.Pop())
					activeView.SetMasterRowExpanded(rowHandle, true);
				else activeView.SetMasterRowExpanded(rowHandle, lastState);
			}
		}
		private void ClearViewInfo() {
			// Both stacks are always cleared together, because RestoreViewState pops them in
			// pairs.
			states.Clear();
			statuses.Clear();
		}
		private void UpdateViewInfo(bool expanded, bool searchState) {
			// Pushes one entry per entered level: the row's earlier expanded state, and whether a
			// match was marked there. FindNext replaces the top entry with true.
			states.Push(expanded);
			statuses.Push(searchState);
		}
		#endregion
		#region Searching Helpers
		private bool CanStartSearch(ColumnView view) {
			// Views with more than 10000 rows prompt first; picking the second button (Cancel,
			// index 1) stops the search and sets canceledByUser. The first button is the default.
			canceledByUser = false;
			if (view.RowCount > rowsSearchLimit && ServiceManager.Messages.ShowCustomMessage(null, ControlsSR.TooMuchDataForSearch,
                    ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.OkButton, GlossaryRes.CancelButton }, 0,
                    1, MessageBoxIcon.Question) == 1) {
				canceledByUser = true;
				return false;
			}
			return true;
		}
		#endregion
		private string ObtainTableName(List<int> viewLocation) {
			// A single-table DataSet gives that table's name and any other top level gives
			// "Table". A detail level uses the ToString of the parent row object.
			string tableName = string.Empty;
			DataSet ds = DataSource as DataSet;
			if (ds != null && ds.Tables.Count == 1) tableName = ds.Tables[0].TableName;
			else if (viewLocation.Count == 1) tableName = "Table";
			else {
				List<int> parentLocation = viewLocation.GetRange(0, viewLocation.Count - 1);
				ColumnView parent = GetView(parentLocation);
				tableName = parent.GetRow(parentLocation[parentLocation.Count - 1]).ToString();
			}
			return tableName;
		}
		private IDocument RetrieveDocument() {
			// Null when the grid is not hosted in a document window.
			IWindow window = ServiceManager.Windows.GetWindowFromControl(this);
			if (window is IDocumentWindow) return (window as IDocumentWindow).Document;
			return null;
		}
		#region Get Text To Search
		// Returns display text of the next searchable cell, or null when the search ended
		private string GetTextToSearch() {
			// Each pass scans the current row if it is searchable and has a row object, going from
			// currentPosition.column in the search direction. The first cell with a non-null
			// GetCellValue is returned, with the column already moved past it, so callers read the
			// matched column as column minus searchDirection: forward match in column 2 leaves 3,
			// and 3 - 1 = 2. Otherwise the walk moves on until the end is reached.
			int rowHandle;
			string result = null;
			ColumnView activeView;
			object val;

			while (!IsEndReached()) {
				activeView = GetView(currentPosition.viewLocation);
				rowHandle = currentPosition.viewLocation[currentPosition.viewLocation.Count - 1];
				// search in row columns
				if (IsRowSearchable(activeView, rowHandle)) {
					val = activeView.GetRow(rowHandle);
					if (val != null) {
						for (; currentPosition.column >= 0 && currentPosition.column < activeView.Columns.Count && !IsEndReached(); currentPosition.column += searchDirection) {
							result = GetCellValue(activeView, rowHandle, currentPosition.column);
							if (result != null) {
								try {
									result = activeView.GetRowCellDisplayText(rowHandle, activeView.Columns[currentPosition.column]);
								} finally {
									currentPosition.column += searchDirection;
								}
								return result;
							}
						}
					}
				}
				if (!IsEndReached()) MoveForward();
			}
			return null;
		}
		// determine whether row are searchable in terms also with search and current options
		private bool IsRowSearchable(ColumnView view, int row) {
			// Without selection-only every row is searchable.
			if ((searchOptions & TextSearchOptions.SelectionOnly) == 0)
				return true;
			// The rules use the top selection entry. A selected collapsed master row is
			// searchable. A selected expanded master row is searchable when the entry has more
			// than one handle, or when searching up with lastState false. An ordinary row must be
			// selected in an entry with more than one handle; a lone selected handle does not
			// count, while the { -1, -1 } marker has two.
			int[] temp = (int[])selection.Peek();
			bool isMasterRowSelected = IsRowSelected(temp, row);
			GridView currentMasterView = view as GridView;

			if (currentMasterView != null && currentMasterView.IsMasterRow(row) && !currentMasterView.IsMasterRowEmpty(row)) {
				if (!currentMasterView.GetMasterRowExpanded(row) && isMasterRowSelected)
					return true; 
				if (currentMasterView.GetMasterRowExpanded(row)) {
					// if we search up - we dont check selection state of master row
					//(because they can't be selected at the moment when we search up from the last row in detail view)
					if (isMasterRowSelected && searchDirection < 0 && (!lastState || temp.Length > 1)) 
						return true;
					if (isMasterRowSelected && temp.Length > 1)
						return true;
				}
				return false;
			}
			else if(isMasterRowSelected && temp.Length > 1)
				return true;
			return false;
		}
		#endregion
		#region Search Starting Point Initialization
		// Initialize everything before call to Find or FindNext
		private void InitSearchProcess(string what, TextSearchOptions options, Regex expression, bool obtainFocusedCell) {
			// Order matters: the selection stack is built before the position, because a backward
			// selection-only start looks at the top selection entry.
			IsSearchInitialized = true;
			searchText = what;
			searchOptions = options;
			searchDirection = 1;
			if ((searchOptions & TextSearchOptions.FindUp) != 0)
				searchDirection = -1;
            // Each call builds a new matcher from the search text, options and expression; FindAll
            // and FindNext feed it cell text one cell at a time.
            textSearcher = new FindReplaceUtils(what, string.Empty, options, expression);

			if ((options & TextSearchOptions.SelectionOnly) != 0)
				InitSelection();

			InitSearchPosition(obtainFocusedCell);
		}
		private void InitSelection() {
			// Main-view selection is flattened from group rows into data-row handles and becomes
			// the bottom of the selection stack. Card views push their selected rows unchanged.
			ColumnView mainView = (ColumnView)MainView;
			GridView mainGridView = mainView as GridView;
			selection.Clear();
			int[] mainSelectedRows = mainView.GetSelectedRows();
			if (mainGridView != null) {
				// collect row handles of selected rows
				ArrayList selectedRows = new ArrayList();
				foreach (int rowHandle in mainSelectedRows)
					RetrieveChildRowsHandles(mainGridView, rowHandle, selectedRows);
				selection.Push((int[])selectedRows.ToArray(typeof(int)));
			}
			else selection.Push(mainSelectedRows);
		}
		// find location where we must start to search
		// obtainFocusedCell is used when we search first time since gridview opened
		// need this flag because we dont want to start search from current location
		private void InitSearchPosition(bool obtainFocusedCell) {
			// Clears the bound flag, lastState and both level stacks before a new start is chosen.
			IsBoundPassed = false;
			lastState = false;
			ClearViewInfo();
			// From the focused view: its path becomes the start, with one level entry pushed per
			// path element. The column is the focused column's AbsoluteIndex, or 0 if there is
			// none.
			if (obtainFocusedCell) {
				foreach (ColumnView view in this.Views) {
					if (view == FocusedView) {
						int[] result = ObtainViewLocation(view);
						if (result == null || result.Length < 1) {
							// Thrown when ObtainViewLocation gives no usable path.
							throw new MessageException("Can't obtain focused view");
						}
						foreach (int location in result) UpdateViewInfo(true, false);
						startPosition = new SearchPosition(result, view.FocusedColumn != null ? view.FocusedColumn.AbsoluteIndex : 0);
						currentPosition.Clone(startPosition);
						break;
					}
				}
				// dont check master row when search up (because we are in the middle of rows)
				processMasterRow = searchDirection >= 0;
			}
			else {
				// Otherwise the search starts at main row 0, column 0, with one level entry for
				// the top.
				processMasterRow = true;
				UpdateViewInfo(true, false);
				currentPosition = new SearchPosition(new int[1], 0);
				// Searching up within a selection starts at the last main row and last column,
				// descending into that row first if it is selected.
				if (searchDirection < 0 && (searchOptions & TextSearchOptions.SelectionOnly) != 0) {
					currentPosition = new SearchPosition(new int[] { MainView.DataRowCount - 1 }, ((ColumnView)MainView).Columns.Count - 1);
					if (IsRowSelected((int[])selection.Peek(), MainView.DataRowCount - 1))
						MoveBackwardSelection(true);
					currentPosition.column = GetView(currentPosition.viewLocation).Columns.Count - 1;
				}
				// The chosen start is copied into startPosition, which IsEndReached compares
				// against when wrapping.
				startPosition.Clone(currentPosition);
			}
		}
		#endregion
		#region Event handlers
		private void RegisterEventListeners() {
			// Subscribes every current view and records it. Unsubscribing uses the record, so
			// views no longer in Views are still released.
			foreach (ColumnView view in this.Views) {
				RegisterViewEvents(view);
				subscribedViews.Add(view);
			}
		}
		private void UnregisterEventListeners() {
			foreach (ColumnView v in subscribedViews)
				UnregisterViewEvents(v);
			subscribedViews.Clear();
		}
		private void RegisterViewEvents(ColumnView view) {
			// Expansion events are hooked only on grid views, so details opened later get
			// subscribed and closed ones released.
			GridView theView = view as GridView;
			view.FocusedColumnChanged += focusedColumnChangedHandler;
			view.FocusedRowChanged += focusedRowChangedHandler;
			if (theView != null) {
                theView.MasterRowExpanded += viewMasterRowExpandedHandler;
                theView.MasterRowCollapsing += viewMasterRowCollapsingHandler;
            }
		}
		private void UnregisterViewEvents(ColumnView view) {
			GridView theView = view as GridView;
			view.FocusedColumnChanged -= focusedColumnChangedHandler;
			view.FocusedRowChanged -= focusedRowChangedHandler;
            if (theView != null) {
                theView.MasterRowExpanded -= viewMasterRowExpandedHandler;
                theView.MasterRowCollapsing -= viewMasterRowCollapsingHandler;
            }
		}
		private void UpdateSelection() {
			// Notifies the external handler with null sender and args, but not while
			// MarkTargetCell is moving focus.
			if(!InMarkProcess)
				if(externalSelectionHandler != null)
					externalSelectionHandler(null, null);
		}

		#region External Handlers
		private void InitDelimiters() {
			// Layout: entries 0..32 are the characters 0 through 32, space included, and
			// DefaultDelimiters follow from index 33; the array size is 33 plus that string's
			// length.
			delimiters = new char[(DefaultDelimiters != null ? DefaultDelimiters.Length : 0) + 32 + 1];
			for (int i = 0; i <= 32; i++) {
				delimiters[i] = (char)i;
			}
			if (DefaultDelimiters != null) {
				for (int i = 0; i < DefaultDelimiters.Length; i++) {
					delimiters[32 + i + 1] = DefaultDelimiters[i];
				}
			}
		}
		private void GridView_MasterRowExpanded(object sender, CustomMasterRowEventArgs e) {
			// A newly shown detail view joins the subscribed set so its focus changes are
			// forwarded too.
			BaseView currentView = ((GridView)sender).GetDetailView(e.RowHandle, e.RelationIndex);
			RegisterViewEvents((ColumnView)currentView);
			subscribedViews.Add(currentView);
		}
		private void GridView_MasterRowCollapsing(object sender, MasterRowCanExpandEventArgs e) {
			// The detail view being collapsed is unsubscribed and dropped from the set.
			BaseView currentView = ((GridView)sender).GetDetailView(e.RowHandle, e.RelationIndex);
			UnregisterViewEvents((ColumnView)currentView);
			subscribedViews.Remove(currentView);
		}
		/// <summary>
		/// Focus moves in any subscribed view are reported as a selection change.
		/// </summary>
		private void FocusedColumnChangedHandler(object sender, FocusedColumnChangedEventArgs e) {
			UpdateSelection();
		}
		/// <summary>
		/// Row focus moves are reported the same way as column moves.
		/// </summary>
		private void FocusedRowChangedHandler(object sender, FocusedRowChangedEventArgs e) {
			UpdateSelection();
		}
		#endregion
		#endregion
		#endregion
		#region Overrides
		protected override void OnMouseDown(MouseEventArgs e) {
			// The menu permission is reset on every press. When no view is under the cursor only
			// the base handler runs.
			this.Focus();
			canShowMenu = false;
			Point hitPoint = this.PointToClient(Cursor.Position);
			ColumnView hitView = this.GetViewAt(hitPoint) as ColumnView;
			if (hitView == null) {
				base.OnMouseDown(e); // do not prohibit method processing for PageControl
				return;
			}
			// A right press on a row cell or card field other than the focused one turns editing
			// off via ForbidToEdit. The menu is allowed only for the listed hit-test codes.
			if (hitView is GridView) {
				GridHitInfo gridHitInfo = hitView.CalcHitInfo(hitPoint) as GridHitInfo;
				if (gridHitInfo.InRowCell && e.Button == MouseButtons.Right)
					ForbidToEdit(hitView, gridHitInfo.Column, gridHitInfo.RowHandle);
                canShowMenu = ((e.Button == MouseButtons.Right) && ((gridHitInfo.HitTest == (GridHitTest)9) ||
                    (gridHitInfo.HitTest == (GridHitTest)14) || (gridHitInfo.HitTest == (GridHitTest)19) ||
                    (gridHitInfo.HitTest == (GridHitTest)6) || (gridHitInfo.HitTest == (GridHitTest)12) || 
                    (gridHitInfo.HitTest == (GridHitTest)24) || (gridHitInfo.HitTest == (GridHitTest)11))); 
			}
			else if (hitView is CardView) {
				CardHitInfo cardHitInfo = hitView.CalcHitInfo(hitPoint) as CardHitInfo;
				if (cardHitInfo.InField && e.Button == MouseButtons.Right)
					ForbidToEdit(hitView, cardHitInfo.Column, cardHitInfo.RowHandle);
				canShowMenu = ((e.Button == MouseButtons.Right) && ((cardHitInfo.HitTest == (CardHitTest)7) || 
                    (cardHitInfo.HitTest == (CardHitTest)1) || (cardHitInfo.HitTest == (CardHitTest)2) ||
                    (cardHitInfo.HitTest == (CardHitTest)4) || (cardHitInfo.HitTest == (CardHitTest)5) ||
                    (cardHitInfo.HitTest == (CardHitTest)6) || (cardHitInfo.HitTest == CardHitTest.None))); 
			}
            // Base processing runs after the checks, so ForbidToEdit has already turned editing
            // off before focus moves.
            base.OnMouseDown(e);
		}
		public override bool PreProcessMessage(ref Message msg) {
			// Escape clicks the navigator's CancelEdit button when it is enabled, and consumes the
			// key; all other keys take the default path.
			if (msg.Msg == (int)Devart.Shell.Interop.Msgs.WM_KEYDOWN) {
				Keys key = (Keys)(int)msg.WParam;
				if (key == Keys.Escape) {
					NavigatorButton btn = this.EmbeddedNavigator.Buttons.CancelEdit;
					if(btn != null && btn.Enabled && btn.DefaultEnabled) {
						((INavigatorOwner)this.EmbeddedNavigator).OnButtonClick(new NavigatorButtonClickEventArgs(btn));
						return true;
					}
				}
			}
			return base.PreProcessMessage (ref msg);
		}
		#endregion
		#region ITextSearchOwner and supplements members
		// Determine we should export all datasource attached or
		// only items that contains in focused detailView
		public ColumnView GetViewToExport() {
			// Data is treated as multi-level when it is a DataSet with more than one table, or an
			// IList with more than one item. In that case the focused view is exported; if its
			// focused row can expand, that row's first detail is expanded and used. Otherwise
			// MainView is exported.
			ColumnView result = (ColumnView)this.MainView;
			bool MultiLevelView = false;

			if (base.DataSource is DataSet && ((DataSet)base.DataSource).Tables.Count > 1) MultiLevelView = true;
			else if (base.DataSource is IList && ((IList)base.DataSource).Count > 1) MultiLevelView = true;

			if (MultiLevelView) {
				result = (ColumnView)this.FocusedView;
				if (result is GridView && ((GridView)result).ViewRepository.Views.Count > 0 && ((GridView)result).CanExpandMasterRow(result.FocusedRowHandle)) {
					if (!((GridView)result).GetMasterRowExpanded(result.FocusedRowHandle))
							((GridView)result).SetMasterRowExpanded(result.FocusedRowHandle, true);
					result = (ColumnView)((GridView)result).GetDetailView(result.FocusedRowHandle, 0);
				}
			}
			return result;
		}
        public bool CanSelectAll
        {
            get
            {
                // Needs a focused column view with rows, and the grid itself must hold focus.
                ColumnView activeView = FocusedView as ColumnView;
                return activeView != null && activeView.RowCount > 0 && Focused;
            }
        }
        public void SelectAll()
        {
            (FocusedView as ColumnView).SelectAll();
        }

		/// <summary>
		/// The grid is a single search target and serves as its own provider.
		/// </summary>
		public int ItemCount { get { return 1; } }
        public ITextSearchProvider NextTarget { get { return null; } }
        public void SetSearchFilter(string filter) { }
        public ITextSearchProvider SearchTarget { get { return this; } }
		TextSearchOptions ISearchable.Options { get { return searchOptions; } set { searchOptions = value; } }
		/// <summary>
		/// Find downward, find from the bottom and find within the selection are the supported
		/// operations.
		/// </summary>
		public FindReplaceOperations SupportedOperations { get { return FindReplaceOperations.Find | 
            FindReplaceOperations.FindFromBottom | FindReplaceOperations.FindSelection; } }
		public bool FirstSearch { get { return firstSearch; } set { firstSearch = value; } }	
		/// <summary>
		/// Null when the grid is not in a document window.
		/// </summary>
		public string DocumentMoniker {
			get {
				IDocument document = RetrieveDocument();
				if (document != null) return document.Moniker;
		return null;
			}
		}
		public string DocumentView {
		get {
			IDocument document = RetrieveDocument();
				if (document != null) return document.Window.ActiveView.Name;
			return null;
		}
		}
		/// <summary>
		/// Guid.Empty when the grid is not in a document window.
		/// </summary>
		public Guid EditorFactoryId {
			get {
				IDocument document = RetrieveDocument();
				if (document != null) return document.EditorFactoryId;
		return Guid.Empty;
			}
		}
		// flag for method CurrentText
		// true - display current text in cell, false - display string.Empty
		public bool AllowDisplayCurrentText { get { return this.allowDisplayCurrentText; } set { this.allowDisplayCurrentText = value; } }
		// this text is displayed in cell if AllowDisplayCurrentText is set
		public string CurrentText {
			// Empty unless the focused view has data and AllowDisplayCurrentText is set.
			get {
				string result = string.Empty;
				ColumnView focusedView = this.FocusedView as ColumnView;
				if (!focusedView.IsEmpty && this.allowDisplayCurrentText) result = focusedView.GetFocusedDisplayText();
				return result;
			}
		}
		public ITargetSelection TargetSelection { get { return this; } }
		public void Release() {
		}
		#region Search Mediums
		// Collect all entries of text we search in doc
		public bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results) {
            // Always walks from main row 0 rather than the focused cell, until GetTextToSearch
            // returns null.
            string text;
            List<ISearchResult> buffer = new List<ISearchResult>();
			// A declined prompt returns false before any search state is set.
			if (!CanStartSearch((ColumnView)this.MainView))
				return false;
			InitSearchProcess(what, options, expression, false);
			do {
				text = GetTextToSearch();
				if (text != null) {
					textSearcher.Text = text;
					textSearcher.GetAllEntries(buffer);
					// Every hit in a cell becomes a result carrying a copy of the path and the
					// column. Its location text is one-based: row handle 4 in column 2 of the top
					// level gives "Table: cell[5, 3]". The column filter checks names in
					// MainView's columns.
					if (buffer.Count > 0) {
						int col = currentPosition.column - searchDirection;
						GridColumn column = ((CustomGridView)this.MainView).Columns[col];
						if (column != null && (ColumnsToSearch == null || ColumnsToSearch.Contains(column.Name))) {
							string tableName = ObtainTableName(currentPosition.viewLocation);
							string dsName = string.Format("{0}: cell[{1}, {2}]", tableName, currentPosition.viewLocation[currentPosition.viewLocation.Count - 1] + 1, col + 1);
							foreach (SearchResult result in buffer) {
								result.Moniker = DocumentMoniker;
								result.ViewLocation = new List<int>(currentPosition.viewLocation);
								result.ColumnNumber = col;
								result.LocationInfo = dsName;
								result.TextSpan = null;
								results.Add(result);
							}
						}
						// The buffer is emptied per cell so hits are not reported twice.
						buffer.Clear();
					}
				}
			} while (text != null);			
			// Results already in the list before the call also count.
			return results.Count > 0;
		}
		public bool Find(string what, TextSearchOptions options, Regex expression) {
			// An empty main view reports not found and clears the initialized flag so FindNext
			// cannot continue.
			ColumnView activeView = this.MainView as ColumnView;
			if (activeView != null && !activeView.IsEmpty) {
				this.firstSearch = true;
				// Starts from the focused cell unless searching within a selection. A declined
				// prompt returns true without searching, and FindNext then reports not found.
				InitSearchProcess(what, options, expression, (options & TextSearchOptions.SelectionOnly) == 0);
				if (!CanStartSearch(activeView)) return true;
				return FindNext();
			}
			IsSearchInitialized = false;
			ProcessResult(SearchStatus.NotFound);
			return false;
		}
		public bool FindNext() {
			bool result = false;
			// search not initialized
			if(!IsSearchInitialized || canceledByUser)
				ProcessResult(SearchStatus.NotFound);
			else {
				string text;
				ITextAddress foundText = null;
				do {
					// Loops cell by cell until a hit lies in an allowed column; a hit in a column
					// left out of ColumnsToSearch does not stop the loop.
					text = GetTextToSearch();
					if (text != null) {
                        textSearcher.Text = text;
						foundText = textSearcher.GetFirst();
						GridColumn column = ((ColumnView)this.MainView).Columns[currentPosition.column - searchDirection];
						if ((column != null && (ColumnsToSearch == null || ColumnsToSearch.Contains(column.Name))) || foundText == null)
							result = foundText != null;
					}
				} while (text != null && !result);
				if (result) {
					firstSearch = false;
					// The matched cell is marked, and the top level's status becomes true so its
					// detail stays expanded when the walk leaves it.
					MarkTargetCell(currentPosition.viewLocation, currentPosition.column - searchDirection);
					statuses.Pop();
					statuses.Push(true);
					ProcessResult(SearchStatus.Continue);
				}
				// End of data: the end is reported and selection and position are set up again, so
				// the next FindNext starts over.
				if (text == null) {
					firstSearch = true;
					ProcessResult(SearchStatus.End);
					if ((searchOptions & TextSearchOptions.SelectionOnly) != 0)
						InitSelection();
					InitSearchPosition((searchOptions & TextSearchOptions.SelectionOnly) == 0);
				}
			}
			return result;
		}
		public bool FindPrevious() {
			return false;
		}
		public int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious) {
			return 0;
		}
		public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match) {
			return false;
		}
		public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)	{
			return 0;
		}
		public void GoToResult(ISearchResult searchResult) {
			// Expands the stored path through GetView and focuses the stored column.
			SearchResult result = (SearchResult)searchResult;
			MarkTargetCell(result.ViewLocation, result.ColumnNumber);
		}
		public void TrackResults(IList<ISearchResult> results) {
		}
		public void SearchIncremental(bool reverse, bool searchFromBegin) {
		}
		#endregion
		#region ITargetSelection Implementation
		public Rectangle SelectionRectangle {
			get {
				// Reads the private fViewInfo field by reflection to get on-screen bounds of the
				// current match. A card view gives the whole card and a grid view gives the cell,
				// converted to screen coordinates. The result is Empty when no info is found.
				Rectangle result = Rectangle.Empty;
				FieldInfo mi;
				ColumnView activeView = GetView(currentPosition.viewLocation);
				int column = currentPosition.column;
				//Since Current column position changes before marking - (Marker formula from FindText method)
				column -= searchDirection;
				if (activeView is CardView) {
					CardView cv = activeView as CardView;
					mi = typeof(CardView).GetField("fViewInfo", BindingFlags.NonPublic | BindingFlags.Instance);
					CardViewInfo cvi = mi.GetValue(cv) as CardViewInfo;
					CardInfo ci = cvi.Cards.CardInfoByRow(currentPosition.viewLocation[currentPosition.viewLocation.Count - 1]);
					if (ci != null)
						result = this.RectangleToScreen(ci.ClientBounds);
				}
				else if (activeView is GridView) {
					GridView gv = activeView as GridView;
					mi = typeof(GridView).GetField("fViewInfo", BindingFlags.NonPublic | BindingFlags.Instance);
					GridViewInfo gvi = mi.GetValue(gv) as GridViewInfo;
					GridCellInfo gci = gvi.GetGridCellInfo(currentPosition.viewLocation[currentPosition.viewLocation.Count - 1], column);
					if (gci != null)
						result = this.RectangleToScreen(gci.Bounds);
				}
				return result;
			}
		}
		/// <summary>
		/// False when any view has more than one selected row, or one selected collapsed master row
		/// with details; true otherwise.
		/// </summary>
		public bool IsEmpty {
			get {
				// base view
				foreach (ColumnView view in this.Views) {
					int[] rows = view.GetSelectedRows();
					GridView gridView = view as GridView;
					// multiple selection
					if (rows.Length > 1)
						return false;
					// one master row is selected (view is empty)
					if (gridView != null &&  rows.Length == 1 && gridView.IsMasterRow(rows[0]) && !gridView.IsMasterRowEmpty(rows[0]) && !gridView.GetMasterRowExpanded(rows[0]))
						return false;
				}
				// there is no selection at all (BaseView.GetSelectedRows().Length is 0)
				return true;
			}
		}
		// selection changes event
		public event EventHandler TargetSelectionChanged {
			// Holds only one handler: adding replaces any earlier one and resubscribes all views.
			add {
				this.UnregisterEventListeners();
				externalSelectionHandler = value;
				this.RegisterEventListeners();
			}
			// Removing clears the handler whichever delegate is passed, and releases all views.
			remove {
				externalSelectionHandler = null;
				this.UnregisterEventListeners();
			}
		}
		#endregion
        /// <summary>
        /// Punctuation placed after the control characters in the delimiter table.
        /// </summary>
        private static string DefaultDelimiters = ";.,:'\"{}[]()?!@#$%^&*-+=|\\/<>";
        #endregion

		#region Popup Menu Events

		/// <summary>
		/// Handling WM_CONTEXTMENU message
		/// OnMouseUp and OnMouseDown events do not occure, when user
		/// press right mouse button with [Ctrl]-key.
		/// </summary>
		protected override void WndProc(ref Message m) {
			// An lParam of -1 marks a context menu raised from the keyboard; the menu then opens
			// at the control's top-left corner. All other messages, including mouse-raised context
			// menus, go to the base.
			if (m.Msg == (int)Devart.Shell.Interop.Msgs.WM_CONTEXTMENU && m.LParam.ToInt32() == unchecked((int)0xFFFFFFFF)) {
				this.ShowPopupMenu(this.PointToScreen(Point.Empty));
			} else {
				base.WndProc(ref m);
			}
		}

		private void ShowPopupMenu(Point point) {
			// Nothing happens without a menu; subscribers are notified before it shows.
			if (popupMenu != null) {
				this.OnBeforeShowPopupMenu(point);
				popupMenu.ShowPopup(point);
			}
		}

		protected void OnBeforeShowPopupMenu(Point point) {
			if (BeforeShowPopupMenu != null)
				BeforeShowPopupMenu(this, point);
		}

		#endregion

        #region MouseUp

        /// <summary>
        /// Prevent drag&drop grid column outside grid, because DevEx positions drag image incorrectly in this case.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A column drag is kept only when released over the column, filter, group column or
            // group panel areas of a grid view; anywhere else it is cancelled.
            if (DragController.IsDragging && (DragController.DragObject is GridColumn))
            {
                bool doDrag = false;
                Point hitPoint = this.PointToClient(Cursor.Position);
                ColumnView hitView = this.GetViewAt(hitPoint) as ColumnView;
                if (hitView is GridView)
                {
                    GridHitInfo hitInfo = ((GridView)hitView).CalcHitInfo(hitPoint);
                    doDrag = (hitInfo.InColumnPanel || hitInfo.InFilterPanel || hitInfo.InGroupColumn || hitInfo.InGroupPanel);
                }
                if (!doDrag)
                    DragController.CancelDrag();
            }
            base.OnMouseUp(e);
            // Editing is turned back on after base processing, so the release completes while the
            // view is still read-only.
            AllowToEdit(mouseDownView);
        }
        #endregion

        #region MouseDown

        private void ForbidToEdit(ColumnView view, GridColumn column, int rowHandle)
        {
            // Only in EditImmediatelly mode, and only when the press is on a cell other than the
            // focused one. An open editor is closed and Editable is saved, then turned off so the
            // focus change cannot open an editor until the release.
            if (this.editImmediatelly)
            {
                if ((view.FocusedRowHandle != rowHandle) || (view.FocusedColumn != column))
                {
                    if (view.IsEditing)
                        view.CloseEditor();
                    this.editable = view.OptionsBehavior.Editable;
                    view.OptionsBehavior.Editable = false;
                    mouseDownView = view;
                }
            }
        }

        #endregion

        #region MouseLeave

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control also turns editing back on, in case the release happens
            // elsewhere.
            AllowToEdit(mouseDownView);
        }

        #endregion

        #region Utils

        private void AllowToEdit(ColumnView view)
        {
            // Works on the saved mouseDownView, writes back its saved Editable and clears the
            // field, so repeated calls do nothing.
            if (this.editImmediatelly)
            {
                if (mouseDownView != null)
                {
                    mouseDownView.OptionsBehavior.Editable = editable;
                    mouseDownView = null;
                }
            }
        }

        #endregion
    }
}
