/*
 * Provides the full-text search tool window. The user types a query and picks options, and the
 * search button runs it through the help service's query object and passes the hits to the search
 * results tool window. Each run moves the query text to the top of the combo box history without
 * duplicates. The search button is enabled only while the text is non-empty, and while focus is
 * inside this control it is the parent form's accept button, so Enter starts a search. When the
 * help service offers no query object, the inputs are disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using MSHelpServices;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace BrilaBex.Help
{
	internal class HelpSearchControl : ToolWindowControl
  {
    private System.Windows.Forms.ComboBox cbKeywords;
    private System.Windows.Forms.Label lbKeywords;
    private System.Windows.Forms.CheckBox chkTitlesOnly;
    private System.Windows.Forms.CheckBox chkRelatedWords;
    private System.Windows.Forms.Button btSearch;
    private System.Windows.Forms.CheckBox chkHighlight;
    private System.Windows.Forms.CheckBox chkSearchPrevious;
    
    /// <summary>
    /// Obtained once in the constructor; null disables the search inputs.
    /// </summary>
    private IHxQuery hxQuery = null;
    private IToolWindow searchResultsWindow = null;

    // Required designer variable.
    private System.ComponentModel.Container components = null;
    public HelpSearchControl() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      InitializeStrings();

			if (ServiceManager.Help != null)
				hxQuery = ((StudioHelpService)ServiceManager.Help).HxQuery; 
			if (hxQuery == null) {
        lbKeywords.Enabled = false;
        cbKeywords.Enabled = false;
        chkHighlight.Enabled = false;
        chkSearchPrevious.Enabled = false;
        chkTitlesOnly.Enabled = false;
        chkRelatedWords.Enabled = false;
      }

      HelpKeyword = CommonHelpKeywords.HelpSearch; 
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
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
    /// Looked up and cached on first use.
    /// </summary>
    private IToolWindow SearchResulsWindow {
      get {
        if (searchResultsWindow == null)
					searchResultsWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpSearchResults);
        return searchResultsWindow;
      }
    }


    #region VCL Form Designer
    private void InitializeComponent()
    {
			this.cbKeywords = new System.Windows.Forms.ComboBox();
			this.lbKeywords = new System.Windows.Forms.Label();
			this.chkTitlesOnly = new System.Windows.Forms.CheckBox();
			this.chkRelatedWords = new System.Windows.Forms.CheckBox();
			this.chkSearchPrevious = new System.Windows.Forms.CheckBox();
			this.chkHighlight = new System.Windows.Forms.CheckBox();
			this.btSearch = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbKeywords
			// 
			this.cbKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbKeywords.Location = new System.Drawing.Point(8, 20);
			this.cbKeywords.Name = "cbKeywords";
			this.cbKeywords.Size = new System.Drawing.Size(184, 21);
			this.cbKeywords.TabIndex = 1;
			this.cbKeywords.TextChanged += new System.EventHandler(this.cbKeywords_TextChanged);
			// 
			// lbKeywords
			// 
			this.lbKeywords.AutoSize = true;
			this.lbKeywords.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbKeywords.Location = new System.Drawing.Point(8, 4);
			this.lbKeywords.Name = "lbKeywords";
			this.lbKeywords.Size = new System.Drawing.Size(0, 17);
			this.lbKeywords.TabIndex = 0;
			this.lbKeywords.Text = "&Look for:";
			// 
			// chkTitlesOnly
			// 
			this.chkTitlesOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkTitlesOnly.Location = new System.Drawing.Point(8, 82);
			this.chkTitlesOnly.Name = "chkTitlesOnly";
			this.chkTitlesOnly.Size = new System.Drawing.Size(180, 16);
			this.chkTitlesOnly.TabIndex = 3;
			this.chkTitlesOnly.Text = "Search in &titles only";
			// 
			// chkRelatedWords
			// 
			this.chkRelatedWords.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRelatedWords.Location = new System.Drawing.Point(8, 106);
			this.chkRelatedWords.Name = "chkRelatedWords";
			this.chkRelatedWords.Size = new System.Drawing.Size(180, 16);
			this.chkRelatedWords.TabIndex = 4;
			this.chkRelatedWords.Text = "Match &related words";
			// 
			// chkSearchPrevious
			// 
			this.chkSearchPrevious.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSearchPrevious.Location = new System.Drawing.Point(8, 130);
			this.chkSearchPrevious.Name = "chkSearchPrevious";
			this.chkSearchPrevious.Size = new System.Drawing.Size(180, 16);
			this.chkSearchPrevious.TabIndex = 5;
			this.chkSearchPrevious.Text = "Search in &previous results";
			// 
			// chkHighlight
			// 
			this.chkHighlight.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHighlight.Location = new System.Drawing.Point(8, 154);
			this.chkHighlight.Name = "chkHighlight";
			this.chkHighlight.Size = new System.Drawing.Size(183, 16);
			this.chkHighlight.TabIndex = 6;
			this.chkHighlight.Visible = false;
			this.chkHighlight.Text = "Hi&ghlight search hits (in topics)";
			this.chkHighlight.CheckedChanged += new System.EventHandler(this.chkHighlight_CheckedChanged);
			// 
			// btSearch
			// 
			this.btSearch.Enabled = false;
			this.btSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSearch.Location = new System.Drawing.Point(8, 50);
			this.btSearch.Name = "btSearch";
			this.btSearch.TabIndex = 2;
			this.btSearch.Text = "&Search";
			this.btSearch.Click += new System.EventHandler(this.btSearch_Click);
			// 
			// HelpSearchControl
			// 
			this.Controls.Add(this.btSearch);
			this.Controls.Add(this.chkHighlight);
			this.Controls.Add(this.chkSearchPrevious);
			this.Controls.Add(this.chkRelatedWords);
			this.Controls.Add(this.chkTitlesOnly);
			this.Controls.Add(this.cbKeywords);
			this.Controls.Add(this.lbKeywords);
			this.Name = "HelpSearchControl";
			this.Size = new System.Drawing.Size(200, 184);
			this.Enter += new System.EventHandler(this.HelpSearchControl_Enter);
			this.Leave += new System.EventHandler(this.HelpSearchControl_Leave);
			this.ResumeLayout(false);

    }
    #endregion

    private void InitializeStrings() {
			this.lbKeywords.Text = HelpRes.HelpSearchControl_lbKeywords_Text; 
			this.chkTitlesOnly.Text = HelpRes.HelpSearchControl_chkTitlesOnly_Text; 
			this.chkRelatedWords.Text = HelpRes.HelpSearchControl_chkRelatedWords_Text; 
			this.chkSearchPrevious.Text = HelpRes.HelpSearchControl_chkSearchPrevious_Text; 
			this.chkHighlight.Text = HelpRes.HelpSearchControl_chkHighlight_Text; 
      this.btSearch.Text = HelpRes.HelpSearchControl_btSearch_Text; 
		}

    private void btSearch_Click(object sender, System.EventArgs e) {
			ServiceManager.Wait.Start();
      try {	
        // Ranking is always requested, and each checked option adds its flag; for example, titles
        // only plus related words gives ReturnRanking | Title_Only | Enable_Stemming.
        HxQuery_Options queryType = HxQuery_Options.HxQuery_FullTextSearch_ReturnRanking;  // defValue

        if (chkRelatedWords.Checked)
          queryType |= HxQuery_Options.HxQuery_FullTextSearch_Enable_Stemming;
        if (chkTitlesOnly.Checked)
          queryType |= HxQuery_Options.HxQuery_FullTextSearch_Title_Only;
        if (chkSearchPrevious.Checked)
          queryType |= HxQuery_Options.HxQuery_FullTextSearch_SearchPrevious;

        string sKeyword = cbKeywords.Text;
        // Text longer than 997 characters is cut to its first 997, both for the query and for the
        // history entry.
        if (sKeyword.Length > 997)
          sKeyword = sKeyword.Remove(997); 

        IHxTopicList hxTopicList = hxQuery.Query(sKeyword, queryType);
        
        // The index is looked up before inserting at 0, so an earlier copy has shifted by one. For
        // example, with history ["a","b"] and a search for "b": ind is 1, the insert gives
        // ["b","a","b"], and RemoveAt(2) leaves ["b","a"].
        int ind = cbKeywords.Items.IndexOf(sKeyword);
        cbKeywords.Items.Insert(0, sKeyword);
        cbKeywords.SelectedIndex = 0;
        if (ind >= 0)
          cbKeywords.Items.RemoveAt(ind + 1); 

        ((HelpSearchResultsControl)SearchResulsWindow.HostedControl).UpdateSearchResults(cbKeywords.Text, hxTopicList);
        // The results window is activated after every successful query, including one with no
        // hits.
        SearchResulsWindow.Activate();
      } catch (COMException err) {
				// COM failures from the query are reported through the shell as a message, and the
				// wait indicator is stopped in finally either way.
				ServiceManager.HandleException(this, new MessageException(err.Message, err)); 
			} finally {
				ServiceManager.Wait.Stop();
			}
    }

    private void cbKeywords_TextChanged(object sender, System.EventArgs e) {
      btSearch.Enabled = (cbKeywords.Text != "");
    }

    private void HelpSearchControl_Enter(object sender, System.EventArgs e) {
      // The search button becomes the accept button only when a query object exists. Leave clears
      // it so Enter in other windows does not run a search.
      if ((ParentForm != null) && (hxQuery != null))
        ParentForm.AcceptButton = btSearch;
    }

    private void HelpSearchControl_Leave(object sender, System.EventArgs e) {
      if (ParentForm != null)
        ParentForm.AcceptButton = null; 
    }

    /// <summary>
    /// Forwards the checkbox state to the search results control.
    /// </summary>
    private void chkHighlight_CheckedChanged(object sender, System.EventArgs e) {
      ((HelpSearchResultsControl)SearchResulsWindow.HostedControl).HighlightSearchHits = chkHighlight.Checked;
    }
  }
}
