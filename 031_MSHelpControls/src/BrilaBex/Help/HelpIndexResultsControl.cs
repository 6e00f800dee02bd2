/*
 * Shows the topics found for one index entry as a single-column list, and opens a topic in the
 * help viewer on double-click or Enter. The index control calls UpdateIndexResults with an index,
 * slot and topic list. That call rebuilds the list, sorts it by title, selects and opens the first
 * topic, and sets the tool window caption. Column clicks re-sort through SortResults, which
 * toggles the direction when the same column is clicked again and installs a
 * ResultsListViewItemComparer. Each item's Tag holds its IHxTopic, which the open handlers and the
 * comparer read back. The control tracks the shell visual style and detaches from it on disposal.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using MSHelpServices;

using Devart.Shell;
using Devart.Shell.Controls;

namespace BrilaBex.Help
{
	internal class HelpIndexResultsControl : ToolWindowControl
  {
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.ColumnHeader colTitle;
    /// <summary>
    /// The column the list is currently sorted by.
    /// </summary>
    private System.Windows.Forms.ColumnHeader sortedColumn;

    // Required designer variable.
    private System.ComponentModel.Container components = null;
    public HelpIndexResultsControl() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      InitializeStrings();

			if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService))) {
				ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);
				SetupVisualStyles();
			}

			HelpKeyword = CommonHelpKeywords.HelpIndexResults;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
				IVisualStyleService visualStyle = ServiceManager.TryGetService<IVisualStyleService>(); 
				if (visualStyle != null)
					visualStyle.StyleChanged -= new EventHandler(VisualStyleChanged);

        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public override string ShortcutContext {
      get { return "Global"; }
    }

    /// <summary>
    /// When hxIndex is non-null and slot is at least zero, hxTopicList must be non-null. Otherwise
    /// only the default caption is set and the list stays empty.
    /// </summary>
    public void UpdateIndexResults(IHxIndex hxIndex, int slot, IHxTopicList hxTopicList) {
      listView.BeginUpdate();
      try {
        // Reset Sorting for fast insert
        listView.ListViewItemSorter = null;
        listView.Items.Clear();
        // Cleared so the SortResults call below always starts ascending instead of toggling the
        // previous order.
        sortedColumn = null;

        string FullCaption;
        if ((hxIndex != null) && (slot >= 0)) {
          // The slot's full string joins its levels with ", ", and the formatted caption adds the
          // topic count.
          FullCaption = hxIndex.GetFullStringFromSlot(slot, ", ");
          FullCaption = String.Format(HelpSR.HelpIndexResultsControl_CaptionFull, FullCaption, hxTopicList.Count); 
          // Topic lists are indexed from 1 to Count, so a list of 3 yields ItemAt(1), ItemAt(2)
          // and ItemAt(3).
          for (int I = 1; I <= hxTopicList.Count; I++) {
            IHxTopic hxTopic = hxTopicList.ItemAt(I);
            // The item text is the topic title, fetched with the HTML-title type and full-URL
            // default options.
            ListViewItem item = listView.Items.Add(hxTopic[
              HxTopicGetTitleType.HxTopicGetHTMTitle, 
              HxTopicGetTitleDefVal.HxTopicGetTitleFullURL]);
            item.Tag = hxTopic;
          }
          
          SortResults(colTitle);

          // The first item after sorting is selected and opened at once, so picking an index entry
          // shows a topic without a further click.
          if (listView.Items.Count > 0) {
            listView.Items[0].Selected = true;
            ServiceManager.Help.ShowHelpFromUrl(((IHxTopic)listView.Items[0].Tag).URL);
          }
        }
        else
          FullCaption = HelpSR.HelpIndexResultsControl_CaptionDefault;

        // When Window is null the caption is not set.
        if (Window != null)
          Window.FullCaption = FullCaption; 
      } finally {
        // EndUpdate runs in finally so the list repaints even if a COM call above throws.
        listView.EndUpdate();
      }
    }

    private void SortResults(ColumnHeader columnHeader) {
      // Clicking the sorted column again flips between Ascending and Descending; a different
      // column always starts Ascending.
      if (sortedColumn == columnHeader)
        listView.Sorting = (listView.Sorting == SortOrder.Ascending) ? 
          SortOrder.Descending : SortOrder.Ascending;
      else
        listView.Sorting = SortOrder.Ascending;
      sortedColumn = columnHeader;
      
      // The comparer reads listView.Sorting at compare time, so Sorting must be set before Sort is
      // called.
      listView.ListViewItemSorter = new ResultsListViewItemComparer(columnHeader);
      listView.Sort();
    }


    #region VCL Form Designer
    private void InitializeComponent() {
      this.listView = new System.Windows.Forms.ListView();
      this.colTitle = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      // 
      // listView
      // 
      this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                               this.colTitle});
      this.listView.FullRowSelect = true;
      this.listView.HideSelection = false;
      this.listView.Location = new System.Drawing.Point(1, 1);
      this.listView.MultiSelect = false;
      this.listView.Name = "listView";
      this.listView.Size = new System.Drawing.Size(148, 148);
      this.listView.TabIndex = 0;
      this.listView.View = System.Windows.Forms.View.Details;
      this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
      this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
      this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
      // 
      // colTitle
      // 
      this.colTitle.Width = 400;
      this.colTitle.Text = "Title";
      // 
      // HelpIndexResultsControl
      // 
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.listView});
      this.Name = "HelpIndexResultsControl";
      this.ResumeLayout(false);
    }
    #endregion

    private void InitializeStrings() {
			this.colTitle.Text = HelpRes.HelpIndexResultsControl_colTitle_Text; 
    }

    private void listView_DoubleClick(object sender, System.EventArgs e) {
      // Needs a selection; the item's Tag is the IHxTopic whose URL is opened.
      if (listView.SelectedItems.Count > 0)
        ServiceManager.Help.ShowHelpFromUrl(((IHxTopic)listView.SelectedItems[0].Tag).URL); 
    }

    private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
      SortResults(listView.Columns[e.Column]);
    }

    private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      if ((e.KeyCode == Keys.Return) && (listView.SelectedItems.Count > 0))
        ServiceManager.Help.ShowHelpFromUrl(((IHxTopic)listView.SelectedItems[0].Tag).URL); 
    }

		private void SetupVisualStyles() {
			VisualStyle visualStyle = ServiceManager.VisualStyle.Style;
			// Office2003 and later let the list fill the whole control with no border. Default
			// insets it by one pixel on each side (width Width - 2, height Height - 2) so the
			// ControlDark background frames it. Other styles keep the current bounds.
			if (visualStyle >= VisualStyle.Office2003) // not Default or Office2000
			{
				// item border belongs to ListView
				listView.Top = 0;
				listView.Left = 0;
				listView.Width = Width;
				listView.Height = Height - listView.Top;
				listView.BorderStyle = BorderStyle.None;
			}
			else if (visualStyle == VisualStyle.Default) {
				listView.Top = 1;
				listView.Left = 1;
				listView.Width = Width - 2;
				listView.Height = Height - listView.Top - 1;
			}
		}

		private void VisualStyleChanged(object sender, EventArgs e) {
			SetupVisualStyles();
		}
  }

  /// <summary>
  /// Orders list items for one column: column 0 by item text, any other column by the Rank of the
  /// IHxTopic in each item's Tag. The result is inverted when the owning list sorts descending.
  /// </summary>
  class ResultsListViewItemComparer : IComparer {
    private ColumnHeader columnHeader;

    public ResultsListViewItemComparer(ColumnHeader columnHeader) {
      this.columnHeader = columnHeader;
    }
    
    public int Compare(Object x, Object y) {
      ListViewItem item1 = (ListViewItem)x;
      ListViewItem item2 = (ListViewItem)y;
      int result;
      // String.Compare with two strings compares the titles by the current culture.
      if (columnHeader.Index == 0) 
        result = String.Compare(item1.Text, item2.Text);
      else 
        result = Math.Sign(((IHxTopic)(item1.Tag)).Rank - ((IHxTopic)(item2.Tag)).Rank);
      // Subtracting twice the result negates it, so 1 becomes -1 and descending order reverses the
      // ascending comparison.
      if (columnHeader.ListView.Sorting == SortOrder.Descending)
        result -= result * 2;
      return result;
    }
  }
}
