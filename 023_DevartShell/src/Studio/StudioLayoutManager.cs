/*
 * Saves and restores the studio's user-interface layout as one XML file: the toolbar arrangement,
 * plus two docking arrangements, one for the default layout and one for the debug layout. Each
 * docking arrangement is kept in memory as its own XML fragment in a static stream. Switching
 * layouts saves the live docking state into the stream of the layout being left and loads the
 * other one. SaveLayout writes a Config root holding the toolbars, then the default fragment, then
 * the debug fragment. LoadLayout reads them back in that same order, checks the format version and
 * application code, rebuilds both fragment streams and applies the default one. A shared counter
 * tells callers whether a load is in progress.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Collections;
using System.IO;

using System.Xml;

using DevExpress.XtraBars;

using Devart.Shell.Utils;
using Devart.Shell.Studio;

namespace Devart.Shell.Studio
{
    public class StudioLayoutManager
    {
        /// <summary>
        /// Per-window settings taken from the tool window objects before saving. They override what
        /// the docking content reports about its visibility and tabbing when the Content element is
        /// written.
        /// </summary>
        private class ContentAttributes
        {
            private WindowVisibility visibility;
            private bool forceTabbed;

            public ContentAttributes(WindowVisibility visibility, bool forceTabbed)
            {
                this.visibility = visibility;
                this.forceTabbed = forceTabbed;
            }

            public WindowVisibility Visibility
            {
                get {return visibility;}
            }

            public bool ForceTabbed
            {
                get {return forceTabbed;}
            }
        }
        
        #region Static Fields

        /// <summary>
        /// Written into every saved file. On load it must compare equal to the stored
        /// FormatVersion, or the whole file is rejected.
        /// </summary>
        private static string formatVersion;

        /// <summary>
        /// In-memory XML fragments for the default and debug docking arrangements. They are filled
        /// by a file load or by layout switches, refreshed on save, and each is rewound before it
        /// is read.
        /// </summary>
        private static Stream defaultLayout;
        private static Stream debugLayout;
        /// <summary>
        /// Layout the docking manager is showing now. The Layout setter updates it only after the
        /// arrangement has actually been switched.
        /// </summary>
        private static WindowsLayout currentLayout;

        /// <summary>
        /// Nesting counter rather than a flag. LoadLayoutFromStream raises it and
        /// LoadDockingConfigFromXml raises it again, so during a file load it reaches 2 and drops
        /// back to 0 only when both have finished.
        /// </summary>
        private static int loadingCount;
        /// <summary>
        /// Cached full path of Layout.xml. It is built on first use and then reused.
        /// </summary>
        private static string layoutFilePath;

        /// <summary>
        /// Converter for WindowVisibility values, created lazily. It is used with invariant strings
        /// so the saved names do not depend on the user's culture.
        /// </summary>
        private static TypeConverter windowVisibilityTypeConverter;

        /// <summary>
        /// Maps each WindowsLayout value to the XML element name of its docking fragment. The same
        /// names are used when writing, when cutting fragments out of the file and when checking a
        /// fragment's root on load.
        /// </summary>
        internal static Hashtable NodeNames;
        #endregion

        #region Static Constructor

        static StudioLayoutManager()
        {
            formatVersion = "2.6";
            windowVisibilityTypeConverter = null;

            // Only these two layouts have entries. A lookup for any other key returns null, and
            // the ToString calls below would then fail.
            NodeNames = new Hashtable();
            NodeNames.Add(WindowsLayout.Default, "DefaultDockingConfig");
            NodeNames.Add(WindowsLayout.Debug, "DebugDockingConfig");
        }
        #endregion

        #region Properties

        /// <summary>
        /// True while either load path is running, because both raise loadingCount on entry and
        /// lower it in a finally block.
        /// </summary>
        public static bool IsLoading
        {
            get { return loadingCount != 0; }
        }


        /// <summary>
        /// Setting the same value does nothing. Otherwise the docking arrangement is swapped first
        /// and currentLayout is updated last, so SetWindowLayout can still treat the old value as
        /// the layout being left.
        /// </summary>
        public static WindowsLayout Layout
        {
            get { return currentLayout; }
            set
            {
                if (value == currentLayout)
                    return;

                SetWindowLayout(value);
                currentLayout = value;
            }
        }

        /// <summary>
        /// Built once from the shell's config folder, so a folder change after the first call is
        /// not picked up.
        /// </summary>
        private static string LayoutFilePath
        {
            get
            {
                if (layoutFilePath == null)
                    layoutFilePath = Path.Combine(ServiceManager.Shell.ConfigFolder, "Layout.xml");

                return layoutFilePath;
            }
        }

        private static TypeConverter WindowVisibilityTypeConverter
        {
            get
            {
                if (windowVisibilityTypeConverter == null)
                    windowVisibilityTypeConverter = TypeDescriptor.GetConverter(typeof(WindowVisibility));

                return windowVisibilityTypeConverter;
            }
        }
        #endregion


        #region Docking

        /// <summary>
        /// Swaps docking arrangements. Before loading the target layout's fragment, it stores the
        /// live arrangement in the other layout's stream. It does not update currentLayout; the
        /// Layout setter does that after this returns.
        /// </summary>
        public static void SetWindowLayout(WindowsLayout layout)
        {
            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.Windows;
            Crownwood.DotNetMagic.Docking.DockingManager dockingManager = (Crownwood.DotNetMagic.Docking.DockingManager)windowService.DockingManager;
            windowService.BeginLayout();

            // The debug stream is created on demand, but the default stream is returned as it is.
            // The default stream only exists after a file load or a save.
            Stream debugStream = GetDebugStream();
            Stream defaultStream = GetDefaultStream();
            try
            {
                // Example: switching to Default means the live arrangement is the debug one. It is
                // written into debugStream under "DebugDockingConfig", then defaultStream is
                // applied. The else branch mirrors this.
                if (layout == WindowsLayout.Default)
                {
                    // The stream is truncated before writing so no bytes from a longer earlier
                    // fragment remain after the new one.
                    debugStream.SetLength(0);
                    SaveDockingConfigToStream(dockingManager, debugStream, NodeNames[WindowsLayout.Debug].ToString());
                    // setActiveWindow is false here, so a switch keeps the focus where it is and
                    // does not reactivate the saved active window.
                    LoadDockingConfigFromStream(dockingManager, defaultStream, false);
                }
                else
                {
                    defaultStream.SetLength(0);
                    SaveDockingConfigToStream(dockingManager, defaultStream, NodeNames[WindowsLayout.Default].ToString());
                    LoadDockingConfigFromStream(dockingManager, debugStream, false);
                }
            }
            finally
            {
                // EndLayout runs even when saving or loading throws, so it always pairs with the
                // BeginLayout above.
                windowService.EndLayout();
            }

        }

        /// <summary>
        /// Writes both docking fragments raw into the caller's writer, default first and debug
        /// second, because LoadLayoutFromStream cuts them out in that order. Only the current
        /// layout's fragment is refreshed from the live docking state. The other one is written as
        /// last stored.
        /// </summary>
        public static void SaveWindowLayoutsToXml(IToolWindow activeToolWindow, XmlWriter xmlOut)
        {
            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.GetService(typeof(IWindowService));
            Crownwood.DotNetMagic.Docking.DockingManager dockingManager = (Crownwood.DotNetMagic.Docking.DockingManager)windowService.DockingManager;
            // Both streams must exist before the unconditional reads below. A fragment that was
            // never captured is written as nothing.
            if (defaultLayout == null)
                defaultLayout = new MemoryStream();
            if (debugLayout == null)
                debugLayout = new MemoryStream();

            // Only this fragment records activeToolWindow as its ActiveContent. The other fragment
            // keeps whatever was stored when it was last captured.
            if (Layout == WindowsLayout.Default)
            {
                defaultLayout.SetLength(0);
                SaveDockingConfigToStream(dockingManager, defaultLayout, NodeNames[WindowsLayout.Default].ToString(), activeToolWindow);
            }
            else
            {
                debugLayout.SetLength(0);
                SaveDockingConfigToStream(dockingManager, debugLayout, NodeNames[WindowsLayout.Debug].ToString(), activeToolWindow);
            }

            StreamReader rdr = null;
            // Rewinding is required because ReadToEnd starts at the current position, and a stream
            // may have been left at its end by GetAnyStream.
            defaultLayout.Position = 0;
            rdr = new StreamReader(defaultLayout);

            xmlOut.WriteRaw(rdr.ReadToEnd());

            // The loader depends on this line break between the two fragments. It reads whitespace
            // as a node and steps over it with a single Read before cutting out the debug
            // fragment.
            xmlOut.WriteRaw(Environment.NewLine);

            debugLayout.Position = 0;
            rdr = new StreamReader(debugLayout);

            xmlOut.WriteRaw(rdr.ReadToEnd());
        }

        /// <summary>
        /// Applies a single docking fragment that the caller has already positioned the reader on,
        /// with active-window restoration enabled.
        /// </summary>
        internal static void LoadWindowLayoutsFromXml(XmlTextReader xmlIn)
        {
            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.GetService(typeof(IWindowService));
            Crownwood.DotNetMagic.Docking.DockingManager dockingManager = (Crownwood.DotNetMagic.Docking.DockingManager)windowService.DockingManager;
            LoadDockingConfigFromXml(dockingManager, xmlIn, true);
        }

        private static void SaveDockingConfigToStream(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, Stream stream, string nodeName)
        {
            SaveDockingConfigToStream(dockingManager, stream, nodeName, null);
        }
        
        /// <summary>
        /// Writes one docking fragment into the stream and rewinds the stream. Rewinding lets a
        /// caller load it or copy it out straight away.
        /// </summary>
        private static void SaveDockingConfigToStream(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, Stream stream, string nodeName, IToolWindow activeWindow)
        {
            XmlTextWriter xmlOut = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            xmlOut.Formatting = Formatting.Indented;
            SaveDockingConfigToXml(dockingManager, xmlOut, nodeName, activeWindow);
            xmlOut.Flush();

            stream.Flush();
            // Callers that truncate and then write rely on this rewind.
            // LoadDockingConfigFromStream also sets the position again itself.
            stream.Seek(0, SeekOrigin.Begin);
        }


        /// <summary>
        /// Writes one fragment named nodeName. It has an ActiveContent attribute and a Content
        /// element for each docking content, with the contents written in reverse collection order.
        /// </summary>
        private static void SaveDockingConfigToXml(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, XmlTextWriter xmlOut, string nodeName, IToolWindow activeWindow)
        {
            xmlOut.WriteRaw(String.Empty);  // 'Declaration needed for standalone-fragments' recommendation of .net help
            xmlOut.WriteStartElement(nodeName);

            // With no active window the attribute is written as an empty string. The loader treats
            // that as "activate nothing".
            string activeContent = "";
            if (activeWindow != null)
                activeContent = ((IStudioToolWindow)activeWindow).UniqueName;

            // Only windows with a non-Auto visibility or a force-tabbed flag get an entry. For
            // every other content the lookup below returns null, and SaveContentToXml then uses
            // the live docking values.
            Hashtable contentsAttributes = new Hashtable();
            foreach (object obj in ServiceManager.Windows)
            {
                StudioToolWindow window = obj as StudioToolWindow;
                if (window != null)
                    if (window.Visibility != WindowVisibility.Auto || window.ForceTabbedOnLoad)
                        contentsAttributes[window.Content.UniqueName] = new ContentAttributes(window.Visibility, window.ForceTabbedOnLoad);
            }

            xmlOut.WriteAttributeString("ActiveContent", activeContent);
            dockingManager.Container.SuspendLayout();

            Crownwood.DotNetMagic.Docking.ContentCollection mains = new Crownwood.DotNetMagic.Docking.ContentCollection();
            // The loop walks a copy, so it works on a fixed snapshot of the contents while each
            // content records its restore state.
            Crownwood.DotNetMagic.Docking.ContentCollection copyContents = dockingManager.Contents.Copy();

            // Visible-change events are held back while RecordRestore runs, then released
            // afterwards. The increment and decrement must stay paired.
            dockingManager.SurpressVisibleEvents++;

            int count = copyContents.Count;
			// Saved in reverse because the loader inserts each entry at index 0. Example: contents
			// A, B, C are written as C, B, A. Loading then builds C, then B C, then A B C, which
			// is the original order.
			for(int index = count - 1; index >= 0; index--)
            {
                Crownwood.DotNetMagic.Docking.Content con = copyContents[index];

                xmlOut.Flush();
                con.RecordRestore();
                SaveContentToXml(con, xmlOut, contentsAttributes[con.UniqueName] as ContentAttributes);
            }
            
            dockingManager.SurpressVisibleEvents--;
            dockingManager.Container.ResumeLayout();

            xmlOut.WriteEndElement();   // DockingConfig
        }

        /// <summary>
        /// Writes one Content element. It holds the flat attributes, then four restore children in
        /// a fixed order (Default, AutoHide, Docking, Floating), which LoadContentFromXml reads
        /// back in that order.
        /// </summary>
        private static void SaveContentToXml(Crownwood.DotNetMagic.Docking.Content content, XmlTextWriter xmlOut, ContentAttributes attributes)
        {
            xmlOut.WriteStartElement("Content");
            xmlOut.WriteAttributeString("Name", content.Title);
            bool contentVisible = content.Visible;
            bool contentTabbedVisible = content.TabbedVisible;

            // A forced visibility replaces the live state. Always gives Visible and TabbedVisible
            // true; any other non-Auto value gives both false.
            if (attributes != null && attributes.Visibility != WindowVisibility.Auto)
            {
                contentVisible = attributes.Visibility == WindowVisibility.Always;
                contentTabbedVisible = contentVisible;
            }

            // The stored Visibility is the content's integer cast to WindowVisibility. It is
            // written as an invariant name, and the loader converts it back only when present.
            xmlOut.WriteAttributeString("Visibility", WindowVisibilityTypeConverter.ConvertToInvariantString((WindowVisibility)content.Visibility));
            xmlOut.WriteAttributeString("Visible", contentVisible.ToString());
            xmlOut.WriteAttributeString("Docked", content.Docked.ToString());
            xmlOut.WriteAttributeString("AutoHidden", content.AutoHidden.ToString());
            xmlOut.WriteAttributeString("CaptionBar", content.CaptionBar.ToString());
            xmlOut.WriteAttributeString("CloseButton", content.CloseButton.ToString());
            xmlOut.WriteAttributeString("DisplaySize", Crownwood.DotNetMagic.Common.ConversionHelper.SizeToString(content.DisplaySize));
            xmlOut.WriteAttributeString("DisplayLocation", Crownwood.DotNetMagic.Common.ConversionHelper.PointToString(content.DisplayLocation));
            xmlOut.WriteAttributeString("AutoHideSize", Crownwood.DotNetMagic.Common.ConversionHelper.SizeToString(content.AutoHideSize));
            xmlOut.WriteAttributeString("FloatingSize", Crownwood.DotNetMagic.Common.ConversionHelper.SizeToString(content.FloatingSize));
            xmlOut.WriteAttributeString("FullTitle", content.FullTitle);
            xmlOut.WriteAttributeString("Office2003BackColor", content.Office2003BackColor.ToString());
            xmlOut.WriteAttributeString("UniqueName", content.UniqueName);
            // This reads as (attributes present and ForceTabbed) or content.Tabbed. A force-tabbed
            // window is saved as tabbed even when it is not tabbed now.
            xmlOut.WriteAttributeString("Tabbed", (attributes != null && attributes.ForceTabbed || content.Tabbed).ToString());
            xmlOut.WriteAttributeString("TabbedVisible", contentTabbedVisible.ToString());
            xmlOut.Flush();

            // The loader reads these four elements positionally, so their order must match the
            // four LoadRestoreFromXml calls in LoadContentFromXml.
            xmlOut.WriteStartElement("DefaultRestore");
            SaveRestoreToXml(content.DefaultRestore, xmlOut);
            xmlOut.WriteEndElement();

            xmlOut.WriteStartElement("AutoHideRestore");
            SaveRestoreToXml(content.AutoHideRestore, xmlOut);
            xmlOut.WriteEndElement();
            
            xmlOut.WriteStartElement("DockingRestore");
            SaveRestoreToXml(content.DockingRestore, xmlOut);
            xmlOut.WriteEndElement();
            
            xmlOut.WriteStartElement("FloatingRestore");
            SaveRestoreToXml(content.FloatingRestore, xmlOut);
            xmlOut.WriteEndElement();
            
            xmlOut.WriteEndElement();   // Content
        }

        /// <summary>
        /// Writes a restore chain recursively. Each level has a Type attribute, the restore's own
        /// data and a Child element. A Child either carries the next level's Type and data or is
        /// marked Type="null" to end the chain.
        /// </summary>
        private static void SaveRestoreToXml(Crownwood.DotNetMagic.Docking.Restore restore, XmlTextWriter xmlOut)
        {
            xmlOut.WriteAttributeString("Type", GetRestoreName(restore));

            // Let restore object persist its own details to Xml
            restore.SaveInternalToXml(xmlOut);

            // The Child element is always written, even at the end of the chain.
            // LoadRestoreFromXml requires a Child node after each restore's data.
            xmlOut.WriteStartElement("Child");
            if (restore.Child == null)
                xmlOut.WriteAttributeString("Type", "null");
            else
                SaveRestoreToXml(restore.Child, xmlOut);
            
            xmlOut.WriteEndElement();   // Child
        }

        /// <summary>
        /// Maps a restore instance to the type name that GetRestoreByName recognises. The tests run
        /// in order and the first one that matches wins. An instance that matches none is saved as
        /// "Restore".
        /// </summary>
        private static string GetRestoreName(Crownwood.DotNetMagic.Docking.Restore restore)
        {
            string restoreName = "Restore";

            if (restore is Crownwood.DotNetMagic.Docking.RestoreAutoHideAffinity)
                restoreName = "RestoreAutoHideAffinity";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreAutoHideState)
                restoreName = "RestoreAutoHideState";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreContentDockingAffinity)
                restoreName = "RestoreContentDockingAffinity";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreContentFloatingAffinity)
                restoreName = "RestoreContentFloatingAffinity";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreZoneAffinity)
                restoreName = "RestoreZoneAffinity";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreWindowContent)
                restoreName = "RestoreWindowContent";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreContentState)
                restoreName = "RestoreContentState";
            else if (restore is Crownwood.DotNetMagic.Docking.RestoreContent)
                restoreName = "RestoreContent";

            return restoreName;
        }

        #endregion

        #region ToolBars

        /// <summary>
        /// Writes the ToolbarConfig element: an Options element first, then each top-docked bar in
        /// row and column order, then every other non-status bar not yet written. No bar is written
        /// twice.
        /// </summary>
        internal static void SaveToolBarsToXml(XmlTextWriter xmlOut)
        {
            BarManager barManager = (BarManager)((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager;

            xmlOut.WriteStartElement("ToolbarConfig");

            // Options must be the first child. The loader only reads it in that position, and its
            // presence also switches the loader into reading a new node on each pass.
            xmlOut.WriteStartElement("Options");
            xmlOut.WriteAttributeString("MenuAnimationType", barManager.MenuAnimationType.ToString());
            xmlOut.WriteAttributeString("ShowFullMenus", barManager.ShowFullMenus.ToString());
            xmlOut.WriteAttributeString("ShowFullMenusAfterDelay", barManager.ShowFullMenusAfterDelay.ToString());
            xmlOut.WriteAttributeString("LargeIcons", barManager.LargeIcons.ToString());
            xmlOut.WriteAttributeString("ShowScreenTipsInToolbars", barManager.ShowScreenTipsInToolbars.ToString());
            xmlOut.WriteAttributeString("ShowShortcutInScreenTips", barManager.ShowShortcutInScreenTips.ToString());
            xmlOut.WriteEndElement();   // Options

            Bar toolBar;
            ArrayList savedBars = new ArrayList();
            // Bars on the top dock are written in the order they sit on screen, row by row and
            // left to right within a row.
            BarDockControl topBarDockControl = barManager.DockControls[BarDockStyle.Top];
            for (int r = 0; r < topBarDockControl.Rows.Count; r++)
            {
                DevExpress.XtraBars.Helpers.Docking.DockRow dockRow = topBarDockControl.Rows[r];
                for (int c = 0; c < dockRow.Count; c++)
                {
                    // A dock row can hold items that are not Bar objects. Those are skipped.
                    toolBar = dockRow[c].Dockable as Bar;
                    if (toolBar != null)
                    {
                        SaveToolBarToXml(toolBar, xmlOut);
                        savedBars.Add(toolBar);
                    }
                }
            }

            // This picks up bars docked elsewhere, floating or hidden. The savedBars check stops
            // the top-docked bars from being written again.
            for (int i = 0; i < barManager.Bars.Count; i++)
            {
                toolBar = barManager.Bars[i];
                if (!toolBar.IsStatusBar)
                    if (!savedBars.Contains(toolBar))
                        SaveToolBarToXml(toolBar, xmlOut);
            }

            xmlOut.WriteEndElement();   // ToolbarConfig
        }

        /// <summary>
        /// Public-facing load of a ToolbarConfig element. It uses createToolBars false, so a saved
        /// bar with no matching name in the bar manager is skipped and not created.
        /// </summary>
        internal static void LoadToolBarsFromXml(XmlTextReader xmlIn)
        {
            BarManager barManager = (BarManager)((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager;
            LoadToolBarsFromXml(barManager, xmlIn, false);
        }
        #endregion

        #region Save/Load All Layouts

        /// <summary>
        /// Writes the whole layout file. The root Config element holds the format version, an
        /// optional app code, a timestamp, the toolbars, then both docking fragments. Errors while
        /// writing are traced, not thrown, and the writer is always closed.
        /// </summary>
        public static void SaveLayout(int appCode, IToolWindow activeToolWindow)
        {
            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.GetService(typeof(IWindowService));
            // The window service gets a chance to update its state before anything is captured.
            windowService.PrepareToSave();

            XmlTextWriter xmlOut = null;

            try
            {
                // A read-only layout file is made writable so the XmlTextWriter below can
                // overwrite it. Any failure here is only traced, and the save goes ahead anyway.
                if (File.Exists(LayoutFilePath) && (File.GetAttributes(LayoutFilePath) & FileAttributes.ReadOnly) != 0)
                    File.SetAttributes(LayoutFilePath, FileAttributes.Normal);
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
            }

            try
            {
                xmlOut = new XmlTextWriter(LayoutFilePath, System.Text.Encoding.UTF8);
                xmlOut.Formatting = Formatting.Indented;

                xmlOut.WriteStartDocument();
                xmlOut.WriteComment(" Devart (www.devart.example), the User Interface Config File ");
                xmlOut.WriteComment(" Modifying this generated file will probably render it invalid ");

                xmlOut.WriteStartElement("Config");
                xmlOut.WriteAttributeString("FormatVersion", formatVersion);
                // -1 means "no application code". The attribute is then left out, and the loader
                // accepts the file for any code.
                if (appCode != -1)
                    xmlOut.WriteAttributeString("AppCode", appCode.ToString());

                // The timestamp uses local time and the current culture. It is never read back
                // during load.
                xmlOut.WriteAttributeString("SavedAt", DateTime.Now.ToString());
                // The order here fixes the file's shape: ToolbarConfig must be the first child of
                // Config, followed by the default and then the debug docking fragment.
                SaveToolBarsToXml(xmlOut);
                SaveWindowLayoutsToXml(activeToolWindow, xmlOut);
                xmlOut.WriteEndElement();   // Config

                xmlOut.WriteEndDocument();
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
            }
            finally
            {
                if (xmlOut != null)
                    xmlOut.Close();
            }
        }

        /// <summary>
        /// Applies a layout stored as a manifest resource. It returns false only when the arguments
        /// are missing or the resource is not found; after a successful lookup it returns true
        /// whatever the load achieved.
        /// </summary>
        public static bool LoadLayout(System.Reflection.Assembly resourceAssembly, string resourceName)
        {
            if (resourceAssembly == null || string.IsNullOrEmpty(resourceName))
                return false;

            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.Windows;
            windowService.BeginLayout();
            try
            {
                // This return inside try still reaches the finally block, so EndLayout stays
                // paired with BeginLayout.
                Stream res = resourceAssembly.GetManifestResourceStream(resourceName);
                if (res == null)
                    return false;
                // Tabbed windows are removed before the resource layout is applied.
                windowService.RemoveTabbedWindows();
                // No bar manager is passed, so toolbars are skipped. Active-window restoration is
                // off, and the app code -1 disables the application check.
                LoadLayoutFromStream((Crownwood.DotNetMagic.Docking.DockingManager)windowService.DockingManager, null, res, false, -1);
                res.Close();

                // The resource load always applies the default fragment. If the studio is in debug
                // mode, SetWindowLayout then stores that default arrangement back into the default
                // stream and switches to the debug fragment that was just read.
                if (currentLayout == WindowsLayout.Debug)
                    SetWindowLayout(currentLayout);
            }
            finally
            {
                windowService.EndLayout();
            }
            return true;
        }

        /// <summary>
        /// Loads Layout.xml for the given application code. It returns false when the file is
        /// missing or the load did not get through every step. Tabbed windows are restored only on
        /// full success.
        /// </summary>
        public static bool LoadLayout(int appCode)
        {
            if (!File.Exists(LayoutFilePath))
                return false;

            IStudioWindowService windowService = (IStudioWindowService)ServiceManager.GetService(typeof(IWindowService));
            Crownwood.DotNetMagic.Docking.DockingManager dockingManager = (Crownwood.DotNetMagic.Docking.DockingManager)windowService.DockingManager;
            BarManager barManager = (BarManager)((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager;

            int percent = -1;
            FileStream stream = null;
            try
            {
                // The file is opened with FileShare.Read, so other readers may have it open at the
                // same time.
                stream = new FileStream(LayoutFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                percent = LoadLayoutFromStream(dockingManager, barManager, stream, true, appCode);
            }
            catch (Exception e)
            {
                ServiceManager.TraceException(null, e);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            // LoadLayoutFromStream adds one point per finished step. A full load with a bar
            // manager scores 1+1+1+1+1 = 5. If applying the docking fragment throws, the score
            // stops at 4 and this returns false. A version or app-code mismatch leaves it at 0.
            if (percent < 5)
                return false;

            // restore tabbed windows
            windowService.RestoreTabbedWindows();
            return true;
        }

        /// <summary>
        /// Parses the layout file in document order: it checks the root, applies or skips toolbars,
        /// cuts out the default and debug fragments into fresh streams, then applies the default
        /// one. Exceptions are traced, not thrown. The returned count shows how many steps
        /// finished.
        /// </summary>
        private static int LoadLayoutFromStream(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, BarManager barManager, Stream stream, bool setActiveWindow, int appCode)
        {
            int percent = 0;
            // This marks IsLoading for the whole parse. The decrement in finally keeps the counter
            // balanced even when parsing throws.
            loadingCount++;
            try
            {
                XmlTextReader xmlIn = new XmlTextReader(stream);
                // With no resolver, the reader does not fetch external entities or DTDs that the
                // file refers to.
                xmlIn.XmlResolver = null;
                xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                xmlIn.MoveToContent();

                // Any other root, including an empty or non-XML file, ends the load here with
                // percent still 0.
                if (xmlIn.Name != "Config")
                    throw new ArgumentException("First Root element must be 'Config'");

                string layoutFormatVersion = xmlIn.GetAttribute("FormatVersion");
                // The versions must compare equal. A missing FormatVersion attribute is null,
                // which compares lower and so is reported as the old format.
                int compare = String.Compare(layoutFormatVersion, formatVersion);
                if (compare < 0) throw new Exception("Layout was saved in the old format. Default configuration was loaded now.");
                if (compare > 0) throw new Exception("Layout was saved in the new format. Default configuration was loaded now.");

                // The application check only applies when a code is given. A file without an
                // AppCode attribute, or with an empty one, is accepted; a different code is
                // rejected.
                if (appCode != -1)
                {
                    string appCodeString = xmlIn.GetAttribute("AppCode");
                    if (!string.IsNullOrEmpty(appCodeString) && appCodeString != appCode.ToString())
                        throw new Exception("The layout stream was saved for another application.");
                }

                // This moves from Config onto its first child, which must be ToolbarConfig for the
                // toolbar loader.
                xmlIn.Read();
                percent += 1;

                // When no bar manager is supplied (the resource load), the toolbar section and an
                // optional Contexts section are skipped. Two points are added instead of one, so
                // that path can reach 6.
                if (barManager != null && layoutFormatVersion == formatVersion)
                {
                    LoadToolBarsFromXml(barManager, xmlIn, true);
                    percent += 1;
                }
                else
                {
                    if (xmlIn.Name == "ToolbarConfig")
                    {
                        // Skip moves past the whole element, leaving the reader on the next
                        // sibling.
                        xmlIn.Skip();
                    }
                    percent += 1;

                    if (xmlIn.Name == "Contexts")
                    {
                        xmlIn.Skip();
                    }
                    percent += 1;
                }

                // From here whitespace is reported as nodes. ReadOuterXml then keeps each
                // fragment's layout, and the line break written between the two fragments becomes
                // the node that the Read after the default fragment steps over.
                xmlIn.WhitespaceHandling = WhitespaceHandling.All;

                // If the reader is already on the Config end tag, the file holds no docking
                // fragments. The existing streams are then kept as they are.
                if (xmlIn.Name != "Config" || xmlIn.NodeType != XmlNodeType.EndElement)
                {
                    if (defaultLayout != null)
                        defaultLayout.Close();
                    // The old stream is closed before it is replaced. GetDefaultStream reads the
                    // whole fragment element and leaves the reader on the node after it.
                    defaultLayout = GetDefaultStream(xmlIn, stream);
                    xmlIn.Read();
                }
                percent += 1;

                // The same end-tag check lets a file contain a default fragment without a debug
                // fragment.
                if (xmlIn.Name != "Config" || xmlIn.NodeType != XmlNodeType.EndElement)
                {
                    if (debugLayout != null)
                        debugLayout.Close();
                    debugLayout = GetDebugStream(xmlIn, stream);
                }
                percent += 1;

                xmlIn.Close();

                // Only the default fragment is applied. The debug fragment is applied later, if
                // ever, by SetWindowLayout.
                LoadDockingConfigFromStream(dockingManager, defaultLayout, setActiveWindow);

                percent += 1;
            }
            catch (Exception e)
            {
                ServiceManager.TraceException(null, e);
            }
            finally
            {
                loadingCount--;
            }

            // The count is returned even when an exception cut the parse short. The caller
            // compares it against the full step count.
            return percent;
        }
        #endregion
        
        #region Docking
        /// <summary>
        /// Rewinds the fragment stream and applies it through LoadDockingConfigFromXml. Whitespace
        /// is ignored so that only element nodes are visited.
        /// </summary>
        private static void LoadDockingConfigFromStream(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, Stream stream, bool setActiveWindow)
        {
            stream.Flush();
            // Streams filled by GetAnyStream or by ReadToEnd are left at their end, so this rewind
            // is needed before parsing.
            stream.Position = 0;
            XmlTextReader xmlIn = new XmlTextReader(stream);
            xmlIn.XmlResolver = null;
            xmlIn.WhitespaceHandling = WhitespaceHandling.None;
            LoadDockingConfigFromXml(dockingManager, xmlIn, setActiveWindow);
        }

        /// <summary>
        /// Copies the element the reader is on, including its tags and everything inside, into a
        /// new UTF-8 memory stream. It throws when the reader is on any other element. The returned
        /// stream is left positioned at its end.
        /// </summary>
        private static Stream GetAnyStream(XmlReader xmlIn, Stream stream, string elementName)
        {
            if (xmlIn.Name != elementName)
                throw new ArgumentException("The node must be " + elementName);

            MemoryStream anyStream = new MemoryStream();

            // ReadOuterXml also advances the reader past the element's end tag, which is what lets
            // the caller move on to the next fragment.
            string xmlString = xmlIn.ReadOuterXml();

            // The writer is flushed but not disposed. Disposing it would also close the memory
            // stream being returned.
            TextWriter writer = new StreamWriter(anyStream, System.Text.Encoding.UTF8);
            writer.Write( xmlString );
            writer.Flush();

            return anyStream;
        }

        private static Stream GetDefaultStream(XmlReader xmlIn, Stream stream)
        {
            return GetAnyStream(xmlIn, stream, NodeNames[WindowsLayout.Default].ToString());
        }

        private static Stream GetDebugStream(XmlReader xmlIn, Stream stream)
        {
            return GetAnyStream(xmlIn, stream, NodeNames[WindowsLayout.Debug].ToString());
        }


        /// <summary>
        /// This returns null until a load or a save has created the default stream.
        /// </summary>
        private static Stream GetDefaultStream()
        {
            return defaultLayout;
        }

        /// <summary>
        /// Unlike the default stream, the debug stream is created empty on first request. That
        /// gives SetWindowLayout a stream to save into even before any debug fragment exists.
        /// </summary>
        private static Stream GetDebugStream()
        {
            if (debugLayout == null)
                debugLayout = new MemoryStream();
            return debugLayout;
        }


        /// <summary>
        /// Applies one docking fragment to the live docking manager. It parses the saved Content
        /// entries, hides every content, copies the saved state onto the matching live contents,
        /// shows those saved as visible, and optionally reactivates the saved active window.
        /// </summary>
        private static void LoadDockingConfigFromXml(Crownwood.DotNetMagic.Docking.DockingManager dockingManager, XmlTextReader xmlIn, bool setActiveWindow)
        {
            // This nests inside any outer load, so IsLoading stays true until this finally block
            // runs as well.
            loadingCount++;
            try
            {
                xmlIn.MoveToContent();

                // An empty fragment element means nothing was saved. The method returns, leaving
                // the current arrangement untouched.
                if (xmlIn.IsEmptyElement)
                    return;

                // Both fragment names are accepted, so either stream can be applied to the live
                // layout.
                if (xmlIn.Name != NodeNames[WindowsLayout.Default].ToString() && xmlIn.Name != NodeNames[WindowsLayout.Debug].ToString())
                    throw new ArgumentException("'DockingConfig' expected. Got " + xmlIn.Name);

                // The attribute is read now, while the reader is still on the fragment element,
                // because reading the children moves the reader away from it.
                string activeContentName = xmlIn.GetAttribute("ActiveContent");

                Crownwood.DotNetMagic.Docking.ContentCollection contents = new Crownwood.DotNetMagic.Docking.ContentCollection();
                if (!xmlIn.IsEmptyElement)
                {
                    if (!xmlIn.Read())
                        throw new ArgumentException("An element was expected but could not be read in");

                    // Each LoadContentFromXml call leaves the reader on the node after its Content
                    // element. The loop stops at the first node that is not a Content element,
                    // such as the fragment's end tag.
                    do
                    {
                        if (xmlIn.NodeType == XmlNodeType.EndElement && xmlIn.Name == "DockingConfig")
                        {
                            break;
                        }
                        else if (xmlIn.Name == "Content")
                        {
                            Crownwood.DotNetMagic.Docking.Content contentToLoad = new Crownwood.DotNetMagic.Docking.Content(dockingManager);
                            LoadContentFromXml(contentToLoad, xmlIn);

                            // When the docking manager does not allow floating, content saved as
                            // floating is forced back to docked.
                            if (!dockingManager.AllowFloating)
                            {
                                if (!contentToLoad.Docked)
                                    contentToLoad.Docked = true;
                            }
                            // Inserting at the front undoes the reverse order used when saving,
                            // which restores the original content order.
                            contents.Insert(0, contentToLoad);
                        }
                        else
                        {
                            break;
                        }
                    }
                    while (!xmlIn.EOF);
                }

                // This consumes the fragment's end tag unless the reader is already at the end of
                // the stream.
                if (!xmlIn.EOF)
                    xmlIn.ReadEndElement();

                dockingManager.Container.SuspendLayout();

                dockingManager.SurpressVisibleEvents++;
                // Everything is hidden first. Any content with no saved entry, or saved as not
                // visible, stays hidden after the loop.
                dockingManager.HideAllContents();
                foreach (Crownwood.DotNetMagic.Docking.Content contentLoaded in contents)
                {
                    Crownwood.DotNetMagic.Docking.Content content = null;

                    // Saved entries are matched by UniqueName when they have one, and by title
                    // otherwise. Entries with no live match are ignored, and new contents are
                    // never created.
                    if (contentLoaded.UniqueName != null && contentLoaded.UniqueName.Length > 0)
                    {
                        content = dockingManager.Contents.FindUniqueName(contentLoaded.UniqueName);
                    }
                    else
                    {
                        content = dockingManager.Contents[contentLoaded.Title];
                    }

                    if (content != null)
                    {

                        // Copy new properties into our contents
                        content.Docked = contentLoaded.Docked;
                        content.AutoHidden = contentLoaded.AutoHidden;
                        content.CaptionBar = contentLoaded.CaptionBar;
                        content.CloseButton = contentLoaded.CloseButton;
                        content.DisplaySize = contentLoaded.DisplaySize;
                        content.DisplayLocation = contentLoaded.DisplayLocation;
                        content.AutoHideSize = contentLoaded.AutoHideSize;
                        content.FloatingSize = contentLoaded.FloatingSize;
                        // The restore objects parsed from the file are handed over to the live
                        // content. ReconnectRestore below links them to the live state.
                        content.DefaultRestore = contentLoaded.DefaultRestore;
                        content.AutoHideRestore = contentLoaded.AutoHideRestore;
                        content.DockingRestore = contentLoaded.DockingRestore;
                        content.FloatingRestore = contentLoaded.FloatingRestore;
                        content.Tabbed = contentLoaded.Tabbed;
                        content.Visibility = contentLoaded.Visibility;

                        // A tool window whose Visibility is Never is kept out of the tabbed area,
                        // whatever the file says.
                        if (((IToolWindow)content.Tag).Visibility == WindowVisibility.Never)
                            content.TabbedVisible = false;
                        else
                            content.TabbedVisible = contentLoaded.TabbedVisible;

                        // Setup reference to restore states
                        content.ReconnectRestore();

                        // Are we visible?
                        if (contentLoaded.Visible)
                        {
                            // A content saved as visible is shown only if its tool window does not
                            // have Visibility Never.
                            if (((IToolWindow)content.Tag).Visibility != WindowVisibility.Never)
                                dockingManager.ShowContent(content);
                        }
                    }
                }

                dockingManager.Container.ResumeLayout();

                dockingManager.SurpressVisibleEvents--;

                // Each of the four auto-hide panels is redrawn once layout resumes, so the changed
                // auto-hide contents appear.
                dockingManager.AutoHidePanelForState(Crownwood.DotNetMagic.Docking.State.DockLeft).Invalidate();
                dockingManager.AutoHidePanelForState(Crownwood.DotNetMagic.Docking.State.DockRight).Invalidate();
                dockingManager.AutoHidePanelForState(Crownwood.DotNetMagic.Docking.State.DockTop).Invalidate();
                dockingManager.AutoHidePanelForState(Crownwood.DotNetMagic.Docking.State.DockBottom).Invalidate();

                IStudioWindowService windowService = (IStudioWindowService)ServiceManager.Windows;

                bool activeWindowFound = false;
                // Only the file load asks for this. Layout switches and resource loads leave the
                // active window and the property browser alone.
                if (setActiveWindow)
                {
                    if (activeContentName != null && activeContentName != "")
                    {
                        for (int i = 0; i < windowService.Count; i++)
                        {
                            IStudioToolWindow window = windowService[i] as IStudioToolWindow;
                            if (window == null || window.UniqueName != activeContentName)
                                continue;

                            // Before the property browser window is activated, its selection is
                            // cleared.
                            if (window.Id == ToolWindows.PropertyBrowser)
                            {
                                IPropertyBrowserService propertyBrowser = ServiceManager.TryGetService<IPropertyBrowserService>();
                                if (propertyBrowser != null)
                                    propertyBrowser.ClearSelectedObject();
                            }                            
                            
                            // An auto-hiding window is not activated. activeWindowFound stays
                            // false, so the fallback below runs.
                            if (!window.AutoHides)
                            {
                                window.Activate();
                                activeWindowFound = true;
                            }
                            
                            break;
                        }
                    }

                    // This runs when the name was empty, no tool window matched it, or the match
                    // auto-hides. Nothing is left active, and the property browser refreshes its
                    // selection.
                    if (!activeWindowFound)
                    {
                        windowService.ActiveWindow = null;
                        
                        IPropertyBrowserService propertyBrowser = ServiceManager.TryGetService<IPropertyBrowserService>();
                        if (propertyBrowser != null)
                            propertyBrowser.UpdateSelectedObject(false);
                    }
                }
            }
            finally
            {
                loadingCount--;
            }
        }

        /// <summary>
        /// Fills a new docking content from the Content element the reader is on, then its four
        /// restore chains. It returns with the reader past the Content end tag, which is the
        /// position the loop in LoadDockingConfigFromXml expects.
        /// </summary>
        private static void LoadContentFromXml(Crownwood.DotNetMagic.Docking.Content content, XmlTextReader xmlIn)
        {
            string name = xmlIn.GetAttribute("Name");
            string visibility = xmlIn.GetAttribute("Visibility");
            string visible = xmlIn.GetAttribute("Visible");
            string docked = xmlIn.GetAttribute("Docked");
            string autoHidden = xmlIn.GetAttribute("AutoHidden");
            string captionBar = xmlIn.GetAttribute("CaptionBar");
            string closeButton = xmlIn.GetAttribute("CloseButton");
            string displaySize = xmlIn.GetAttribute("DisplaySize");
            string displayLocation = xmlIn.GetAttribute("DisplayLocation");
            string autoHideSize = xmlIn.GetAttribute("AutoHideSize");
            string floatingSize = xmlIn.GetAttribute("FloatingSize");
            string fullTitle = name;
            string office2003Color = "Disable";
            string uniqueName = "";
            string tabbed = xmlIn.GetAttribute("Tabbed");
            string tabbedVisible = xmlIn.GetAttribute("TabbedVisible");

            fullTitle = xmlIn.GetAttribute("FullTitle");
            office2003Color = xmlIn.GetAttribute("Office2003BackColor");
            uniqueName = xmlIn.GetAttribute("UniqueName");

            content.Title = name;
            content.CaptionBar = Convert.ToBoolean(captionBar, System.Globalization.CultureInfo.InvariantCulture);
            content.CloseButton = Convert.ToBoolean(closeButton, System.Globalization.CultureInfo.InvariantCulture);
            content.DisplaySize = Crownwood.DotNetMagic.Common.ConversionHelper.StringToSize(displaySize);
            content.DisplayLocation = Crownwood.DotNetMagic.Common.ConversionHelper.StringToPoint(displayLocation);
            content.AutoHideSize = Crownwood.DotNetMagic.Common.ConversionHelper.StringToSize(autoHideSize);
            content.FloatingSize = Crownwood.DotNetMagic.Common.ConversionHelper.StringToSize(floatingSize);
            content.FullTitle = fullTitle;
            // The Office2003BackColor attribute must be present and hold an OfficeColor name, or
            // Enum.Parse throws and the whole fragment load fails.
            content.Office2003BackColor = (Crownwood.DotNetMagic.Controls.OfficeColor)Enum.Parse(typeof(Crownwood.DotNetMagic.Controls.OfficeColor), office2003Color);
            content.UniqueName = uniqueName;
            content.Tabbed = Convert.ToBoolean(tabbed, System.Globalization.CultureInfo.InvariantCulture);
            content.TabbedVisible = Convert.ToBoolean(tabbedVisible, System.Globalization.CultureInfo.InvariantCulture);
            content.Docked = Convert.ToBoolean(docked, System.Globalization.CultureInfo.InvariantCulture);
            content.AutoHidden = Convert.ToBoolean(autoHidden, System.Globalization.CultureInfo.InvariantCulture);

            // A missing or empty Visibility attribute leaves the content's own visibility
            // unchanged.
            if (!String.IsNullOrEmpty(visibility))
                content.Visibility = (int)(WindowVisibility)WindowVisibilityTypeConverter.ConvertFromInvariantString(visibility);
            content.Visible = Convert.ToBoolean(visible, System.Globalization.CultureInfo.InvariantCulture);

            // Each call first reads onto the next restore element. The order must match the one
            // used in SaveContentToXml.
            content.DefaultRestore = LoadRestoreFromXml(xmlIn, true);
            content.AutoHideRestore = LoadRestoreFromXml(xmlIn, true);
            content.DockingRestore = LoadRestoreFromXml(xmlIn, true);
            content.FloatingRestore = LoadRestoreFromXml(xmlIn, true);

            // After the last restore, the next node must be the Content end tag. ReadEndElement
            // then consumes it.
            if (!xmlIn.Read())
                throw new ArgumentException("Could not read in next expected node");
            if (xmlIn.NodeType != XmlNodeType.EndElement)
                throw new ArgumentException("EndElement expected but not found");

            xmlIn.ReadEndElement();
        }

        /// <summary>
        /// Rebuilds a restore chain. With readIn true the reader is first moved onto the restore
        /// element; with false it is already on it, as for a Child that carries the nested
        /// restore's Type. The method returns positioned on that element's end tag.
        /// </summary>
        private static Crownwood.DotNetMagic.Docking.Restore LoadRestoreFromXml(XmlTextReader xmlIn, bool readIn)
        {
            if (readIn)
                if (!xmlIn.Read())
                    throw new ArgumentException("Could not read in next expected node");

            // The Type written by GetRestoreName selects which restore class is created.
            string restoreName = xmlIn.GetAttribute("Type");

            // Create correct restore object from the name
            Crownwood.DotNetMagic.Docking.Restore restoreObject = GetRestoreByName(restoreName);

            // Get object to load its own values
            restoreObject.LoadInternalFromXml(xmlIn, 8);

            // After the restore's own data comes either CurrentContent followed by Child, or Child
            // directly. Both shapes are accepted.
            if (!xmlIn.Read())
                throw new ArgumentException("Could not read in next expected node");

            if (xmlIn.Name == "CurrentContent" )
                if (!xmlIn.Read())
                    throw new ArgumentException("Could not read in next expected node");

            if (xmlIn.Name != "Child")
                throw new ArgumentException("Node 'Child' expected but not found");

            // Load associated child information, is the restore another one?
            string childValue = xmlIn.GetAttribute("Type");
            // Example: the chain DockingRestore -> Child(Type=X) -> Child(Type="null") recurses
            // once. The inner call returns on the first Child's end tag, and the Read below then
            // reaches the DockingRestore end tag.
            if (childValue != "null")
                restoreObject.Child = LoadRestoreFromXml(xmlIn, false);

            // A Child marked "null" has no end tag of its own, so this Read goes straight to the
            // end tag of the element that encloses it.
            if (!xmlIn.Read())
                throw new ArgumentException("Could not read in next expected node");
            if (xmlIn.NodeType != XmlNodeType.EndElement)
                throw new ArgumentException("EndElement expected but not found");
            return restoreObject;
        }

        /// <summary>
        /// This is the reverse of GetRestoreName. Any name without a case, including the fallback
        /// name "Restore", gives null.
        /// </summary>
        private static Crownwood.DotNetMagic.Docking.Restore GetRestoreByName(string restoreName)
        {
            Crownwood.DotNetMagic.Docking.Restore newRestore=null;

            switch(restoreName)
            {
                case "RestoreAutoHideAffinity":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreAutoHideAffinity();
                    break;
                case "RestoreAutoHideState":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreAutoHideState();
                    break;
                case "RestoreContentDockingAffinity":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreContentDockingAffinity();
                    break;
                case "RestoreContentFloatingAffinity":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreContentFloatingAffinity();
                    break;
                case "RestoreZoneAffinity":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreZoneAffinity();
                    break;
                case "RestoreWindowContent":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreWindowContent();
                    break;
                case "RestoreContentState":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreContentState();
                    break;
                case "RestoreContent":
                    newRestore = new Crownwood.DotNetMagic.Docking.RestoreContent();
                    break;
            }
            return newRestore;
        }

        #endregion



        #region ToolBars

        /// <summary>
        /// Writes one Toolbar element: its name and custom flag, an optional command-bar
        /// visibility, the visible flag, then Dock, FloatProperties, Indent and, for customised
        /// bars, a Commands list. The loader steps through these children by position, so their
        /// order must stay as it is.
        /// </summary>
        private static void SaveToolBarToXml(Bar toolBar, XmlTextWriter xmlOut)
        {
            xmlOut.WriteStartElement("Toolbar");
            xmlOut.WriteAttributeString("Name", toolBar.BarName);

            // Whether a bar can be deleted marks it as user-created ("Custom"). On load this flag
            // sets both AllowDelete and AllowRename.
            xmlOut.WriteAttributeString("Custom", toolBar.OptionsBar.AllowDelete.ToString());

            // Visibility is only written for built-in bars that are not the main menu. The loader
            // reads it under the same condition, from the command-bar entry with the same bar
            // name.
            if (!toolBar.OptionsBar.AllowDelete && !toolBar.IsMainMenu)
                xmlOut.WriteAttributeString("Visibility", ((int)ServiceManager.CommandBars[toolBar.BarName].Visibility).ToString(System.Globalization.CultureInfo.InvariantCulture));
            
            xmlOut.WriteAttributeString("Visible", toolBar.Visible.ToString());

            xmlOut.WriteStartElement("Dock");
            xmlOut.WriteAttributeString("CanDockStyle", toolBar.CanDockStyle.ToString());
            xmlOut.WriteAttributeString("Col", toolBar.DockCol.ToString());
            xmlOut.WriteAttributeString("Row", toolBar.DockRow.ToString());
            xmlOut.WriteAttributeString("Offset", toolBar.Offset.ToString());
            xmlOut.WriteAttributeString("DockStyle", toolBar.DockStyle.ToString());
            xmlOut.WriteEndElement();   // Dock

            xmlOut.WriteStartElement("FloatProperties");
            xmlOut.WriteAttributeString("IsFloating", toolBar.IsFloating.ToString());

            xmlOut.WriteStartElement("FloatLocation");
            xmlOut.WriteAttributeString("X", toolBar.FloatLocation.X.ToString());
            xmlOut.WriteAttributeString("Y", toolBar.FloatLocation.Y.ToString());
            xmlOut.WriteEndElement();   // FloatLocation

            xmlOut.WriteStartElement("FloatSize");
            xmlOut.WriteAttributeString("Width", toolBar.FloatSize.Width.ToString());
            xmlOut.WriteAttributeString("Height", toolBar.FloatSize.Height.ToString());
            xmlOut.WriteEndElement();   // FloatSize

            xmlOut.WriteEndElement();   // FloatProperties

            xmlOut.WriteStartElement("Indent");
            xmlOut.WriteAttributeString("HorzIndent", toolBar.BarItemHorzIndent.ToString());
            xmlOut.WriteAttributeString("VertIndent", toolBar.BarItemVertIndent.ToString());
            xmlOut.WriteEndElement();   // Indent

            // The item list is only written for customised bars that are not the main menu.
            // Without a Commands element the loader keeps the bar's current links.
            if (!toolBar.IsMainMenu && toolBar.IsCustomizedByUser)
            {
                xmlOut.WriteStartElement("Commands");
                xmlOut.WriteAttributeString("Count", toolBar.LinksPersistInfo.Count.ToString());

                // Each command is stored by its item's Name. On load, a name with no matching item
                // is dropped.
                foreach (LinkPersistInfo info in toolBar.LinksPersistInfo)
                {
                    xmlOut.WriteStartElement("Command");
                    xmlOut.WriteAttributeString("Name", info.Item.Name);
                    xmlOut.WriteAttributeString("BeginGroup", info.Link.BeginGroup.ToString());
                    xmlOut.WriteAttributeString("Width", info.Link.UserWidth.ToString());
                    xmlOut.WriteAttributeString("UserCaption", info.Link.UserCaption);
                    xmlOut.WriteAttributeString("UserPaintStyle", info.Link.UserPaintStyle.ToString());
                    xmlOut.WriteAttributeString("Visible", info.Link.Visible.ToString());
                    xmlOut.WriteEndElement();   // Command
                }
                xmlOut.WriteEndElement();   // Commands
            }

            xmlOut.WriteEndElement();   // Toolbar
        }

        /// <summary>
        /// Reads a ToolbarConfig element: options first, then one Toolbar element per pass, until
        /// its end tag or a node that is not a Toolbar. Bars missing from the manager are either
        /// created or skipped, as createToolBars says.
        /// </summary>
        private static void LoadToolBarsFromXml(BarManager barManager, XmlTextReader xmlIn, bool createToolBars)
        {
            if (xmlIn.Name != "ToolbarConfig")
                throw new ArgumentException("Second subitem of the Root must be 'ToolbarConfig'");

            if (!xmlIn.IsEmptyElement)
            {
                // isOptionMode turns on the read at the top of each pass. isSkipNext suppresses
                // that read after a Skip, because Skip has already moved the reader onto the next
                // sibling.
                bool isOptionMode = false;
                bool isSkipNext = false;

                // This moves onto the first child, which the saver always writes as Options.
                if (!xmlIn.Read())
                    throw new ArgumentException("Could not read in next expected node");
                if (xmlIn.Name == "Options")
                {
                    isOptionMode = true;

                    barManager.MenuAnimationType = (AnimationType)Enum.Parse(typeof(AnimationType), xmlIn.GetAttribute("MenuAnimationType"));
                    barManager.ShowFullMenus = Convert.ToBoolean(xmlIn.GetAttribute("ShowFullMenus"));
                    barManager.ShowFullMenusAfterDelay = Convert.ToBoolean(xmlIn.GetAttribute("ShowFullMenusAfterDelay"));
                    barManager.LargeIcons = Convert.ToBoolean(xmlIn.GetAttribute("LargeIcons"));
                    barManager.ShowScreenTipsInToolbars = Convert.ToBoolean(xmlIn.GetAttribute("ShowScreenTipsInToolbars"));
                    barManager.ShowShortcutInScreenTips = Convert.ToBoolean(xmlIn.GetAttribute("ShowShortcutInScreenTips"));
                }

                // Set once any loaded bar is custom. The bar collection is then sorted in the
                // finally block, even if parsing throws partway.
                bool bSorted = false;
                try
                {
                    do
                    {
                        // In option mode every pass starts by reading the next node. After a
                        // toolbar this moves from its end tag to the next sibling, and after the
                        // options it moves onto the first toolbar.
                        if(isOptionMode)
                            if(!isSkipNext)
                                if (!xmlIn.Read())
                                    throw new ArgumentException("An element was expected but could not be read in");

                        isSkipNext = false;
                
                        if ( xmlIn.NodeType == XmlNodeType.EndElement && xmlIn.Name == "ToolbarConfig" )
                        {
                            break;
                        }
                        else if ( xmlIn.Name == "Toolbar")
                        {
                            string barName = xmlIn.GetAttribute("Name");
                            // Bars are looked up by name. A bar that is not there is created only
                            // when the caller allows it, and a created bar is always marked
                            // custom.
                            Bar toolBar = barManager.Bars[barName];

                            if (toolBar == null)
                                if (createToolBars)
                                {
                                    toolBar = barManager.Bars[barManager.Bars.Add(new Bar(barManager, barName))];
                                    toolBar.OptionsBar.AllowDelete = true;
                                }
                                else
                                {
                                    // An unknown bar is skipped when creation is not allowed.
                                    // continue goes to the EOF test, and isSkipNext stops the next
                                    // pass from reading one node too far.
                                    xmlIn.Skip();
                                    isSkipNext = true;
                                    continue;
                                }
                            else
                                toolBar.OptionsBar.AllowDelete = Convert.ToBoolean(xmlIn.GetAttribute("Custom"));

                            // Custom bars can also be renamed; built-in ones cannot.
                            bSorted |= toolBar.OptionsBar.AllowDelete;

                            toolBar.OptionsBar.AllowRename = toolBar.OptionsBar.AllowDelete;
                            
                            // The same condition as in SaveToolBarToXml, so the Visibility
                            // attribute is read exactly when it was written.
                            if (!toolBar.OptionsBar.AllowDelete && !toolBar.IsMainMenu)
                                ServiceManager.CommandBars[toolBar.BarName].Visibility = (Visibility)Convert.ToInt32(xmlIn.GetAttribute("Visibility"), System.Globalization.CultureInfo.InvariantCulture);
                            
                            bool visible = Convert.ToBoolean(xmlIn.GetAttribute("Visible"));

                            // This moves onto the Dock element, whose attributes hold the
                            // placement.
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            toolBar.CanDockStyle = (BarCanDockStyle)Enum.Parse(typeof(BarCanDockStyle), xmlIn.GetAttribute("CanDockStyle"));
                            toolBar.DockCol = Convert.ToInt32(xmlIn.GetAttribute("Col"), System.Globalization.CultureInfo.InvariantCulture);
                            toolBar.DockRow = Convert.ToInt32(xmlIn.GetAttribute("Row"), System.Globalization.CultureInfo.InvariantCulture);
                            toolBar.Offset = Convert.ToInt32(xmlIn.GetAttribute("Offset"), System.Globalization.CultureInfo.InvariantCulture);
                            toolBar.DockStyle = (BarDockStyle)Enum.Parse(typeof(BarDockStyle), xmlIn.GetAttribute("DockStyle"));

                            // Only one of these two calls runs. When Visible does not change,
                            // ApplyDockRowCol is called so the new row, column and offset take
                            // effect.
                            if (toolBar.Visible != visible)
                                toolBar.Visible = visible;
                            else
                                toolBar.ApplyDockRowCol();

                            // Two reads pass FloatProperties and land on FloatLocation. One more
                            // reaches FloatSize.
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            toolBar.FloatLocation = new Point(Convert.ToInt32(xmlIn.GetAttribute("X"), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(xmlIn.GetAttribute("Y"), System.Globalization.CultureInfo.InvariantCulture));
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            toolBar.FloatSize = new Size(Convert.ToInt32(xmlIn.GetAttribute("Width"), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(xmlIn.GetAttribute("Height"), System.Globalization.CultureInfo.InvariantCulture));
                            // The next three reads pass the FloatProperties end tag, then the
                            // Indent element, and land on Commands or on the Toolbar end tag.
                            xmlIn.Read();
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            if (!xmlIn.Read())
                                throw new ArgumentException("Could not read in next expected node");
                            // The Commands reader leaves the reader on the Commands end tag or on
                            // the empty Commands element. The next Read then reaches the Toolbar
                            // end tag that the check below requires.
                            if (!toolBar.IsMainMenu && xmlIn.Name == "Commands")
                            {
                                LoadToolBarCommandFromXml(toolBar, xmlIn);
                                if (!xmlIn.Read())
                                    throw new ArgumentException("Could not read in next expected node");
                            }
                            if (xmlIn.NodeType != XmlNodeType.EndElement)
                                throw new ArgumentException("EndElement expected but not found");
                        }
                        else
                        {
                            break;
                        }
                    }
                    while (!xmlIn.EOF);

                    // This consumes the ToolbarConfig end tag, leaving the reader on the first
                    // docking fragment.
                    xmlIn.ReadEndElement();
                }
                finally
                {
                    // User-created bars are mixed in with the built-in ones, so the whole
                    // collection is re-sorted by each bar's string form.
                    if (bSorted)
                    {
                        barManager.Bars.Sort(new ObjectToStringComparer());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a bar's item links from a Commands element. Entries are collected into a
        /// temporary collection first, then copied into the bar. A count of zero, or a missing
        /// count, returns at once and keeps the bar's current links.
        /// </summary>
        private static void LoadToolBarCommandFromXml(Bar toolBar, XmlTextReader xmlIn)
        {
            // Convert.ToInt32 turns a missing attribute into 0, so a Commands element without a
            // Count also leaves the links alone.
            if (Convert.ToInt32(xmlIn.GetAttribute("Count")) == 0)
                return;

            bool beginGroup, visible;
            int width;
            string userCaption;
            BarItemPaintStyle userPaintStyle;
            BarItemLink link;
            // The temporary collection holds the parsed links until the whole list is read. The
            // bar's links are cleared and replaced only after that.
            BarItemLinkCollection infos = new BarItemLinkCollection();

            do
            {
                if ( !xmlIn.Read() )
                    throw new ArgumentException("An element was expected but could not be read in");

                if (xmlIn.NodeType == XmlNodeType.EndElement && xmlIn.Name == "Commands")
                {
                    break;
                }
                else if ( xmlIn.Name == "Command")
                {
                    // A command whose item no longer exists is skipped. continue goes to the EOF
                    // test, and the next pass reads on from there.
                    BarItem item = toolBar.Manager.Items[xmlIn.GetAttribute("Name")];
                    if (item == null)
                    {
                        continue;
                    }

                    beginGroup = Convert.ToBoolean(xmlIn.GetAttribute("BeginGroup"));
                    width = Convert.ToInt32(xmlIn.GetAttribute("Width"));
                    userCaption = xmlIn.GetAttribute("UserCaption");
                    userPaintStyle = (BarItemPaintStyle)Enum.Parse(typeof(BarItemPaintStyle), xmlIn.GetAttribute("UserPaintStyle"));
                    visible = Convert.ToBoolean(xmlIn.GetAttribute("Visible"));

                    link = infos.Add(item);
                    link.BeginGroup = beginGroup;
                    link.UserWidth = width;
                    link.UserCaption = userCaption;
                    link.UserPaintStyle = userPaintStyle;
                    link.Visible = visible;
                }
            }
            while (!xmlIn.EOF);

            // The existing links are removed and new links are added, copying each property from
            // the parsed link, so the bar ends up in the saved order.
            toolBar.ItemLinks.Clear();
            for (int i = 0; i < infos.Count; i++)
            {
                BarItemLink srcLink = infos[i];
                BarItemLink newLink = toolBar.ItemLinks.Add(srcLink.Item);
                newLink.BeginGroup = srcLink.BeginGroup;
                newLink.UserWidth = srcLink.UserWidth;
                newLink.UserCaption = srcLink.UserCaption;
                newLink.UserPaintStyle = srcLink.UserPaintStyle;
                newLink.Visible = srcLink.Visible;
            }
            // The temporary links are cleared once they have been copied into the bar.
            infos.Clear();
        }
        #endregion
    }
}
