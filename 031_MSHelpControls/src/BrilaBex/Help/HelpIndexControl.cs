/*
 * Provides a keyword index tool window. Typing in the text box moves the selection of the hosted
 * index ActiveX control to the matching slot. Pressing Enter or clicking an item fetches the
 * topics for the selected slot and hands them to the index results tool window. The index data
 * comes from the shell's help service, and when it offers none, the label and text box are
 * disabled. The control follows the shell's visual style, resizes the index control inside its
 * dark panel whenever the style changes, and unsubscribes from the style service on disposal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;

using AxMSHelpControls;
using MSHelpServices;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace BrilaBex.Help {
  internal class HelpIndexControl : ToolWindowControl {
    private System.Windows.Forms.Label lbKeyword;
    private System.Windows.Forms.TextBox edKeyword;
    private System.Windows.Forms.Panel pnIndexControl;
    private AxMSHelpControls.AxHxIndexCtrl axHxIndexCtrl;
    
    /// <summary>
    /// Looked up and cached on first use by IndexResultsWindow; stays null until then.
    /// </summary>
    private IToolWindow indexResultsWindow = null;

    // Required designer variable.
    private System.ComponentModel.Container components = null;
    public HelpIndexControl() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      InitializeStrings();

      // Styles are applied only when the visual style service is loaded; otherwise the designer
      // layout with its one-pixel inset stays.
      if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService))) {
				ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);
				SetupVisualStyles();
			}

      // The cast to StudioHelpService reaches the index. A null help service or null index leaves
      // the keyword input disabled, and the index control then gets no IndexData.
      IHxIndex index = ServiceManager.Help != null ? (((StudioHelpService)ServiceManager.Help).HxIndex) : null; 
      if (index == null) {
        lbKeyword.Enabled = false;
        edKeyword.Enabled = false;
      }
      else
        axHxIndexCtrl.IndexData = index;

      HelpKeyword = CommonHelpKeywords.HelpIndex; 
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
				// Removing a newly built delegate still detaches the constructor's handler,
				// because delegates compare equal by target and method.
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

    private IToolWindow IndexResultsWindow {
      get {
        if (indexResultsWindow == null)
          indexResultsWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpIndexResults);
        return indexResultsWindow;
      }
    }

    /// <summary>
    /// Looks up the topics for the currently selected slot and passes index, slot and topics to the
    /// results control, which lists them and opens the first one. With exactly one topic that topic
    /// is already shown, so the results window is brought forward only for zero or several topics.
    /// </summary>
    private void ShowKeywordTopics() {
        
      IHxTopicList topicList = axHxIndexCtrl.IndexData.GetTopicsFromSlot(axHxIndexCtrl.Selection);
      ((HelpIndexResultsControl)IndexResultsWindow.HostedControl).UpdateIndexResults(
        axHxIndexCtrl.IndexData, axHxIndexCtrl.Selection, topicList);
      if (topicList.Count != 1)
        IndexResultsWindow.Activate();
    }

    #region VCL Form Designer
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HelpIndexControl));
      this.lbKeyword = new System.Windows.Forms.Label();
      this.edKeyword = new System.Windows.Forms.TextBox();
      this.pnIndexControl = new System.Windows.Forms.Panel();
      this.axHxIndexCtrl = new AxMSHelpControls.AxHxIndexCtrl();
      this.pnIndexControl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.axHxIndexCtrl)).BeginInit();
      this.SuspendLayout();
      // 
      // lbKeyword
      // 
      this.lbKeyword.AutoSize = true;
      this.lbKeyword.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbKeyword.Location = new System.Drawing.Point(1, 4);
      this.lbKeyword.Name = "lbKeyword";
      this.lbKeyword.Size = new System.Drawing.Size(49, 14);
      this.lbKeyword.TabIndex = 0;
      this.lbKeyword.Text = "&Look for:";
      // 
      // edKeyword
      // 
      this.edKeyword.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.edKeyword.Location = new System.Drawing.Point(1, 20);
      this.edKeyword.Name = "edKeyword";
      this.edKeyword.Size = new System.Drawing.Size(148, 21);
      this.edKeyword.TabIndex = 1;
      this.edKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edKeyword_KeyDown);
      this.edKeyword.TextChanged += new System.EventHandler(this.edKeyword_TextChanged);
      // 
      // pnIndexControl
      // 
      this.pnIndexControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnIndexControl.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pnIndexControl.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.axHxIndexCtrl});
      this.pnIndexControl.Location = new System.Drawing.Point(0, 48);
      this.pnIndexControl.Name = "pnIndexControl";
      this.pnIndexControl.Size = new System.Drawing.Size(150, 96);
      this.pnIndexControl.TabIndex = 3;
      // 
      // axHxIndexCtrl
      // 
      this.axHxIndexCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.axHxIndexCtrl.BackColor = System.Drawing.SystemColors.Window;
      this.axHxIndexCtrl.ContainingControl = this;
      this.axHxIndexCtrl.Enabled = true;
      this.axHxIndexCtrl.Location = new System.Drawing.Point(1, 1);
      this.axHxIndexCtrl.Name = "axHxIndexCtrl";
      this.axHxIndexCtrl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axHxIndexCtrl.OcxState")));
      this.axHxIndexCtrl.Size = new System.Drawing.Size(148, 94);
      this.axHxIndexCtrl.TabIndex = 3;
      this.axHxIndexCtrl.ItemClick += new AxMSHelpControls.IHxIndexViewEvents_ItemClickEventHandler(this.axHxIndexCtrl_ItemClick);
      // 
      // HelpIndexControl
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.pnIndexControl,
                                                                  this.edKeyword,
                                                                  this.lbKeyword});
      this.Name = "HelpIndexControl";
      this.Size = new System.Drawing.Size(150, 144);
      this.pnIndexControl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.axHxIndexCtrl)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    private void InitializeStrings() {
			this.lbKeyword.Text = HelpRes.HelpIndexControl_lbKeyword_Text;; 
    }

    private void edKeyword_TextChanged(object sender, System.EventArgs e) {
      // Empty text is skipped and keeps the previous selection; any other text selects the slot
      // the index reports for it.
      if (edKeyword.Text != "") {
        int Slot = axHxIndexCtrl.IndexData.GetSlotFromString(edKeyword.Text);
        axHxIndexCtrl.Selection = Slot;
      }
    }

    private void axHxIndexCtrl_ItemClick(object sender, AxMSHelpControls.IHxIndexViewEvents_ItemClickEvent e) {
      ShowKeywordTopics();
    }

    private void edKeyword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      // Enter acts only when the box has text.
      if ((e.KeyCode == Keys.Return) && (edKeyword.Text != ""))
        ShowKeywordTopics();
    }

		private void SetupVisualStyles() {
			VisualStyle visualStyle = ServiceManager.VisualStyle.Style;
			// Office2003 and later let the index control fill the panel with no gap. Default
			// insets it by one pixel on each side so the ControlDark panel shows as a border; for
			// example, a 150x96 panel gives a 148x94 control at (1,1). Other styles leave the
			// layout unchanged.
			if (visualStyle >= VisualStyle.Office2003) // not Default or Office2000
			{
				// item border belongs to Scroll Control
				axHxIndexCtrl.Top = 0;
				axHxIndexCtrl.Left = 0;
				axHxIndexCtrl.Width = pnIndexControl.Width;
				axHxIndexCtrl.Height = pnIndexControl.Height - axHxIndexCtrl.Top;
			}
			else if (visualStyle == VisualStyle.Default) {
				axHxIndexCtrl.Top = 1;
				axHxIndexCtrl.Left = 1;
				axHxIndexCtrl.Width = pnIndexControl.Width - 2;
				axHxIndexCtrl.Height = pnIndexControl.Height - axHxIndexCtrl.Top - 1;
			}
		}

		private void VisualStyleChanged(object sender, EventArgs e) {
			SetupVisualStyles();
		}

  }
}
