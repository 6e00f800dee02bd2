/*
 * Implements an options page for editing keyboard shortcuts: the user picks a mapping scheme,
 * filters and selects a command, sees that command's existing shortcuts, and records a one- or
 * two-key chord in edKeys to assign in a chosen context. Edits go straight into the scheme objects
 * held by the shortcut manager, while modifiedSchemes and btReset.Tag track what changed.
 * ApplyChanges uses them to save schemes, unload the others and activate currentScheme, and
 * DiscardChanges uses them to reload. The chord lives in firstKey and secondKey: edKeys_KeyDown
 * builds it, UpdateShortcutEditor renders it, and the resulting TextChanged drives
 * UpdateSameCommandsList to show conflicting commands.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Devart.Shell.Controls;
using Microsoft.Win32;
using Devart.Common;
using Devart.Shell.Utils;
namespace Devart.Shell
{
	public class EnvShortcutOptions : Devart.Shell.Controls.BaseOptionsControl
	{
		private System.Windows.Forms.Label lbSchemeText;
		private System.Windows.Forms.Label lbCommandSearch;
		private System.Windows.Forms.Label lbSelected;
		private System.Windows.Forms.Label lbContext;
		private System.Windows.Forms.Label lbShortCut;
		private System.Windows.Forms.Label lbUsedBy;

		private DevExpress.XtraEditors.SimpleButton btReset;
		private DevExpress.XtraEditors.SimpleButton btRemove;
		private DevExpress.XtraEditors.SimpleButton btAssign;
		private DevExpress.XtraEditors.ComboBoxEdit cbScheme;
		private DevExpress.XtraEditors.TextEdit edFindString;
		private DevExpress.XtraEditors.ComboBoxEdit cbShortcuts;
		private DevExpress.XtraEditors.ComboBoxEdit cbContexts;
		private DevExpress.XtraEditors.TextEdit edKeys;
		private DevExpress.XtraEditors.ComboBoxEdit cbCommands;
		private DevExpress.XtraEditors.ListBoxControl lbxCommandList;

		private IShortcutManager shortcutManager;
		private IShortcutScheme currentScheme;
		/// <summary>
		/// Schemes changed by Assign or Remove since the last apply, discard or reset;
		/// SetModifiedFlag keeps each scheme in it at most once.
		/// </summary>
		private System.Collections.ArrayList modifiedSchemes = new ArrayList();
		/// <summary>
		/// Keyed by the command's text plus its group, so the list box shows commands in sorted
		/// order and same-named commands from different groups get distinct keys; SortedList.Add
		/// throws on a repeated key.
		/// </summary>
		private System.Collections.SortedList commandList;
		/// <summary>
		/// Chord being typed, where zero means not set; secondKey is only filled once firstKey
		/// holds a key.
		/// </summary>
		private System.Windows.Forms.Shortcut firstKey;
		private System.Windows.Forms.Shortcut secondKey;		
		private System.ComponentModel.Container components = null;

		public EnvShortcutOptions()
		{
			// The manager must be set before the Initialize calls below, which all read it.
			shortcutManager = ServiceManager.Shortcuts;
			InitializeComponent();

			// Runs after InitializeComponent so the labels exist; the resource strings replace the
			// designer texts.
			InitializeStrings();
			InitializeSchemes();
			InitializeContexts();
			InitializeCommandList();
			// These stay disabled until a command with shortcuts is selected or a key chord is
			// typed.
			btRemove.Enabled = false;
			btAssign.Enabled = false;
			cbShortcuts.Enabled = false;
			cbCommands.Enabled = false;

			if (!DesignMode)
				ServiceManager.Windows.AdjustControlsStyle(this);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region BaseOptionsControl Members

		public override string HelpKeyword
		{
			get { return CommonHelpKeywords.OptionsEnvironmentKeyboard; }
		}

		public override void ApplyChanges()
		{
			// Tag becomes non-null once a reset is confirmed, and nothing here sets it back to
			// null.
			bool activeSchemeReset = btReset.Tag != null;
			// Save the "dirty" schemes.  To reset scheme means to save it.
			foreach (ShortcutScheme scheme in shortcutManager.Schemes)
				if (modifiedSchemes.Contains(scheme))
					scheme.Save(false);
				else if (activeSchemeReset && !scheme.IsStoredOnDisk || !scheme.IsDefaultSchemeFile)
					scheme.Save(true);
			// Cleared only after saving, so the Contains checks above still see every edited
			// scheme.
			modifiedSchemes.Clear();

			// Every scheme except the one being applied is unloaded, dropping any edits or reloads
			// held in it.
			foreach (ShortcutScheme st in shortcutManager.Schemes)
				if (st != currentScheme)
					st.Unload();

			// If the chosen scheme is already active, the contexts' shortcut indexes are rebuilt
			// directly so edits made to it take effect.
			if (shortcutManager.ActiveScheme != currentScheme)
				shortcutManager.ActiveScheme = currentScheme;
			else
				foreach (ShortcutContext context in shortcutManager.Contexts)
					context.RebuildShortcutIndexes();
		}

		/// <summary>
		/// Reloads the active scheme with Load(false) and unloads the rest, but only after a reset
		/// or an edit to the active scheme; in every case the modified list is emptied.
		/// </summary>
		public override void DiscardChanges()
		{
			// If the scheme was modified or was reset, reload all schemes
			if (btReset.Tag != null || modifiedSchemes.Contains(shortcutManager.ActiveScheme))
				foreach (ShortcutScheme scheme in shortcutManager.Schemes)
					if (shortcutManager.ActiveScheme == scheme)
						scheme.Load(false);
					else
						scheme.Unload();
			// Clear modified schemes list
			modifiedSchemes.Clear();
		}

		/// <summary>
		/// While edKeys has focus, Enter is consumed by returning true, so the dialog never handles
		/// it; it assigns the chord only when a first key has been recorded.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (this.ActiveControl == edKeys)
			{
				if (keyData == Keys.Return)
				{
					if (keyData == Keys.Return && firstKey != 0)
						btAssign_Click(null, EventArgs.Empty);
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// The first context is selected so btAssign_Click has a context to use.
		/// </summary>
		public override void LoadToControls()
		{
			UpdateCommandList();
			cbContexts.SelectedIndex = 0;
		}
		#endregion

		#region Schemes, Contexts & Commnad List initialization

		private void InitializeSchemes()
		{
			currentScheme = shortcutManager.ActiveScheme;

			cbScheme.Properties.Items.Clear();

			foreach (IShortcutScheme scheme in shortcutManager.Schemes)
				cbScheme.Properties.Items.Add(scheme);
			cbScheme.SelectedItem = currentScheme;

			// With a single scheme there is nothing to switch to, so the combo is disabled.
			cbScheme.Enabled = cbScheme.Properties.Items.Count > 1;
		}

		private void InitializeContexts()
		{
			cbContexts.Properties.Items.Clear();

			foreach (IShortcutContext context in shortcutManager.Contexts)
				cbContexts.Properties.Items.Add(context);
		}

		private void InitializeCommandList()
		{
			commandList = new SortedList();

			// Only commands with a non-empty Category are listed.
			foreach (ICommand command in ((CommandService)ServiceManager.Commands).GetCommandList())
				if (!String.IsNullOrEmpty(command.Category))
					commandList.Add(command.ToString() + command.Group, command);
		}
		#endregion

		#region Update controls

		/// <summary>
		/// Filters case-insensitively by substring of the command text, so "sav" matches "Save
		/// All"; a blank or whitespace-only filter shows every command.
		/// </summary>
		private void UpdateCommandList()
		{
			string findString = edFindString.Text;
			lbxCommandList.BeginUpdate();
			lbxCommandList.Items.Clear();
			foreach (ICommand command in commandList.Values)
				if ((findString.Trim() == String.Empty || command.ToString().ToUpper().IndexOf(findString.ToUpper()) > -1))
					lbxCommandList.Items.Add(command);

			// Selecting the first match fires lbxCommandList_SelectedValueChanged, which refills
			// the shortcut combo; with no matches the combo is cleared here instead.
			if (lbxCommandList.Items.Count > 0)
				lbxCommandList.SelectedItem = lbxCommandList.Items[0];
			else
			{
				cbShortcuts.Properties.Items.Clear();
				cbShortcuts.Text = String.Empty;
			}

			lbxCommandList.EndUpdate();
		}

		/// <summary>
		/// Collects every entry bound to the selected command by scanning each context's table in
		/// currentScheme; the first match is selected and turns on Remove, and with no match both
		/// stay disabled.
		/// </summary>
		private void UpdateShortcutList()
		{
			if (currentScheme == null)
				return;

			cbShortcuts.Properties.Items.Clear();
			cbShortcuts.Text = String.Empty;
			btRemove.Enabled = false;
			cbShortcuts.Enabled = false;

			ICommand command = (ICommand)lbxCommandList.SelectedItem;
			if (command == null)
				return;

			foreach(IShortcutContext context in shortcutManager.Contexts)
			{
				// A scheme can have no table for a context, in which case that context is skipped.
				IShortcutTable table = currentScheme.ShortcutTables[context.Name];
				if (table != null)
				{
					foreach (IShortcutTableEntry entry in table)
						if (entry.Command == command)
						{
							cbShortcuts.Properties.Items.Add(entry);

							if (cbShortcuts.Properties.Items.Count == 1)
							{
								cbShortcuts.SelectedItem = entry;
								btRemove.Enabled = true;
								cbShortcuts.Enabled = true;
							}
						}
				}
			}
		}

		/// <summary>
		/// Formats the chord as the first key, or "&lt;first&gt;, &lt;second&gt;" when a second key
		/// is set, using the key text from ShortcutTableEntry.KeyToString.
		/// </summary>
		private void UpdateShortcutEditor()
		{
			string shortStr = String.Empty;

			if (firstKey != 0)
				shortStr = ShortcutTableEntry.KeyToString((Keys)firstKey, true);

			if (secondKey != 0)
				shortStr = shortStr + ", " + ShortcutTableEntry.KeyToString((Keys)secondKey, true);

			// Writing only on a change avoids a redundant TextChanged; the caret goes to the end
			// of the text.
			if (edKeys.Text != shortStr)
			{
				edKeys.Text = shortStr;
				edKeys.SelectionStart = edKeys.Text.Length;
			}
		}

		/// <summary>
		/// Lists every entry in currentScheme that conflicts with the typed chord, each as "command
		/// (shortcut)", and enables Assign whenever edKeys has text.
		/// </summary>
		private void UpdateSameCommandsList()
		{
			btAssign.Enabled = edKeys.Text != String.Empty;
			cbCommands.Properties.Items.Clear();
			cbCommands.Text = String.Empty;
			cbCommands.Enabled = false;

			bool found = false;
			int index;
			string str = "{0} ({1})";
			if (edKeys.Text != String.Empty && currentScheme != null)
			{
				foreach (IShortcutTableEntry entry in currentScheme.GetConflicts(firstKey, secondKey))
				{
					index = cbCommands.Properties.Items.Add(
						String.Format(System.Globalization.CultureInfo.CurrentCulture, 
						str, entry.Command.ToString(), entry.ToString()));

					// A conflict in the context chosen in cbContexts is preferred; if several
					// match, the last one wins because the loop keeps overwriting the selection.
					if (cbContexts.SelectedItem != null && entry.Table.ContextName == ((IShortcutContext)cbContexts.SelectedItem).Name)
					{
						cbCommands.SelectedIndex = index;
						found = true;
					}
				}

				if (!found && cbShortcuts.Properties.Items.Count > 0)
					cbCommands.SelectedItem = cbShortcuts.Properties.Items[0];

				if (cbCommands.SelectedIndex < 0)
					cbCommands.SelectedIndex = 0;

				if (cbCommands.Properties.Items.Count > 0)
					cbCommands.Enabled = true;
			}
		}
		#endregion

		private void SetModifiedFlag(IShortcutScheme scheme)
		{
			if (!modifiedSchemes.Contains(scheme))
				modifiedSchemes.Add(scheme);
		}

		/// <summary>
		/// Decides whether a key press may join the chord. F1 to F24 and Delete always pass; Tab
		/// needs a modifier with neither Shift nor Alt, so Ctrl+Tab passes. The listed navigation
		/// and editing keys need any modifier. Keys from D0 to Z pass as a second key, or as a
		/// first key with a modifier other than Shift alone: Ctrl+A passes, Shift+A does not, and
		/// after Ctrl+K a plain C passes.
		/// </summary>
		private bool ValidKeyShortcut(System.Windows.Forms.KeyEventArgs e)
		{
			// Allow only function keys as the first shortcut key
			if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F24)
				return true;

			if (e.KeyCode == Keys.Tab)
				return (e.Modifiers != 0 && (e.Modifiers & Keys.Shift) != Keys.Shift) && (e.Modifiers & Keys.Alt) != Keys.Alt;

			if (e.KeyCode == Keys.Delete)
				return true;

			if ((e.KeyCode == Keys.Home || e.KeyCode == Keys.End ||
				e.KeyCode == Keys.Insert || e.KeyCode == Keys.Prior ||
				e.KeyCode == Keys.Next || e.KeyCode == Keys.Down ||
				e.KeyCode == Keys.Space || e.KeyCode == Keys.Return ||
				e.KeyCode == Keys.Back || e.KeyCode == Keys.Left ||
				e.KeyCode == Keys.Right || e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Cancel) || e.KeyCode == Keys.OemPeriod)
				return e.Modifiers != 0;

			if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.Z)
				return (firstKey != 0 || (e.Modifiers != 0 && (e.Modifiers & (Keys.Shift | Keys.Control | Keys.Alt)) != Keys.Shift));

			return false;
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			//hack to fix bug, that can occur if WM_HELP is send in the edKeys.
			//properly the message can be not send, but when we create the message dialog
			//without owner she currently she's will send.
			//if we don't do this hack, mainwindow help info(contents) will be displayed.
			bool res = base.ProcessKeyPreview(ref m);
			// The base preview runs first and its result is kept, so draining the queue never
			// changes the return value.
			if (m.Msg == 0x100 && m.WParam.ToInt32() == 112 && edKeys.Focused)
			{
				NativeMethods.Message msg = new NativeMethods.Message();
				while (UnsafeNativeMethods.PeekMessage(ref msg, 0, 0x4D, 0x4D, 1))
					;
			}

			return res;
		}

		/// <summary>
		/// While edKeys has focus every character counts as handled, so typing a letter there
		/// cannot trigger a mnemonic such as the one on Remove.
		/// </summary>
		protected override bool ProcessDialogChar(char charCode)
		{
			return (edKeys.Focused) || base.ProcessDialogChar(charCode);
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSchemeText = new System.Windows.Forms.Label();
			this.lbCommandSearch = new System.Windows.Forms.Label();
			this.lbSelected = new System.Windows.Forms.Label();
			this.lbContext = new System.Windows.Forms.Label();
			this.lbShortCut = new System.Windows.Forms.Label();
			this.lbUsedBy = new System.Windows.Forms.Label();
			this.cbScheme = new DevExpress.XtraEditors.ComboBoxEdit();
			this.btReset = new DevExpress.XtraEditors.SimpleButton();
			this.edFindString = new DevExpress.XtraEditors.TextEdit();
			this.lbxCommandList = new DevExpress.XtraEditors.ListBoxControl();
			this.btRemove = new DevExpress.XtraEditors.SimpleButton();
			this.cbShortcuts = new DevExpress.XtraEditors.ComboBoxEdit();
			this.cbContexts = new DevExpress.XtraEditors.ComboBoxEdit();
			this.edKeys = new DevExpress.XtraEditors.TextEdit();
			this.btAssign = new DevExpress.XtraEditors.SimpleButton();
			this.cbCommands = new DevExpress.XtraEditors.ComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.cbScheme.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShortcuts.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbContexts.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbCommands.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbSchemeText
			// 
			this.lbSchemeText.Location = new System.Drawing.Point(10, 0);
			this.lbSchemeText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSchemeText.Name = "lbSchemeText";
			this.lbSchemeText.Size = new System.Drawing.Size(376, 16);
			this.lbSchemeText.TabIndex = 0;
			this.lbSchemeText.Text = "Apply the following additional keyboard &mapping scheme:";
			// 
			// cbScheme
			// 
			this.cbScheme.Location = new System.Drawing.Point(10, 17);
			this.cbScheme.Name = "cbScheme";
			this.cbScheme.Size = new System.Drawing.Size(304, 21);
			this.cbScheme.TabIndex = 1;
			this.cbScheme.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbScheme.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbScheme.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbScheme.SelectedValueChanged += new System.EventHandler(this.cbScheme_SelectedValueChanged);
			// 
			// btReset
			// 
			this.btReset.Location = new System.Drawing.Point(321, 16);
			this.btReset.Name = "btReset";
			this.btReset.Size = new System.Drawing.Size(75, 21);
			this.btReset.TabIndex = 2;
			this.btReset.Text = "R&eset";
			this.btReset.Click += new System.EventHandler(this.btReset_Click);
			// 
			// lbCommandSearch
			// 
			this.lbCommandSearch.Location = new System.Drawing.Point(10, 43);
			this.lbCommandSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCommandSearch.Name = "lbCommandSearch";
			this.lbCommandSearch.Size = new System.Drawing.Size(376, 16);
			this.lbCommandSearch.TabIndex = 3;
			this.lbCommandSearch.Text = "Show &commands containing:";
			// 
			// edFindString
			// 
			this.edFindString.Location = new System.Drawing.Point(10, 59);
			this.edFindString.Name = "edFindString";
			this.edFindString.Size = new System.Drawing.Size(384, 20);
			this.edFindString.TabIndex = 4;
			this.edFindString.TextChanged += new System.EventHandler(this.edFindString_TextChanged);
			// 
			// lbxCommandList
			// 
			this.lbxCommandList.Location = new System.Drawing.Point(10, 83);
			this.lbxCommandList.Name = "lbxCommandList";
			this.lbxCommandList.Size = new System.Drawing.Size(384, 69);
			this.lbxCommandList.TabIndex = 5;
			this.lbxCommandList.SelectedValueChanged += new System.EventHandler(this.lbxCommandList_SelectedValueChanged);
			// 
			// lbSelected
			// 
			this.lbSelected.Location = new System.Drawing.Point(10, 161);
			this.lbSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSelected.Name = "lbSelected";
			this.lbSelected.Size = new System.Drawing.Size(376, 16);
			this.lbSelected.TabIndex = 6;
			this.lbSelected.Text = "Shor&tcuts for selected command:";
			// 
			// cbShortcuts
			// 
			this.cbShortcuts.Location = new System.Drawing.Point(10, 177);
			this.cbShortcuts.Name = "cbShortcuts";
			this.cbShortcuts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbShortcuts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbShortcuts.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbShortcuts.Size = new System.Drawing.Size(304, 21);
			this.cbShortcuts.TabIndex = 7;
			// 
			// btRemove
			// 
			this.btRemove.Location = new System.Drawing.Point(321, 177);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(75, 21);
			this.btRemove.TabIndex = 8;
			this.btRemove.Text = "&Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// lbContext
			// 
			this.lbContext.Location = new System.Drawing.Point(10, 205);
			this.lbContext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbContext.Name = "lbContext";
			this.lbContext.Size = new System.Drawing.Size(160, 16);
			this.lbContext.TabIndex = 9;
			this.lbContext.Text = "Use &new shortcut in:";
			// 
			// cbContexts
			// 
			this.cbContexts.Location = new System.Drawing.Point(10, 221);
			this.cbContexts.Name = "cbContexts";
			this.cbContexts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbContexts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbContexts.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbContexts.Size = new System.Drawing.Size(168, 20);
			this.cbContexts.TabIndex = 10;
			// 
			// lbShortCut
			// 
			this.lbShortCut.Location = new System.Drawing.Point(182, 205);
			this.lbShortCut.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbShortCut.Name = "lbShortCut";
			this.lbShortCut.Size = new System.Drawing.Size(133, 19);
			this.lbShortCut.TabIndex = 11;
			this.lbShortCut.Text = "&Press shortcut keys:";
			// 
			// edKeys
			// 
			this.edKeys.Location = new System.Drawing.Point(182, 221);
			this.edKeys.Name = "edKeys";
			this.edKeys.Size = new System.Drawing.Size(132, 20);
			this.edKeys.TabIndex = 12;
			this.edKeys.TextChanged += new System.EventHandler(this.edKeys_TextChanged);
			this.edKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edKeys_KeyDown);
			this.edKeys.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edKeys_KeyPress);
			// 
			// btAssign
			// 
			this.btAssign.Location = new System.Drawing.Point(321, 221);
			this.btAssign.Name = "btAssign";
			this.btAssign.Size = new System.Drawing.Size(75, 21);
			this.btAssign.TabIndex = 13;
			this.btAssign.Text = "A&ssign";
			this.btAssign.Click += new System.EventHandler(this.btAssign_Click);
			// 
			// lbUsedBy
			// 
			this.lbUsedBy.Location = new System.Drawing.Point(10, 248);
			this.lbUsedBy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUsedBy.Name = "lbUsedBy";
			this.lbUsedBy.Size = new System.Drawing.Size(376, 16);
			this.lbUsedBy.TabIndex = 14;
			this.lbUsedBy.Text = "Shortcut c&urrently used by:";
			// 
			// cbCommands
			// 
			this.cbCommands.Location = new System.Drawing.Point(10, 264);
			this.cbCommands.Name = "cbCommands";
			this.cbCommands.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbCommands.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbCommands.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											  new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbCommands.Size = new System.Drawing.Size(384, 21);
			this.cbCommands.TabIndex = 15;
			// 
			// EnvShortcutOptions
			// 
			this.ClientSize = new System.Drawing.Size(400, 286);
			this.Controls.Add(this.cbCommands);
			this.Controls.Add(this.btAssign);
			this.Controls.Add(this.edKeys);
			this.Controls.Add(this.cbContexts);
			this.Controls.Add(this.cbShortcuts);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.lbxCommandList);
			this.Controls.Add(this.edFindString);
			this.Controls.Add(this.btReset);
			this.Controls.Add(this.cbScheme);
			this.Controls.Add(this.lbUsedBy);
			this.Controls.Add(this.lbShortCut);
			this.Controls.Add(this.lbContext);
			this.Controls.Add(this.lbSelected);
			this.Controls.Add(this.lbCommandSearch);
			this.Controls.Add(this.lbSchemeText);
			this.Name = "EnvShortcutOptions";
			((System.ComponentModel.ISupportInitialize)(this.cbScheme.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShortcuts.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbContexts.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbCommands.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region Initialize strings

		private void InitializeStrings()
		{
			lbSchemeText.Text = ShellRes.EnvShortcutOptions_lbSchemeText_Text;
			btReset.Text = ShellRes.EnvShortcutOptions_btReset_Text;
			lbCommandSearch.Text = ShellRes.EnvShortcutOptions_lbCommandSearch_Text;
			lbSelected.Text = ShellRes.EnvShortcutOptions_lbSelected_Text;
			btRemove.Text = ShellRes.EnvShortcutOptions_btRemove_Text;
			lbContext.Text = ShellRes.EnvShortcutOptions_lbContext_Text;
			lbShortCut.Text = ShellRes.EnvShortcutOptions_lbShortCut_Text;
			btAssign.Text = ShellRes.EnvShortcutOptions_btAssign_Text;
			lbUsedBy.Text = ShellRes.EnvShortcutOptions_lbUsedBy_Text;
		}

		#endregion

		#region Event Handlers
		private void edFindString_TextChanged(object sender, EventArgs e)
		{
			UpdateCommandList();
		}
	
		private void lbxCommandList_SelectedValueChanged(object sender, EventArgs e)
		{
			UpdateShortcutList();
		}

		/// <summary>
		/// btRemove is enabled only after UpdateShortcutList has selected an entry, so the selected
		/// item is expected to be set here; the entry is removed by command name, group, context
		/// and both keys.
		/// </summary>
		private void btRemove_Click(object sender, EventArgs e)
		{
			// Get the current sortcut entry
			IShortcutTableEntry entry = (IShortcutTableEntry)cbShortcuts.SelectedItem;
			currentScheme.RemoveCommandShortcut(entry.Command.Name, entry.Command.Group,
				entry.Table.ContextName, entry.FirstKey, entry.SecondKey);
			// Remove it from the combox box
			cbShortcuts.Properties.Items.Remove(entry);
			SetModifiedFlag(currentScheme);
			// Rebuilding both lists refreshes the shortcut combo and the conflict list so the
			// removed chord disappears from them.
			UpdateShortcutList();
			UpdateSameCommandsList();
		}

		/// <summary>
		/// After confirmation every scheme is reloaded with Load(true) and btReset.Tag is set, so
		/// ApplyChanges saves them and DiscardChanges reloads the active one.
		/// </summary>
		private void btReset_Click(object sender, EventArgs e)
		{
			if (!ServiceManager.Messages.AskQuestion(null, ShellSR.ShortcutResetQuestion))
				return;

			btReset.Tag = true;
			// Clear the modified schemes list
			modifiedSchemes.Clear();
			// Reset schemes
			foreach(IShortcutScheme scheme in shortcutManager.Schemes)
				scheme.Load(true);
			// The current scheme will be marked as user scheme.
			// Switch to the first one in the list (Default).
			UpdateShortcutList();
			UpdateSameCommandsList();
			// The first scheme is made active at once; if this changes the combo selection,
			// cbScheme_SelectedValueChanged skips reloading it because Tag is set.
			cbScheme.SelectedItem = shortcutManager.ActiveScheme = shortcutManager.Schemes[0];
		}

		/// <summary>
		/// Assigns only with a selected command, a scheme, at least one key and a named context.
		/// The new entry is then reselected by matching both keys, and clearing the chord empties
		/// edKeys, which refreshes the conflict list through TextChanged.
		/// </summary>
		private void btAssign_Click(object sender, EventArgs e)
		{
			ICommand command = (ICommand)lbxCommandList.SelectedItem;
			IShortcutContext context = (IShortcutContext)cbContexts.SelectedItem;
			IShortcutTableEntry shortcutEntry = null;
			if (command != null && currentScheme != null && (firstKey != 0 || secondKey != 0) && context != null && context.Name != null)
			{
				currentScheme.AssignCommandShortcut(command.Name, command.Group, context.Name, firstKey, secondKey);

				SetModifiedFlag(currentScheme);
				UpdateShortcutList();

				for (int i = 0; i < cbShortcuts.Properties.Items.Count; ++i)
				{
					shortcutEntry = (IShortcutTableEntry)cbShortcuts.Properties.Items[i];
					if (shortcutEntry.FirstKey == firstKey && shortcutEntry.SecondKey == secondKey)
						cbShortcuts.SelectedIndex = i;
				}

				firstKey = secondKey = 0;
				UpdateShortcutEditor();
			}
		}

		/// <summary>
		/// Every key is marked handled so the text box never edits itself, and presses of the
		/// modifier keys alone are ignored.
		/// </summary>
		private void edKeys_KeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = true;

			if ((e.KeyCode == Keys.ControlKey) || (e.KeyCode == Keys.ShiftKey) || (e.KeyCode == Keys.Menu) || e.KeyCode == Keys.Capital)              
				return;

			// Process if it's back key only
			if (e.Modifiers == 0 && e.KeyCode == Keys.Back)
			{
				// Unmodified Backspace removes the last key of the chord, the second before the
				// first.
				if (secondKey != 0)
					secondKey = 0;
				else
					firstKey = 0;
			}
			else
			{
				// With Ctrl+K and Ctrl+C already recorded, pressing Ctrl+X clears both and starts
				// a new chord with Ctrl+X; e.KeyData carries the modifiers into the stored
				// Shortcut value.
				if (!ValidKeyShortcut(e))
					return;

				// Entered full shortcut previously - start again
				if (firstKey != 0 && secondKey != 0)
					firstKey = secondKey = 0;
				if (firstKey == 0 || secondKey != 0)
				{
					firstKey = (Shortcut)(int)e.KeyData;
					secondKey = 0;
				}
				else
				{
					secondKey = (Shortcut)(int)e.KeyData;
				}
			}
		      
			UpdateShortcutEditor();
		}

		private void edKeys_TextChanged(object sender, EventArgs e)
		{
			UpdateSameCommandsList();
		}

		/// <summary>
		/// Suppressing characters leaves UpdateShortcutEditor as the only writer of edKeys text.
		/// </summary>
		private void edKeys_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// A newly chosen scheme is reloaded from disk only if it has no unsaved edits and no reset
		/// happened, so switching back and forth keeps pending changes; contexts are rebuilt and
		/// both lists refreshed for it.
		/// </summary>
		private void cbScheme_SelectedValueChanged(object sender, EventArgs e)
		{
			if (currentScheme == (IShortcutScheme)cbScheme.SelectedItem)
				return;

			currentScheme = (IShortcutScheme)cbScheme.SelectedItem;
			if (!modifiedSchemes.Contains(currentScheme) && btReset.Tag == null)
				currentScheme.Load(false);
			UpdateShortcutList();
			InitializeContexts();
			UpdateSameCommandsList();
		}
		#endregion
	}
}
