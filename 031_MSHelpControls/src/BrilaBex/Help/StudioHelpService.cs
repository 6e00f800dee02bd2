/*
 * Provides product help through an MS Help 2 session, falling back to an HTML Help 1 .chm file.
 * The `helpType` field drives the choice. `HxSession` creates the session lazily and switches to
 * HtmlHelp when that fails. `ChmFileName` then reads the .chm path from the registry and switches
 * to Unspecified when none is usable. The table of contents, keyword index, F1 index and full-text
 * search objects are fetched lazily through the session. Registered Help commands either activate
 * Help 2 tool windows or open the .chm. Navigation goes through the web browser service, whose
 * load events keep the previous/next topic state that the navigation commands read.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

using MSHelpServices;

using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

using Devart.Common;


namespace BrilaBex.Help
{
  internal sealed class StudioHelpService: HelpServiceBase
  {
    #region Constants

    /// <summary>
    /// Name of the registry value, under the shell's registry root in HKLM, that holds the .chm
    /// path.
    /// </summary>
    public const string HelpFile = "HelpFile";
    /// <summary>
    /// `CreateHxSession` discards an otherwise working session unless both of these CLSIDs are
    /// registered under HKCR.
    /// </summary>
    private const string ContentsGuid = "{314111b8-a502-11d2-bbca-00c04f8ec294}";
    private const string IndexGuid = "{314111c6-a502-11d2-bbca-00c04f8ec294}";

    #endregion

    #region Fields

    Form helpParentForm;
    string chmFileName = "";
    /// <summary>
    /// Maps keywords to integer topic ids. `AddKeywordMap` fills it, and `GetId` reads it for HTML
    /// Help 1 F1 lookups.
    /// </summary>
    Hashtable keywordTable = new Hashtable();

    IHxSession hxSession;
    IHxHierarchy hxHierarchy;
    IHxIndex hxIndex;
    IHxIndex hxFIndex;
    IHxQuery hxQuery;

    IToolWindow contents;
    IToolWindow index;
    IToolWindow indexResults;
    IToolWindow search;
    IToolWindow searchResults;

    /// <summary>
    /// Ensures `DocumentLoadComplete` is subscribed at most once. It is set even when no browser
    /// service exists, so subscription is never retried.
    /// </summary>
    bool eventSigned = false;

    /// <summary>
    /// Non-null and non-empty means SyncContents is enabled. `UpdateSyncInfo` sets it, and a failed
    /// SyncContents clears it.
    /// </summary>
    object[] syncInfo;
    /// <summary>
    /// Hierarchy topic handles next to the current page. A value of 0 disables the matching
    /// Prev/Next command.
    /// </summary>
    int prevTopic;
    int nextTopic;

    /// <summary>
    /// Starts as HxHelp. It may become HtmlHelp when session creation fails, then Unspecified when
    /// no .chm is found. `ResetComObjects` also sets Unspecified.
    /// </summary>
    StudioHelpType helpType;

    #endregion

    #region Constructor & Destructor

    public StudioHelpService()
    {
      int token = Tracer.Enter("StudioHelpService");

      helpType = StudioHelpType.HxHelp;
      contents = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpContents);
      index = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpIndex);
      indexResults = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpIndexResults);
      search = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpSearch);
      searchResults = ServiceManager.Windows.FindToolWindow(ToolWindows.HelpSearchResults);

      Tracer.Leave(token);
    }

    #endregion

    #region Properties

    public StudioHelpType HelpType
    {
      get { return helpType; }
      set { helpType = value; }
    }

    public IHxSession HxSession
    {
      get
      {
        // Once creation fails, `helpType` is no longer HxHelp, so later calls return null here
        // without retrying.
        if (helpType != StudioHelpType.HxHelp)
          return null;

        if (hxSession == null)
        {
          string helpNamespace = ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.HelpNamespace);
          hxSession = CreateHxSession(helpNamespace);
          if (hxSession == null)
            helpType = StudioHelpType.HtmlHelp;
        }

        return hxSession;
      }
    }

    public IHxHierarchy HxHierarchy
    {
      get
      {
        if (helpType != StudioHelpType.HxHelp)
          return null;

        // Reaching `GetNavigationObject` goes through `HxSession`, so the first access to any of
        // these objects can create the session.
        if (hxHierarchy == null)
          hxHierarchy = (IHxHierarchy)GetNavigationObject("!DefaultToc");
        return hxHierarchy;
      }
    }

    public IHxIndex HxIndex
    {
      get
      {
        if (helpType != StudioHelpType.HxHelp)
          return null;

        if (hxIndex == null)
          hxIndex = (IHxIndex)GetNavigationObject("!DefaultKeywordIndex");
        return hxIndex;
      }
    }

    public IHxIndex HxFIndex
    {
      get
      {
        if (helpType != StudioHelpType.HxHelp)
          return null;

        if (hxFIndex == null)
          hxFIndex = (IHxIndex)GetNavigationObject("!DefaultContextWindowIndex");
        return hxFIndex;
      }
    }

    public IHxQuery HxQuery
    {
      get
      {
        if (helpType != StudioHelpType.HxHelp)
          return null;

        if (hxQuery == null)
          hxQuery = (IHxQuery)GetNavigationObject("!DefaultFullTextSearch");
        return hxQuery;
      }
    }

    internal bool IsAvailable
    {
      // Evaluation order matters: `HxSession` runs first and may flip `helpType` to HtmlHelp,
      // which is the only state in which `ChmFileName` tries the .chm fallback.
      get { return (HxSession != null) || (ChmFileName != ""); }
    }

    internal int HtmlHelpVersion
    {
      // Returns 2 only with a live Help 2 session. The Sync, Prev/Next and results commands are
      // visible only in that case.
      get { return (HxSession != null) ? 2 : 1; }
    }

    string HomeTopic
    {
      get
      {
        // Returns the URL of the table-of-contents root. Without Help 2 it uses the product's home
        // file, or about:blank when that is empty.
        if (HxHierarchy != null)
        {
          int root = HxHierarchy.GetRoot();
          return HxHierarchy.GetURL(root);
        }
        else
        {
          string res = ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.HelpHomeFile);
          if (String.IsNullOrEmpty(res))
            res = "about:blank";
          return res;
        }
      }
    }

    string ChmFileName
    {
      get
      {
        // Returns "" in every mode except HtmlHelp. A failed lookup sets Unspecified below, so the
        // registry is read at most once per HtmlHelp episode.
        if (helpType != StudioHelpType.HtmlHelp)
          return "";

        if (chmFileName == "")
        {
          Tracer.WriteInfoLine("Initializing Html Help 1.");

          // A missing key leaves the path empty. A configured path to a file that does not exist
          // is discarded; otherwise the parent form is created.
          RegistryKey userKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot);
          if (userKey != null)
            chmFileName = (string)userKey.GetValue(HelpFile, "");
          if (chmFileName != "" && !File.Exists(chmFileName))
            chmFileName = "";
          else
            CreateParentForm();

          helpType = (chmFileName == "") ? StudioHelpType.Unspecified : StudioHelpType.HtmlHelp;
          Tracer.WriteInfoLine("chmFileName == " + chmFileName);
        }

        return chmFileName;
      }
    }

    #endregion

    /// <summary>
    /// Drops cached navigation objects and releases the session. Because `helpType` becomes
    /// Unspecified, `HxSession` then returns null and `ChmFileName` returns "".
    /// </summary>
    internal void ResetComObjects()
    {
      hxHierarchy = null;
      hxIndex = null;
      hxFIndex = null;
      hxQuery = null;
      if (hxSession != null)
      {
        Marshal.ReleaseComObject(hxSession);
        hxSession = null;
      }

      helpType = StudioHelpType.Unspecified;
    }

    #region Command handlers

    /// <summary>
    /// Registers eight Help commands. Five of them (Sync, Prev, Next and the two results windows)
    /// also get update handlers that set Enabled and Visible.
    /// </summary>
    internal void RegisterCommandHandlers(ICommandTarget commandTarget)
    {
      commandTarget.RegisterCommandHandlers(
        "SyncContents", "Help",
        new CommandHandler(SyncContents_Invoke), new CommandHandler(SyncContents_Update));
      commandTarget.RegisterCommandHandlers(
        "PrevTopic", "Help",
        new CommandHandler(PrevTopic_Invoke), new CommandHandler(PrevTopic_Update));
      commandTarget.RegisterCommandHandlers(
        "NextTopic", "Help",
        new CommandHandler(NextTopic_Invoke), new CommandHandler(NextTopic_Update));
      commandTarget.RegisterCommandHandlers(
        "ShowContents", "Help",
        new CommandHandler(ShowContents_Invoke), null);
      commandTarget.RegisterCommandHandlers(
        "ShowIndex", "Help",
        new CommandHandler(ShowIndex_Invoke), null);
      commandTarget.RegisterCommandHandlers(
        "ShowIndexResults", "Help",
        new CommandHandler(ShowIndexResults_Invoke), new CommandHandler(ShowIndexResults_Update));
      commandTarget.RegisterCommandHandlers(
        "ShowSearch", "Help",
        new CommandHandler(ShowSearch_Invoke), null);
      commandTarget.RegisterCommandHandlers(
        "ShowSearchResults", "Help",
        new CommandHandler(ShowSearchResults_Invoke), new CommandHandler(ShowSearchResults_Update));
    }

    #endregion

    #region HxSession initialization

    IHxSession CreateHxSession(string helpNamespace)
    {
      int token = Tracer.Enter("CreateHxSession");

      IHxSession result = null;

      try
      {
        // A session is created only for a namespace that the Help 2 registry lists.
        if (GetNamespaceExists(helpNamespace))
        {
          HxSessionClass session = new HxSessionClass();
          result = session;
          Tracer.WriteInfoLine("HxSession instance created.");

          result.Initialize("ms-help://" + helpNamespace, 0);
          Tracer.WriteInfoLine("HxSession.Initialize");
        }
      }
      catch (Exception e)
      {
        // Any failure releases a partly built session and returns null, which makes `HxSession`
        // fall back to HtmlHelp.
        Tracer.WriteException(e);
        if (result != null)
        {
          Marshal.ReleaseComObject(result);
          result = null;
        }
      }

      if (result != null)
      {
        RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID\\" + ContentsGuid);
        try
        {
          if (key == null)
            result = null;
          else
          {
            key.Close();
            key = Registry.ClassesRoot.OpenSubKey("CLSID\\" + IndexGuid);
            if (key == null)
              result = null;
          }
        }
        finally
        {
          // Closes whichever of the two keys is still open, including when the second lookup
          // fails.
          if (key != null)
            key.Close();
        }
      }

      Tracer.Leave(token);
      return result;
    }

    bool GetNamespaceExists(string helpNamespace)
    {
      int token = Tracer.Enter("GetNamespaceExists");

      HxRegistryWalkerClass walker = new HxRegistryWalkerClass();
      bool result = false;
      try
      {
        // Namespace list items are 1-based, so the loop runs from 1 to `Count` inclusive.
        IHxRegNamespaceList nsList = walker.RegisteredNamespaceList(helpNamespace);
        IHxRegNamespace ns;
        for (int i = 1; i <= nsList.Count; i++)
        {
          ns = nsList.ItemAt(i);
          if (ns.Name == helpNamespace)
          {
            result = true;
            break;
          }
        }
      }
      finally
      {
        // The walker is released even if enumeration throws. The assert expects this to be its
        // last reference.
        int refCount = Marshal.ReleaseComObject(walker);
        Debug.Assert(refCount == 0, "refCount != 0", "Failed to release HxRegistryWalkerClass");
      }
      if (!result)
        Tracer.WriteInfoLine("Help namespace is not registered.");

      Tracer.Leave(token);
      return result;
    }

    object GetNavigationObject(string dataMoniker)
    {
      object result = null;
      if (HxSession != null)
      {
        int token = Tracer.Begin("Get " + dataMoniker);
        result = HxSession.GetNavigationObject(dataMoniker, "");
        Tracer.End(token);
      }
      return result;
    }

    #endregion

    #region HTML help functions

    void CreateParentForm()
    {
      helpParentForm = new Form();
      // The form uses the embedded "Chm.ico" icon and serves as owner window for HTML Help calls.
      helpParentForm.Icon = new Icon(GetType().Assembly.GetManifestResourceStream("Chm.ico"));
    }

    /// <summary>
    /// Opens the Help 2 contents window when a session exists and the window ends up visible,
    /// otherwise the .chm contents. If a session exists but the window stays hidden, `ChmFileName`
    /// is "" in HxHelp mode and the warning shows.
    /// </summary>
    void ShowContents()
    {
      if (!TryActivateToolWindow(contents))
        if (ChmFileName != "")
          System.Windows.Forms.Help.ShowHelp(helpParentForm, ChmFileName, HelpNavigator.TableOfContents);
        else
          ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    void ShowIndex()
    {
      if (!TryActivateToolWindow(index))
        if (ChmFileName != "")
          System.Windows.Forms.Help.ShowHelp(helpParentForm, ChmFileName, HelpNavigator.Index);
        else
          ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    void ShowSearch()
    {
      if (!TryActivateToolWindow(search))
        if (ChmFileName != "")
          System.Windows.Forms.Help.ShowHelp(helpParentForm, ChmFileName, HelpNavigator.Find, "");
        else
          ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    void ShowIndexResults()
    {
      TryActivateToolWindow(indexResults);
    }

    void ShowSearchResults()
    {
      TryActivateToolWindow(searchResults);
    }

    /// <summary>
    /// Clears only the results controls whose index or search object has already been created.
    /// </summary>
    void ResetResultWindows()
    {
      if (hxIndex != null)
        ((HelpIndexResultsControl)indexResults.HostedControl).UpdateIndexResults(null, -1, null);
      if (hxQuery != null)
        ((HelpSearchResultsControl)searchResults.HostedControl).UpdateSearchResults("", null);
    }

    /// <summary>
    /// Subscribes to browser load events before syncing, so pages reached later keep the Prev/Next
    /// state current.
    /// </summary>
    void Synchronize(string url)
    {
      SignWebBrowserEvents();

      if (HxHierarchy != null)
        ((HelpContentsControl)contents.HostedControl).Synchronize(url);
    }

    /// <summary>
    /// Returns true only when a session exists and the window is visible after `Activate`.
    /// </summary>
    bool TryActivateToolWindow(IToolWindow window)
    {
      bool result = false;
      if (HxSession != null)
      {
        window.Activate();
        result = window.Visible;
      }
      return result;
    }

    /// <summary>
    /// An unknown keyword yields `Constants.TopicNotFoundId`.
    /// </summary>
    int GetId(string keyword)
    {
      if (keywordTable.ContainsKey(keyword))
        return (int)keywordTable[keyword];
      else
        return Constants.TopicNotFoundId;
    }

    /// <summary>
    /// A one-element `syncInfo` only marks sync as available. If the hierarchy throws, the earlier
    /// prev/next values are kept.
    /// </summary>
    void UpdateSyncInfo(string url)
    {
      try
      {
        nextTopic = HxHierarchy.GetNextFromUrl(url);
        prevTopic = HxHierarchy.GetPrevFromUrl(url);
        syncInfo = new object[1];
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(this, e);
      }
    }

    void SignWebBrowserEvents()
    {
      if (!eventSigned)
      {
        IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
        if (service != null)
          service.DocumentLoadComplete += new EventHandler(webBrowser_DocumentLoadComplete);
        eventSigned = true;
      }
    }

    void webBrowser_DocumentLoadComplete(object sender, EventArgs e)
    {
      IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
      if (service == null)
        return;

      string url = service.Url;

      if (url != "" && url.Length > 8 && url.Substring(0, 8).ToLower() == "ms-help:")
        if (HxHierarchy != null)
          UpdateSyncInfo(service.Url);
    }

    #endregion

    #region Command handler implementations

    public override void AddKeywordMap(Hashtable table)
    {
      // A null table is ignored. `Hashtable.Add` throws on a key that is already mapped.
      if (table != null)
        foreach (DictionaryEntry de in table)
          keywordTable.Add(de.Key, de.Value);
    }

    public override void ShowHelpFromF1Keyword(string keyword)
    {
      int token = Tracer.Enter("StudioHelpService.ShowHelpFromF1Keyword");
      if (HxFIndex != null)
      {
        // An unknown keyword falls back to the "Devart.TopicNotFound" keyword. The first topic
        // (the list is 1-based) is shown.
        IHxTopicList topics = HxFIndex.GetTopicsFromString(keyword, 0);
        if (topics.Count == 0)
        {
          Tracer.WriteWarningLine(string.Format("Unknown help keyword {0}", keyword));
          topics = HxFIndex.GetTopicsFromString("Devart.TopicNotFound", 0);
        }
        if (topics.Count > 0)
          ShowHelpFromUrl(topics.ItemAt(1).URL);
      }
      else
        if (ChmFileName != "")
          UnsafeNativeMethods.HtmlHelp(new HandleRef(helpParentForm, helpParentForm.Handle), ChmFileName,
            0x000F, GetId(keyword));
        else
          ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
      Tracer.Leave(token);
    }

    public override void ShowHelpFromKeyword(string keyword)
    {
      if (HxIndex != null)
      {
        IHxTopicList topics = HxIndex.GetTopicsFromString(keyword, 0);
        // The results control is updated on every call, but the results window is activated only
        // when more than one topic matches.
        int slot = HxIndex.GetSlotFromString(keyword);
        ((HelpIndexResultsControl)indexResults.HostedControl).UpdateIndexResults(HxIndex, slot, topics);
        if (topics.Count > 1)
          indexResults.Activate();
      }
      else
        if (ChmFileName != "")
          System.Windows.Forms.Help.ShowHelp(helpParentForm, ChmFileName, HelpNavigator.Index, keyword);
        else
          ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    public override void ShowHelpFromUrl(string url)
    {
      IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
      // Subscribes before navigating, so this page's load can update the Prev/Next state. Without
      // a browser service the URL opens in a new window instead.
      SignWebBrowserEvents();
      if (service != null)
        service.Navigate(url);
      else // This option should be used only when no Web browser service is available.
        MiscUtils.OpenLinkNewWindow(url);
    }

    public override void Unload()
    {
      contents = null;
      index = null;
      indexResults = null;
      search = null;
      searchResults = null;

      // Tool windows are dropped first. After this, Help 2 and .chm help both report unavailable.
      ResetComObjects();

      GC.SuppressFinalize(this);
    }

    #endregion

    #region Command invokers

    void SyncContents_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;

      try
      {
        // The contents tree is synced to the browser's current page, then shown. Any exception
        // clears `syncInfo`, which disables this command.
        if (service != null)
          Synchronize(service.Url);
        ShowContents();
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(this, e);
        syncInfo = null;
      }
    }

    void SyncContents_Update(
      ICommand command, ref CommandStatus status, object instance)
    {
      command.Enabled = (syncInfo != null && syncInfo.Length != 0);
      command.Visible = HtmlHelpVersion >= 2;
    }

    void PrevTopic_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      // Uses the handle saved by the last `UpdateSyncInfo`. The update handler enables the command
      // only when it is nonzero.
      string url = HxHierarchy.GetURL(prevTopic);
      Synchronize(url);

      // Recomputes the neighbours from the new URL right away, so repeated presses keep stepping
      // even before the page load event runs.
      UpdateSyncInfo(url);

      IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;

      if (service != null)
        service.Navigate(url);
      else
        MiscUtils.OpenLinkNewWindow(url);
    }

    void PrevTopic_Update(
      ICommand command, ref CommandStatus status, object instance)
    {
      command.Enabled = (prevTopic != 0);
      command.Visible = HtmlHelpVersion >= 2;
    }

    void NextTopic_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      // Mirrors `PrevTopic_Invoke`, stepping forward through `nextTopic` instead.
      string url = HxHierarchy.GetURL(nextTopic);
      Synchronize(url);

      UpdateSyncInfo(url);

      IWebBrowserService service = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
      if (service != null)
        service.Navigate(url);
      else
        MiscUtils.OpenLinkNewWindow(url);
    }

    void NextTopic_Update(
      ICommand command, ref CommandStatus status, object instance)
    {
      command.Enabled = (nextTopic != 0);
      command.Visible = HtmlHelpVersion >= 2;
    }

    void ShowContents_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      ShowContents();
    }

    void ShowIndex_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      ShowIndex();
    }

    void ShowIndexResults_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      ShowIndexResults();
    }

    void ShowIndexResults_Update(
      ICommand command, ref CommandStatus status, object instance)
    {
      // Enabled when either a Help 2 session or a .chm file is available.
      command.Enabled = IsAvailable;
      command.Visible = HtmlHelpVersion >= 2;
    }

    void ShowSearch_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      ShowSearch();
    }

    void ShowSearchResults_Invoke(
      ICommand command, ref CommandStatus status, object instance)
    {
      ShowSearchResults();
    }

    void ShowSearchResults_Update(
      ICommand command, ref CommandStatus status, object instance)
    {
      command.Enabled = IsAvailable;
      command.Visible = HtmlHelpVersion >= 2;
    }

    #endregion
  }
}
