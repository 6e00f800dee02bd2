/*
 * Models one node of a tree that a Visual Studio hierarchy reads through `VsHIProperty` requests.
 * Each node keeps its children twice: as a doubly linked sibling chain starting at `firstChild`,
 * which fixes their order, and in the `items` table keyed by `ItemId`, which is used for lookup.
 * Id lookups are forwarded up to the ancestor whose `ItemId` is the root id, and that node
 * searches depth-first through the `items` tables. Inserting a child allocates its id, links it
 * into the chain, re-keys its descendants and then raises `ItemAdded` on the root when the root is
 * a `VsHierarchy2`. Removal lets that root veto, raises `ItemRemoved` and then unlinks the child.
 */
using System.Collections;
using System.Drawing;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
    public class VsHierarchyNode
    {
        /// <summary>
        /// Icon settings reported by `GetProperty`. An index below zero means "no index", so the
        /// matching icon-index request returns false.
        /// </summary>
        public class IconDesc
        {
            public int Index;
            public int ExpandedIndex;
            public VSOVERLAYICON Overlay;
            public VsStateIcon State;
            public Image Icon;
            public Image ExpandedIcon;

            public IconDesc()
            {
                Index = -1;
                ExpandedIndex = -1;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }

            public IconDesc(int ind)
            {
                Index = ExpandedIndex = ind;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }

            public IconDesc(int ind, int expind)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }

            public IconDesc(int ind, int expind, VSOVERLAYICON overlay)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = overlay;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }

            public IconDesc(int ind, int expind, VSOVERLAYICON overlay, VsStateIcon state)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = overlay;
                State = state;
            }

            /// <summary>
            /// `Index` and `ExpandedIndex` stay at the `int` default of 0 here rather than -1, so
            /// icon-index requests still report index 0 alongside the image.
            /// </summary>
            public IconDesc(Image icon)
            {
                Icon = ExpandedIcon = icon;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
        }

        /// <summary>
        /// Stays Nil until a parent's `InsertItem` assigns an id. It is also the key of this node
        /// in its parent's `items` table.
        /// </summary>
        protected uint itemId = (uint)VSConstants.VSITEMID.Nil;
        protected VsHierarchyNode prevItem;
        protected VsHierarchyNode nextItem;
        protected VsHierarchyNode parent;
        protected VsHierarchyNode firstChild;
        /// <summary>
        /// Direct children keyed by boxed `ItemId`. It must stay in step with the sibling chain;
        /// `InsertItemIntoSequence` and `RemoveChildFromSequence` update both together.
        /// </summary>
        protected Hashtable items;
        protected bool expandable;
        protected bool expanded;
        protected bool expandedByDefault;
        protected bool visible = true;
        protected bool hidden;
        protected bool newUnsaved;
        protected bool dirty = false;
        protected bool removable = true;
        protected bool deletable = false;
        protected bool renamable = true;
        protected bool reloadable = false;
        /// <summary>
        /// The default icon uses image-list index 0 for both collapsed and expanded states.
        /// </summary>
        protected IconDesc icon = new IconDesc(0);
        protected string name = string.Empty;
        protected string documentName = string.Empty;
        protected uint documentCookie;
        protected IVsWindowFrame windowFrame;
        protected object documentData = null;
        protected object documentView = null;

        /// <summary>
        /// Counter for ids issued by `AllocateItemId` when it is called with a null item. It starts
        /// at 1 and increments after each use.
        /// </summary>
        private uint itemIdNumber = 1;

        public VsHierarchyNode()
        {
            items = new Hashtable();
        }

        public uint ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        /// <summary>
        /// Walks up the `Parent` links to the first node whose id is the root id. It returns null
        /// when no ancestor has that id, for example on a node not yet inserted under a root.
        /// </summary>
        public VsHierarchyNode Root
        {
            get
            {
                VsHierarchyNode tmp = this;
                while (tmp != null)
                {
                    if (tmp.ItemId == (uint)VSConstants.VSITEMID.Root)
                        break;
                    tmp = tmp.Parent;
                }
                return tmp;
            }
        }

        public VsHierarchyNode Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public VsHierarchyNode PrevSibling
        {
            get { return prevItem; }
            set { prevItem = value; }
        }
        public VsHierarchyNode NextSibling
        {
            get { return nextItem; }
            set { nextItem = value; }
        }

        /// <summary>
        /// Follows `prevItem` links to the start of this node's sibling chain. A node with no
        /// siblings returns itself.
        /// </summary>
        public VsHierarchyNode FirstSibling
        {
            get
            {
                VsHierarchyNode tmp = this;
                while (tmp.prevItem != null)
                    tmp = tmp.prevItem;
                return tmp;
            }
        }

        public VsHierarchyNode LastSibling
        {
            get
            {
                VsHierarchyNode tmp = this;
                while (tmp.nextItem != null)
                    tmp = tmp.nextItem;
                return tmp;
            }
        }

        public VsHierarchyNode FirstChild
        {
            get { return firstChild; }
        }

        public virtual bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        public virtual bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }
        public virtual bool NewUnsaved
        {
            get { return newUnsaved; }
            set { newUnsaved = value; }
        }
        public virtual bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }
        public virtual bool Removable
        {
            get { return removable; }
            set { removable = value; }
        }
        public virtual bool Deletable
        {
            get { return deletable; }
            set { deletable = value; }
        }
        public virtual bool Expandable
        {
            get { return expandable; }
            set { expandable = value; }
        }
        public virtual bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }
        public virtual bool ExpandedByDefault
        {
            get { return expandedByDefault; }
            set { expandedByDefault = value; }
        }
        public virtual bool Renamable
        {
            get { return renamable; }
            set { renamable = value; }
        }
        public virtual bool Reloadble
        {
            get { return reloadable; }
            set { reloadable = value; }
        }
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Shares storage with `Name`, so an override of `Name` changes the caption as well.
        /// </summary>
        public virtual string Caption
        {
            get { return Name; }
            set { Name = value; }
        }

        public virtual IconDesc Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public virtual VsRDTFlags RDTFlags
        {
            get
            {
                return VsRDTFlags.DontSaveAs | VsRDTFlags.NonCreatable | VsRDTFlags.DontSave | 
                    VsRDTFlags.CanBuildFromMemory;
            }
        }

        /// <summary>
        /// The document name. Setting a different value raises `ItemRenamed` on the root
        /// `VsHierarchy2`, with the old and new names as arguments. Assigning an equal value raises
        /// nothing.
        /// </summary>
        public virtual string Moniker
        {
            get { return documentName; }
            set
            {
                if (documentName != value)
                {
                    string oldName = documentName;
                    documentName = value;

                    VsHierarchy2 hier = Root as VsHierarchy2;
                    if (hier != null)
                        hier.OnNotify(VsHierNotify.ItemRenamed, this, new object[] { oldName, documentName });
                }
            }
        }

        public virtual uint DocCookie
        {
            get { return documentCookie; }
            set { documentCookie = value; }
        }

        public virtual object BrowseObject
        {
            get { return null;  }
        }

        public virtual IVsWindowFrame WindowFrame
        {
            get { return windowFrame; }
            set { windowFrame = value; }
        }

        public virtual object DocumentData
        {
            get { return documentData; }
            set { documentData = value; }
        }

        public virtual object DocumentView
        {
            get { return documentView; }
            set { documentView = value; }
        }

        /// <summary>
        /// Returns true when `pvar` holds a value the caller should use, and false for requests
        /// this node does not support or has no value for. Subclasses override it to answer more
        /// requests and fall back to this base for the rest.
        /// </summary>
        public virtual bool GetProperty(VsHIProperty propId, out object pvar)
        {
            pvar = null;
            switch (propId)
            {
                case VsHIProperty.Name:
                    pvar = Name;
                    break;
                case VsHIProperty.Caption:
                    pvar = Caption;
                    break;
                // Only a renamable node offers an edit label. Otherwise the request fails and
                // `pvar` stays null.
                case VsHIProperty.EditLabel:
                    if (!Renamable)
                        return false;
                    pvar = Name;
                    break;
                case VsHIProperty.SaveName:
                    pvar = Name;
                    break;
                case VsHIProperty.ProjectDir:
                    pvar = string.Empty;
                    return false;
                case VsHIProperty.ShowOnlyItemCaption:
                    pvar = false;
                    break;
                case VsHIProperty.SelContainer:
                    pvar = null;
                    return false;

                // Icons
                case VsHIProperty.IconHandle:
                    if (Icon == null || Icon.Icon == null)
                        return false;
                    pvar = Icon.Icon;
                    break;
                case VsHIProperty.OpenFolderIconHandle:
                    if (Icon == null || Icon.ExpandedIcon == null)
                        return false;
                    pvar = Icon.ExpandedIcon;
                    break;
                case VsHIProperty.IconIndex:
                    if (Icon == null || Icon.Index < 0)
                        return false;
                    pvar = Icon.Index;
                    break;
                case VsHIProperty.OpenFolderIconIndex:
                    if (Icon == null || Icon.ExpandedIndex < 0)
                        return false;
                    pvar = Icon.ExpandedIndex;
                    break;
                case VsHIProperty.OverlayIconIndex:
                    if (Icon == null)
                        return false;
                    pvar = Icon.Overlay;
                    break;
                case VsHIProperty.StateIconIndex:
                    if (Icon == null)
                        return false;
                    pvar = Icon.State;
                    break;
                // The image list belongs to the root hierarchy and not to the node, so a node that
                // is not under a `VsHierarchy2` root reports no list.
                case VsHIProperty.IconImgList:
                    VsHierarchy2 hier = Root as VsHierarchy2;
                    if (hier != null && hier.ImageList != null)
                    {
                        pvar = hier.ImageList.Handle;
                        return true;
                    }
                    pvar = null;
                    return false;

                // Tree state
                case VsHIProperty.Expandable:
                    pvar = Expandable && firstChild != null;
                    break;
                case VsHIProperty.ExpandByDefault:
                    pvar = ExpandedByDefault;
                    break;
                case VsHIProperty.Expanded:
                    pvar = Expanded;
                    break;

                // Tree relationships
                case VsHIProperty.FirstChild:
                    pvar = new System.IntPtr((int)GetItemId(FirstChild));
                    break;
                case VsHIProperty.NextSibling:
                    pvar = new System.IntPtr((int)GetItemId(NextSibling));
                    break;
                // Skips siblings whose `Visible` is false. For example, with children A (hidden)
                // and B (visible), this answers B's id, and it answers Nil when every child is
                // hidden.
                case VsHIProperty.FirstVisibleChild:
                {
                    VsHierarchyNode tmp = FirstChild;
                    while (tmp != null)
                    {
                        if (tmp.Visible)
                            break;
                        tmp = tmp.NextSibling;
                    }
                    pvar = new System.IntPtr((int)GetItemId(tmp));
                }
                    break;
                case VsHIProperty.NextVisibleSibling:
                {
                    VsHierarchyNode tmp = NextSibling;
                    while (tmp != null)
                    {
                        if (tmp.Visible)
                            break;
                        tmp = tmp.NextSibling;
                    }
                    pvar = new System.IntPtr((int)GetItemId(tmp));
                }
                    break;
                case VsHIProperty.Parent:
                    pvar = new System.IntPtr((int)GetItemId(Parent));
                    break;
                case VsHIProperty.ParentHierarchy:
                    return false;
                case VsHIProperty.ParentHierarchyItemid:
                    return false;

                // Item flags
                case VsHIProperty.IsHiddenItem:
                    pvar = Hidden;
                    break;
                case VsHIProperty.IsNewUnsavedItem:
                    pvar = NewUnsaved;
                    break;
                case VsHIProperty.IsNonLocalStorage:
                    pvar = false;
                    break;
                case VsHIProperty.IsNonMemberItem:
                    pvar = false;
                    break;
                case VsHIProperty.IsNonSearchable:
                    pvar = true;
                    break;
                // `pvar` is filled before the check. A zero cookie, meaning no document is
                // registered, still makes the request report false.
                case VsHIProperty.ItemDocCookie:
                    pvar = new System.IntPtr((int)DocCookie);
                    if (DocCookie == 0)
                        return false;
                    break;
                case VsHIProperty.TypeGuid:
                    pvar = System.Guid.Empty;
                    return false;
                // Unimplemented properties
                case VsHIProperty.ProjectType:
                    pvar = string.Empty;
                    return false;
                case VsHIProperty.ItemSubType:
                    pvar = string.Empty;
                    return false;
                case VsHIProperty.ImplantHierarchy:
                    pvar = null;
                    return false;
                case VsHIProperty.OwnerKey:
                    pvar = string.Empty;
                    return false;
                case VsHIProperty.StorageType:
                    pvar = string.Empty;
                    return false;

                // Behavior properties
                case VsHIProperty.HandlesOwnReload:
                    pvar = false;
                    break;
                case VsHIProperty.HasEnumerationSideEffects:
                    pvar = true;
                    break;
                case VsHIProperty.IsFindInFilesForegroundOnly:
                    pvar = false;
                    break;
                case VsHIProperty.AllowEditInRunMode:
                    pvar = false;
                    break;

                // Browsing objects
                case VsHIProperty.BrowseObject:
                    pvar = BrowseObject;
                    if (pvar == null)
                        return false;
                    break;

                // Behavior properties
                case VsHIProperty.CanBuildFromMemory:
                    pvar = true;
                    break;
                // Extensibility
                case VsHIProperty.ExtObject:
                    pvar = null;
                    return false;
                case VsHIProperty.ExtSelectedItem:
                    pvar = null;
                    return false;

                // Unimplemented windows forms hierarchy property interface
                case VsHIProperty.SortPriority:
                    pvar = 0;
                    return false;
                case VsHIProperty.StartupServices:
                    pvar = null;
                    return false;
                case VsHIProperty.UserContext:
                    pvar = null;
                    return false;

                // Unimplemented project hierarchy property interface
                case VsHIProperty.CmdUIGuid:
                    return false;
                case VsHIProperty.PreferredLanguageSID:
                    return false;
                case VsHIProperty.ProjectIDGuid:
                    return false;
 
                // Every node answers with the fixed root id and not with its own ancestor's id.
                case VsHIProperty.Root:
                    pvar = new System.IntPtr(unchecked((int)VSConstants.VSITEMID.Root));
                    break;
                case VsHIProperty.ChildrenEnumerated:
                    pvar = false;
                    return false;
                case VsHIProperty.Container:
                    pvar = false;
                    return false;
                case VsHIProperty.DebuggeeProcessId:
                    pvar = 0;
                    return false;
                case VsHIProperty.IsLinkFile:
                    pvar = false;
                    return false;
                case VsHIProperty.IsUpgradeRequired:
                    pvar = false;
                    return false;
                case VsHIProperty.KeepAliveDocument:
                    pvar = false;
                    return false;
                case VsHIProperty.StatusBarClientText:
                    pvar = string.Empty;
                    break;
                case VsHIProperty.SuppressOutOfDateMessageOnBuild:
                    pvar = true;
                    break;
                case VsHIProperty.UseInnerHierarchyIconList:
                    pvar = false;
                    return false;

                case VsHIProperty.AddItemTemplatesGuid:
                    return false;
                case VsHIProperty.BrowseObjectCATID:
                    return false;
                case VsHIProperty.CfgBrowseObjectCATID:
                    return false;
                case VsHIProperty.CategoryGuid:
                    return false;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the value was applied. `Expanded`, `Name`, `Caption` and `EditLabel`
        /// cast `var` directly, so a value of the wrong type throws `InvalidCastException` rather
        /// than returning false.
        /// </summary>
        public virtual bool SetProperty(VsHIProperty propId, object var)
        {
            switch (propId)
            {
                case VsHIProperty.Expanded:
                    Expanded = (bool)var;
                    break;
                case VsHIProperty.ParentHierarchy:
                    return false;
                case VsHIProperty.ParentHierarchyItemid:
                    return false;
                case VsHIProperty.Name:
                    Name = (string)var;
                    break;
                case VsHIProperty.Caption:
                    Caption = (string)var;
                    break;
                case VsHIProperty.EditLabel:
                    Name = (string)var;
                    break;
                // Goes through `Moniker`, so a changed save name also raises `ItemRenamed`.
                case VsHIProperty.SaveName:
                    Moniker = (string)var;
                    break;
                case VsHIProperty.ItemDocCookie:
                    // The cookie can arrive as `Int32`, `UInt32` or `IntPtr`; any other type makes
                    // the call return false. Signed values are reinterpreted bit for bit as
                    // `uint`.
                    if (var is System.Int32)
                        DocCookie = (uint)(System.Int32)var;
                    else if (var is System.UInt32)
                        DocCookie = (uint)var;
                    else if (var is System.IntPtr)
                        DocCookie = (uint)(System.Int32)(System.IntPtr)var;
                    else
                        return false;
                    break;
                // Accepted and reported as handled, but ignored. Parent links change only through
                // insertion and removal.
                case VsHIProperty.Parent:
                    break;
                default:
                    return false;
            }
            return true;
        }

        public virtual bool OpenEditor(System.Guid logicalView)
        {
            return false;
        }

        /// <summary>
        /// Asks the frame to close, with the flag value chosen by `fSilently`. The frame reference
        /// is dropped only when `CloseFrame` returns `S_OK`. It returns false when no frame is open
        /// or the close fails.
        /// </summary>
        public virtual bool CloseEditor(bool fSilently)
        {
            if (WindowFrame != null)
            {
                int res = WindowFrame.CloseFrame((uint)((fSilently) ? 0x10200 : 0x10400));
                if (res != VSConstants.S_OK)
                    return false;
                windowFrame = null;
                return true;
            }
            return false;
        }

        public virtual bool Save(VSSAVEFLAGS saveFlags)
        {
            return false;
        }

        public virtual bool Reload()
        {
            return false;
        }

        public virtual bool RemoveFromParent(bool fDelete)
        {
            return false;
        }
        /// <summary>
        /// True when `itemid` resolves through `GetItem`; when `targetItem` is given, it must also
        /// resolve to that exact node. It depends on `Root`, so for a detached node it only
        /// succeeds for the node's own id.
        /// </summary>
        public bool ValidateItem(uint itemid, VsHierarchyNode targetItem)
        {
            VsHierarchyNode node = GetItem(itemid);
            if (node == null)
                return false;
            if (targetItem != null && node != targetItem)
                return false;
            return true;
        }

        /// <summary>
        /// First checks this node's own id, then its direct children by table key. Only when
        /// `checkNested` is set does it search each child's subtree depth-first, returning the
        /// first match.
        /// </summary>
        private VsHierarchyNode FindItem(uint itemid, bool checkNested)
        {
            if (itemid == ItemId)
                return this;

            VsHierarchyNode result = items[itemid] as VsHierarchyNode;
            if (result != null)
                return result;

            if (!checkNested)
                return null;

            foreach (DictionaryEntry entry in items)
            {
                if (entry.Value is VsHierarchyNode)
                {
                    result = (entry.Value as VsHierarchyNode).FindItem(itemid, checkNested);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// The Nil and Selection ids never resolve to a node. Any node other than the root forwards
        /// the lookup to `Root`, so the full tree search runs only from the root.
        /// </summary>
        public VsHierarchyNode GetItem(uint itemid)
        {
            if (itemid == (uint)VSConstants.VSITEMID.Nil) 
                return null;
            if (itemid == (uint)VSConstants.VSITEMID.Selection)
                return null;
            if (itemid == (uint)VSConstants.VSITEMID.Root)
                return Root;
            if (itemid == ItemId)
                return this;
            if (ItemId != (uint)VSConstants.VSITEMID.Root)
                return Root != null ? Root.GetItem(itemid) : null;
            return FindItem(itemid, true);
        }

        /// <summary>
        /// Counts entries in the `items` table, which covers direct children only and not deeper
        /// descendants.
        /// </summary>
        public int GetNumChildren()
        {
            return items.Count;
        }

        /// <summary>
        /// Linear walk of the sibling chain. With children A, B and C, C gives 2; a node that is
        /// not a child gives -1.
        /// </summary>
        public int GetChildIndex(VsHierarchyNode item)
        {
            if (item == null)
                return -1;
            VsHierarchyNode tmp = FirstChild;
            int index = 0;
            while (tmp != null)
            {
                if (item == tmp)
                    return index;
                tmp = tmp.NextSibling;
                index++;
            }
            return -1;
        }

        // Id allocation functions
        public uint GetItemId(VsHierarchyNode item)
        {
            if (item == null)
                return (uint)VSConstants.VSITEMID.Nil;
            return item.ItemId;
        }

        /// <summary>
        /// A non-null item gets an id taken from its COM `IUnknown` pointer. `Release` balances the
        /// reference that `GetIUnknownForObject` added, and the pointer is truncated to 32 bits.
        /// Only a null item reaches the counter path, where a non-root node with a root defers to
        /// that root's counter.
        /// </summary>
        public virtual uint AllocateItemId(VsHierarchyNode item)
        {
            if (item != null)
            {
                System.IntPtr p = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(item);
                System.Runtime.InteropServices.Marshal.Release(p);
                return unchecked((uint)p.ToInt64());
            }
            VsHierarchyNode root = Root;
            if ((ItemId != (uint)VSConstants.VSITEMID.Root) && (root != null) && (root != this))
                return Root.AllocateItemId(item);
            return itemIdNumber++;
        }

        /// <summary>
        /// Gives each direct child a freshly allocated id, re-keys it in a new table and recurses
        /// into the child's own children. `InsertItem` calls it so that ids below an inserted
        /// subtree are regenerated. It assumes every table value is a `VsHierarchyNode`.
        /// </summary>
        public void InvalidateItems()
        {
            Hashtable oldItems = items;
            items = new Hashtable();
            foreach (DictionaryEntry entry in oldItems)
            {
                VsHierarchyNode node = entry.Value as VsHierarchyNode;
                node.ItemId = AllocateItemId(node);
                items.Add(node.ItemId, node);
                // Recursively invalidate children ItemId-s
                node.InvalidateItems();
            }
        }

        /// <summary>
        /// Fails when the item is null or already resolves in this tree, which stops a node from
        /// being inserted twice.
        /// </summary>
        public int InsertItem(VsHierarchyNode item, int position)
        {
            if (item == null || ValidateItem(item.ItemId, item))
                return VSConstants.E_INVALIDARG; 
            // A child that is itself an `IVsHierarchy` learns its parent hierarchy and its id
            // through `SetProperty`. A plain node has the id written directly.
            uint id = AllocateItemId(item);
            // Classes implementing IVsHierarchy interface should pass property requests to parent hierarchy.
            if (item is IVsHierarchy)
            {
                ((IVsHierarchy)item).SetProperty((uint)VSConstants.VSITEMID.Root, 
                    (int)__VSHPROPID.VSHPROPID_ParentHierarchy, Root as IVsHierarchy);
                ((IVsHierarchy)item).SetProperty((uint)VSConstants.VSITEMID.Root, 
                    (int)__VSHPROPID.VSHPROPID_ParentHierarchyItemid, (int)id);
            }
            else
                item.ItemId = id;
            // Linking uses `item.ItemId` as the table key. For an `IVsHierarchy` child, that value
            // depends on the `SetProperty` calls above having stored the id.
            InsertItemIntoSequence(item, position);
            if (!(item is IVsHierarchy))
                item.InvalidateItems();
            // The notification is raised last, after the item is linked and its subtree re-keyed,
            // so handlers can resolve the new ids.
            VsHierarchy2 hier = Root as VsHierarchy2;
            if (hier != null)
                hier.OnNotify(VsHierNotify.ItemAdded, item);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Refuses an item that already has a parent. `position` counts siblings to skip. For
        /// example, with children A, B and C and a position of 1, the loop stops with prev=A and
        /// next=B, so the item lands between them. A position of 0 makes it the first child, and
        /// any position past the end appends it. `Hashtable.Add` throws if a child already uses
        /// this id.
        /// </summary>
        public bool InsertItemIntoSequence(VsHierarchyNode item, int position)
        {
            if (item.Parent != null)
                return false;
            item.Parent = this;
            // Find previous sibling at specified position
            VsHierarchyNode prev = null;
            VsHierarchyNode next = firstChild;
            for (int i = 0; (i < position) && (next != null); i++, next = next.NextSibling)
                prev = next;
            item.PrevSibling = prev;
            item.NextSibling = next;
            // set sibling nodes of item
            if (prev != null)
                prev.NextSibling = item;
            else
                firstChild = item;
            if (next != null)
                next.PrevSibling = item;
            items.Add(item.ItemId, item);
            return true;
        }

        /// <summary>
        /// The large position exceeds any realistic child count, so the loop in
        /// `InsertItemIntoSequence` runs off the end and appends the item.
        /// </summary>
        public int AddItem(VsHierarchyNode item)
        {
            return InsertItem(item, 100000);
        }

        /// <summary>
        /// The base implementation never vetoes. `RemoveItem` calls this on the root
        /// `VsHierarchy2`, and any result other than `S_OK` cancels the removal.
        /// </summary>
        public virtual int PreRemoveItem(VsHierarchyNode item, bool fDelete)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The item must be a direct child of this node that still resolves through `GetItem`.
        /// </summary>
        public int RemoveItem(VsHierarchyNode item, bool fDelete)
        {
            if (item == null || item.Parent != this || !ValidateItem(item.ItemId, item))
                return VSConstants.E_INVALIDARG;
            VsHierarchy2 hier = Root as VsHierarchy2;
            if (hier != null)
            {
                int iret = hier.PreRemoveItem(item, fDelete);
                if (iret != VSConstants.S_OK)
                    return iret;
            }
            // `ItemRemoved` is raised while the item is still linked, so handlers can still reach
            // its parent and siblings.
            if (hier != null)
                hier.OnNotify(VsHierNotify.ItemRemoved, item);
            RemoveChildFromSequence(item);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Patches the neighbours' links around the item, advances `firstChild` if needed, clears
        /// the item's parent and drops its table entry.
        /// </summary>
        public bool RemoveChildFromSequence(VsHierarchyNode item)
        {
            if (item.Parent != this)
                return false;
            if (firstChild == item)
                firstChild = item.NextSibling;
            if (item.PrevSibling != null)
                item.PrevSibling.NextSibling = item.NextSibling;
            if (item.NextSibling != null)
                item.NextSibling.PrevSibling = item.PrevSibling;
            item.Parent = null;
            items.Remove(item.ItemId);
            return true;
        }

        /// <summary>
        /// Repeatedly removes whatever is currently first until the chain is empty. It returns the
        /// first negative result from `RemoveItem`, leaving the remaining children in place.
        /// </summary>
        public int RemoveChildren(bool fDelete)
        {
            while (FirstChild != null)
            {
                int ires = RemoveItem(FirstChild, fDelete);
                if (ires < 0)
                    return ires;
            }
            return VSConstants.S_OK;
        }
    }
}
