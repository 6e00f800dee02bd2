/*
 * Shows the topics from a help search as a two-column list of title and rank, keeps that list
 * sorted, and opens the topic the user picks. UpdateSearchResults fills the list, stores the
 * keywords and sets the window caption, then calls SortResults to reapply the column sorted last.
 * Double-click or Enter calls NavigateToSelectedResult, which gives the URL to the help service,
 * or, when HighlightSearchHits is set, to a browser service along with the stored keywords. The
 * list's layout follows the shell's visual style and is redone whenever that style changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace BrilaBex.Help
{
	internal class HelpSearchResultsControl : ToolWindowControl
	{
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colRank;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Keywords from the last UpdateSearchResults call, which the browser is asked to find in
		/// the opened page.
		/// </summary>
		string lastKeywords;
		/// <summary>
		/// Column of the last sort; it is null until the first non-empty result set is shown, and
		/// that null makes SortResults fall back to rank.
		/// </summary>
		ColumnHeader sortedColumn;
		bool highlightSearchHits = false;

		public HelpSearchResultsControl()
		{
			InitializeComponent();
			InitializeStrings();

			// The style handler is attached only when the style service is already loaded; Dispose
			// looks the service up again so it can detach the handler.
			if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService)))
			{
				ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);
				SetupVisualStyles();
			}

			base.HelpKeyword = CommonHelpKeywords.HelpSearchResults;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IVisualStyleService vsService = ServiceManager.TryGetService<IVisualStyleService>();
				if (vsService != null)
					vsService.StyleChanged -= new EventHandler(VisualStyleChanged);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public bool HighlightSearchHits
		{
			get { return highlightSearchHits; }
			set { highlightSearchHits = value; }
		}

		public override string ShortcutContext
		{
			get { return "Global"; }
		}

		public void UpdateSearchResults(string keywords, MSHelpServices.IHxTopicList hxTopicList)
		{
			listView.BeginUpdate();
			try
			{
				// Removing the sorter before filling means items are added without the comparer
				// running; the list is sorted once, after all items are in.
				listView.ListViewItemSorter = null;
				listView.Items.Clear();
				string windowCaption;
				// An empty keyword string leaves the list empty and shows the default caption, but
				// it is still stored as lastKeywords.
				if (keywords != "")
				{
					windowCaption = String.Format(HelpSR.HelpSearchResultsControl_CaptionFull, keywords, hxTopicList.Count);
					MSHelpServices.IHxTopic topic;
					ListViewItem item;
					// The loop runs from 1 through Count inclusive, following the one-based ItemAt
					// indexing used here; each item keeps its topic in Tag for navigation.
					for (int i = 1; i <= hxTopicList.Count; i++)
					{
						topic = hxTopicList.ItemAt(i);
						item = listView.Items.Add(topic[MSHelpServices.HxTopicGetTitleType.HxTopicGetHTMTitle, MSHelpServices.HxTopicGetTitleDefVal.HxTopicGetTitleFullURL]);
						item.SubItems.Add(topic.Rank.ToString());
						item.Tag = topic;
					}
					// Passing false keeps the current direction for a known column; on the first
					// fill sortedColumn is null, so the results end up sorted by rank, descending.
					SortResults(sortedColumn, false);
				}
				else
					windowCaption = HelpSR.HelpSearchResultsControl_CaptionDefault;
				if (Window != null)
					Window.FullCaption = windowCaption;
				lastKeywords = keywords;
			}
			finally
			{
				listView.EndUpdate();
			}
		}

		/// <summary>
		/// Worked example: after the first fill, rank is descending; clicking Rank finds that
		/// column already sorted and not ascending, so it flips to ascending, and a second click
		/// flips it back; clicking Title first gives ascending. Direction is recomputed only when
		/// checkSortOrder is true or no column is given.
		/// </summary>
		private void SortResults(ColumnHeader columnHeader, bool checkSortOrder)
		{
			if (checkSortOrder || columnHeader == null)
			{
				SortOrder sortOrder = SortOrder.Ascending;
				if ((columnHeader == null) || ((sortedColumn == columnHeader) && (listView.Sorting == sortOrder)))
					sortOrder = SortOrder.Descending;
				listView.Sorting = sortOrder;
			}
			if (columnHeader == null) columnHeader = colRank;
			sortedColumn = columnHeader;
			listView.ListViewItemSorter = new ResultsListViewItemComparer(columnHeader);
			listView.Sort();
		}

		private void NavigateToSelectedResult()
		{
			// Reads the first selected item, so callers must check that an item is selected, as
			// both event handlers do.
			string url = ((MSHelpServices.IHxTopic)listView.SelectedItems[0].Tag).URL;
			StudioHelpService helpService = (StudioHelpService)ServiceManager.Help;
			// With highlighting on, if no browser service is found the URL opens in a new window,
			// where the keywords are not searched.
			if (highlightSearchHits)
			{
				IWebBrowserService browserService = (IWebBrowserService)ServiceManager.GetService(typeof(IWebBrowserService));
				if (browserService != null)
					browserService.NavigateAndFind(url, lastKeywords);
				else
					MiscUtils.OpenLinkNewWindow(url);
			}
			else
				helpService.ShowHelpFromUrl(url);
		}

		private void InitializeComponent()
		{
			this.listView = new System.Windows.Forms.ListView();
			this.colTitle = new System.Windows.Forms.ColumnHeader();
			this.colRank = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = (AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Top | AnchorStyles.Bottom;
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.colTitle,
																					   this.colRank});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(1, 1);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(558, 148);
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
			// colRank
			// 
			this.colRank.Text = "Rank";
			// 
			// HelpSearchResultsControl
			// 
			this.BackColor = SystemColors.ControlDark;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.listView});
			this.Name = "HelpSearchResultsControl";
			this.Size = new System.Drawing.Size(560, 150);
			this.ResumeLayout(false);

		}

		private void InitializeStrings()
		{
			this.colTitle.Text = HelpRes.HelpSearchResultsControl_colTitle_Text;
			this.colRank.Text = HelpRes.HelpSearchResultsControl_colRank_Text;
		}

		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
				NavigateToSelectedResult();
		}

		private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Passing true lets repeated clicks on the same column toggle the direction.
			SortResults(listView.Columns[e.Column], true);
		}

		private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return) && (listView.SelectedItems.Count > 0))
				NavigateToSelectedResult();
		}

		/// <summary>
		/// Styles from VS2005 up make the list fill the control edge to edge; Default insets it by
		/// one pixel on each side so the ControlDark background shows as a border, e.g. a 560x150
		/// control holds a 558x148 list at (1,1). Any other style leaves the layout unchanged.
		/// </summary>
		void SetupVisualStyles()
		{
			VisualStyle vStyle = ServiceManager.VisualStyle.Style;
			if (vStyle >= VisualStyle.VS2005)
			{
				listView.Top = 0;
				listView.Left = 0;
				listView.Width = Width;
				listView.Height = Height - listView.Top;
			}
			else if(vStyle == VisualStyle.Default)
			{
				listView.Top = 1;
				listView.Left = 1;
				listView.Width = Width - 2;
				listView.Height = Height - listView.Top - 1;
			}
		}

		private void VisualStyleChanged(object sender, EventArgs e)
		{
			SetupVisualStyles();
		}
	}
}
