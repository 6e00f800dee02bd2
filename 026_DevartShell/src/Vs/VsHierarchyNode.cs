/*
 * Models one node of a Visual Studio style hierarchy tree: each node keeps its children both as a
 * doubly linked sibling list headed by firstChild and as a table keyed by item id, and answers
 * hierarchy property queries from its own flags and icon data. Item ids come from AllocateItemId,
 * either from an object's COM pointer or from a counter held by the root node. Lookups of other
 * ids from a non-root node are routed to the root and searched downward through the child tables.
 * InsertItem and RemoveItem keep both child structures in step and report changes to the root when
 * it is a VsHierarchy2. OpenEditor, Save, Reload and RemoveFromParent just return false here.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using SVsSolution = Microsoft.VisualStudio.Shell.Interop.SVsSolution;
using IServiceProvider = System.IServiceProvider;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Devart.Shell.Vs
{
	public class VsHierarchyNode
	{
    /// <summary>
    /// Describes a node's icon either by indexes into the root's image list, with a separate index
    /// for the expanded state, or by images; an index below zero means no index is offered, which
    /// GetProperty reports as a failed query.
    /// </summary>
    public class IconDesc
    {
      public int Index;
      public int ExpandedIndex;
      public VSOVERLAYICON Overlay;
      public VsStateIcon State;
      public System.Drawing.Image Icon;
      public System.Drawing.Image ExpandedIcon;
      /// <summary>
      /// Both indexes start at -1, so a node using this constructor offers no icon index until one
      /// is assigned.
      /// </summary>
      public IconDesc()
      {
        Index = -1;
        ExpandedIndex = -1;
        Overlay = 0;
        State = 0;
      }
      public IconDesc(int ind)
      {
        Index = ExpandedIndex = ind;
        Overlay = 0;
        State = 0;
      }
      public IconDesc(int ind, int expind)
      {
        Index = ind;
        ExpandedIndex = expind;
        Overlay = 0;
        State = 0;
      }
      public IconDesc(int ind, int expind, VSOVERLAYICON overlay)
      {
        Index = ind;
        ExpandedIndex = expind;
        Overlay = overlay;
        State = 0;
      }
      public IconDesc(int ind, int expind, VSOVERLAYICON overlay, VsStateIcon state)
      {
        Index = ind;
        ExpandedIndex = expind;
        Overlay = overlay;
        State = state;
      }
      /// <summary>
      /// Index and ExpandedIndex are not set here and keep their default of 0, so such a node
      /// answers both the image queries and the index queries, the latter with 0.
      /// </summary>
      public IconDesc(Image icon)
      {
        Icon = ExpandedIcon = icon;
        Overlay = 0;
        State = 0;
      }
    }
    
		/// <summary>
		/// Stays VSITEMID_NIL until a parent assigns an id on insertion; VSITEMID_ROOT marks the
		/// node that Root stops at.
		/// </summary>
		protected uint itemId = VSConstants.VSITEMID_NIL;
		/// <summary>
		/// prevItem and nextItem link siblings in both directions; the head of the list is the
		/// parent's firstChild.
		/// </summary>
		protected VsHierarchyNode prevItem = null;
		protected VsHierarchyNode nextItem = null;
    
		protected VsHierarchyNode parent = null;
		protected VsHierarchyNode firstChild = null;
    /// <summary>
    /// Maps each direct child's item id to the child, mirroring the sibling list; GetNumChildren
    /// counts it and FindItem searches it.
    /// </summary>
    protected Hashtable items = null;
    
		protected bool expandable = false;
		protected bool expanded = false;
    protected bool expandedByDefault = false;
		protected bool visible = true;
		protected bool hidden = false;
		protected bool newUnsaved = false;
    protected bool dirty = false;
    protected bool removable = true;
    protected bool deletable = false;
    protected bool renamable = true;
    protected bool reloadable = false;

    /// <summary>
    /// Defaults to image-list index 0 for both the collapsed and the expanded state.
    /// </summary>
    protected IconDesc icon = new IconDesc(0);
		protected string name = String.Empty;

    protected uint documentCookie = 0;
    protected string documentName = String.Empty;
		protected IVsWindowFrame windowFrame = null;
		protected object documentData = null;
		protected object documentView = null;

    /// <summary>
    /// Counter for ids of objects passed as null to AllocateItemId, starting at 1; only the root's
    /// counter advances, since other nodes forward to the root.
    /// </summary>
    uint itemIdNumber = 1;

		public VsHierarchyNode()
		{
			items = new Hashtable();
		}

		public uint ItemId
		{
			get { return itemId; }
      set{ itemId = value; }
		}

		/// <summary>
		/// Walks Parent links up to the first node whose id is VSITEMID_ROOT; returns null if the
		/// chain ends without one, as for a detached node.
		/// </summary>
		public VsHierarchyNode Root
		{
			get
			{
				VsHierarchyNode root = this;
				while (root != null)
				{
					if (root.ItemId == VSConstants.VSITEMID_ROOT)
						break;
					root = root.Parent;
				}
				return root;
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
		/// Follows prevItem links to the head of this sibling list; LastSibling does the same along
		/// nextItem.
		/// </summary>
		public VsHierarchyNode FirstSibling
		{
			get
			{
				VsHierarchyNode first = this;

				while (first.prevItem != null)
					first = first.prevItem;

				return first;
			}
		}

		public VsHierarchyNode LastSibling
		{
			get
			{
				VsHierarchyNode last = this;

				while (last.nextItem != null)
					last = last.nextItem;

				return last;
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
      set 
      { 
        dirty = value;
      }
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
    /// Caption delegates to Name, so a derived class overriding Name changes both unless it also
    /// overrides Caption.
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

    /// <summary>
    /// Combines the DontSaveAs, NonCreatable, DontSave and CanBuildFromMemory flags for every node
    /// unless a derived class overrides it.
    /// </summary>
    public virtual VsRDTFlags RDTFlags
    {
      get 
      { 
        return VsRDTFlags.DontSaveAs | VsRDTFlags.NonCreatable | VsRDTFlags.DontSave | VsRDTFlags.CanBuildFromMemory;
      }
    }

    public virtual string Moniker
	  {
	    get { return documentName; }
      set 
      {
        // Only a real change notifies the root, passing the old and new names; assigning the same
        // value does nothing, and nothing is reported when the root is not a VsHierarchy2.
        if (documentName != value)
        {
          string oldName = documentName;
          documentName = value;
          VsHierarchy2 hier = Root as VsHierarchy2;
          if (hier != null)
            hier.OnNotify(VsHierNotify.ItemRenamed, this, oldName, documentName);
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
      get { return null; }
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
    /// Fills pvar for a hierarchy property and returns true when the node supplies it; false means
    /// not supported, though for some properties pvar still holds a placeholder. Item ids are
    /// returned as IntPtr built from the id cast to int, so VSITEMID_NIL (0xFFFFFFFF) comes back as
    /// IntPtr -1.
    /// </summary>
    public virtual bool GetProperty(VsHIProperty propId, out object pvar)
    {
      pvar = null;
      switch (propId)
      {
        case VsHIProperty.Name:
          pvar = Name; break;
        case VsHIProperty.Caption:
          pvar = Caption; break;
        case VsHIProperty.EditLabel:
          // A node that is not Renamable reports no edit label.
          if (!Renamable) return false;
          pvar = Name; break;
        case VsHIProperty.SaveName:
          pvar = Name; break;
        case VsHIProperty.ProjectDir:
          pvar = string.Empty; return false;
        case VsHIProperty.ShowOnlyItemCaption:
          pvar = false; break;
        case VsHIProperty.SelContainer:
          pvar = null; return false;
        case VsHIProperty.IconHandle:
          if (Icon == null || Icon.Icon == null) return false;
          pvar = Icon.Icon;
          break;
        case VsHIProperty.OpenFolderIconHandle:
          if (Icon == null || Icon.ExpandedIcon == null) return false;
          pvar = Icon.ExpandedIcon;
          break;
        case VsHIProperty.IconIndex:
          if (Icon == null || Icon.Index < 0) return false;
          pvar = Icon.Index;
          break;
        case VsHIProperty.OpenFolderIconIndex:
          if (Icon == null || Icon.ExpandedIndex < 0) return false;
          pvar = Icon.ExpandedIndex;
          break;
        case VsHIProperty.OverlayIconIndex:
          if (Icon == null) return false;
          pvar = Icon.Overlay;
          break;
        case VsHIProperty.StateIconIndex:
          if (Icon == null) return false;
          pvar = Icon.State;
          break;
        // The image list belongs to the root VsHierarchy2, so every node in the tree shares the
        // same list.
        case VsHIProperty.IconImgList:
          VsHierarchy2 hier = Root as VsHierarchy2;
          if (hier != null && hier.ImageList != null)
          {
            pvar = hier.ImageList.Handle;
            return true;
          }
          pvar = null;
          return false;
        case VsHIProperty.Expandable:
          // Reported true only if the flag is set and the node actually has a child, so an
          // Expandable node with no children reports false.
          pvar = Expandable && firstChild != null; break;
        case VsHIProperty.ExpandByDefault:
          pvar = ExpandedByDefault; break;
        case VsHIProperty.Expanded:
          pvar = Expanded; break;
        case VsHIProperty.FirstChild:
          pvar = new IntPtr((int)GetItemId(FirstChild)); break;
        case VsHIProperty.NextSibling:
          pvar = new IntPtr((int)GetItemId(NextSibling)); break;
        case VsHIProperty.FirstVisibleChild:
          // Skips children whose Visible is false; if none is visible, child ends as null and the
          // reported id is VSITEMID_NIL.
          VsHierarchyNode child = FirstChild;
          while (child != null)
          {
            if (child.Visible)
              break;
            child = child.NextSibling;
          }
          pvar = new IntPtr((int)GetItemId(child));
          break;
        case VsHIProperty.NextVisibleSibling:
          // Same scan as FirstVisibleChild, but starting after this node among its siblings.
          VsHierarchyNode sibl = NextSibling;
          while (sibl != null)
          {
            if (sibl.Visible)
              break;
            sibl = sibl.NextSibling;
          }
          pvar = new IntPtr((int)GetItemId(sibl));
          break;
        case VsHIProperty.Parent:
          pvar = new IntPtr((int)GetItemId(Parent));
          break;
        case VsHIProperty.ParentHierarchy:
          return false;
        case VsHIProperty.ParentHierarchyItemid:
          return false;
        case VsHIProperty.IsHiddenItem:
          pvar = Hidden;
          break;
        case VsHIProperty.IsNewUnsavedItem:
          pvar = NewUnsaved;
          break;
        case VsHIProperty.IsNonLocalStorage:
          pvar = false; break;
        case VsHIProperty.IsNonMemberItem:
          pvar = false;
          break;
        case VsHIProperty.IsNonSearchable:
          pvar = true;
          break;
        case VsHIProperty.ItemDocCookie:
          // The cookie is written before the check, so a node without a document cookie returns
          // false with pvar holding IntPtr 0.
          pvar = new IntPtr((int)DocCookie);
          if (DocCookie == 0)
            return false;
          break;
        case VsHIProperty.TypeGuid:
          pvar = Guid.Empty;
          return false;
        case VsHIProperty.ProjectType:
          pvar = string.Empty;
          return false;
        case VsHIProperty.ItemSubType:
          pvar = string.Empty;
          return false;
        case VsHIProperty.ImplantHierarchy:
          pvar = null; return false;
        case VsHIProperty.OwnerKey:
          pvar = string.Empty;
          return false;
        case VsHIProperty.StorageType:
          pvar = string.Empty;
          return false;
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
        case VsHIProperty.BrowseObject:
          pvar = BrowseObject;
          if (pvar == null) return false;
          break;
        case VsHIProperty.CanBuildFromMemory:
          pvar = true;
          break;

        case VsHIProperty.ExtObject:
          pvar = null;
          return false;
        case VsHIProperty.ExtSelectedItem:
          pvar = null;
          return false;
        case VsHIProperty.SortPriority:
          pvar = 0;
          return false;
        case VsHIProperty.StartupServices:
          pvar = null;
          return false;
        case VsHIProperty.UserContext:
          pvar = null;
          return false;

        case VsHIProperty.CmdUIGuid:
          return false;
        case VsHIProperty.PreferredLanguageSID:
          return false;
        case VsHIProperty.ProjectIDGuid:
          return false;
        case VsHIProperty.Root:
          // Every node reports VSITEMID_ROOT as the root id, whatever its own position in the
          // tree.
          pvar = new IntPtr(unchecked((int)VSConstants.VSITEMID_ROOT));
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
          pvar = String.Empty;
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
    /// Applies a settable property and returns true if it was handled. Values are unboxed directly,
    /// so a value of the wrong type throws InvalidCastException, except for ItemDocCookie, which
    /// checks the type first.
    /// </summary>
    public virtual bool SetProperty(VsHIProperty propId, object var)
    {
      switch (propId)
      {
         case VsHIProperty.Expanded:
          Expanded = (bool)var; break;
        // Parent is accepted and reported as handled but changes nothing here.
        case VsHIProperty.Parent:
          break;
        case VsHIProperty.ParentHierarchy:
          return false;
        case VsHIProperty.ParentHierarchyItemid:
          return false;
        case VsHIProperty.Name:
          Name = (string)var; break;
        case VsHIProperty.Caption:
          Caption = (string)var; break;
        case VsHIProperty.EditLabel:
          Name = (string)var; break;
        case VsHIProperty.SaveName:
          // SaveName goes through Moniker, so it raises the rename notification, unlike Name and
          // EditLabel, which only set Name.
          Moniker = (string)var; break;
        case VsHIProperty.ItemDocCookie:
        // Accepts the cookie boxed as int, uint or IntPtr; negative values keep their bit pattern
        // as uint, so -1 becomes 0xFFFFFFFF, and any other type is refused.
        if (var is int)
          DocCookie = (uint)(int)var;
        else if (var is uint)
          DocCookie = (uint)var;
        else if (var is IntPtr)
          DocCookie = (uint)(int)(IntPtr)var;
        else
          return false;
        break;
        default:
          return false;
      }
      return true;
    }

		public virtual bool OpenEditor(Guid logicalView)
		{
			return false;
		}

		/// <summary>
		/// Closes the node's window frame, with fSilently choosing between two close-option values.
		/// The frame reference is cleared only when CloseFrame returns S_OK, and false is returned
		/// when there is no frame or closing fails.
		/// </summary>
		public virtual bool CloseEditor(bool fSilently)
		{
			if (WindowFrame != null)
			{
				int res = WindowFrame.CloseFrame((uint)(fSilently ? 0x10200 : 0x10400));
				if (res != VSConstants.S_OK)
					return false;
				windowFrame = null;
				return true;
			}
			else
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

    // --------------- helper methods ------------------
    #region helpers
    public bool ValidateItem(uint itemid, VsHierarchyNode targetItem)
    {
      // True when itemid resolves through GetItem to a node and, if targetItem is given, to that
      // very node; InsertItem uses it to reject an item already in the tree and RemoveItem to
      // require one that is.
      VsHierarchyNode item = GetItem(itemid);
      if (item == null)
        return false;
      if (targetItem != null  && item != targetItem)
        return false; 
      return true;
    }

    /// <summary>
    /// Checks this node's own id, then its direct children table, then, if checkNested, each
    /// child's subtree in table order, returning the first match or null.
    /// </summary>
    private VsHierarchyNode FindItem(uint itemid, bool checkNested)
    {
      // find items
      if (itemid == ItemId)
        return this;
      VsHierarchyNode res = items[itemid] as VsHierarchyNode;
      if (res != null)
        return res;
      if (!checkNested)
        return null;
      foreach (DictionaryEntry de in items)
      {
        if (de.Value is VsHierarchyNode)
        {
          res = (de.Value as VsHierarchyNode).FindItem(itemid, checkNested);
          if (res != null)
            return res;
        }
      }
      return null;
    }

    /// <summary>
    /// Special ids resolve first: NIL and SELECTION give null, ROOT gives Root. Any other id asked
    /// of a non-root node is forwarded to the root, so the search starts at the top of the tree.
    /// </summary>
    public VsHierarchyNode GetItem(uint itemid)
    {
      if (itemid == VSConstants.VSITEMID_NIL)
        return null;
      if (itemid == VSConstants.VSITEMID_SELECTION)
        return null;
      if (itemid == VSConstants.VSITEMID_ROOT)
        return Root;
      if (itemid == ItemId)
        return this;
      if (itemId != VSConstants.VSITEMID_ROOT)
        return Root.GetItem(itemid);
      return FindItem(itemid, true);
    }

    public int GetNumChildren()
    {
      return items.Count;
    }

    /// <summary>
    /// Zero-based position of item in the sibling list, or -1 for null or a node that is not a
    /// child; with children A, B, C, passing C returns 2.
    /// </summary>
    public int GetChildIndex(VsHierarchyNode item)
    {
      if (item == null)
        return -1;
      VsHierarchyNode thisItem = FirstChild;
      int i = 0;
      while (thisItem != null)
      {
        if (item == thisItem)
          return i;
        thisItem = thisItem.NextSibling;
        i++;
      }
      return -1;
    }

    public uint GetItemId(VsHierarchyNode item)
    {
      if (item == null)
        return VSConstants.VSITEMID_NIL;
      return item.ItemId;
    }

    public virtual uint AllocateItemId(VsHierarchyNode item)
    {
      // A non-null object gets an id from its COM IUnknown address; the reference added by
      // GetIUnknownForObject is released at once so only the address is kept, truncated to its low
      // 32 bits.
      if (item != null)
      {
        // Allocate as pointer
        IntPtr unk = Marshal.GetIUnknownForObject(item);
        Marshal.Release(unk);
        return unchecked((uint)unk.ToInt64());
      }
      // With no object, non-root nodes forward to the root so all counter ids come from one
      // sequence: 1, 2, 3 and so on.
      VsHierarchyNode root = Root;
      if (itemId != VSConstants.VSITEMID_ROOT && root != null && 
        root != this)
        return Root.AllocateItemId(item);
      
      return itemIdNumber++;
    }

    /// <summary>
    /// Gives every descendant a fresh id and rebuilds each children table, because the table is
    /// keyed by id and the old keys would no longer match; it recurses depth-first through every
    /// child's own table.
    /// </summary>
    public void InvalidateItems()
    {
      VsHierarchyNode node;
      Hashtable newItems = items;
      items = new Hashtable();
      foreach (DictionaryEntry de in newItems)
      {
        node = de.Value as VsHierarchyNode;
        // Each child is a real object, so this takes the COM pointer branch of AllocateItemId.
        node.ItemId = AllocateItemId(node);
        items.Add(node.ItemId, node);
        node.InvalidateItems();
      }
    }

    /// <summary>
    /// Adds a node as a child at position, giving it an id first because InsertItemIntoSequence
    /// keys the children table by ItemId.
    /// </summary>
    public int InsertItem(VsHierarchyNode item, int position)
    {
      // An item that already resolves to itself by its id is already in the tree and is rejected.
      if (item == null || ValidateItem(item.ItemId, item))
        return VSConstants.E_INVALIDARG;
      
      uint id = AllocateItemId(item);
      // A node that is itself an IVsHierarchy receives its parent hierarchy and its item id
      // through these parent properties instead of through ItemId.
      if (item is IVsHierarchy)
      {
        ((IVsHierarchy)item).SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ParentHierarchy, Root as IVsHierarchy);
        ((IVsHierarchy)item).SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ParentHierarchyItemid, (int)id);
      }
      else
        item.ItemId = id;
      InsertItemIntoSequence(item, position);
 
      // A plain node's own subtree is renumbered after linking, so any children it brought along
      // are findable under new ids.
      if (!(item is IVsHierarchy))
        item.InvalidateItems();
      // Notification comes last, when the item is linked and has its id.
      VsHierarchy2 hier = Root as VsHierarchy2;
      if (hier != null)
        hier.OnNotify(VsHierNotify.ItemAdded, item);
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Links item after the first position children, clamping to the end: with children A, B, C and
    /// position 1 the order becomes A, item, B, C, and position 0 makes it the first child. Returns
    /// false without changes if item already has a parent. Hashtable.Add throws if another child
    /// already uses the same ItemId, after the links have been set.
    /// </summary>
    public bool InsertItemIntoSequence(VsHierarchyNode item, int position)
    {      
      if (item.Parent != null)
        return false;
      
      item.Parent = this;
      
      VsHierarchyNode prev = null;
      VsHierarchyNode next = firstChild;

      for (int i = 0; i < position && next != null; i++)
      {
        prev = next;
        next = next.NextSibling;
      }
      
      item.PrevSibling = prev;
      item.NextSibling = next;

      if (prev != null) prev.NextSibling = item; else firstChild = item;
      if (next != null) next.PrevSibling = item;
      
      items.Add(item.ItemId, item);
      return true;
    }


    public int AddItem(VsHierarchyNode item)
    {
      // InsertItemIntoSequence clamps this large position, so the item is appended after the last
      // child.
      return InsertItem(item, 100000);
    }

    /// <summary>
    /// Hook consulted on the root before a removal; RemoveItem cancels the removal and returns any
    /// result other than S_OK.
    /// </summary>
    public virtual int PreRemoveItem(VsHierarchyNode item, bool fDelete)
    {
      return VSConstants.S_OK;
    }
    public int RemoveItem(VsHierarchyNode item, bool fDelete)
    {
      // Only a node found in the tree under its own id can be removed.
      if (item == null || !ValidateItem(item.ItemId, item))
        return VSConstants.E_INVALIDARG;

      VsHierarchy2 hier = Root as VsHierarchy2;
      if (hier != null)
      {
        int res = hier.PreRemoveItem(item, fDelete);
        if (res != VSConstants.S_OK)
          return res;
      }
      // Listeners are notified while the item is still linked, so they can still read its parent
      // and siblings.
      if (hier != null)
      hier.OnNotify(VsHierNotify.ItemRemoved, item);

      // Unlinking happens on this node, so the sibling list and table change only when the item is
      // a direct child of this node.
      RemoveChildFromSequence(item);
      
      return VSConstants.S_OK;
    }

    public bool RemoveChildFromSequence(VsHierarchyNode item)
    {
      if (item.Parent != this)
        return false;

      // Neighbors are rejoined around the item; the item's own PrevSibling and NextSibling are
      // left as they were, and only its Parent link and table entry are cleared.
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
    /// Removes children from the front until none remain, stopping at the first failing HRESULT, a
    /// negative value, and leaving the remaining children in place.
    /// </summary>
    public int RemoveChildren(bool fDelete)
    {
      while (FirstChild != null)
      {
        int res;
        if ((res = RemoveItem(FirstChild, fDelete)) < 0)
          return res;
      }
      return VSConstants.S_OK;
    }
    #endregion helpers
  }
}
