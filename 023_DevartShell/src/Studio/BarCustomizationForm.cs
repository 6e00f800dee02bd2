/*
 * Replaces the toolbar customization dialog with one built on a styled control whose captions come
 * from resources. Reading CustomBarLocalizer.BarCustomization creates one shared localizer and
 * control, and makes that localizer the active BarLocalizer. The form's constructor reads that
 * property, and closing the form sets it to null, which restores the previous localizer. Every
 * string request still goes to the displaced localizer, so only the customization control changes.
 * The form also adds a confirmation step before a toolbar is deleted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.Utils;

namespace Devart.Shell.Studio
{
	#region BarCustomizationForm

	public class BarCustomizationForm : CustomizationForm
	{
		public BarCustomizationForm()
			: base (CustomBarLocalizer.BarCustomization, DevExpress.LookAndFeel.UserLookAndFeel.Default)
		{
			SuspendLayout();
			// pnlNBDlg, the panel with the toolbar name prompt, is styled on its own as well as
			// the form.
			UpdateLookAndFeel(LookAndFeel, localizationManager.pnlNBDlg);
			UpdateLookAndFeel(LookAndFeel, this);
			ResumeLayout(false);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Assigning null tears down the shared localizer and reinstates the previous one, so
			// the next form gets a fresh control.
			CustomBarLocalizer.BarCustomization = null;
			base.OnClosed (e);
		}

		protected override void HandleEvents()
		{
			base.HandleEvents ();
			// Unhooks the base delete handler attached by base.HandleEvents, so a click runs only
			// the confirming handler below.
			LManager.btDeleteBar.Click -= new EventHandler(btDeleteBar_Click);
			LManager.btDeleteBar.Click += new EventHandler(btDeleteBar_ClickHandler);
		}
		private void btDeleteBar_ClickHandler(object sender, EventArgs e)
		{
			DevExpress.XtraBars.Bar selBar = GetSelectedToolBar();
			if (selBar != null )
			{
				if (DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, ShellSR.DeleteToolBar, selBar.BarName), GlossaryRes.Delete, MessageBoxButtons.OKCancel)
					== DialogResult.Cancel)
					return;
				selBar.Dispose();

				// Rebuilds the toolbar list with the first remaining bar selected, or none when
				// Bars is empty.
				InitToolbarsBox(Manager.Bars.Count > 0 ? Manager.Bars[0] : null);
			}
		}
	}

	#endregion

	#region BarCustomizationControl

	public class BarCustomizationControl : DevExpress.XtraBars.Customization.CustomizationControl
	{
		public BarCustomizationControl()
			: base()
		{
			InitializeComponent();
			InitializeStrings();

			// Moves the divider lines to the bottom of the z-order so that overlapping controls
			// draw over them.
			this.lbDivider1.SendToBack();
			this.lbDivider2.SendToBack();
			this.lbDivider3.SendToBack();

			ServiceManager.Windows.AdjustControlsStyle(this);
			ServiceManager.Windows.AdjustControlsStyle(pnlNBDlg);
		}

		/// <summary>
		/// Creates a new instance of the runtime type, so subclasses clone as themselves; no state
		/// is copied and a public parameterless constructor is required.
		/// </summary>
		public override DevExpress.XtraBars.Customization.CustomizationControl Clone()
		{
			return Activator.CreateInstance(GetType()) as CustomizationControl;
		}

		/// <summary>
		/// InitializeStrings later replaces every text set here with a resource string, so only the
		/// sizes, positions and styles set here take effect.
		/// </summary>
		private void InitializeComponent()
		{
			this.tpToolbars.SuspendLayout();
			this.tpOptions.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpCommands.SuspendLayout();
			this.pnlNBDlg.SuspendLayout();
			this.SuspendLayout();

			this.btClose.Size = new System.Drawing.Size(112, 24);
			this.btClose.Location = new System.Drawing.Point(242, 288);
			this.btClose.Text = "Close";
			this.lbDescCaption.AutoSize = true;
			this.lbDescCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDescCaption.Text = "Description";
			this.lbOptions_Other.AutoSize = true;
			this.lbOptions_Other.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptions_Other.Text = "Other";
			this.lbOptions_PCaption.AutoSize = true;
			this.lbOptions_PCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptions_PCaption.Location = new System.Drawing.Point(16, 8);
			this.lbOptions_PCaption.Text = "Personalized Menus and Toolbars";
			this.lbDivider1.Location = new System.Drawing.Point(16, 128);
			this.lbDivider1.Size = new System.Drawing.Size(328, 2);
			this.lbDivider2.Location = new System.Drawing.Point(16, 16);
			this.lbDivider2.Size = new System.Drawing.Size(328, 2);
			this.lbDivider3.Location = new System.Drawing.Point(8, 173);
			this.lbDivider3.Size = new System.Drawing.Size(333, 2);
			this.lbCategoriesCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCategoriesCaption.Text = "Categories:";
			this.lbCommandsCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCommandsCaption.Text = "Commands:";
			this.lbToolbarCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbToolbarCaption.Text = "Toolbars:";
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptions_MenuAnimation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptions_MenuAnimation.Text = "&Menu animations:";
			this.lCommands.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbNBDlgCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbNBDlgCaption.Text = "&Toolbar Name:";
			this.cbOptions_showFullMenusAfterDelay.Size = new System.Drawing.Size(300, 20);
			this.cbOptions_showFullMenusAfterDelay.Properties.Caption = "&Show full menus after a short delay";
			this.btNewBar.Text = "&New";
			this.tpToolbars.Text = "Toolbars";
			this.btRenameBar.Text = "R&ename";
			this.btResetBar.Text = "&Reset";
			this.btDeleteBar.Text = "&Delete";
			this.tpOptions.Text = "Options";
			this.cbOptions_largeIcons.Properties.Caption = "&Large icons";
			this.cbOptions_ShowShortcutInTips.Properties.Caption = "Show s&hortcut keys in ScreenTips";
			this.cbOptions_showTips.Properties.Caption = "Show Screen&Tips on toolbars";
			this.btOptions_Reset.Text = "&Reset my usage data";
			this.cbOptionsShowFullMenus.Properties.Caption = "&Always show full menus";
			this.tpCommands.Text = "Commands";
			this.btNBDlgCancel.Text = "Cancel";
			this.btNBDlgOk.Text = "OK";

			this.tpToolbars.ResumeLayout(false);
			this.tpOptions.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tpCommands.ResumeLayout(false);
			this.pnlNBDlg.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			btClose.Text = ShellRes.BarCustomizationControl_btClose_Text;
			lbDescCaption.Text = ShellRes.BarCustomizationControl_lbDescCaption_Text;
			lbOptions_Other.Text = ShellRes.BarCustomizationControl_lbOptionsOther_Text;
			lbOptions_PCaption.Text = ShellRes.BarCustomizationControl_lbOptionsPCaption_Text;
			lbCategoriesCaption.Text = ShellRes.BarCustomizationControl_lbCategoriesCaption_Text;
			lbCommandsCaption.Text = ShellRes.BarCustomizationControl_lbCommandsCaption_Text;
			lbToolbarCaption.Text = ShellRes.BarCustomizationControl_lbToolbarCaption_Text;
			lbOptions_MenuAnimation.Text = ShellRes.BarCustomizationControl_lbOptionsMenuAnimation_Text;
			lbNBDlgCaption.Text = ShellRes.BarCustomizationControl_lbNBDlgCaption_Text;
			btNewBar.Text = ShellRes.BarCustomizationControl_btNewBar_Text;
			tpToolbars.Text = ShellRes.BarCustomizationControl_tpToolbars_Text;
			btRenameBar.Text = ShellRes.BarCustomizationControl_btRenameBar_Text;
			btResetBar.Text = ShellRes.BarCustomizationControl_btResetBar_Text;
			btDeleteBar.Text = ShellRes.BarCustomizationControl_btDeleteBar_Text;
			tpOptions.Text = ShellRes.BarCustomizationControl_tpOptions_Text;
			btOptions_Reset.Text = ShellRes.BarCustomizationControl_btOptionsReset_Text;
			tpCommands.Text = ShellRes.BarCustomizationControl_tpCommands_Text;
			btNBDlgCancel.Text = ShellRes.BarCustomizationControl_btNBDlgCancel_Text;
			btNBDlgOk.Text = ShellRes.BarCustomizationControl_btNBDlgOk_Text;
			cbOptions_showFullMenusAfterDelay.Properties.Caption = ShellRes.BarCustomizationControl_cbOptionsshowFullMenusAfterDelay_Properties_Caption;
			cbOptions_largeIcons.Properties.Caption = ShellRes.BarCustomizationControl_cbOptionslargeIcons_Properties_Caption;
			cbOptions_ShowShortcutInTips.Properties.Caption = ShellRes.BarCustomizationControl_cbOptionsShowShortcutInTips_Properties_Caption;
			cbOptions_showTips.Properties.Caption = ShellRes.BarCustomizationControl_cbOptionsshowTips_Properties_Caption;
			cbOptionsShowFullMenus.Properties.Caption = ShellRes.BarCustomizationControl_cbOptionsShowFullMenus_Properties_Caption;
		}
	}
	#endregion

	#region CustomBarLocalizer

	public class CustomBarLocalizer : BarLocalizer
	{
		/// <summary>
		/// Shared instance; it is null before the first read and after BarCustomization is set to
		/// null.
		/// </summary>
		private static CustomBarLocalizer localizer;
		private BarCustomizationControl barCustomization;
		/// <summary>
		/// The localizer that was active before this one; lookups are delegated to it, and it is
		/// restored on teardown.
		/// </summary>
		private BarLocalizer active;

		public static BarCustomizationControl BarCustomization
		{
			get
			{
				if (localizer == null)
					CreateLocalizer();
				return localizer.barCustomization;
			}
			set
			{
				// The localizer must already exist when the setter runs.
				localizer.barCustomization = value;
				if (value == null)
					DestroyLocalizer();
			}
		}

		private static void CreateLocalizer()
		{
			localizer = new CustomBarLocalizer();
			localizer.barCustomization = new BarCustomizationControl();
			// The previous Active is saved before it is replaced so that DestroyLocalizer and
			// GetLocalizedString can use it.
			localizer.active = BarLocalizer.Active;
			BarLocalizer.Active = localizer;
		}
		private static void DestroyLocalizer()
		{
			BarLocalizer.Active = localizer.active;
			localizer = null;
		}
		public override string GetLocalizedString(DevExpress.XtraBars.Localization.BarString id)
		{
			return active.GetLocalizedString(id);
		}
		protected override DevExpress.XtraBars.Customization.CustomizationControl CreateCustomizationControl()
		{
			// Gives the library the shared control in place of its default one.
			return BarCustomization;
		}
	}
	#endregion

	#region ShellOptionGroup
	/// <summary>
	/// Registers the studio's shell options with their defaults, for example 10 for MruItemsCount
	/// and WindowMenuItemsCount, and overrides the inherited VisualStyle default.
	/// </summary>
	public class StudioShellOptionGroup : ShellOptionGroup
	{
		public StudioShellOptionGroup()
		{
			AddOption("ShowSplash", true);
			AddOption("ShowStatusBar", true);
			AddOption("MruItemsCount", 10);
			AddOption("WindowMenuItemsCount", 10);
			AddOption("DefaultHelpType", 2);
			ChangeDefaultValue("VisualStyle", 3);
		}
	}

	#endregion
}
