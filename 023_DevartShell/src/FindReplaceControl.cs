/*
 * Hosts the find-and-replace tool window with four modes: Find, Find in Files, Replace and Replace
 * in Files. It keeps two remembered sets of options, pattern kind and look-in place, one for
 * in-document modes and one ("sif") for file modes, and UpdateControls copies the set for the
 * current mode into the checkboxes. UpdateProviders gathers the available look-in places into a
 * sorted list from the active window, the document service and the project service. UpdateTarget
 * then resolves the chosen place to a provider that it hands to FindReplaceHelper, which the
 * Find/Replace buttons call. The search Regex is built lazily and cached until the find text or a
 * relevant option changes. Options, MRU lists and named directory sets are loaded from and saved
 * to the current user's registry, and static helpers import, export and reset the options as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.IO;
using Devart.Shell.Utils;
using Devart.Shell.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell {
  /// <summary>
  /// Represents a control that can search and replace a text in a document.
  /// </summary>
  public class FindReplaceControl : ToolWindowControl {
    #region Private helpers
    // all keys here must be less than or equal to 255 chars long
    private const String OptionsKey = "Options";
    private const String SifOptionsKey = "sifOptions";
    private const String LastUsedPatternIndexKey = "LastUsedPatternIndex";
    private const String PatternKey = "Pattern";
    private const String SifPatternKey = "sifPattern";
    private const String LookInKey = "LookIn";
    private const String SifLookInKey = "sifLookIn";
    private const String FindWhatKey = "FindWhats";
    private const String ReplaceWithKey = "ReplaceWith";
    /// <summary>
    /// Value names used under the "MRU Lists\Find And Replace" registry key for the three combo box
    /// histories.
    /// </summary>
    private const String MruFileFilter = "FileFilter";
    private const String MruFindWhat="Find What";
    private const String MruReplaceWith="Replace With";
    private const String FindAndReplace = "Find And Replace";
    /// <summary>
    /// Subkey under the MRU key: each named folder set is saved as its own subkey, and each typed
    /// folder text without a name is saved as a plain value.
    /// </summary>
    private const String DirectoryNamedSets = "DirectoryNamedSets";
    private ToolTip toolTip;
    private Size floatingFormSize = Size.Empty;
    private Label lbFileTypes;
    private DevExpress.XtraEditors.CheckEdit chkIncludeSubFolders;
    private DevExpress.XtraEditors.MRUEdit cbFileTypes;
    private DevExpress.XtraBars.PopupMenu regexPopup;
    private BarButtonItem biRegex_AnySingleCharacter;
    private BarButtonItem biRegex_ZeroOrMore;
    private BarButtonItem biRegex_OneOrMore;
    private BarButtonItem biRegex_BeginningOfLine;
    private BarButtonItem biRegex_EndOfLine;
    private BarButtonItem biRegex_BeginningOfWord;
    private BarButtonItem biRegex_EndOfWord;
    private BarButtonItem biRegex_LineBreak;
    private BarButtonItem biRegex_AnyOneCharacterInTheSet;
    private BarButtonItem biRegex_AnyOneCharacterNotInTheSet;
    private BarButtonItem biRegex_Or;
    private BarButtonItem biRegex_ESC;
    private BarButtonItem biRegex_TagExpression;
    private BarButtonItem biRegex_Identifier;
    private BarButtonItem biRegex_QuotedString;
    private BarButtonItem biRegex_SpaceOrTab;
    private BarButtonItem biRegex_Integer;
    /// <summary>
    /// SaveOptions skips named sets whose name is longer than this, because Windows rejects
    /// registry key names over 255 characters.
    /// </summary>
    private const int RegistryKeyNameMaxLength = 255;
    private DevExpress.XtraBars.PopupMenu wildcardPopup;
    private BarButtonItem biWC_AnyCharacter;
    private BarButtonItem biWC_AnySingleCharacter;
    private BarButtonItem biWC_AnySingleDigit;
    private BarButtonItem biWC_AnyOneCharacterInTheSet;
    private BarButtonItem biWC_AnyOneCharacterNotInTheSet;
    private BarButtonItem biWC_ESC;
    private DevExpress.XtraEditors.CheckEdit chkKeepOpen;
    private DevExpress.XtraEditors.CheckEdit chkFileNamesOnly;
    private DevExpress.XtraEditors.SimpleButton btnPatternListReplace;
    private BarButtonItem biRegexReplace_FindWhat;
    private DevExpress.XtraBars.PopupMenu replaceRegexPopup;
    private BarButtonItem biRegexReplace_TE1;
    private BarButtonItem biRegexReplace_TE2;
    private BarButtonItem biRegexReplace_TE3;
    private BarButtonItem biRegexReplace_TE4;
    private BarButtonItem biRegexReplace_TE5;
    private BarButtonItem biRegexReplace_TE6;
    private BarButtonItem biRegexReplace_TE7;
    private BarButtonItem biRegexReplace_TE8;
    private BarButtonItem biRegexReplace_TE9;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlRight;
    private BarDockControl barDockControlLeft;
    private DevExpress.XtraEditors.SimpleButton btnChooseFolder;
    #endregion

    /// <summary>
    /// Creates a new instance of the FindReplaceControl class.
    /// </summary>
    public FindReplaceControl() : base() {
      InitializeComponent();
      InitializeStrings();
      InitializeContextMenuItemsInfo();
      // Cached once, after InitializeStrings has put the localized text into the auto-sized
      // buttons. AdjustControls and AdjustSize lay out and size the window from this cached value,
      // not from the live button sizes.
      buttonSize = ButtonSize;

      btnPatternListFind.Font = WinUtils.FontCourier;
      btnPatternListReplace.Font = WinUtils.FontCourier;
      // The folder chooser and the two pattern-list buttons are made square, with each side equal
      // to the height of the file-types combo.
      DevExpress.XtraEditors.SimpleButton[] buttons = new DevExpress.XtraEditors.SimpleButton[] { btnChooseFolder, btnPatternListFind, btnPatternListReplace };
      Size sz = new Size(cbFileTypes.Height, cbFileTypes.Height);
      for (int i = 0; i < buttons.Length; i++) {
        buttons[i].Size = sz;
      }

      // CurrentPattern treats cbUse.SelectedIndex, cast to SearchPattern, as the pattern kind, so
      // the order of these items must match the SearchPattern values.
      cbUse.Properties.Items.Add(GlossaryRes.RegularExpressions);
      cbUse.Properties.Items.Add(GlossaryRes.Wildcards);
      cbUse.SelectedIndex = 0;

      chkFileNamesOnly.Location = new System.Drawing.Point(16, 21);
      // The keep-open checkbox is placed 5 pixels below the file-names-only checkbox inside the
      // result options group.
      chkKeepOpen.Location = new System.Drawing.Point(16, chkFileNamesOnly.Top + chkFileNamesOnly.Height + 5);

      // the following must be done before calling LoadOptions() as
      // LoadOptions may modify the content of FileTypes dropdown list 
      this.SetDefaultFileFilter();
      // Index 0 is "*.*", which SetDefaultFileFilter always adds first.
      cbFileTypes.SelectedIndex = 0;
      // Dispose removes this handler again through IVisualStyleService.
      ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);
      SetupVisualStyles();
      // LoadOptions only fills the fields and combo lists. The checkboxes receive the stored
      // options later, in pnMain_VisibleChanged, through UpdateControls.
      LoadOptions();

      barManager.Images = ServiceManager.Images.ImageList;
      biFind.ImageIndex = ServiceManager.Images.GetImageIndex(StockImageIndex.MagnifyingGlass);
      biReplace.ImageIndex = ServiceManager.Images.GetImageIndex(StockImageIndex.MagnifyingGlassAndPencil);
      biFindInFiles.ImageIndex = ServiceManager.Images.GetImageIndex(StockImageIndex.MagnifyingGlasses);
      biReplaceInFiles.ImageIndex = ServiceManager.Images.GetImageIndex(StockImageIndex.MagnifyingGlassesAndPencil);

      // The image indices must be set first: UpdateToolBar copies them to the switch buttons, and
      // the switch click handlers compare those indices to pick a mode.
      UpdateToolBar();

      // Created once so that ChangeActiveTarget can remove the same delegate it added.
      // UpdateProviders also calls it directly, so it must exist before the first UpdateProviders
      // call.
      selectionChangedHandler = new EventHandler(SelectionChanged);
      ServiceManager.Shell.IdeClosing += new IdeClosingEventHandler(Shell_IdeClosing);
      ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);
      ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
      ServiceManager.TextEditors.ActiveEditorChanged += new EventHandler(ActiveTargetChanged);
      ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(Windows_WindowActiveViewChanged);
      ServiceManager.Windows.WindowActivated += new WindowEventHandler(Windows_WindowActivated);
      // Project events are hooked only when the project service is loaded. Without it,
      // CurrentProject never enters the look-in list.
      if (ServiceManager.IsServiceLoaded(typeof(IProjectService))) {
        ServiceManager.Projects.ProjectAdded += new ProjectEventHandler(Projects_ProjectEventsHandler);
        ServiceManager.Projects.ProjectRemoved += new ProjectEventHandler(Projects_ProjectEventsHandler);
      }

      HelpKeyword = CommonHelpKeywords.FindReplaceForm;
      // The shell's FindNext command runs the Find Next button and takes its enabled state from
      // that button.
      RegisterCommandHandlers("FindNext", "Standard", new CommandHandler(this.FindNext_Invoke), new CommandHandler(this.FindNext_Update));
    }

    #region overriden methods

    /// <summary>
    /// The floating size of this tool window.
    /// </summary>
    public override Size FloatingSize { get { return floatingFormSize; } }

    #region Designer part
    private DevExpress.XtraEditors.SimpleButton btnMark;
    private DevExpress.XtraEditors.MRUEdit cbFind;
    private DevExpress.XtraEditors.MRUEdit cbReplace;
    private Label lbFind;
    private Label lbReplace;
    private DevExpress.XtraEditors.CheckEdit chkCase;
    private DevExpress.XtraEditors.CheckEdit chkWord;
    private DevExpress.XtraEditors.CheckEdit chkUse;
    private Devart.Shell.Controls.ExpandableControl exResultOptions;
    private Devart.Shell.Controls.ExpandableControl exFindOptions;
    private DevExpress.XtraEditors.SimpleButton btnFind;
    private DevExpress.XtraEditors.SimpleButton btnFindAll;
    private DevExpress.XtraEditors.SimpleButton btnReplace;
    private DevExpress.XtraEditors.SimpleButton btnReplaceAll;
    private DevExpress.XtraEditors.SimpleButton btnPatternListFind;
    private DevExpress.XtraEditors.ComboBoxEdit cbLookIn;
    private Label lbLookIn;
    private DevExpress.XtraEditors.CheckEdit chkSearchUp;
    private DevExpress.XtraEditors.CheckEdit chkSearchHidden;
    private DevExpress.XtraEditors.ComboBoxEdit cbUse;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.Bar searchTools;
    private BarDropDownItem biSwitchFind;
    private DevExpress.XtraBars.PopupMenu findPopup;
    private DevExpress.XtraBars.BarButtonItem biFind;
    private DevExpress.XtraBars.BarButtonItem biFindInFiles;
    private BarDropDownItem biSwitchReplace;
    private DevExpress.XtraBars.PopupMenu replacePopup;
    private DevExpress.XtraBars.BarButtonItem biReplace;
    private DevExpress.XtraBars.BarButtonItem biReplaceInFiles;
    private Devart.Shell.Controls.StyledBarAndDockingController barAndDockingController;
    private DevExpress.XtraEditors.PanelControl pnMain;
    private System.ComponentModel.Container components;
    #endregion
    #endregion
    #region Properties
    internal String FindWhat {
      get { return cbFind.Text; }
      set {
        // An empty value never clears the box. It only fills an empty box with the newest history
        // item, so for example assigning "" with history ["foo", "bar"] and empty text gives
        // "foo".
        if (value != String.Empty) {
          cbFind.Text = value;
        }
        else if (cbFind.Properties.Items.Count > 0 && cbFind.Text == String.Empty) {
          cbFind.Text = cbFind.Properties.Items[0].ToString();
        }
      }
    }

    internal String ReplaceWith {
      get {
        String text = cbReplace.Text;
        // In regex mode the typed replacement is translated by PatternBuilder using
        // taggedExpCount. The Regex getter fills that count, so Regex must be read before
        // ReplaceWith for the count to match the current find text.
        if ((CurrentPattern == SearchPattern.Regex) && (!String.IsNullOrEmpty(text))) {
          text = PatternBuilder.MakeReplacePattern(text, this.taggedExpCount);
        }
        return text;
      }
    }

    /// <summary>
    /// Read-and-reset flag: the getter returns the current value and the finally block clears it,
    /// so each change is reported to one reader only. The field starts true, so the first read
    /// always reports a change.
    /// </summary>
    internal Boolean Modified {
      get {
        try {
          return modified;
        }
        finally {
          modified = false;
        }
      }
    }

    /// <summary>
    /// Returns the string representation of the options currently set which can be for example displayed in the status bar.
    /// </summary>
    /// <returns>The options string representation</returns>
    public string FormatOptions() {
      // Each set flag appends its caption, with ", " before every entry after the first. With
      // MatchCase and MatchWholeWord set, the result is the case caption, then ", ", then the
      // whole-word caption. The file filter is appended in quotes only while the file-types box is
      // enabled.
      StringBuilder sb = new StringBuilder(128);
      TextSearchOptions options = CurrentOptions;
      if ((options & TextSearchOptions.IncludeSubFolders) != 0)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", ShellSR.InclideSubfolder);
      if ((options & TextSearchOptions.FileNamesOnly) != 0)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", ShellSR.FileNamesOnly);
      if ((options & TextSearchOptions.MatchCase) != 0)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", ShellSR.CaseSensitive);
      if ((options & TextSearchOptions.MatchWholeWord) != 0)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", ShellSR.WholeWordsOnly);
      if ((options & TextSearchOptions.MatchSpecifiedPattern) != 0)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", cbUse.SelectedItem.ToString());
      if (cbFileTypes.Enabled)
        sb.AppendFormat((sb.Length == 0) ? "{0}" : ", {0}", "\"" + cbFileTypes.SelectedItem.ToString() + "\"");

      return sb.ToString();
    }
    #endregion
    #region Methods

    /// <summary>
    /// Layout is redone only when the mode actually changes. The active target, the look-in
    /// providers and the tooltips are refreshed on every call.
    /// </summary>
    internal void InitSearch(SearchMode mode) {
      if (searchMode != mode) {
        this.searchMode = mode;
        AdjustControls();
        AdjustSize();
        // update the buttons *after* adjustings sizes
        this.UpdateButtons();
      }
      this.ChangeActiveTarget();
      this.UpdateProviders();
      // Each call creates a new ToolTip and assigns the three button hints to it.
      CreateHints();
    }

    /// <summary>
    /// Releases the helper's current search target and writes options, MRU lists and folder sets to
    /// the registry. Shell_IdeClosing sets the look-in snapshot fields before calling this.
    /// </summary>
    internal void Close() {
      if (FindReplaceHelper.SearchTarget != null) FindReplaceHelper.SearchTarget.Release();
      this.SaveOptions();
    }

    /// <summary>
    /// Returns true if old target differs from new target
    /// </summary>
    internal Boolean UpdateTarget(ISearchable oldTarget, ISearchable newTarget) {
      // Compares references only. The buttons are refreshed only when the target object changes.
      Boolean target_changed = oldTarget != newTarget;
      if (target_changed) {
        this.UpdateButtons();
      }
      return target_changed;
    }

    /// <summary>
    /// Converts a look-in place into the text shown in cbLookIn; GetLookIn does the reverse. For
    /// FolderSet it returns the stored directory text, or the text currently typed if none is
    /// stored. Unknown places give an empty string, which GetLookIn maps back to None.
    /// </summary>
    internal String GetLookInItem(LookInPlace place) {
      switch (place) {
        case LookInPlace.CurrentDocument:
          return GlossaryRes.LookInPlaceCurrentDocument;
        case LookInPlace.CurrentWindow:
          return GlossaryRes.LookInPlaceCurrentWindow;
        case LookInPlace.Selection:
          return GlossaryRes.LookInPlaceSelection;
        case LookInPlace.AllOpenDocuments:
          return GlossaryRes.LookInPlaceAllOpenDocuments;
        case LookInPlace.CurrentProject:
          return GlossaryRes.LookInPlaceCurrentProject;
        case LookInPlace.FolderSet:
          return String.IsNullOrEmpty(sifLookInDirectory) ?
                                      cbLookIn.Text : sifLookInDirectory;
        default:
          return String.Empty;
      }
    }
    #endregion

    /// <summary>
    /// Releases all resources used by this FindReplaceControl.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      // A new delegate built from the same method and instance compares equal to the one added, so
      // the unsubscribe removes the original handler.
      if (disposing) {
        IVisualStyleService vss = ServiceManager.TryGetService<IVisualStyleService>();
        if (vss != null) {
          vss.StyleChanged -= new EventHandler(this.VisualStyleChanged);
        }
        if (barManager != null) {
          barManager.Dispose();
          barManager = null;
        }
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    protected override bool ProcessKeyPreview(ref Message m) {
      // While a dropdown is open it receives the keys, so Enter and Escape close the popup instead
      // of starting a search or hiding the window.
      if (cbFind.IsPopupOpen || cbReplace.IsPopupOpen || cbLookIn.IsPopupOpen)
        return false;

      // Escape hides the window only while it floats. A docked window lets the key go on to the
      // base handling.
      if (m.Msg == 0x100/*WM__KEYDOWN*/) {
        if (FindReplaceHelper.FindReplaceWindow.IsFloating && (int)m.WParam == (int)Keys.Escape) {
          FindReplaceHelper.FindReplaceWindow.Visible = false;
          return true;
        }
        // Enter moves focus to the find box, then runs Find All in Find in Files mode and Find
        // Next otherwise, each only when its button is enabled. The message still goes on to the
        // base handling afterwards.
        if ((int)m.WParam == (int)Keys.Return) {
          cbFind.Select();
          if (btnFindAll.Enabled && searchMode == SearchMode.FindInFiles)
            FindAllClicked(btnFindAll, EventArgs.Empty);
          else
            if (btnFind.Enabled)
              FindClicked(btnFind, EventArgs.Empty);
        }
      }

      return base.ProcessKeyPreview(ref m);
    }
    private static TextSearchOptions GetDefaultOptions() {
      // The defaults include sub-folders and search-on-finish. Hidden text is added only when the
      // shell's init features ask for it.
      TextSearchOptions options = TextSearchOptions.IncludeSubFolders | TextSearchOptions.SearchOnFinish;
      if (ServiceManager.GetService<IShell>().InitParameters.Features.SearchHiddenTextByDefault) {
        options |= TextSearchOptions.SearchHidden;
      }
      return options;
    }
    private static SearchPattern GetDefaultSearchPattern() {
      return SearchPattern.Simple;
    }
    private static Int32 GetDefaultUseBoxIndex() {
      return 0;
    }
    #region Static helpers for Shell Applet
    // Resets the options used in the Find and Replace dialog to their defaults.
    public static void ResetOptions() {
      // The live control is updated only when its window has already created it. In every case the
      // defaults are written to the registry.
      FindReplaceControl ctrl = null;
      IToolWindow findWindow = FindReplaceHelper.FindReplaceWindow;
      if (findWindow != null && findWindow.IsControlCreated) {
        ctrl = FindReplaceHelper.FindReplaceControl;
      }
      TextSearchOptions options = GetDefaultOptions();
      SearchPattern pattern = GetDefaultSearchPattern();
      Int32 useBoxIndex = GetDefaultUseBoxIndex();
      if (ctrl != null) {
        ctrl.options = options;
        ctrl.sifOptions = options;
        ctrl.pattern = pattern;
        ctrl.sifPattern = pattern;
        ctrl.cbUse.SelectedIndex = useBoxIndex;
        ctrl.UpdateControls();
      }
      // A null key makes SaveOptionsToRegistry open and close its own key. Look-in places, MRU
      // lists and folder sets are left as they are.
      SaveOptionsToRegistry(null, options, options, pattern, pattern, useBoxIndex);
    }
    // Load settings from Xml.
    public static void LoadOptionsFromXml(System.Xml.XmlTextReader xmlIn) {
      // Reads five elements in a fixed order that must match SaveOptionsToXml. Option flags are
      // parsed by enum name, and patterns and the index as integers.
      TextSearchOptions options = GetDefaultOptions();
      TextSearchOptions sifOptions = options;
      SearchPattern pattern = GetDefaultSearchPattern();
      SearchPattern sifPattern = pattern;
      Int32 useBoxIndex = GetDefaultUseBoxIndex();
      try {
        string s;
        s = xmlIn.ReadElementString(OptionsKey);
        if (s != null) options = (TextSearchOptions)Enum.Parse(typeof(TextSearchOptions), s);
        s = xmlIn.ReadElementString(SifOptionsKey);
        if (s != null) sifOptions = (TextSearchOptions)Enum.Parse(typeof(TextSearchOptions), s);
        s = xmlIn.ReadElementString(PatternKey);
        if (s != null) pattern = (SearchPattern)Int32.Parse(s);
        s = xmlIn.ReadElementString(SifPatternKey);
        if (s != null) sifPattern = (SearchPattern)Int32.Parse(s);
        s = xmlIn.ReadElementString(LastUsedPatternIndexKey);
        if (s != null) useBoxIndex = Int32.Parse(s);
      }
      finally {
        FindReplaceControl ctrl = null;
        IToolWindow findWindow = FindReplaceHelper.FindReplaceWindow;
        if (findWindow != null && findWindow.IsControlCreated) {
          ctrl = FindReplaceHelper.FindReplaceControl;
        }
        if (ctrl != null) {
          ctrl.options = options;
          ctrl.sifOptions = sifOptions;
          ctrl.pattern = pattern;
          ctrl.sifPattern = sifPattern;
          ctrl.cbUse.SelectedIndex = useBoxIndex;
          ctrl.UpdateControls();
        }
        SaveOptionsToRegistry(null, options, sifOptions, pattern, sifPattern, useBoxIndex);
      }
    }

    // Save settings to Xml.
    public static void SaveOptionsToXml(System.Xml.XmlTextWriter writer) {
      // The values come from the live control if it exists, otherwise from the registry, and
      // otherwise stay at the defaults.
      TextSearchOptions options = GetDefaultOptions();
      TextSearchOptions sifOptions = GetDefaultOptions();
      SearchPattern pattern = GetDefaultSearchPattern();
      SearchPattern sifPattern = pattern;
      Int32 useBoxIndex = GetDefaultUseBoxIndex();
      FindReplaceControl ctrl = null;
      IToolWindow findWindow = FindReplaceHelper.FindReplaceWindow;
      if (findWindow != null && findWindow.IsControlCreated) {
        ctrl = FindReplaceHelper.FindReplaceControl;
      }
      if (ctrl != null) {
        // The set for the mode now shown is read from the checkboxes; the other set comes from its
        // stored field. For example, in Find mode options is CurrentOptions and sifOptions is the
        // stored sifOptions.
        pattern = ctrl.SearchInFiles ? ctrl.pattern : ctrl.CurrentPattern;
        sifPattern = ctrl.SearchInFiles ? ctrl.CurrentPattern : ctrl.sifPattern;
        TextSearchOptions sifOpts = ctrl.SearchInFiles ? ctrl.CurrentOptions : ctrl.sifOptions;
        TextSearchOptions opts = ctrl.SearchInFiles ? ctrl.options : ctrl.CurrentOptions;
        sifOptions = sifOpts;
        options = opts;
        useBoxIndex = ctrl.cbUse.SelectedIndex;
      }
      else // get parameters from service
      {
        // The same registry key that LoadOptions and SaveOptionsToRegistry use. Missing values
        // keep the defaults passed to GetValue.
        String regRoot = ServiceManager.Shell.RegistryRoot;
        Microsoft.Win32.RegistryKey key = null;
        try {
          key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regRoot + "Tool Windows\\Find And Replace");
          if (key != null) {
            options = (TextSearchOptions)key.GetValue(OptionsKey, options);
            sifOptions = (TextSearchOptions)key.GetValue(SifOptionsKey, sifOptions);
            pattern = (SearchPattern)key.GetValue(PatternKey, pattern);
            sifPattern = (SearchPattern)key.GetValue(SifPatternKey, sifPattern);
            useBoxIndex = (Int32)key.GetValue(LastUsedPatternIndexKey, useBoxIndex);
          }
        }
        finally {
          if (key != null)
            key.Close();
        }
      }
      // The element order here must match the order in which LoadOptionsFromXml reads them.
      writer.WriteElementString(OptionsKey, options.ToString());
      writer.WriteElementString(SifOptionsKey, sifOptions.ToString());
      writer.WriteElementString(PatternKey, Convert.ToString((int)pattern));
      writer.WriteElementString(SifPatternKey, Convert.ToString((int)sifPattern));
      writer.WriteElementString(LastUsedPatternIndexKey, Convert.ToString(useBoxIndex));
    }

    internal TextSearchOptions CurrentOptions {
      get {
        // Built from the checkboxes on every read. Search-up is left out only in Find in Files
        // mode, and the pattern flag is set only when the Use box is both checked and enabled.
        TextSearchOptions textSearchOptions = 0;
        if (chkIncludeSubFolders.Checked) textSearchOptions |= TextSearchOptions.IncludeSubFolders;
        if (chkFileNamesOnly.Checked) textSearchOptions |= TextSearchOptions.FileNamesOnly;
        if (chkKeepOpen.Checked) textSearchOptions |= TextSearchOptions.KeepModifiedFilesOpen;
        if (chkCase.Checked) textSearchOptions |= TextSearchOptions.MatchCase;
        if (chkSearchHidden.Checked) textSearchOptions |= TextSearchOptions.SearchHidden;
        if ((chkSearchUp.Checked) && (searchMode != SearchMode.FindInFiles)) textSearchOptions |= TextSearchOptions.SearchUp;
        if (chkWord.Checked) textSearchOptions |= TextSearchOptions.MatchWholeWord;
        if (chkUse.Checked && chkUse.Enabled) textSearchOptions |= TextSearchOptions.MatchSpecifiedPattern;
        // Searching in the selection adds SearchInSelection and SearchOnTargetConditionsChange.
        // Every other place adds SearchOnFinish instead.
        if (CurrentLookIn == LookInPlace.Selection) textSearchOptions |= (TextSearchOptions.SearchInSelection | TextSearchOptions.SearchOnTargetConditionsChange);
        else textSearchOptions |= TextSearchOptions.SearchOnFinish;

        return textSearchOptions;
      }
      set {
        // Only these four flags are pushed back to checkboxes. Sub-folders, file-names-only and
        // keep-open keep their current state, and the pattern checkbox is set through
        // CurrentPattern.
        chkCase.Checked = (value & TextSearchOptions.MatchCase) == TextSearchOptions.MatchCase;
        chkSearchHidden.Checked = (value & TextSearchOptions.SearchHidden) == TextSearchOptions.SearchHidden;
        chkSearchUp.Checked = (value & TextSearchOptions.SearchUp) == TextSearchOptions.SearchUp;
        chkWord.Checked = (value & TextSearchOptions.MatchWholeWord) == TextSearchOptions.MatchWholeWord;
      }
    }

    internal LookInPlace CurrentLookIn {
      // Worked out from the combo text on every read, so typed text that matches no known place
      // counts as FolderSet.
      get { return GetLookIn(cbLookIn.Text); }
      set {
        // Places not in the current lookInPlaces list are ignored. The target is refreshed while
        // the old text is still in the box, before the new text is written.
        if (lookInPlaces.Contains(value)) {
          if (value != CurrentLookIn)
            UpdateTarget(false);
          cbLookIn.Text = GetLookInItem(value);
        }
      }
    }

    private SearchPattern CurrentPattern {
      // Simple whenever the Use box is unchecked; otherwise the cbUse index cast to SearchPattern.
      get { return chkUse.Checked ? (SearchPattern)cbUse.SelectedIndex : SearchPattern.Simple; }
      set {
        // Setting Checked raises UseCheckedChanged, which stores the pattern into the field for
        // the current mode. The index is only set while cbUse is enabled.
        chkUse.Checked = value != SearchPattern.Simple;
        cbUse.Enabled = chkUse.Checked && chkUse.Enabled;
        if (cbUse.Enabled)
          cbUse.SelectedIndex = (int)value;
      }
    }

    internal StringCollection SearchDirectories  {
      get {
        // A text that names a set with directories expands to those directories. Any other text is
        // split on ';', so "C:\a;C:\b" gives two entries and empty text gives one empty entry.
        String directory = cbLookIn.Text;
        StringCollection directories = new StringCollection();
        if (namedSets.ContainsKey(directory) && namedSets[directory] != null)
          directories.AddRange(namedSets[directory]);
        else {
          String[] splittedDirs = directory.Split(";".ToCharArray());
          foreach (String dir in splittedDirs)
            directories.Add(dir);
          // An unknown text is also remembered as an unnamed entry with a null value. SaveOptions
          // writes it as a DirectoryN value, and the file modes list it in cbLookIn.
          if(!namedSets.ContainsKey(directory))
            namedSets[directory] = null;
        }
        return directories;
      }
    }

    internal Regex Regex {
      get {
        // The regex is built lazily and cached in the regex field. cbFind, cbUse, and the case,
        // search-up and whole-word checkboxes clear the cache when they change. Simple mode clears
        // the cache and returns null.
        String pattern = null;
        switch (CurrentPattern) {
          case SearchPattern.Simple: {
              regex = null;
              break;
            }
          case SearchPattern.Regex: {
              if (regex == null) {
                // Translates the find text into .NET syntax and outputs the number of tagged
                // groups, which ReplaceWith uses.
                pattern = PatternBuilder.MakeRegexPattern(FindWhat, out this.taggedExpCount);
              }
              break;
            }
          case SearchPattern.Wildcard: {
              if (regex == null) {
                pattern = MiscUtils.MakePattern(FindWhat, false);
              }
              break;
            }
        }

        if (pattern != null) {
          // Multiline lets ^ and $ match at every line break. Unchecked Match case adds
          // IgnoreCase, and Search up adds RightToLeft so matches are found backwards.
          RegexOptions opt = RegexOptions.Multiline;
          if (!chkCase.Checked) opt |= RegexOptions.IgnoreCase;
          if (chkSearchUp.Checked) opt |= RegexOptions.RightToLeft;
          // Whole-word wrapping is applied to the already translated pattern, for regex and
          // wildcard modes alike.
          if (chkWord.Checked) pattern = PatternBuilder.EncloseByWholeWord(pattern);
          try {
            regex = new Regex(pattern, opt);
          }
          catch (ArgumentException e) {
            ServiceManager.Messages.ShowError(null, ErrorsRes.InvalidRegex, e.Message);
            modified = true;
            cbFind.Focus();
            throw new OperationAbortedException();
          }
        }
        return regex;
      }
    }

    internal String SearchFilePattern {
      get {
        // The file mask only counts in the two file modes; the in-document modes get an empty
        // string.
        if (SearchInFiles)
          return cbFileTypes.Text;
        else
          return String.Empty;
      }
    }
    private void SetDefaultFileFilter() {
      // "*.*" is always the first entry, even if no document filter is found.
      cbFileTypes.Properties.Items.Add("*.*");
      AbstractDocumentService docService = ServiceManager.GetService<IDocumentService>() as AbstractDocumentService;
      // The filter uses the open-dialog format of alternating description and mask, such as
      // "SQL|*.sql|Text|*.txt".
      string openFilter = docService.GetOpenDialogFilter(FilterUsages.FindDialog);
      if(String.IsNullOrEmpty(openFilter))
        return;
      string[] splittedFilter = openFilter.Split('|');
      StringBuilder filter = new StringBuilder(100);
      // An odd number of parts cannot pair descriptions with masks, so only "*.*" is kept.
      if ((splittedFilter.Length & 1) == 1)
        return;
      // The masks at the odd indices are joined into one combined entry, for example
      // "*.sql;*.txt".
      for (int i = 1; i < splittedFilter.Length; i += 2) {
        if (i > 1)
          filter.Append(';');
        filter.Append(splittedFilter[i]);
      }
      cbFileTypes.Properties.Items.Add(filter.ToString());
      // Then each mask is added alone, walking back from the last one, so the example adds "*.txt"
      // and then "*.sql". Duplicates are skipped.
      for (int i = splittedFilter.Length - 1; i >= 0; i -= 2)
        if (!cbFileTypes.Properties.Items.Contains(splittedFilter[i]))
          cbFileTypes.Properties.Items.Add(splittedFilter[i]);
    }

    /// <summary>
    /// True for both file modes. This decides which of the two stored option sets and look-in
    /// places is active.
    /// </summary>
    private bool SearchInFiles { get { return searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles; } }
    #endregion
    #region Fields
    /// <summary>
    /// Drives layout, which stored set is in use and which buttons are shown. InitSearch and
    /// SetSearchMode change it.
    /// </summary>
    private SearchMode searchMode = SearchMode.Find;
    /// <summary>
    /// Stored flags for the in-document modes; sifOptions holds those for the file modes.
    /// OptionsChanged updates the one for the current mode.
    /// </summary>
    private TextSearchOptions options = 0;
    private TextSearchOptions sifOptions = 0;
    /// <summary>
    /// Stored pattern kinds for the two mode groups. UseCheckedChanged and cbUse_EditValueChanged
    /// update them, and UpdateUseBox reads them.
    /// </summary>
    private SearchPattern pattern = SearchPattern.Simple;
    private SearchPattern sifPattern = SearchPattern.Simple;
    /// <summary>
    /// Remembered look-in places for each mode group. LoadOptions may override these defaults, and
    /// StoreLookIn updates them when a search runs or the user picks a place.
    /// </summary>
    private LookInPlace lookIn = LookInPlace.Selection;
    private LookInPlace sifLookIn = LookInPlace.CurrentProject;
    /// <summary>
    /// Folder text remembered for FolderSet in the file modes, so GetLookInItem can show it again.
    /// </summary>
    private String sifLookInDirectory = String.Empty;
    /// <summary>
    /// Maps each available LookInPlace to its provider, or to null for the None placeholder. The
    /// sort by enum value fixes both the combo order and DefaultLookIn's fallback, which is the
    /// first key.
    /// </summary>
    private SortedList lookInPlaces = new SortedList();
    private Boolean modified = true;
    private Size buttonSize;
    private Int32 taggedExpCount;
    private Regex regex;
    /// <summary>
    /// Snapshots that SaveOptions writes as the look-in places. They are set only in
    /// Shell_IdeClosing, just before Close.
    /// </summary>
    private LookInPlace toStoreLookIn;
    private LookInPlace toStoreSifLookIn;
    /// <summary>
    /// Set on the first VisibleChanged of the panel, so stored options are applied to the controls
    /// only once.
    /// </summary>
    private Boolean loaded = false;
    /// <summary>
    /// False while UpdateLookInList rebuilds the combo, so edit events raised by that rebuild do
    /// not overwrite the remembered look-in place.
    /// </summary>
    private Boolean canChangeLookIn = false;
    /// <summary>
    /// The target whose selection events are wired to SelectionChanged. ChangeActiveTarget keeps it
    /// in step with the active target.
    /// </summary>
    private ISearchable lastActiveTarget;
    private EventHandler selectionChangedHandler;
    /// <summary>
    /// Keys are set names or raw typed folder texts. The value is the directory array for a named
    /// set and null for a raw text.
    /// </summary>
    private Dictionary<String, String[]> namedSets = new Dictionary<String, String[]>();
    #endregion

    private Size ButtonSize {
      get {
        // Uses the widest of the five action buttons, so every button in the row can share one
        // width; the height comes from Find Next.
        int maxWidth = Math.Max(btnFind.Width, btnFindAll.Width);
        maxWidth = Math.Max(maxWidth, btnReplace.Width);
        maxWidth = Math.Max(maxWidth, btnReplaceAll.Width);
        return new Size(Math.Max(maxWidth, btnMark.Width), btnFind.Height);
      }
    }
    private void CreateHints() {
      toolTip = new ToolTip();
      toolTip.InitialDelay = 500;
      toolTip.ShowAlways = true;
      toolTip.SetToolTip(btnChooseFolder, ShellSR.FindReplaceControl_ChooseFolderHint);
      toolTip.SetToolTip(btnPatternListFind, ShellSR.FindReplaceControl_PatternListFindHint);
      toolTip.SetToolTip(btnPatternListReplace, ShellSR.FindReplaceControl_PatternListReplaceHint);
    }
    /// <summary>
    /// Called before each search and when the user changes the look-in combo. The file modes also
    /// remember the folder text for FolderSet; other places store an empty text.
    /// </summary>
    private void StoreLookIn() {
      if (SearchInFiles) {
        this.sifLookIn = CurrentLookIn;
        this.sifLookInDirectory = sifLookIn == LookInPlace.FolderSet ?
          cbLookIn.Text : String.Empty;
      }
      else {
        this.lookIn = CurrentLookIn;
      }
    }
    internal void UpdateTargetLookInList(ISearchable targetToUpdate) {
      // Removes the Selection place when the given target's selection is empty, then rebuilds the
      // combo so a fallback place is chosen.
      int i = lookInPlaces.IndexOfKey(LookInPlace.Selection);
      if ((targetToUpdate != null) && targetToUpdate.TargetSelection.IsEmpty &&
                                                         (i != -1)) {
        lookInPlaces.RemoveAt(i);
        this.UpdateLookInList(true);
      }
    }
    private void UpdateControls() {
      // Pushes the stored set for the current mode into the controls, first options, then look-in,
      // then pattern, and then redoes the layout.
      CurrentOptions = SearchInFiles ? sifOptions : options;
      CurrentLookIn = SearchInFiles ? sifLookIn : lookIn;
      CurrentPattern = SearchInFiles ? sifPattern : pattern;
      AdjustControls();
      AdjustSize();
    }

    private void AdjustControls() {
      pnMain.SuspendLayout();
      this.SuspendLayout();
      UpdateToolBar();

      // True in both file modes. It shows the file-type, folder and result-option controls and
      // hides search-up and hidden-text.
      Boolean searchOnly = (searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles);
      Boolean replaceMode = searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles;
      btnPatternListReplace.Visible = replaceMode;
      cbReplace.Visible = replaceMode;
      lbReplace.Visible = replaceMode;
      btnFind.Visible = !(searchMode == SearchMode.FindInFiles);
      btnFindAll.Visible = searchMode == SearchMode.FindInFiles;
      btnReplace.Visible = replaceMode;
      btnReplaceAll.Visible = replaceMode;
      btnMark.Visible = searchMode == SearchMode.Find;

      cbReplace.BringToFront();

      // In the file modes the look-in box accepts typed text for folder paths; otherwise only list
      // items can be picked.
      cbLookIn.Properties.TextEditStyle = searchOnly ? 
        DevExpress.XtraEditors.Controls.TextEditStyles.Standard : TextEditStyles.DisableTextEditor;

      int searchOptions_top = 30;
      int buttonWidth = buttonSize.Width;
      int distance = 8;

      // Replace modes move the look-in row down 42 pixels to make room for the replace box.
      lbLookIn.Top = replaceMode ? 88 : 46;
      cbLookIn.Top = replaceMode ? 104 : 62;
      chkIncludeSubFolders.Top = cbLookIn.Bottom + distance;
      chkSearchUp.Visible = chkSearchHidden.Visible = !searchOnly;

      exResultOptions.Visible = lbFileTypes.Visible = cbFileTypes.Visible = btnChooseFolder.Visible = 
        chkIncludeSubFolders.Visible = searchOnly;
      cbFileTypes.BringToFront();

      if (searchOnly) {
        cbLookIn.Size = cbFind.Size;
        btnChooseFolder.Top = cbLookIn.Top - 1;
        btnChooseFolder.Left = btnPatternListFind.Left;
        // In the file modes the pattern controls move up into the space left by the hidden
        // search-up and hidden-text checkboxes.
        chkUse.Location = new Point(chkUse.Location.X, 66);
        cbUse.Location = new Point(cbUse.Location.X, 88);
        exFindOptions.Top = chkIncludeSubFolders.Bottom + distance;

      }
      else {
        // In the other modes the look-in box reaches the right edge of the pattern-list button,
        // because the folder button is hidden.
        cbLookIn.Size = new Size(btnPatternListFind.Right - cbFind.Left, cbLookIn.Height);
        chkUse.Location = new Point(chkUse.Location.X, 110);
        cbUse.Location = new Point(cbUse.Location.X, 132);
        exFindOptions.Top = cbLookIn.Top + searchOptions_top;
      }

      // Result options sit below the find options at their current height. The last visible group,
      // expanded or collapsed, then sets where the button row starts.
      exResultOptions.Top = exFindOptions.Top + (exFindOptions.IsExpanded ? exFindOptions.ExpandedHeight : exFindOptions.CollapsedHeight) + distance;
      ExpandableControl lastStateControl = searchOnly ? exResultOptions : exFindOptions;
      int buttons_top = lastStateControl.Top + (lastStateControl.IsExpanded ? lastStateControl.ExpandedHeight : lastStateControl.CollapsedHeight) + distance;
      // Three buttons are right-aligned with 8-pixel gaps. With Width 272 and buttons 80 wide,
      // Replace All is at x 184, Replace at 96 and Find at 8.
      if (replaceMode) {
        btnReplaceAll.Size = btnReplace.Size = btnFind.Size = buttonSize;
        btnFind.Location = new Point(this.Width - (buttonWidth + distance) * 3, buttons_top);
        btnReplace.Location = new Point(this.Width - (buttonWidth + distance) * 2, buttons_top);
        btnReplaceAll.Location = new Point(this.Width - (buttonWidth + distance), buttons_top);
      }
      else {
        btnFind.Size = btnFindAll.Size = btnMark.Size = buttonSize;
        btnFindAll.Location = new Point(this.Width - (buttonWidth + distance), buttons_top);
        btnFind.Location = new Point(this.Width - (buttonWidth + distance) * 2, buttons_top);
        btnMark.Location = new Point(this.Width - (buttonWidth + distance), buttons_top);
      }
      pnMain.ResumeLayout();
      this.ResumeLayout();
    }

    private void AdjustSize() {
      // 32 and 33 are the frame-size metrics named in the inline comments, used to add the window
      // border to the floating size.
      int border_x_width = Devart.Common.UnsafeNativeMethods.GetSystemMetrics(32/*SM_CXFRAME*/);
      int border_y_width = Devart.Common.UnsafeNativeMethods.GetSystemMetrics(33/*SM_CYFRAME*/);
      int distance = 8;
      // Room for three buttons, four gaps and two borders. For example, 80-pixel buttons and a
      // 4-pixel frame give 240 + 32 + 8 = 280.
      int width = buttonSize.Width * 3 + distance * 4 + border_x_width * 2;
      floatingFormSize.Width = width;

      Boolean searchOnly = (searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles);
      ExpandableControl lastStateControl = null;
      if (searchOnly) {
        lastStateControl = exResultOptions;
        // Result options are resized to fit their two checkboxes plus 28 pixels for the header and
        // padding.
        exResultOptions.Size = new Size(exResultOptions.Width, (chkFileNamesOnly.Height + chkKeepOpen.Height + 28));
      }
      else lastStateControl = exFindOptions;

      // The toolbar height, plus the bottom of the last visible group, plus a gap, the button row,
      // another gap and both borders.
      int height = barDockControlTop.Height + lastStateControl.Top + (lastStateControl.IsExpanded ? lastStateControl.ExpandedHeight : lastStateControl.CollapsedHeight) + distance +
                                                                              buttonSize.Height + distance + border_y_width * 2;
      floatingFormSize.Height = height;
      // Tells the hosting window that FloatingSize has a new value.
      OnFloatingSizeChanged();
    }

    private void ChangeActiveTarget() {
      ISearchable newTarget = GetActiveSearchTarget();
      // Moves the selection handler from the old target to the new one, so only the active
      // target's selection changes reach SelectionChanged.
      if (newTarget != lastActiveTarget) {
        if ((lastActiveTarget != null) && (lastActiveTarget.TargetSelection != null))
          lastActiveTarget.TargetSelection.TargetSelectionChanged -= selectionChangedHandler;
        if ((newTarget != null) && (newTarget.TargetSelection != null))
          newTarget.TargetSelection.TargetSelectionChanged += selectionChangedHandler;
        lastActiveTarget = newTarget;
      }
    }

    private void UpdateToolBar() {
      // Each switch button shows the last sub-mode picked in its pair; an empty caption on the
      // first call falls back to Find or Replace. Caption and image change together because the
      // switch click handlers read the image index.
      if (searchMode == SearchMode.Find || biSwitchFind.Caption == String.Empty) {
        biSwitchFind.Caption = ShellRes.FindReplaceControl_biFind_Caption;
        biSwitchFind.ImageIndex = biFind.ImageIndex;
      }
      else if (searchMode == SearchMode.FindInFiles) {
        biSwitchFind.Caption = ShellRes.FindReplaceControl_biFindInFiles_Caption;
        biSwitchFind.ImageIndex = biFindInFiles.ImageIndex;
      }

      if (searchMode == SearchMode.Replace || biSwitchReplace.Caption == String.Empty) {
        biSwitchReplace.Caption = ShellRes.FindReplaceControl_biReplace_Caption;
        biSwitchReplace.ImageIndex = biReplace.ImageIndex;
      }
      else if (searchMode == SearchMode.ReplaceInFiles) {
        biSwitchReplace.Caption = ShellRes.FindReplaceControl_biReplaceInFiles_Caption;
        biSwitchReplace.ImageIndex = biReplaceInFiles.ImageIndex;
      }

      // The replace pattern list only makes sense for regular expressions; the find list needs any
      // pattern kind turned on.
      btnPatternListReplace.Enabled = CurrentPattern == SearchPattern.Regex;
      btnPatternListFind.Enabled = chkUse.Checked && chkUse.Enabled;
      // The pressed state shows whether the Find pair or the Replace pair is active.
      biSwitchFind.Down = searchMode == SearchMode.Find || searchMode == SearchMode.FindInFiles;
      biSwitchReplace.Down = searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles;
      // The toolbar refresh also rebuilds the look-in list for the current mode.
      UpdateLookInList(true);
    }

    private void LoadOptions() {
      String regRoot = ServiceManager.Shell.RegistryRoot;
      Microsoft.Win32.RegistryKey key = null;
      try {
        // Missing values keep the current field defaults; a missing key leaves every field as it
        // is.
        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regRoot + "Tool Windows\\Find And Replace");
        if (key != null) {
          options = (TextSearchOptions)key.GetValue(OptionsKey, options);
          sifOptions = (TextSearchOptions)key.GetValue(SifOptionsKey, sifOptions);
          // The pattern index goes straight to the combo box; LoadOptionsFromXml and
          // SaveOptionsToRegistry use the same value name.
          cbUse.SelectedIndex = (Int32)key.GetValue(LastUsedPatternIndexKey, 0);
          pattern = (SearchPattern)key.GetValue(PatternKey, pattern);
          sifPattern = (SearchPattern)key.GetValue(SifPatternKey, sifPattern);
          lookIn = (LookInPlace)key.GetValue(LookInKey, lookIn);
          sifLookIn = (LookInPlace)key.GetValue(SifLookInKey, sifLookIn);
        }

        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regRoot + "MRU Lists\\Find And Replace");
        if (key != null) {
          // A single MruList is reused for all three histories and cleared between them. MaxCount
          // follows the find combo's 20-item limit.
          MruList list = new Devart.Shell.Utils.MruList();
          list.MaxCount = cbFind.Properties.MaxItemCount;
          list.ItemName = "Find";
          list.LoadFromRegistry(key, MruFindWhat);
          foreach (string item in list.ItemList)
            cbFind.Properties.Items.Add(item);
          list.ItemList.Clear();
          list.ItemName = "Replace";
          list.LoadFromRegistry(key, MruReplaceWith);
          foreach (string item in list.ItemList)
            cbReplace.Properties.Items.Add(item);
          list.ItemList.Clear();
          list.ItemName = "Filter";
          list.LoadFromRegistry(key, MruFileFilter);
          // Saved filters are merged after the defaults from SetDefaultFileFilter, skipping
          // duplicates.
          foreach (string item in list.ItemList)
            if (!cbFileTypes.Properties.Items.Contains(item))
              cbFileTypes.Properties.Items.Add(item);
          // Each subkey becomes a named set whose MRU items are its directories. Each plain value
          // becomes a raw folder text stored with a null entry.
          key = key.OpenSubKey(FindReplaceControl.DirectoryNamedSets);
          if (key != null) {
            String[] subKeys = key.GetSubKeyNames();
            foreach (String subKey in subKeys) {
              list.ItemList.Clear();
              list.ItemName = "Directory";
              list.LoadFromRegistry(key, subKey);
              String[] items = new String[list.ItemList.Count];
              list.ItemList.CopyTo(items, 0);
              namedSets[subKey] = items;
            }
            String[] values = key.GetValueNames();
            foreach(String val in values)
              namedSets[key.GetValue(val).ToString()] = null;
          }
        }
      }
      finally {
        if (key != null) key.Close();
      }
    }

    public static void SaveOptionsToRegistry(Microsoft.Win32.RegistryKey key, TextSearchOptions options, TextSearchOptions sifOptions, SearchPattern pattern, SearchPattern sifPattern, Int32 useBoxIndex) {
      // When the caller passes a key, it still owns that key and it is not closed here. Otherwise
      // the key is created, then closed in finally.
      bool closeKey = false;
      try {
        if (key == null) {
          closeKey = true;
          key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Tool Windows\\Find And Replace");
        }
        if (key != null) {
          // Enums are stored as integers so that LoadOptions and SaveOptionsToXml can cast them
          // back.
          key.SetValue(OptionsKey, (int)options);
          key.SetValue(SifOptionsKey, (int)sifOptions);
          key.SetValue(PatternKey, (int)pattern);
          key.SetValue(SifPatternKey, (int)sifPattern);
          key.SetValue(LastUsedPatternIndexKey, useBoxIndex);
        }
      }
      finally {
        if (closeKey && key != null)
          key.Close();
      }
    }

    private void SaveOptions() {
      String regRoot = ServiceManager.Shell.RegistryRoot;
      Microsoft.Win32.RegistryKey key = null;
      try {
        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regRoot + "Tool Windows\\Find And Replace");
        if (key != null) {
          // The stored fields are written, not the checkbox states. The look-in values come from
          // the snapshots taken at IDE closing.
          SaveOptionsToRegistry(key, this.options, this.sifOptions, this.pattern, this.sifPattern, this.cbUse.SelectedIndex);
          key.SetValue(LookInKey, (int)this.toStoreLookIn);
          key.SetValue(SifLookInKey, (int)this.toStoreSifLookIn);
        }

        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regRoot + "MRU Lists\\Find And Replace");
        if (key != null) {
          MruList mru = new Devart.Shell.Utils.MruList();
          mru.MaxCount = cbFind.Properties.MaxItemCount;
          // Each history is rebuilt from the combo items, which lets MruList apply its MaxCount.
          foreach (string item in cbFind.Properties.Items)
            mru.AddItem(item);
          mru.ItemName = "Find";
          mru.SaveToRegistry(key, MruFindWhat);
          mru.ItemList.Clear();
          foreach (string item in cbReplace.Properties.Items)
            mru.AddItem(item);
          mru.ItemName = "Replace";
          mru.SaveToRegistry(key, MruReplaceWith);
          mru.ItemList.Clear();
          foreach (string item in cbFileTypes.Properties.Items)
            mru.AddItem(item);
          mru.ItemName = "Filter";
          mru.SaveToRegistry(key, MruFileFilter);

          // The whole folder-set subtree is deleted and created again, so sets removed in the
          // dialog do not stay behind in the registry.
          Microsoft.Win32.RegistryKey directoryKey = key.CreateSubKey(FindReplaceControl.DirectoryNamedSets);
          if (directoryKey != null)
          {
            directoryKey.Close();
            key.DeleteSubKeyTree(FindReplaceControl.DirectoryNamedSets);
          }
          
          directoryKey = key.CreateSubKey(FindReplaceControl.DirectoryNamedSets);
          if (directoryKey != null)
          {
            int i = 0;
            foreach (KeyValuePair<String, String[]> kvp in namedSets)
            {
              // Named sets become subkeys, and names over the key length limit are skipped. Raw
              // texts become values numbered in order, for example Directory0 and Directory1.
              if (kvp.Value != null) {
                mru.ItemList.Clear();
                mru.ItemName = "Directory";
                foreach (String item in kvp.Value)
                  mru.AddItem(item);
                if (kvp.Key.Length <= RegistryKeyNameMaxLength)
                  mru.SaveToRegistry(directoryKey, kvp.Key);
              }
              else directoryKey.SetValue(String.Format(CultureInfo.CurrentCulture, "Directory{0}", i++), kvp.Key);
            }
            directoryKey.Close();
          }
        }
      }
      finally {
        if (key != null)  key.Close();
      }
    }

    private LookInPlace DefaultLookIn {
      get {
        // The file modes prefer the current project, then all open documents. Otherwise the first
        // place in sort order is used, or None if the list is empty.
        if (SearchInFiles && lookInPlaces.Contains(LookInPlace.CurrentProject)) return LookInPlace.CurrentProject;
        if (SearchInFiles && lookInPlaces.Contains(LookInPlace.AllOpenDocuments)) return LookInPlace.AllOpenDocuments;
        return lookInPlaces != null && lookInPlaces.Count > 0 ? (LookInPlace)lookInPlaces.GetKeyList()[0] : LookInPlace.None;
      }
    }

    private void UpdateProviders() {
      IDocumentService ds = ServiceManager.Documents;
      IWindowService ws = ServiceManager.Windows;
      // The look-in list is rebuilt from scratch on every call.
      lookInPlaces.Clear();

      ITextSearchProvider activeProvider = null;
      IToolWindow activeWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
      // Only the in-document modes look at an active tool window. If it hosts a provider that has
      // a target, the place is CurrentWindow.
      if (!SearchInFiles && activeWindow != null)
        activeProvider = activeWindow.HostedControl as ITextSearchProvider;
      if ((activeProvider != null) && (activeProvider.SearchTarget != null))
        lookInPlaces[LookInPlace.CurrentWindow] = activeProvider;
      else {
        // Otherwise, an active document window that is also the active window offers its view's
        // control as the CurrentDocument provider.
        IDocumentWindow aw = ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow;
        if ((aw != null) && (aw == ServiceManager.Windows.ActiveWindow)) {
          activeProvider = aw.ActiveView.Control as ITextSearchProvider;
          if (activeProvider != null)
            lookInPlaces[LookInPlace.CurrentDocument] = activeProvider;
        }
      }

      // The fallback is the document service itself, used as CurrentDocument only when it has a
      // search target.
      if (activeProvider == null) {
        activeProvider = ds as ITextSearchProvider;
        if (activeProvider.SearchTarget != null)
          lookInPlaces[LookInPlace.CurrentDocument] = activeProvider;
      }

      // Runs the selection logic at once, so the Selection place is added or removed to match the
      // active target.
      this.selectionChangedHandler(null, EventArgs.Empty);

      // AllOpenDocuments needs at least one document and an active one.
      if (ds.Count > 0 && ds.ActiveDocument != null) {
        lookInPlaces[LookInPlace.AllOpenDocuments] = ds;
      }
      if (ServiceManager.IsServiceLoaded(typeof(IProjectService))) {
        IProjectService ps = ServiceManager.Projects;
        if (ps.Projects.Count > 0) {
          lookInPlaces[LookInPlace.CurrentProject] = ps.CurrentProject;
        }
      }

      // None keeps the list from being empty; its provider is null.
      if (lookInPlaces.Count == 0)
        lookInPlaces[LookInPlace.None] = null;
      // Rebuilds the combo and selects a valid place before the target is resolved.
      this.UpdateTarget(true);
    }

    private void UpdateTarget(bool updateLookIn) {
      if (updateLookIn) this.UpdateLookInList(true);
      ISearchable oldTarget = FindReplaceHelper.SearchTarget;
      // SortedList returns null for a missing key, so a place that is not listed, such as
      // FolderSet, gives the helper a null provider.
      FindReplaceHelper.UpdateTarget(lookInPlaces[CurrentLookIn] as ITextSearchProvider);
      // The comparison runs first, so the buttons are refreshed whenever the target changes, even
      // if modified is already true.
      modified = this.UpdateTarget(oldTarget, FindReplaceHelper.SearchTarget) || modified;
    }

    private void UpdateLookInList(Boolean updateLookIn) {
      // Stops cbLookIn_EditValueChanged from storing look-in changes made by this rebuild; finally
      // turns it back on.
      canChangeLookIn = false;
      cbLookIn.Properties.BeginUpdate();
      try {
        if (updateLookIn) {
          // Check for absence of the place to be updated in the list.
          LookInPlace place = SearchInFiles ? sifLookIn : lookIn;
          // A remembered place that is missing is kept only in the file modes, and only for a
          // folder text that is the stored directory or a known set. Anything else falls back to
          // DefaultLookIn, for example Selection when no text is selected.
          if (!lookInPlaces.Contains(place)) {
            String item = GetLookInItem(place);
            if (!SearchInFiles || String.IsNullOrEmpty(item) || ((sifLookInDirectory != item) && !namedSets.ContainsKey(item)))
              place = this.DefaultLookIn;
          }
          String lookInPlaceAsItem = GetLookInItem(place);
          // The text is written only when it differs; a change marks the search as modified.
          if (cbLookIn.Text != lookInPlaceAsItem) {
            cbLookIn.Text = lookInPlaceAsItem;
            modified = true;
          }
        }
        // Folder sets are never listed as a generic entry; their texts are added below.
        cbLookIn.Properties.Items.Clear();
        foreach (LookInPlace lip in lookInPlaces.Keys)
          if (lip != LookInPlace.FolderSet)
            cbLookIn.Properties.Items.Add(GetLookInItem(lip));
        // The file modes list every named set and raw folder text. The other modes remove them, so
        // only in-document places stay.
        if (SearchInFiles)
          foreach (String item in namedSets.Keys) {
            if (!cbLookIn.Properties.Items.Contains(item))
              cbLookIn.Properties.Items.Add(item);
          }
        else
          foreach (String item in namedSets.Keys) {
            if (cbLookIn.Properties.Items.Contains(item))
              cbLookIn.Properties.Items.Remove(item);
          }
      }
      finally {
        cbLookIn.Properties.EndUpdate();
        canChangeLookIn = true;
      }
    }

    private void UpdateButtons() {
      ISearchable target = FindReplaceHelper.SearchTarget;
      LookInPlace lookInPlace = CurrentLookIn;
      // The file options follow the mode and the look-in place. File types apply only to folder
      // sets and the current project.
      chkFileNamesOnly.Enabled = searchMode == SearchMode.FindInFiles;
      chkKeepOpen.Enabled = searchMode == SearchMode.ReplaceInFiles;
      chkIncludeSubFolders.Enabled = (lookInPlace == LookInPlace.FolderSet);
      btnChooseFolder.Enabled = SearchInFiles;
      cbFileTypes.Enabled = SearchInFiles && (lookInPlace == LookInPlace.FolderSet || lookInPlace == LookInPlace.CurrentProject);

      // With find text and a target, each button follows the target's supported operations. With
      // find text but no target, the buttons are enabled only for the multi-document places. Empty
      // find text disables all five.
      bool state = false;
      if (cbFind.Text.Length > 0) {
        switch (lookInPlace) {
          case LookInPlace.AllOpenDocuments:
          case LookInPlace.CurrentProject:
          case LookInPlace.FolderSet:
            state = true;
            break;
        }
        if (target != null) {
          btnFind.Enabled = (target.SupportedOperations & FindReplaceOperations.Find) == FindReplaceOperations.Find;
          btnFindAll.Enabled = (target.SupportedOperations & FindReplaceOperations.FindAll) == FindReplaceOperations.FindAll;
          // Replace and Replace All both depend on the ReplaceAll capability.
          btnReplaceAll.Enabled = (btnReplace.Enabled = (target.SupportedOperations & FindReplaceOperations.ReplaceAll) == FindReplaceOperations.ReplaceAll);
          btnMark.Enabled = (target.SupportedOperations & FindReplaceOperations.MarkAll) == FindReplaceOperations.MarkAll;
          UpdateUseBox();
          return;
        }
      }
      SetButtonsState(state);
    }

    private void UpdateUseBox() {
      ISearchable target = FindReplaceHelper.SearchTarget;
      // The Use check is enabled if the target supports regular expressions or wildcards, and the
      // list offers only the supported kinds.
      bool support_BE = (target.SupportedOperations & FindReplaceOperations.RegularExpressions) == FindReplaceOperations.RegularExpressions;
      bool support_W = (target.SupportedOperations & FindReplaceOperations.Wildcards) == FindReplaceOperations.Wildcards;
      chkUse.Enabled = support_BE | support_W;
      cbUse.Enabled = chkUse.Checked;
      cbUse.Properties.Items.Clear();
      if (support_BE) cbUse.Properties.Items.Add(GlossaryRes.RegularExpressions);
      if (support_W) cbUse.Properties.Items.Add(GlossaryRes.Wildcards);

      SearchPattern p = SearchInFiles ? sifPattern : pattern;
      switch (p) {
        case SearchPattern.Regex:
          // The pattern value is used as the list index; an unsupported kind clears the selection
          // with -1. Simple selects the first item.
          cbUse.SelectedIndex = support_BE ? (int)p : -1;
          break;
        case SearchPattern.Wildcard:
          cbUse.SelectedIndex = support_W ? (int)p : -1;
          break;
      default:
          cbUse.SelectedIndex = 0;
          break;
      }
    }

    private void SetButtonsState(bool state) {
      btnFind.Enabled = state;
      btnFindAll.Enabled = state;
      btnReplace.Enabled = state;
      btnReplaceAll.Enabled = state;
      btnMark.Enabled = state; 
    }

    private LookInPlace GetLookIn(String item) {
      // Empty text is None, known captions map to their places, and any other text, such as a path
      // or a set name, is a FolderSet.
      if (String.IsNullOrEmpty(item)) return LookInPlace.None;
      else if (item == GlossaryRes.LookInPlaceCurrentDocument) return LookInPlace.CurrentDocument;
      else if (item == GlossaryRes.LookInPlaceCurrentWindow) return LookInPlace.CurrentWindow;
      else if (item == GlossaryRes.LookInPlaceSelection) return LookInPlace.Selection;
      else if (item == GlossaryRes.LookInPlaceAllOpenDocuments) return LookInPlace.AllOpenDocuments;
      else if (item == GlossaryRes.LookInPlaceCurrentProject) return LookInPlace.CurrentProject;
      else return LookInPlace.FolderSet;
    }

    private void SetSearchMode(SearchMode mode) {
      // Providers are rebuilt after the mode is set, because which places are gathered depends on
      // the file-mode check.
      this.searchMode = mode;
      this.UpdateProviders();
      UpdateControls();
      this.UpdateButtons();
    }

    private void MoveOnTopSelectedItem() {
      String item = (string)cbFind.SelectedItem;
      int selectedIndex = cbFind.Properties.Items.IndexOf(item);
      // Moves the chosen history item to the top; an item already at the top, or one not found, is
      // left in place.
      if (selectedIndex > 0) {
        cbFind.Properties.Items.BeginUpdate();
        cbFind.Properties.Items.RemoveAt(selectedIndex);
        cbFind.Properties.Items.EndUpdate();
        cbFind.Properties.Items.Insert(0, item);
      }
    }

    /// <summary>
    /// Designer layout. Many positions and sizes here are overwritten by AdjustControls, AdjustSize
    /// and the constructor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.btnMark = new DevExpress.XtraEditors.SimpleButton();
      this.cbFind = new DevExpress.XtraEditors.MRUEdit();
      this.cbReplace = new DevExpress.XtraEditors.MRUEdit();
      this.lbFind = new System.Windows.Forms.Label();
      this.lbReplace = new System.Windows.Forms.Label();
      this.chkCase = new DevExpress.XtraEditors.CheckEdit();
      this.chkWord = new DevExpress.XtraEditors.CheckEdit();
      this.chkUse = new DevExpress.XtraEditors.CheckEdit();
      this.exFindOptions = new Devart.Shell.Controls.ExpandableControl();
      this.chkSearchUp = new DevExpress.XtraEditors.CheckEdit();
      this.chkSearchHidden = new DevExpress.XtraEditors.CheckEdit();
      this.cbUse = new DevExpress.XtraEditors.ComboBoxEdit();
      this.cbFileTypes = new DevExpress.XtraEditors.MRUEdit();
      this.lbFileTypes = new System.Windows.Forms.Label();
      this.btnFind = new DevExpress.XtraEditors.SimpleButton();
      this.btnFindAll = new DevExpress.XtraEditors.SimpleButton();
      this.btnReplace = new DevExpress.XtraEditors.SimpleButton();
      this.btnReplaceAll = new DevExpress.XtraEditors.SimpleButton();
      this.btnPatternListFind = new DevExpress.XtraEditors.SimpleButton();
      this.cbLookIn = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lbLookIn = new System.Windows.Forms.Label();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.searchTools = new DevExpress.XtraBars.Bar();
      this.biSwitchFind = new BarDropDownItem();
      this.findPopup = new DevExpress.XtraBars.PopupMenu(this.components);
      this.biFind = new DevExpress.XtraBars.BarButtonItem();
      this.biFindInFiles = new DevExpress.XtraBars.BarButtonItem();
      this.biSwitchReplace = new BarDropDownItem();
      this.replacePopup = new DevExpress.XtraBars.PopupMenu(this.components);
      this.biReplace = new DevExpress.XtraBars.BarButtonItem();
      this.biReplaceInFiles = new DevExpress.XtraBars.BarButtonItem();
      this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.biRegex_AnySingleCharacter = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_ZeroOrMore = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_OneOrMore = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_BeginningOfLine = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_EndOfLine = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_BeginningOfWord = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_EndOfWord = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_LineBreak = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_AnyOneCharacterInTheSet = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_AnyOneCharacterNotInTheSet = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_Or = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_ESC = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_TagExpression = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_Identifier = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_QuotedString = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_SpaceOrTab = new DevExpress.XtraBars.BarButtonItem();
      this.biRegex_Integer = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_AnyCharacter = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_AnySingleCharacter = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_AnySingleDigit = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_AnyOneCharacterInTheSet = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_AnyOneCharacterNotInTheSet = new DevExpress.XtraBars.BarButtonItem();
      this.biWC_ESC = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_FindWhat = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE1 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE2 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE3 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE4 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE5 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE6 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE7 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE8 = new DevExpress.XtraBars.BarButtonItem();
      this.biRegexReplace_TE9 = new DevExpress.XtraBars.BarButtonItem();
      this.pnMain = new DevExpress.XtraEditors.PanelControl();
      this.btnPatternListReplace = new DevExpress.XtraEditors.SimpleButton();
      this.chkIncludeSubFolders = new DevExpress.XtraEditors.CheckEdit();
      this.btnChooseFolder = new DevExpress.XtraEditors.SimpleButton();
      this.exResultOptions = new Devart.Shell.Controls.ExpandableControl();
      this.chkKeepOpen = new DevExpress.XtraEditors.CheckEdit();
      this.chkFileNamesOnly = new DevExpress.XtraEditors.CheckEdit();
      this.regexPopup = new DevExpress.XtraBars.PopupMenu(this.components);
      this.wildcardPopup = new DevExpress.XtraBars.PopupMenu(this.components);
      this.replaceRegexPopup = new DevExpress.XtraBars.PopupMenu(this.components);

      ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).BeginInit();
      this.exFindOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFileTypes.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.findPopup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.replacePopup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      this.pnMain.SuspendLayout();
      this.exResultOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.regexPopup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.wildcardPopup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.replaceRegexPopup)).BeginInit();
      this.SuspendLayout();
      // 
      // btnMark
      // 
      this.btnMark.AutoSize = true;
      this.btnMark.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnMark.Location = new System.Drawing.Point(184, 386);
      this.btnMark.Name = "btnMark";
      this.btnMark.Size = new System.Drawing.Size(80, 23);
      this.btnMark.TabIndex = 17;
      this.btnMark.Click += new System.EventHandler(this.MarkAllClicked);
      this.btnMark.Text = "&Bookmark All";
      // 
      // cbFind
      // 
      this.cbFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cbFind.Location = new System.Drawing.Point(8, 20);
      this.cbFind.Name = "cbFind";
      this.cbFind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbFind.Properties.CaseSensitiveSearch = true;
      this.cbFind.Properties.ImmediatePopup = false;
      this.cbFind.Properties.MaxItemCount = 20;
      this.cbFind.Properties.EditValueChanged += new System.EventHandler(this.cbFind_EditValueChanged);
      this.cbFind.Size = new System.Drawing.Size(230, 22);
      this.cbFind.TabIndex = 1;
      this.cbFind.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.cbFind_CloseUp);
      // 
      // cbReplace
      // 
      this.cbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cbReplace.Location = new System.Drawing.Point(8, 62);
      this.cbReplace.Name = "cbReplace";
      this.cbReplace.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbReplace.Properties.CaseSensitiveSearch = true;
      this.cbReplace.Properties.ImmediatePopup = false;
      this.cbReplace.Properties.MaxItemCount = 20;
      this.cbReplace.Size = new System.Drawing.Size(230, 22);
      this.cbReplace.TabIndex = 4;
      // 
      // lbFind
      // 
      this.lbFind.AutoSize = true;
      this.lbFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbFind.Location = new System.Drawing.Point(8, 4);
      this.lbFind.Name = "lbFind";
      this.lbFind.Size = new System.Drawing.Size(56, 13);
      this.lbFind.TabIndex = 0;
      this.lbFind.Text = "Fi&nd what:";
      // 
      // lbReplace
      // 
      this.lbReplace.AutoSize = true;
      this.lbReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbReplace.Location = new System.Drawing.Point(8, 46);
      this.lbReplace.Name = "lbReplace";
      this.lbReplace.Size = new System.Drawing.Size(72, 13);
      this.lbReplace.TabIndex = 3;
      this.lbReplace.Text = "Re&place with:";
      // 
      // chkCase
      // 
      this.chkCase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.chkCase.Location = new System.Drawing.Point(16, 22);
      this.chkCase.Name = "chkCase";
      this.chkCase.Size = new System.Drawing.Size(100, 16);
      this.chkCase.TabIndex = 8;
      this.chkCase.CheckedChanged += new System.EventHandler(this.OptionsChanged);
      this.chkCase.Text = "Match &case";
      // 
      // chkWord
      // 
      this.chkWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.chkWord.Location = new System.Drawing.Point(16, 44);
      this.chkWord.Name = "chkWord";
      this.chkWord.Size = new System.Drawing.Size(116, 16);
      this.chkWord.TabIndex = 9;
      this.chkWord.CheckedChanged += new System.EventHandler(this.OptionsChanged);
      this.chkWord.Text = "Match &whole word";
      // 
      // chkUse
      // 
      this.chkUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.chkUse.Location = new System.Drawing.Point(16, 110);
      this.chkUse.Name = "chkUse";
      this.chkUse.Size = new System.Drawing.Size(100, 16);
      this.chkUse.TabIndex = 12;
      this.chkUse.CheckedChanged += new System.EventHandler(this.UseCheckedChanged);
      this.chkUse.Text = "Us&e";
      // 
      // exFindOptions
      // 
      this.exFindOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.exFindOptions.CollapsedHeight = 20;
      this.exFindOptions.Controls.Add(this.chkUse);
      this.exFindOptions.Controls.Add(this.chkSearchUp);
      this.exFindOptions.Controls.Add(this.chkWord);
      this.exFindOptions.Controls.Add(this.chkSearchHidden);
      this.exFindOptions.Controls.Add(this.chkCase);
      this.exFindOptions.Controls.Add(this.cbUse);
      this.exFindOptions.Controls.Add(this.cbFileTypes);
      this.exFindOptions.Controls.Add(this.lbFileTypes);
      this.exFindOptions.IsExpanded = true;
      this.exFindOptions.Location = new System.Drawing.Point(8, 134);
      this.exFindOptions.Name = "exFindOptions";
      this.exFindOptions.Size = new System.Drawing.Size(256, 162);
      this.exFindOptions.TabIndex = 10;
      this.exFindOptions.Expand += new System.EventHandler(this.SearchOptions_StateChanged);
      this.exFindOptions.Collapse += new System.EventHandler(this.SearchOptions_StateChanged);
      this.exFindOptions.Text = "Find &options";
      // 
      // chkSearchUp
      // 
      this.chkSearchUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.chkSearchUp.Location = new System.Drawing.Point(16, 88);
      this.chkSearchUp.Name = "chkSearchUp";
      this.chkSearchUp.Size = new System.Drawing.Size(200, 16);
      this.chkSearchUp.TabIndex = 11;
      this.chkSearchUp.CheckedChanged += new System.EventHandler(this.OptionsChanged);
      this.chkSearchUp.Text = "Search &up";
      // 
      // chkSearchHidden
      // 
      this.chkSearchHidden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.chkSearchHidden.Checked = true;
      this.chkSearchHidden.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSearchHidden.Location = new System.Drawing.Point(16, 66);
      this.chkSearchHidden.Name = "chkSearchHidden";
      this.chkSearchHidden.Size = new System.Drawing.Size(200, 16);
      this.chkSearchHidden.TabIndex = 10;
      this.chkSearchHidden.CheckedChanged += new System.EventHandler(this.OptionsChanged);
      this.chkSearchHidden.Text = "Search &hidden text";
      // 
      // cbUse
      // 
      this.cbUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cbUse.EditValue = "";
      this.cbUse.Location = new System.Drawing.Point(30, 128);
      this.cbUse.Name = "cbUse";
      this.cbUse.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbUse.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbUse.Size = new System.Drawing.Size(218, 22);
      this.cbUse.TabIndex = 13;
      this.cbUse.EditValueChanged += new System.EventHandler(this.cbUse_EditValueChanged);
      // 
      // cbFileTypes
      // 
      this.cbFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cbFileTypes.Location = new System.Drawing.Point(16, 127);
      this.cbFileTypes.Name = "cbFileTypes";
      this.cbFileTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbFileTypes.Properties.ImmediatePopup = false;
      this.cbFileTypes.Size = new System.Drawing.Size(232, 22);
      this.cbFileTypes.TabIndex = 22;
      this.cbFileTypes.Visible = false;
      this.cbFileTypes.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbFileTypes_QueryPopUp);
      this.cbFileTypes.EditValueChanged += new System.EventHandler(this.cbFileTypes_EditValueChanged);
      // 
      // lbFileTypes
      // 
      this.lbFileTypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbFileTypes.AutoSize = true;
      this.lbFileTypes.Location = new System.Drawing.Point(13, 111);
      this.lbFileTypes.Name = "lbFileTypes";
      this.lbFileTypes.Size = new System.Drawing.Size(119, 13);
      this.lbFileTypes.TabIndex = 21;
      this.lbFileTypes.Visible = false;
      this.lbFileTypes.Text = "Look at these file &types:";
      // 
      // btnFind
      // 
      this.btnFind.AutoSize = true;
      this.btnFind.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnFind.Location = new System.Drawing.Point(8, 386);
      this.btnFind.Name = "btnFind";
      this.btnFind.Size = new System.Drawing.Size(80, 23);
      this.btnFind.TabIndex = 14;
      this.btnFind.Click += new System.EventHandler(this.FindClicked);
      this.btnFind.Text = "&Find Next";
      // 
      // btnFindAll
      // 
      this.btnFindAll.AutoSize = true;
      this.btnFindAll.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnFindAll.Location = new System.Drawing.Point(184, 386);
      this.btnFindAll.Name = "btnFindAll";
      this.btnFindAll.Size = new System.Drawing.Size(80, 23);
      this.btnFindAll.TabIndex = 18;
      this.btnFindAll.Click += new System.EventHandler(this.FindAllClicked);
      this.btnFindAll.Text = "&Find All";
      // 
      // btnReplace
      // 
      this.btnReplace.AutoSize = true;
      this.btnReplace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnReplace.Location = new System.Drawing.Point(96, 386);
      this.btnReplace.Name = "btnReplace";
      this.btnReplace.Size = new System.Drawing.Size(80, 23);
      this.btnReplace.TabIndex = 15;
      this.btnReplace.Click += new System.EventHandler(this.ReplaceClicked);
      this.btnReplace.Text = "&Replace";
      // 
      // btnReplaceAll
      // 
      this.btnReplaceAll.AutoSize = true;
      this.btnReplaceAll.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnReplaceAll.Location = new System.Drawing.Point(184, 386);
      this.btnReplaceAll.Name = "btnReplaceAll";
      this.btnReplaceAll.Size = new System.Drawing.Size(80, 23);
      this.btnReplaceAll.TabIndex = 16;
      this.btnReplaceAll.Click += new System.EventHandler(this.ReplaceAllClicked);
      this.btnReplaceAll.Text = "Replace &All";
      // 
      // btnPatternListFind
      // 
      this.btnPatternListFind.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnPatternListFind.Location = new System.Drawing.Point(244, 19);
      this.btnPatternListFind.Name = "btnPatternListFind";
      this.btnPatternListFind.Size = new System.Drawing.Size(20, 20);
      this.btnPatternListFind.TabIndex = 14;
      this.btnPatternListFind.Click += new System.EventHandler(this.btnPatternListFind_Clicked);
      this.btnPatternListFind.Text = "\x25BA";
      // 
      // cbLookIn
      // 
      this.cbLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cbLookIn.Location = new System.Drawing.Point(8, 104);
      this.cbLookIn.Name = "cbLookIn";
      this.cbLookIn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbLookIn.Properties.EditValueChanged += new System.EventHandler(this.cbLookIn_EditValueChanged);
      this.cbLookIn.Size = new System.Drawing.Size(256, 22);
      this.cbLookIn.Properties.ImmediatePopup = false;
      this.cbLookIn.Properties.AutoComplete = false;
      this.cbLookIn.TabIndex = 7;
      // 
      // lbLookIn
      // 
      this.lbLookIn.AutoSize = true;
      this.lbLookIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLookIn.Location = new System.Drawing.Point(8, 88);
      this.lbLookIn.Name = "lbLookIn";
      this.lbLookIn.Size = new System.Drawing.Size(45, 13);
      this.lbLookIn.TabIndex = 6;
      this.lbLookIn.Text = "&Look in:";
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.AllowMoveBarOnToolbar = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.searchTools});
      this.barManager.Controller = this.barAndDockingController;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.biSwitchFind,
            this.biFind,
            this.biFindInFiles,
            this.biSwitchReplace,
            this.biReplace,
            this.biReplaceInFiles,
            this.biRegex_AnySingleCharacter,
            this.biRegex_ZeroOrMore,
            this.biRegex_OneOrMore,
            this.biRegex_BeginningOfLine,
            this.biRegex_EndOfLine,
            this.biRegex_BeginningOfWord,
            this.biRegex_EndOfWord,
            this.biRegex_LineBreak,
            this.biRegex_AnyOneCharacterInTheSet,
            this.biRegex_AnyOneCharacterNotInTheSet,
            this.biRegex_Or,
            this.biRegex_ESC,
            this.biRegex_TagExpression,
            this.biRegex_Identifier,
            this.biRegex_QuotedString,
            this.biRegex_SpaceOrTab,
            this.biRegex_Integer,
            this.biWC_AnyCharacter,
            this.biWC_AnySingleCharacter,
            this.biWC_AnySingleDigit,
            this.biWC_AnyOneCharacterInTheSet,
            this.biWC_AnyOneCharacterNotInTheSet,
            this.biWC_ESC,
            this.biRegexReplace_FindWhat,
            this.biRegexReplace_TE1,
            this.biRegexReplace_TE2,
            this.biRegexReplace_TE3,
            this.biRegexReplace_TE4,
            this.biRegexReplace_TE5,
            this.biRegexReplace_TE6,
            this.biRegexReplace_TE7,
            this.biRegexReplace_TE8,
            this.biRegexReplace_TE9});
      this.barManager.MaxItemId = 41;
      this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      // 
      // searchTools
      // 
      this.searchTools.BarName = "searchTools";
      this.searchTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.searchTools.DockCol = 0;
      this.searchTools.DockRow = 0;
      this.searchTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.searchTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchFind),
            new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchReplace, true)});
      this.searchTools.OptionsBar.AllowQuickCustomization = false;
      this.searchTools.OptionsBar.DisableClose = true;
      this.searchTools.OptionsBar.DrawDragBorder = false;
      this.searchTools.OptionsBar.RotateWhenVertical = false;
      this.searchTools.OptionsBar.UseWholeRow = true;
      // 
      // biSwitchFind
      // 
      this.biSwitchFind.DropDownControl = this.findPopup;
      this.biSwitchFind.Id = 0;
      this.biSwitchFind.Name = "biSwitchFind";
      this.biSwitchFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchFind_ItemClick);
      // 
      // findPopup
      // 
      this.findPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biFind),
            new DevExpress.XtraBars.LinkPersistInfo(this.biFindInFiles)});
      this.findPopup.Manager = this.barManager;
      this.findPopup.Name = "findPopup";
      // 
      // biFind
      // 
      this.biFind.Id = 1;
      this.biFind.Name = "biFind";
      this.biFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biFind_ItemClick);
      this.biFind.Caption = "Find";
      this.biFind.Description = "Switch to Find";
      // 
      // biFindInFiles
      // 
      this.biFindInFiles.Id = 2;
      this.biFindInFiles.Name = "biFindInFiles";
      this.biFindInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biFindInFiles_ItemClick);
      this.biFindInFiles.Caption = "Find in Files";
      this.biFindInFiles.Description = "Switch to Find in Files";
      // 
      // biSwitchReplace
      // 
      this.biSwitchReplace.DropDownControl = this.replacePopup;
      this.biSwitchReplace.Id = 3;
      this.biSwitchReplace.Name = "biSwitchReplace";
      this.biSwitchReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchReplace_ItemClick);
      // 
      // replacePopup
      // 
      this.replacePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biReplace),
            new DevExpress.XtraBars.LinkPersistInfo(this.biReplaceInFiles)});
      this.replacePopup.Manager = this.barManager;
      this.replacePopup.Name = "replacePopup";
      // 
      // biReplace
      // 
      this.biReplace.Id = 4;
      this.biReplace.Name = "biReplace";
      this.biReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biReplace_ItemClick);
      this.biReplace.Caption = "Replace";
      this.biReplace.Description = "Switch to Replace";
      // 
      // biReplaceInFiles
      // 
      this.biReplaceInFiles.Id = 5;
      this.biReplaceInFiles.Name = "biReplaceInFiles";
      this.biReplaceInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biReplaceInFiles_ItemClick);
      this.biReplaceInFiles.Caption = "Replace in Files";
      this.biReplaceInFiles.Description = "Switch to Replace in Files";
      // 
      // barAndDockingController
      // 
      this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
      this.barAndDockingController.PropertiesBar.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.barAndDockingController.PropertiesBar.ScaleIcons = false;
      // 
      // biRegex_AnySingleCharacter
      // 
      this.biRegex_AnySingleCharacter.Id = 5;
      this.biRegex_AnySingleCharacter.Name = "biRegex_AnySingleCharacter";
      this.biRegex_AnySingleCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_AnySingleCharacter.Caption = ".  Any single character";
      // 
      // biRegex_ZeroOrMore
      // 
      this.biRegex_ZeroOrMore.Id = 6;
      this.biRegex_ZeroOrMore.Name = "biRegex_ZeroOrMore";
      this.biRegex_ZeroOrMore.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_ZeroOrMore.Caption = "*  Zero or more";
      // 
      // biRegex_OneOrMore
      // 
      this.biRegex_OneOrMore.Id = 23;
      this.biRegex_OneOrMore.Name = "biRegex_OneOrMore";
      this.biRegex_OneOrMore.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_OneOrMore.Caption = "+  One or more";
      // 
      // biRegex_BeginningOfLine
      // 
      this.biRegex_BeginningOfLine.Id = 8;
      this.biRegex_BeginningOfLine.Name = "biRegex_BeginningOfLine";
      this.biRegex_BeginningOfLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_BeginningOfLine.Caption = "^  Beginning of line";
      // 
      // biRegex_EndOfLine
      // 
      this.biRegex_EndOfLine.Id = 9;
      this.biRegex_EndOfLine.Name = "biRegex_EndOfLine";
      this.biRegex_EndOfLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_EndOfLine.Caption = "$  End of line";
      // 
      // biRegex_BeginningOfWord
      // 
      this.biRegex_BeginningOfWord.Id = 10;
      this.biRegex_BeginningOfWord.Name = "biRegex_BeginningOfWord";
      this.biRegex_BeginningOfWord.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_BeginningOfWord.Caption = "<  Beginning of word";
      // 
      // biRegex_EndOfWord
      // 
      this.biRegex_EndOfWord.Id = 11;
      this.biRegex_EndOfWord.Name = "biRegex_EndOfWord";
      this.biRegex_EndOfWord.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_EndOfWord.Caption = ">  End of word";
      // 
      // biRegex_LineBreak
      // 
      this.biRegex_LineBreak.Id = 12;
      this.biRegex_LineBreak.Name = "biRegex_LineBreak";
      this.biRegex_LineBreak.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_LineBreak.Caption = "\n  Line break";
      // 
      // biRegex_AnyOneCharacterInTheSet
      // 
      this.biRegex_AnyOneCharacterInTheSet.Id = 13;
      this.biRegex_AnyOneCharacterInTheSet.Name = "biRegex_AnyOneCharacterInTheSet";
      this.biRegex_AnyOneCharacterInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_AnyOneCharacterInTheSet.Caption = "[ ]  Any one character in the set";
      // 
      // biRegex_AnyOneCharacterNotInTheSet
      // 
      this.biRegex_AnyOneCharacterNotInTheSet.Id = 14;
      this.biRegex_AnyOneCharacterNotInTheSet.Name = "biRegex_AnyOneCharacterNotInTheSet";
      this.biRegex_AnyOneCharacterNotInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_AnyOneCharacterNotInTheSet.Caption = "[^ ]  Any one character not in the set";
      //
      // biRegex_Or
      // 
      this.biRegex_Or.Id = 16;
      this.biRegex_Or.Name = "biRegex_Or";
      this.biRegex_Or.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_Or.Caption = "|  Or";
      // 
      // biRegex_ESC
      // 
      this.biRegex_ESC.Id = 17;
      this.biRegex_ESC.Name = "biRegex_ESC";
      this.biRegex_ESC.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_ESC.Caption = "\\  Escape Special Character";
      // 
      // biRegex_TagExpression
      // 
      this.biRegex_TagExpression.Id = 18;
      this.biRegex_TagExpression.Name = "biRegex_TagExpression";
      this.biRegex_TagExpression.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_TagExpression.Caption = "{ }  Tag Expression";
      // 
      // biRegex_Identifier
      // 
      this.biRegex_Identifier.Id = 19;
      this.biRegex_Identifier.Name = "biRegex_Identifier";
      this.biRegex_Identifier.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_Identifier.Caption = ":i  SQL identifier";
      // 
      // biRegex_QuotedString
      // 
      this.biRegex_QuotedString.Id = 20;
      this.biRegex_QuotedString.Name = "biRegex_QuotedString";
      this.biRegex_QuotedString.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_QuotedString.Caption = ":q  Quoted string";
      // 
      // biRegex_SpaceOrTab
      // 
      this.biRegex_SpaceOrTab.Id = 21;
      this.biRegex_SpaceOrTab.Name = "biRegex_SpaceOrTab";
      this.biRegex_SpaceOrTab.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_SpaceOrTab.Caption = ":b  Space or Tab";
      // 
      // biRegex_Integer
      // 
      this.biRegex_Integer.Id = 22;
      this.biRegex_Integer.Name = "biRegex_Integer";
      this.biRegex_Integer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biRegex_Integer.Caption = ":z  Integer";
      // 
      // biWC_AnyCharacter
      // 
      this.biWC_AnyCharacter.Id = 24;
      this.biWC_AnyCharacter.Name = "biWC_AnyCharacter";
      this.biWC_AnyCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_AnyCharacter.Caption = "*  Zero or more of any character";
      // 
      // biWC_AnySingleCharacter
      // 
      this.biWC_AnySingleCharacter.Id = 25;
      this.biWC_AnySingleCharacter.Name = "biWC_AnySingleCharacter";
      this.biWC_AnySingleCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_AnySingleCharacter.Caption = "?  Any single character";
      // 
      // biWC_AnySingleDigit
      // 
      this.biWC_AnySingleDigit.Id = 26;
      this.biWC_AnySingleDigit.Name = "biWC_AnySingleDigit";
      this.biWC_AnySingleDigit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_AnySingleDigit.Caption = "#  Any single digit";
      // 
      // biWC_AnyOneCharacterInTheSet
      // 
      this.biWC_AnyOneCharacterInTheSet.Id = 27;
      this.biWC_AnyOneCharacterInTheSet.Name = "biWC_AnyOneCharacterInTheSet";
      this.biWC_AnyOneCharacterInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_AnyOneCharacterInTheSet.Caption = "[ ]  Any one character in the set";
      // 
      // biWC_AnyOneCharacterNotInTheSet
      // 
      this.biWC_AnyOneCharacterNotInTheSet.Id = 28;
      this.biWC_AnyOneCharacterNotInTheSet.Name = "biWC_AnyOneCharacterNotInTheSet";
      this.biWC_AnyOneCharacterNotInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_AnyOneCharacterNotInTheSet.Caption = "[! ]  Any one character not in the set";
      // 
      // biWC_ESC
      // 
      this.biWC_ESC.Id = 29;
      this.biWC_ESC.Name = "biWC_ESC";
      this.biWC_ESC.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListFindItem_Clicked);
      this.biWC_ESC.Caption = "\\  Escape Special Character";
      // 
      // biRegexReplace_FindWhat
      // 
      this.biRegexReplace_FindWhat.Id = 30;
      this.biRegexReplace_FindWhat.Name = "biRegexReplace_FindWhat";
      this.biRegexReplace_FindWhat.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_FindWhat.Caption = "'Find What' Text";
      // 
      // biRegexReplace_TE1
      // 
      this.biRegexReplace_TE1.Id = 31;
      this.biRegexReplace_TE1.Name = "biRegexReplace_TE1";
      this.biRegexReplace_TE1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE1.Caption = "Tagged Expression 1";
      // 
      // biRegexReplace_TE2
      // 
      this.biRegexReplace_TE2.Id = 32;
      this.biRegexReplace_TE2.Name = "biRegexReplace_TE2";
      this.biRegexReplace_TE2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE2.Caption = "Tagged Expression 2";
      // 
      // biRegexReplace_TE3
      // 
      this.biRegexReplace_TE3.Id = 33;
      this.biRegexReplace_TE3.Name = "biRegexReplace_TE3";
      this.biRegexReplace_TE3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE3.Caption = "Tagged Expression 3";
      // 
      // biRegexReplace_TE4
      // 
      this.biRegexReplace_TE4.Id = 35;
      this.biRegexReplace_TE4.Name = "biRegexReplace_TE4";
      this.biRegexReplace_TE4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE4.Caption = "Tagged Expression 4";
      // 
      // biRegexReplace_TE5
      // 
      this.biRegexReplace_TE5.Id = 36;
      this.biRegexReplace_TE5.Name = "biRegexReplace_TE5";
      this.biRegexReplace_TE5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE5.Caption = "Tagged Expression 5";
      // 
      // biRegexReplace_TE6
      // 
      this.biRegexReplace_TE6.Id = 37;
      this.biRegexReplace_TE6.Name = "biRegexReplace_TE6";
      this.biRegexReplace_TE6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE6.Caption = "Tagged Expression 6";
      // 
      // biRegexReplace_TE7
      // 
      this.biRegexReplace_TE7.Id = 38;
      this.biRegexReplace_TE7.Name = "biRegexReplace_TE7";
      this.biRegexReplace_TE7.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE7.Caption = "Tagged Expression 7";
      // 
      // biRegexReplace_TE8
      // 
      this.biRegexReplace_TE8.Id = 39;
      this.biRegexReplace_TE8.Name = "biRegexReplace_TE8";
      this.biRegexReplace_TE8.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE8.Caption = "Tagged Expression 8";
      // 
      // biRegexReplace_TE9
      // 
      this.biRegexReplace_TE9.Id = 40;
      this.biRegexReplace_TE9.Name = "biRegexReplace_TE9";
      this.biRegexReplace_TE9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biPatternListReplaceItem_Clicked);
      this.biRegexReplace_TE9.Caption = "Tagged Expression 9";
      // 
      // pnMain
      // 
      this.pnMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnMain.Controls.Add(this.btnPatternListReplace);
      this.pnMain.Controls.Add(this.exFindOptions);
      this.pnMain.Controls.Add(this.chkIncludeSubFolders);
      this.pnMain.Controls.Add(this.btnChooseFolder);
      this.pnMain.Controls.Add(this.btnPatternListFind);
      this.pnMain.Controls.Add(this.cbFind);
      this.pnMain.Controls.Add(this.lbFind);
      this.pnMain.Controls.Add(this.cbReplace);
      this.pnMain.Controls.Add(this.lbReplace);
      this.pnMain.Controls.Add(this.cbLookIn);
      this.pnMain.Controls.Add(this.lbLookIn);
      this.pnMain.Controls.Add(this.btnFind);
      this.pnMain.Controls.Add(this.btnFindAll);
      this.pnMain.Controls.Add(this.btnReplace);
      this.pnMain.Controls.Add(this.btnReplaceAll);
      this.pnMain.Controls.Add(this.btnMark);
      this.pnMain.Controls.Add(this.exResultOptions);
      this.pnMain.Location = new System.Drawing.Point(0, 0);
      this.pnMain.Name = "pnMain";
      this.pnMain.Size = new System.Drawing.Size(272, 442);
      this.pnMain.TabIndex = 6;
      this.pnMain.VisibleChanged += new System.EventHandler(this.pnMain_VisibleChanged);
      // 
      // btnPatternListReplace
      // 
      this.btnPatternListReplace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnPatternListReplace.Location = new System.Drawing.Point(244, 61);
      this.btnPatternListReplace.Name = "btnPatternListReplace";
      this.btnPatternListReplace.TabIndex = 22;
      this.btnPatternListReplace.Click += new System.EventHandler(this.btnPatternListReplace_Clicked);
      this.btnPatternListReplace.Text = "\x25BA";
      // 
      // chkIncludeSubFolders
      // 
      this.chkIncludeSubFolders.Checked = true;
      this.chkIncludeSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkIncludeSubFolders.Enabled = false;
      this.chkIncludeSubFolders.Location = new System.Drawing.Point(8, (110 + 24));
      this.chkIncludeSubFolders.Name = "chkIncludeSubFolders";
      this.chkIncludeSubFolders.Properties.AutoWidth = true;
      this.chkIncludeSubFolders.Size = new System.Drawing.Size(115, 17);
      this.chkIncludeSubFolders.TabIndex = 20;
      this.chkIncludeSubFolders.Text = "Include &sub-folders";
      this.chkIncludeSubFolders.Visible = false;
      // 
      // btnChooseFolder
      // 
      this.btnChooseFolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btnChooseFolder.Enabled = false;
      this.btnChooseFolder.Location = new System.Drawing.Point(244, 62);
      this.btnChooseFolder.Name = "btnChooseFolder";
      this.btnChooseFolder.TabIndex = 19;
      this.btnChooseFolder.Visible = false;
      this.btnChooseFolder.Click += new System.EventHandler(this.btnChooseFolder_Clicked);
      this.btnChooseFolder.Text = "&...";
      // 
      // exResultOptions
      // 
      this.exResultOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.exResultOptions.CollapsedHeight = 20;
      this.exResultOptions.Controls.Add(this.chkKeepOpen);
      this.exResultOptions.Controls.Add(this.chkFileNamesOnly);
      this.exResultOptions.IsExpanded = true;
      this.exResultOptions.Location = new System.Drawing.Point(8, 304);
      this.exResultOptions.Name = "exResultOptions";
      this.exResultOptions.Size = new System.Drawing.Size(256, 74);
      this.exResultOptions.TabIndex = 21;
      this.exResultOptions.Expand += new System.EventHandler(this.SearchOptions_StateChanged);
      this.exResultOptions.Collapse += new System.EventHandler(this.SearchOptions_StateChanged);
      this.exResultOptions.Text = "&Result options";
      // 
      // chkFileNamesOnly
      // 
      this.chkFileNamesOnly.Enabled = false;
      this.chkFileNamesOnly.Location = new System.Drawing.Point(16, 18);
      this.chkFileNamesOnly.Name = "chkFileNamesOnly";
      this.chkFileNamesOnly.Properties.AutoWidth = true;
      this.chkFileNamesOnly.Size = new System.Drawing.Size(132, 17);
      this.chkFileNamesOnly.TabIndex = 3;
      this.chkFileNamesOnly.Text = "&Display file names only";
      // 
      // chkKeepOpen
      // 
      this.chkKeepOpen.Enabled = false;
      this.chkKeepOpen.Location = new System.Drawing.Point(16, 40);
      this.chkKeepOpen.Name = "chkKeepOpen";
      this.chkKeepOpen.Properties.AutoWidth = true;
      this.chkKeepOpen.Size = new System.Drawing.Size(163, 30);
      this.chkKeepOpen.TabIndex = 4;
      this.chkKeepOpen.Text = "&Keep modified files open after\n Replace All";
      // 
      // regexPopup
      // 
      this.regexPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnySingleCharacter),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_ZeroOrMore),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_OneOrMore),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_BeginningOfLine, true),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_EndOfLine),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_BeginningOfWord),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_EndOfWord),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_LineBreak),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnyOneCharacterInTheSet, true),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnyOneCharacterNotInTheSet),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Or),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_ESC),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_TagExpression),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Identifier, true),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_QuotedString),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_SpaceOrTab),
                                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Integer)});
      this.regexPopup.Manager = this.barManager;
      this.regexPopup.Name = "regexPopup";
      // 
      // wildcardPopup
      // 
      this.wildcardPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyCharacter),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnySingleCharacter),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnySingleDigit),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyOneCharacterInTheSet),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyOneCharacterNotInTheSet),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.biWC_ESC)});
      this.wildcardPopup.Manager = this.barManager;
      this.wildcardPopup.Name = "wildcardPopup";
      // 
      // replaceRegexPopup
      // 
      this.replaceRegexPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_FindWhat),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE1),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE2),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE3),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE4),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE5),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE6),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE7),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE8),
                                                                                                   new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE9)});
      this.replaceRegexPopup.Manager = this.barManager;
      this.replaceRegexPopup.Name = "replaceRegexPopup";
      // 
      // FindReplaceControl
      // 
      this.Controls.Add(this.pnMain);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "FindReplaceControl";
      this.Size = new System.Drawing.Size(272, 442);
      this.MinimumSize = new Size(180, 200);
      ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).EndInit();
      this.exFindOptions.ResumeLayout(false);
      this.exFindOptions.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFileTypes.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.findPopup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.replacePopup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      this.pnMain.ResumeLayout(false);
      this.pnMain.PerformLayout();
      this.exResultOptions.ResumeLayout(false);
      this.exResultOptions.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.regexPopup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.wildcardPopup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.replaceRegexPopup)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Replaces the designer's literal texts and captions with localized resources, so it must run
    /// after InitializeComponent.
    /// </summary>
    private void InitializeStrings()
		{
		    this.btnMark.Text = ShellRes.FindReplaceControl_btnMark_Text;
		    this.lbFind.Text = ShellRes.FindReplaceControl_lbFind_Text;
		    this.lbReplace.Text = ShellRes.FindReplaceControl_lbReplace_Text;
		    this.chkCase.Text = ShellRes.FindReplaceControl_chkCase_Text;
		    this.chkWord.Text = ShellRes.FindReplaceControl_chkWord_Text;
        this.chkUse.Text = ShellRes.FindReplaceControl_chkUse_Text;
		    this.exFindOptions.Text = ShellRes.FindReplaceControl_exFindOptions_Text;
        this.chkSearchUp.Text = ShellRes.FindReplaceControl_chkSearchUp_Text;
        this.chkSearchHidden.Text = ShellRes.FindReplaceControl_chkSearchHidden_Text;
        this.lbFileTypes.Text = ShellRes.FindReplaceControl_lbFileTypes_Text;
		    this.btnFind.Text = ShellRes.FindReplaceControl_btnFind_Text;
		    this.btnFindAll.Text = ShellRes.FindReplaceControl_btnFindAll_Text;
		    this.btnReplace.Text = ShellRes.FindReplaceControl_btnReplace_Text;
		    this.btnReplaceAll.Text = ShellRes.FindReplaceControl_btnReplaceAll_Text;
        this.btnPatternListFind.Text = ShellRes.FindReplaceControl_btnPatternListFind_Text;
		    this.lbLookIn.Text = ShellRes.FindReplaceControl_lbLookIn_Text;
        this.biFind.Caption = ShellRes.FindReplaceControl_biFind_Caption;
        this.biFind.Description = ShellRes.FindReplaceControl_biFind_Description;
        this.biFindInFiles.Caption = ShellRes.FindReplaceControl_biFindInFiles_Caption;
        this.biFindInFiles.Description = ShellRes.FindReplaceControl_biFindInFiles_Description;
        this.biReplace.Caption = ShellRes.FindReplaceControl_biReplace_Caption;
        this.biReplace.Description = ShellRes.FindReplaceControl_biReplace_Description;
        this.biReplaceInFiles.Caption = ShellRes.FindReplaceControl_biReplaceInFiles_Caption;
        this.biReplaceInFiles.Description = ShellRes.FindReplaceControl_biReplaceInFiles_Description;
        this.biRegex_AnySingleCharacter.Caption = ShellRes.FindReplaceControl_biRegexAnySingleCharacter_Caption;
        this.biRegex_ZeroOrMore.Caption = ShellRes.FindReplaceControl_biRegexZeroOrMore_Caption;
        this.biRegex_OneOrMore.Caption = ShellRes.FindReplaceControl_biRegexOneOrMore_Caption;
        this.biRegex_BeginningOfLine.Caption = ShellRes.FindReplaceControl_biRegexBeginningOfLine_Caption;
        this.biRegex_EndOfLine.Caption = ShellRes.FindReplaceControl_biRegexEndOfLine_Caption;
        this.biRegex_BeginningOfWord.Caption = ShellRes.FindReplaceControl_biRegexBeginningOfWord_Caption;
        this.biRegex_EndOfWord.Caption = ShellRes.FindReplaceControl_biRegexEndOfWord_Caption;
        this.biRegex_LineBreak.Caption = ShellRes.FindReplaceControl_biRegexLineBreak_Caption;
        this.biRegex_AnyOneCharacterInTheSet.Caption = ShellRes.FindReplaceControl_biRegexAnyOneCharacterInTheSet_Caption;
        this.biRegex_AnyOneCharacterNotInTheSet.Caption = ShellRes.FindReplaceControl_biRegexAnyOneCharacterNotInTheSet_Caption;
        this.biRegex_Or.Caption = ShellRes.FindReplaceControl_biRegexOr_Caption;
        this.biRegex_ESC.Caption = ShellRes.FindReplaceControl_biRegexESC_Caption;
        this.biRegex_TagExpression.Caption = ShellRes.FindReplaceControl_biRegexTagExpression_Caption;
        this.biRegex_Identifier.Caption = ShellRes.FindReplaceControl_biRegexIdentifier_Caption;
        this.biRegex_QuotedString.Caption = ShellRes.FindReplaceControl_biRegexQuotedString_Caption;
        this.biRegex_SpaceOrTab.Caption = ShellRes.FindReplaceControl_biRegexSpaceOrTab_Caption;
        this.biRegex_Integer.Caption = ShellRes.FindReplaceControl_biRegexInteger_Caption;
        this.biWC_AnyCharacter.Caption = ShellRes.FindReplaceControl_biWCAnyCharacter_Caption;
        this.biWC_AnySingleCharacter.Caption = ShellRes.FindReplaceControl_biWCAnySingleCharacter_Caption;
        this.biWC_AnySingleDigit.Caption = ShellRes.FindReplaceControl_biWCAnySingleDigit_Caption;
        this.biWC_AnyOneCharacterInTheSet.Caption = ShellRes.FindReplaceControl_biWCAnyOneCharacterInTheSet_Caption;
        this.biWC_AnyOneCharacterNotInTheSet.Caption = ShellRes.FindReplaceControl_biWCAnyOneCharacterNotInTheSet_Caption;
        this.biWC_ESC.Caption = ShellRes.FindReplaceControl_biWCESC_Caption;
        this.biRegexReplace_FindWhat.Caption = ShellRes.FindReplaceControl_biRegexReplaceFindWhat_Caption;
        this.biRegexReplace_TE1.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE1_Caption;
        this.biRegexReplace_TE2.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE2_Caption;
        this.biRegexReplace_TE3.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE3_Caption;
        this.biRegexReplace_TE4.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE4_Caption;
        this.biRegexReplace_TE5.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE5_Caption;
        this.biRegexReplace_TE6.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE6_Caption;
        this.biRegexReplace_TE7.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE7_Caption;
        this.biRegexReplace_TE8.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE8_Caption;
        this.biRegexReplace_TE9.Caption = ShellRes.FindReplaceControl_biRegexReplaceTE9_Caption;

        this.btnPatternListReplace.Text = ShellRes.FindReplaceControl_btnPatternListReplace_Text;
        this.chkIncludeSubFolders.Text = ShellRes.FindReplaceControl_chkIncludeSubFolders_Text;
        this.btnChooseFolder.Text = ShellRes.FindReplaceControl_btnChooseFolder_Text;
        this.exResultOptions.Text = ShellRes.FindReplaceControl_exResultOptions_Text;
        this.chkKeepOpen.Text = ShellRes.FindReplaceControl_chkKeepOpen_Text;
        this.chkFileNamesOnly.Text = ShellRes.FindReplaceControl_chkFileNamesOnly_Text;
		}
    private void InitializeContextMenuItemsInfo() {
      // Each menu item's Tag holds a PatternBuilder index as an int, sometimes combined with
      // RsOptional. The find-list click handler reads it as a string index plus a bracket-operator
      // bit.
      biRegex_AnySingleCharacter.Tag = (int)PatternBuilder.Index.RsAnySingleCharacter;
      biRegex_ZeroOrMore.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.RsZeroOrMore);
      biRegex_OneOrMore.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.RsOneOrMore);
      biRegex_BeginningOfLine.Tag = (int)PatternBuilder.Index.RsBeginningOfLine;
      biRegex_EndOfLine.Tag = (int)PatternBuilder.Index.RsEndOfLine;
      biRegex_BeginningOfWord.Tag = (int)PatternBuilder.Index.RsBeginningOfWord;
      biRegex_EndOfWord.Tag = (int)PatternBuilder.Index.RsEndOfWord;
      biRegex_LineBreak.Tag = (int)PatternBuilder.Index.RsLineBreak;
      biRegex_AnyOneCharacterInTheSet.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.RsAnyOneCharacterInTheSet);
      biRegex_AnyOneCharacterNotInTheSet.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.RsAnyOneCharacterNotInTheSet);
      biRegex_Or.Tag = (int)PatternBuilder.Index.RsOr;
      biRegex_ESC.Tag = (int)PatternBuilder.Index.RsEscapeSpecialCharacter;
      biRegex_TagExpression.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.RsTaggedExpression);
      biRegex_Identifier.Tag = (int)PatternBuilder.Index.RsIdentifier;
      biRegex_QuotedString.Tag = (int)PatternBuilder.Index.RsQuotedString;
      biRegex_SpaceOrTab.Tag = (int)PatternBuilder.Index.RsSpaceOrTab;
      biRegex_Integer.Tag = (int)PatternBuilder.Index.RsInteger;

      biWC_AnyCharacter.Tag = (int)PatternBuilder.Index.WsAnycharacter;
      biWC_AnySingleCharacter.Tag = (int)PatternBuilder.Index.WsAnySingleCharacter;
      biWC_AnySingleDigit.Tag = (int)PatternBuilder.Index.WsAnySingleDigit;
      // The wildcard set item and the escape item reuse the regex tags, so they insert the same
      // strings.
      biWC_AnyOneCharacterInTheSet.Tag = biRegex_AnyOneCharacterInTheSet.Tag;
      biWC_AnyOneCharacterNotInTheSet.Tag = (int)(PatternBuilder.Index.RsOptional | PatternBuilder.Index.WsAnyOneCharacterNotInTheSet);
      biWC_ESC.Tag = biRegex_ESC.Tag;
    }
    #region Events handlers

    private void cbFileTypes_QueryPopUp(object sender, CancelEventArgs e) {
      // Dev Express will cancel dropping down flag for combobox popup
      // because autosearch is not items substring but fullstring
      this.cbFileTypes.AutoSearchText = String.Empty;
    }
    private void biPatternListReplaceItem_Clicked(object sender, ItemClickEventArgs e) {
      // Inserts "\N", where N is the clicked link's position in the popup: the 'Find What' item
      // gives "\0", and Tagged Expression 1 gives "\1".
      int caretPos = cbReplace.SelectionStart;
      StringBuilder cbFindTextSb = new StringBuilder(cbReplace.Text);
      String link = String.Format(CultureInfo.CurrentCulture, @"\{0}", replaceRegexPopup.ItemLinks.IndexOf(e.Link));
      // Any selected text is replaced, and the caret ends after the inserted text. For example,
      // "ab" with the caret at 1 and item 2 gives "a\2b", caret 3.
      if (cbReplace.SelectionLength != 0)
        cbFindTextSb.Remove(cbReplace.SelectionStart, cbReplace.SelectionLength);
      cbFindTextSb.Insert(cbReplace.SelectionStart, link);

      caretPos += link.Length;

      cbReplace.Text = cbFindTextSb.ToString();
      cbReplace.Focus();
      cbReplace.SelectionLength = 0;
      cbReplace.SelectionStart = caretPos;
    }
    private void biPatternListFindItem_Clicked(object sender, ItemClickEventArgs e) {
      BarItem item = e.Item;
      StringBuilder cbFindTextSb = new StringBuilder(cbFind.Text);
      int intTag = (int)item.Tag;
      int caretPosition = cbFind.SelectionStart;
      bool decrempentSelectionStart = true;
      // Tags without the bracket bit insert their operator string in place of the selection, with
      // the caret after it.
      if ((intTag & (int)PatternBuilder.Modifier.RsFlagOfOperatorInSquareBrackets) == 0) {
        // Operators directly to 'Find what'
        string mes = PatternBuilder.RegexStrings[intTag];
        if (cbFind.SelectionLength != 0) {
          cbFindTextSb.Remove(cbFind.SelectionStart, cbFind.SelectionLength);
        }
        cbFindTextSb.Insert(cbFind.SelectionStart, mes);
        caretPosition += mes.Length;
      }
      else {
        // Operators with brackets
        String before, after;
        // The bracket bit is removed so the rest of the tag can be used as an index into
        // PatternBuilder.RegexStrings.
        intTag &= (~(int)PatternBuilder.Modifier.RsFlagOfOperatorInSquareBrackets);
        switch (intTag) {
          case (int)PatternBuilder.Index.RsOneOrMore:
          case (int)PatternBuilder.Index.RsZeroOrMore:
            // With a selection, a quantifier wraps it in a non-capturing group and puts the
            // quantifier after the closing bracket. Without one, only the quantifier is inserted,
            // and the caret moves past it.
            if (cbFind.SelectionLength > 0) {
              before = PatternBuilder.RegexStrings[(int)PatternBuilder.Index.RsTaggedExpressionWithoutCap];
              after = PatternBuilder.RegexStrings[(int)PatternBuilder.Index.RsCloseRoundBracket] + PatternBuilder.RegexStrings[intTag];
            }
            else {
              decrempentSelectionStart = false;
              before = string.Empty;
              after = PatternBuilder.RegexStrings[intTag];
            }
            break;
          case (int)PatternBuilder.Index.RsAnyOneCharacterInTheSet:
          case (int)PatternBuilder.Index.RsAnyOneCharacterNotInTheSet:
          case (int)PatternBuilder.Index.WsAnyOneCharacterNotInTheSet:
            // Set operators put the selection between the opening set string and a closing square
            // bracket.
            before = PatternBuilder.RegexStrings[intTag];
            after = PatternBuilder.RegexStrings[(int)PatternBuilder.Index.RsCloseSquareBracket];
            break;
          default:
            // Any other bracket operator wraps the selection as a tagged expression closed by a
            // curly bracket.
            before = PatternBuilder.RegexStrings[(int)PatternBuilder.Index.RsTaggedExpression];
            after = PatternBuilder.RegexStrings[(int)PatternBuilder.Index.RsCloseCurlyBracket];
            break;
        }
        // The closing part is inserted first, so the selection start is still valid when the
        // opening part is inserted.
        cbFindTextSb.Insert(cbFind.SelectionStart + cbFind.SelectionLength, after);
        cbFindTextSb.Insert(cbFind.SelectionStart, before);
        // The caret lands just after the opening part, at the start of the wrapped text. In the
        // quantifier case without a selection it goes past the inserted text instead.
        caretPosition += before.Length;
        if (!decrempentSelectionStart)
          caretPosition += cbFind.SelectionLength + after.Length;
      }
      cbFind.Text = cbFindTextSb.ToString();
      cbFind.Focus();
      cbFind.SelectionLength = 0;
      cbFind.SelectionStart = caretPosition;
    }
    private void btnPatternListFind_Clicked(object sender, EventArgs e) {
      // Shows the regex list or the wildcard list, to match the pattern kind, at the button's
      // top-right corner in screen coordinates.
      PopupMenu popup = CurrentPattern == SearchPattern.Regex ? this.regexPopup : this.wildcardPopup;
      popup.ShowPopup(this.btnPatternListFind.Parent.PointToScreen(new Point(this.btnPatternListFind.Right, this.btnPatternListFind.Top)));
    }
    private void btnPatternListReplace_Clicked(object sender, EventArgs e) {
      replaceRegexPopup.ShowPopup(this.btnPatternListReplace.Parent.PointToScreen(new Point(this.btnPatternListReplace.Right, this.btnPatternListReplace.Top)));
    }
  
    private void btnChooseFolder_Clicked(object sender, EventArgs e) {
      // Only named sets go to the dialog. Raw folder texts are kept aside and merged back
      // afterwards, unless the dialog now uses the same name.
      Dictionary<String, String[]> notNamedSets = new Dictionary<string, string[]>();
      Dictionary<String, String[]> namedSets = new Dictionary<string, string[]>();
      foreach (KeyValuePair<String, String[]> kvp in this.namedSets)
        if (kvp.Value != null)
          namedSets.Add(kvp.Key, kvp.Value);
        else
          notNamedSets.Add(kvp.Key, kvp.Value);
      using (ChooseFolderForm chooseFolderDialog = new ChooseFolderForm(namedSets, CurrentLookIn == LookInPlace.FolderSet ? cbLookIn.Text : String.Empty)) {
        DialogResult result = chooseFolderDialog.ShowDialog(ServiceManager.Windows.DialogOwner);
        // The dialog's sets replace the current ones whether it was confirmed or not.
        this.namedSets = chooseFolderDialog.NamedSets;
        foreach (KeyValuePair<String, String[]> kvp in notNamedSets)
          if (!this.namedSets.ContainsKey(kvp.Key))
            this.namedSets.Add(kvp.Key, kvp.Value);
        // Rebuilds the places so the combo shows the edited sets.
        this.UpdateProviders();
        // On OK the chosen set is selected, and it is added first if it is not listed; Items.Add
        // returns the new index.
        if (result == DialogResult.OK)
          cbLookIn.SelectedIndex = cbLookIn.Properties.Items.Contains(chooseFolderDialog.SelectedNamedSet) ?
                    cbLookIn.Properties.Items.IndexOf(chooseFolderDialog.SelectedNamedSet) : cbLookIn.Properties.Items.Add(chooseFolderDialog.SelectedNamedSet);
      }
    }
    #region Under ExpandableControl code
    private void SearchOptions_StateChanged(object sender, EventArgs e) {
      // Expanding or collapsing a group changes heights, so the layout is redone along with the
      // stored options.
      UpdateControls();
    }
    #endregion

    #region Find / Replace section
    private void FindClicked(object sender, EventArgs e) {
      // Moves the current find text to the top of its history before searching.
      MoveOnTopSelectedItem();
      ServiceManager.Wait.Start();
      try {
        // The place used is remembered before every search. The finally block stops the wait
        // indicator even when the Regex getter aborts the search with OperationAbortedException.
        this.StoreLookIn();
        cbFind.SelectAll();
        FindReplaceHelper.Find(false);
        // Focus goes back to the find box with its text selected, so a new term can be typed at
        // once.
        cbFind.Focus();
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    private void FindAllClicked(object sender, EventArgs e) {
      ServiceManager.Wait.Start();
      try {
        this.StoreLookIn();
        // Finds all matches in the current look-in place. The place is remembered and the wait
        // indicator is stopped in finally, as in FindClicked.
        FindReplaceHelper.FindAll(null);
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    private void ReplaceClicked(object sender, EventArgs e) {
      ServiceManager.Wait.Start();
      try {
        this.StoreLookIn();
        // Replaces the next match through the helper, with the same bookkeeping as FindClicked.
        FindReplaceHelper.Replace(false);
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    private void ReplaceAllClicked(object sender, EventArgs e) {
      ServiceManager.Wait.Start();
      try {
        this.StoreLookIn();
        // Replaces every match in the current place, with the same bookkeeping as FindClicked.
        FindReplaceHelper.ReplaceAll(null);
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    private void MarkAllClicked(object sender, EventArgs e) {
      ServiceManager.Wait.Start();
      try {
        this.StoreLookIn();
        // Bookmarks all matches, with the same bookkeeping as FindClicked.
        FindReplaceHelper.MarkAll(true);
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    private void OptionsChanged(object sender, EventArgs e) {
      modified = true;
      // Case, direction and whole-word change the RegexOptions or the pattern, so the cached regex
      // is dropped. Hidden-text does not affect the regex.
      if ((sender == chkCase) || (sender == chkSearchUp) || (sender == chkWord))
        this.regex = null;

      // Takes a fresh snapshot of all checkboxes into the stored set for the current mode.
      if (SearchInFiles)
        sifOptions = CurrentOptions;
      else
        options = CurrentOptions;
    }

    private void UseCheckedChanged(object sender, EventArgs e) {
      // The pattern kind list follows the Use box, and the replace pattern button stays enabled
      // only for regular expressions.
      cbUse.Enabled = chkUse.Checked && chkUse.Enabled;
      btnPatternListReplace.Enabled = CurrentPattern == SearchPattern.Regex;
      btnPatternListFind.Enabled = cbUse.Enabled;
      modified = true;
      if (SearchInFiles)
        sifPattern = CurrentPattern;
      else
        pattern = CurrentPattern;
    }

    private void cbUse_EditValueChanged(object sender, EventArgs e) {
      modified = true;
      this.regex = null;
      // The pattern is stored only while the Use box is enabled, so index changes made by
      // UpdateUseBox for a target without pattern support keep the stored kind.
      if (chkUse.Enabled) {
        if (SearchInFiles) sifPattern = CurrentPattern;
        else pattern = CurrentPattern;
      }
      btnPatternListFind.Enabled = btnPatternListReplace.Enabled = (CurrentPattern == SearchPattern.Regex);
    }

    private void cbLookIn_EditValueChanged(object sender, EventArgs e) {
      LookInPlace item = CurrentLookIn;
      // Once the flag is set it stays set; otherwise it is set only if the new place differs from
      // the remembered one.
      if (!modified && item != LookInPlace.None) {
        modified = SearchInFiles ? sifLookIn != item : lookIn != item;
      }

      // Only user changes are stored; rebuilds by UpdateLookInList are skipped.
      if (canChangeLookIn)
        StoreLookIn();

      UpdateTarget(false);
      UpdateButtons();
    }

    private void cbFind_EditValueChanged(object sender, EventArgs e) {
      modified = true;
      // Any edit to the find text drops the cached regex and refreshes which buttons are enabled.
      this.regex = null;
      UpdateButtons();
    }

    private void cbFileTypes_EditValueChanged(object sender, EventArgs e) {
      modified = true;
    }

    private void biFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      this.SetSearchMode(SearchMode.Find);
    }

    private void biFindInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      this.SetSearchMode(SearchMode.FindInFiles);
    }

    private void biReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      this.SetSearchMode(SearchMode.Replace);
    }

    private void biReplaceInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      this.SetSearchMode(SearchMode.ReplaceInFiles);
    }

    private void biSwitchFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      // The switch button repeats the sub-mode whose image it shows, as set by UpdateToolBar.
      if (biSwitchFind.ImageIndex == biFind.ImageIndex) this.SetSearchMode(SearchMode.Find);
      else this.SetSearchMode(SearchMode.FindInFiles);
    }

    private void biSwitchReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      if (biSwitchReplace.ImageIndex == biReplace.ImageIndex) this.SetSearchMode(SearchMode.Replace);
      else this.SetSearchMode(SearchMode.ReplaceInFiles);
    }

    private void SelectionChanged(object sender, EventArgs e) {
      // Selection changes made by a running search are ignored.
      if (FindReplaceHelper.InSearchProcess)
        return;
      ISearchable activeSearchTarget = GetActiveSearchTarget();
      UpdateTarget(false);
      // No target, or an empty selection, removes the Selection place and picks a fallback.
      if (activeSearchTarget == null || (activeSearchTarget.TargetSelection != null && activeSearchTarget.TargetSelection.IsEmpty)) {
        int i = lookInPlaces.IndexOfKey(LookInPlace.Selection);
        if(i > -1)
          lookInPlaces.RemoveAt(i);
        this.UpdateLookInList(true);
      }
      else {
        // A non-empty selection adds the Selection place in the in-document modes only, and
        // refreshes the list without changing the chosen place.
        if (lookInPlaces.Contains(LookInPlace.Selection) == false && !this.SearchInFiles) {
          lookInPlaces[LookInPlace.Selection] = activeSearchTarget;
          this.UpdateLookInList(false);
        }
      }
    }
    #endregion

    private void Shell_IdeClosing(ref bool cancel) {
      // Snapshots the remembered places for SaveOptions, which Close calls.
      toStoreLookIn = lookIn;
      toStoreSifLookIn = sifLookIn;
      this.Close();
    }
    private void Projects_ProjectEventsHandler(IProject project) {
      ActiveTargetChanged(null, null);
    }
    private void ActiveTargetChanged(object sender, EventArgs e) {
      IToolWindow activeToolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
      // Ignored during a search and when the find window itself becomes active, so focusing it
      // keeps the previous target.
      if (FindReplaceHelper.InSearchProcess || activeToolWindow == Window)
        return;
      // Selection events are rewired only while the window is visible. Providers are not rebuilt
      // while the helper is showing the next target.
      if (FindReplaceHelper.FindReplaceWindow.Visible)
        this.ChangeActiveTarget();
      if (!FindReplaceHelper.ShowingNextTarget)
          UpdateProviders();
    }

    private ISearchable GetActiveSearchTarget() {
      ISearchable activeTarget = null;
      ITextSearchProvider activeProvider = null;

      IToolWindow activeToolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
      // Another tool window counts only if it hosts a provider. A document window counts when it
      // is the active window, or when the find window is active.
      if (activeToolWindow != null && activeToolWindow != Window) {
        activeProvider = activeToolWindow.HostedControl as ITextSearchProvider;
        if (activeProvider != null)
          return activeProvider.SearchTarget as ISearchable;
        return null;
      }
      else {
        IDocumentWindow aw = ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow;
        if (aw != null && (aw == ServiceManager.Windows.ActiveWindow || activeToolWindow == Window)) {
          activeProvider = aw.ActiveView.Control as ITextSearchProvider;
          if (activeProvider != null) {
            activeTarget = activeProvider.SearchTarget as ISearchable;
            if (activeTarget != null)
              return activeTarget;
          }
        }
        return null;
      }
    }
   
    private void Documents_DocumentActivated(IDocument document) {
      if (FindReplaceHelper.InSearchProcess)
        return;
      this.ChangeActiveTarget();
      if(!FindReplaceHelper.ShowingNextTarget)
        UpdateProviders();
    }

    private void Documents_DocumentClosed(IDocument document) {
      // Only closing the last document rebuilds the places; other closes are followed by
      // activation events.
      if (ServiceManager.Documents.Count == 0)
        this.UpdateProviders();
    }

    private void Windows_WindowActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView) {
      Windows_WindowActivated(null);
    }

    private void Windows_WindowActivated(IWindow window) {
      if (FindReplaceHelper.InSearchProcess)
        return;
      this.ChangeActiveTarget();
      // Activating the find window itself keeps the current place list.
      if (Window != window && !FindReplaceHelper.ShowingNextTarget)
        UpdateProviders();
    }

    private void pnMain_VisibleChanged(object sender, EventArgs e) {
      // The first time the panel becomes visible, the stored options are applied and the buttons
      // set; later visibility changes do nothing.
      if (loaded) return;
      UpdateControls();
      UpdateButtons();
      loaded = true;
    }

    private void FindNext_Invoke(ICommand command, ref CommandStatus status, object instance) {
      // The command goes through the button's click handler, so it searches the same way as a
      // click.
      this.btnFind.PerformClick();
      status = CommandStatus.ResultSuccess;
    }

    private void FindNext_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = this.btnFind.Enabled;
      status = CommandStatus.ResultSuccess;
    }
    #endregion

    private void cbFind_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e) {
      // Picking an item from the history moves it to the top.
      this.MoveOnTopSelectedItem();
    }

    #region Register settings
    private void VisualStyleChanged(object sender, EventArgs e) {
      this.SetupVisualStyles();
    }

    private void SetupVisualStyles() {
      VisualStyle style = ServiceManager.VisualStyle.Style;
      // The check relies on the VisualStyle enum order: styles from VStudio2005 upward put the
      // panel 26 pixels down at full width. Changeable uses 25 pixels and a 1-pixel inset, and
      // other styles keep the designer layout.
      if (style >= VisualStyle.VStudio2005)
      {
        pnMain.Top = 26;
        pnMain.Left = 0;
        pnMain.Width = this.Width;
        pnMain.Height = this.Height - pnMain.Top;
      }
      else
        if (style == VisualStyle.Changeable) {
          pnMain.Top = 25;
          pnMain.Left = 1;
          pnMain.Width = this.Width - 2;
          pnMain.Height = this.Height - pnMain.Top - 1;
        }
    }
    #endregion
  }
}
