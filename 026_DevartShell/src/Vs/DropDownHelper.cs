using System;
using System.Collections;
using System.Drawing;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell.Repository;
using Devart.Shell.LanguageService;

namespace Devart.Shell.Vs
{
  using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
  /// <summary>
  /// Represents a dropdown helper.
  /// </summary>
  public class DropDownHelper : TypeAndMemberDropdownBars
  {
    /// <summary>
    /// Null when the buffer carries no ISource; every member that reads it then returns early or
    /// fails.
    /// </summary>
    private ICodeNavigationBarProvider navObject = null;
    private IVsTextView textView = null;
    private Microsoft.VisualStudio.Package.LanguageService langService = null;

    /// <summary>
    /// Initializes a new instance of the DropDownHelper class with the specifies IVsTextView and LanguageService.
    /// </summary>
    /// <param name="textView">The IVsTextView instance.</param>
    /// <param name="ls">The LanguageService instance.</param>
    public DropDownHelper(IVsTextView textView, Microsoft.VisualStudio.Package.LanguageService ls)
      : base(ls)
    {
      this.textView = textView;
      this.langService = ls;

      IVsTextLines textBuffer;
      textView.GetBuffer(out textBuffer);

      // The buffer is fetched a second time here, and only this copy is used to find the source.
      IVsTextLines pTxtLines = null;
      (textView).GetBuffer(out pTxtLines);
      ISource sources = VsHelper.GetUserData(pTxtLines, Constants.GuidSource) as ISource;
      if (sources != null)
        navObject = sources.CodeNavigationBarProvider;

      // Raised when the navigation data changes. The handler re-runs the caret logic so the
      // dropdown selection follows.
      if (navObject != null)
        navObject.SynchRequired += new EventHandler(navObject_SynchRequired);
    }

    public override int GetComboAttributes(int combo, out uint entries, out uint entryType, out IntPtr iList)
    {
      entries = 0;
      entryType = 0;
      iList = IntPtr.Zero;
      // With no provider, E_FAIL tells the host that the combo has nothing to show.
      if (navObject == null)
        return VSConstants.E_FAIL;

      entries = (uint)navObject.GetItems(combo).Count;
      // Each entry supplies text, an image index and font attributes. That is why the image list
      // handle must be returned below.
      entryType = (uint)(DROPDOWNENTRYTYPE.ENTRY_TEXT | DROPDOWNENTRYTYPE.ENTRY_IMAGE | DROPDOWNENTRYTYPE.ENTRY_ATTR);

      iList = navObject.ImageList.Handle;
      return VSConstants.S_OK;
    }

    public override int GetEntryAttributes(int combo, int entry, out uint fontAttrs)
    {
      fontAttrs = (uint)DROPDOWNFONTATTR.FONTATTR_PLAIN;

      DropDownMember member = GetMember(combo, entry);
      if (member != null)
      {
        fontAttrs = (uint)member.FontAttr;
      }
      return VSConstants.S_OK;
    }

    public override int GetEntryImage(int combo, int entry, out int imgIndex)
    {
      imgIndex = -1;
      DropDownMember member = GetMember(combo, entry);
      if (member != null)
        imgIndex = member.Glyph;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// For a specified dropdown bar and cell in the dropdown, returns the string that should go in that cell.
    /// </summary>
    /// <param name="combo">ID of the combo box.</param>
    /// <param name="entry">ID of an item in the combo box.</param>
    /// <param name="text">[out] Returns the text for the corresponding entry.</param>
    /// <returns>If the method succeeds, it returns S_OK. If it fails, it returns an error code.</returns>
    public override int GetEntryText(int combo, int entry, out string text)
    {
      text = null;
      DropDownMember member = GetMember(combo, entry);
      if (member != null)
      {
        text = member.Label;
      }
      return VSConstants.S_OK;
    }

    public override bool OnSynchronizeDropdowns(Microsoft.VisualStudio.Package.LanguageService languageService, IVsTextView textView,
      int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
    {
      if (this.navObject == null)
        return false;

      // Synchronize runs under a lock on the provider, so a concurrent refresh cannot change its
      // items partway through.
      lock (this.navObject)
      {
        this.navObject.Synchronize(new Point(col, line));
        FillList(0, dropDownTypes);
        FillList(1, dropDownMembers);
        // The base dropdown lists are filled here, and each selection is the provider's for the
        // caret, as the shell's own code editor takes it.
        selectedType = this.navObject.GetSelectedIndex(0);
        selectedMember = this.navObject.GetSelectedIndex(1);
      }
      return true;
    }

    public override int SetDropdownBar(IVsDropdownBar bar)
    {
      // A null bar means the dropdown is being torn down. The provider is disposed and every
      // reference is cleared, so later calls take the null path.
      if (bar == null && this.navObject != null)
      {
        this.navObject.Dispose();
        this.navObject = null;
        this.textView = null;
        this.langService = null;
      }

      return base.SetDropdownBar(bar);
    }

    /// <summary>
    /// Rebuilds the list from the provider. Point.Y maps to the line and Point.X to the column, so
    /// Start (3,10) becomes line 10, index 3.
    /// </summary>
    private void FillList(int combo, ArrayList list)
    {
      list.Clear();

      IDeclarationList declList = this.navObject.GetItems(combo);
      for (int i = 0; i < declList.Count; i++)
      {
        string text = this.navObject.FormatItemText(combo, declList[i]);
        int imageIndex = declList[i].ImageIndex;

        TextSpan ts = new TextSpan();
        ts.iStartLine = declList[i].Address.TextSpan.Start.Y;
        ts.iStartIndex = declList[i].Address.TextSpan.Start.X;
        ts.iEndLine = declList[i].Address.TextSpan.End.Y;
        ts.iEndIndex = declList[i].Address.TextSpan.End.X;

        list.Add(new DropDownMember(text, ts, imageIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN));
      }
    }

    void navObject_SynchRequired(object sender, EventArgs e)
    {
      // The event can be raised on any thread. It is posted back to the UI thread, and this same
      // handler runs again there.
      if (ServiceManager.SyncInvoke.InvokeRequired)
      {
        ServiceManager.SyncInvoke.BeginInvoke(new EventHandler(navObject_SynchRequired), new object[] { sender, e });
        return;
      }

      // After SetDropdownBar(null) both fields are null, so a late event does nothing.
      if (textView != null && langService != null)
      {
        int line, col;
        int hr = textView.GetCaretPos(out line, out col);
        if (hr == VSConstants.S_OK)
        {
          CodeWindowManager mgr = langService.GetCodeWindowManagerForView(textView);
          if (mgr != null)
            langService.OnCaretMoved(mgr, textView, line, col);
        }

      }
    }
  }
}
