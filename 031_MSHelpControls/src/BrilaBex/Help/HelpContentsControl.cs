/*
 * Hosts the MS Help 2 table-of-contents ActiveX tree inside a tool window and turns node clicks
 * into help navigation. The constructor binds the tree to the help service's hierarchy when one
 * exists, then subscribes to visual style changes. Clicking a node looks up its URL in that
 * hierarchy and hands it to the help service. `Synchronize` lets the service select the tree node
 * for a URL. `Dispose` removes the style subscription.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MSHelpServices;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;


namespace BrilaBex.Help
{
  internal class HelpContentsControl : ToolWindowControl
  {
    private AxMSHelpControls.AxHxTocCtrl axHxTocCtrl;
    private Panel panel1;
    private System.ComponentModel.Container components = null;

    public HelpContentsControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      if (ServiceManager.Help != null)
      {
        // The cast assumes the registered help service is a `StudioHelpService`. Its `HxHierarchy`
        // is null outside Help 2 mode, and the tree is then left unbound.
        IHxHierarchy hierarchy = ((StudioHelpService)ServiceManager.Help).HxHierarchy;
        if (hierarchy != null)
          axHxTocCtrl.Hierarchy = hierarchy;
      }

      if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService)))
      {
        // Subscribed only when the style service is loaded. `Dispose` removes the handler through
        // `TryGetService`, so it is harmless when nothing was subscribed.
        ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);
        SetupVisualStyles();
      }

      HelpKeyword = CommonHelpKeywords.HelpContents;

    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        IVisualStyleService vsvc = ServiceManager.TryGetService<IVisualStyleService>();
        if (vsvc != null)
          vsvc.StyleChanged -= new EventHandler(VisualStyleChanged);

        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Properties

    public override string ShortcutContext
    {
      get 
      { 
        return "Global";
      }
    }

    #endregion

    #region Text synchronization

    public void Synchronize(string url)
    {
      axHxTocCtrl.Synchronize(url);
    }

    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HelpContentsControl));
      this.axHxTocCtrl = new AxMSHelpControls.AxHxTocCtrl();
      this.panel1 = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.axHxTocCtrl)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // axHxTocCtrl
      // 
      this.axHxTocCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
      this.axHxTocCtrl.BackColor = System.Drawing.SystemColors.Window;
      this.axHxTocCtrl.ContainingControl = this;
      this.axHxTocCtrl.Enabled = true;
      this.axHxTocCtrl.Location = new System.Drawing.Point(1, 1);
      this.axHxTocCtrl.Name = "axHxTocCtrl";
      this.axHxTocCtrl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axHxTocCtrl.OcxState")));
      this.axHxTocCtrl.Size = new System.Drawing.Size(148, 148);
      this.axHxTocCtrl.TabIndex = 0;
      this.axHxTocCtrl.NodeClick += new AxMSHelpControls.IHxTreeViewEvents_NodeClickEventHandler(this.axHxTocCtrl_NodeClick);
      this.axHxTocCtrl.Leave += new EventHandler(axHxTocCtrl_Leave);
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
      this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                         this.axHxTocCtrl});
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(150, 150);
      this.panel1.TabIndex = 0;
      // 
      // HelpContentsControl
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.panel1});
      this.Name = "HelpContentsControl";
      ((System.ComponentModel.ISupportInitialize)(this.axHxTocCtrl)).EndInit();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region MSHelpServices

    private void axHxTocCtrl_NodeClick(object sender, AxMSHelpControls.IHxTreeViewEvents_NodeClickEvent e)
    {
      string url = axHxTocCtrl.Hierarchy.GetURL(e.hNode);
      // Nodes with no URL give an empty string and are ignored, so clicking them does nothing.
      if (url != "")
        ServiceManager.Help.ShowHelpFromUrl(url);
    }

    #endregion

    #region Event forwarding

    private void axHxTocCtrl_Leave(object sender, System.EventArgs e)
    {
      // Re-raises the ActiveX control's Leave as this control's own, so the tool window host sees
      // focus leaving.
      this.OnLeave(EventArgs.Empty);
    }

    #endregion

    #region Visual styling

    private void SetupVisualStyles()
    {
      VisualStyle style = ServiceManager.VisualStyle.Style;
      // Styles from 2005 on fill the whole client area with the tree.
      if (style >= VisualStyle.VisualStyle2005)
      {
        axHxTocCtrl.Top = 0;
        axHxTocCtrl.Left = 0;
        axHxTocCtrl.Width = Width;
        axHxTocCtrl.Height = Height - axHxTocCtrl.Top;
      }
      else if (style == VisualStyle.Default)
      {
        // In the Default style the tree is inset by 1 pixel on every side. The ControlDark panel
        // behind it then shows as a border, for example a 150x150 control gives a 148x148 tree at
        // (1,1).
        axHxTocCtrl.Top = 1;
        axHxTocCtrl.Left = 1;
        axHxTocCtrl.Width = Width - 2;
        axHxTocCtrl.Height = Height - axHxTocCtrl.Top - 1;
      }
    }

    private void VisualStyleChanged(object sender, EventArgs e)
    {
      SetupVisualStyles();
    }

    #endregion
  }
}
