/*
 * Shows an IOutline as a tree and keeps the tree in step with it as the outline changes. Outline
 * events mark the tree modified and rebuild it either at once or after a 2000 ms thread-pool timer
 * whose tick is posted back through ServiceManager.SyncInvoke. A build asked for while the control
 * is hidden waits for a visible paint. Rebuilds reuse tree nodes: BuildNode and SyncExistingNode
 * match outline nodes from a moving position and flag the ones they keep, InsertNewNode adds the
 * rest, and RefineNode drops unflagged nodes. The filter and the outline's active node are then
 * reapplied.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Wintellect.PowerCollections;
using Crownwood.DotNetMagic.Controls;
using System.Threading;
using System.Text.RegularExpressions;

namespace Devart.Shell.Controls
{
    public class TreeOutlineControl : CustomTreeView
    {
        /// <summary>
        /// Tag stored on every tree node built here, linking it to its outline node. Matched starts
        /// true so freshly inserted nodes survive the next RefineNode; SyncExistingNode rewrites it
        /// for each node it scans, and RefineNode clears it on the nodes it keeps. IsGroup marks a
        /// heading node inserted for a group, whose Node is the outline node that caused it.
        /// </summary>
        class TreeNodeValue
        {
            public IOutlineNode Node;
            public bool Matched;
            public bool IsGroup;

            public TreeNodeValue(IOutlineNode node)
            {
                Node = node;
                Matched = true;
            }
            
            public TreeNodeValue(IOutlineNode node, bool isGroup) : this(node)
            {
                IsGroup = isGroup;
            }
        }

        /// <summary>
        /// Orders tree nodes against an outline node by text position for Algorithms.BinarySearch
        /// in FindNodeByTextSpan: x is a tree node from the list and y the outline node sought.
        /// Each comparison also updates NearestNode, so the one shared instance must be Reset after
        /// every search.
        /// </summary>
        class OutlineNodesComparer : IComparer
        {
            private Crownwood.DotNetMagic.Controls.Node nearest;

            public Crownwood.DotNetMagic.Controls.Node NearestNode
            {
                get { return nearest; }
            }

            public void Reset()
            {
                nearest = null;
            }

            /// <summary>
            /// Picks whichever node's span start lies closer to point, ranking by vertical distance
            /// first and by horizontal distance only on a tie; a full tie returns node2. Example:
            /// starts (10,5) and (3,6) against point (4,5) give distances 6×0 and 1×1, so node1
            /// wins on its zero vertical distance.
            /// </summary>
            public Crownwood.DotNetMagic.Controls.Node GetNearest(Crownwood.DotNetMagic.Controls.Node node1, Crownwood.DotNetMagic.Controls.Node node2, Point point)
            {
                var t1 = ((TreeNodeValue) node1.Tag).Node.TextSpan;
                var t2 = ((TreeNodeValue) node2.Tag).Node.TextSpan;
                var d1 = GetDistance(t1.Start, point);
                var d2 = GetDistance(t2.Start, point);
                return d1.Height < d2.Height || d1.Height == d2.Height && d1.Width < d2.Width ? node1 : node2;
            }

            public int Compare(object x, object y)
            {
                var n1 = ((TreeNodeValue) ((Crownwood.DotNetMagic.Controls.Node) x).Tag).Node;
                var n2 = (IOutlineNode) y;
                // An equal outline node ends the search without updating the nearest node.
                if (n1.Equals(n2))
                    return 0;

                // Remembers the closest node visited so far, which FindNodeByTextSpan falls back
                // to when no equal node exists.
                if (nearest != null)
                    nearest = GetNearest(nearest, (Crownwood.DotNetMagic.Controls.Node) x, n2.TextSpan.Start);
                else
                    nearest = (Crownwood.DotNetMagic.Controls.Node)x;

                // Orders by Top, then by Left when the tops are equal.
                return n1.TextSpan.Top != n2.TextSpan.Top ? n1.TextSpan.Top - n2.TextSpan.Top : n1.TextSpan.Left - n2.TextSpan.Left;
            }

            private Size GetDistance(Point p1, Point p2)
            {
                return new Size(Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
            }
        }

        private IOutline outline;
        /// <summary>
        /// Set when a delayed build is armed; timer_Tick builds only while it is true and
        /// OutlineChanging clears it, so a change that starts during the delay stops the pending
        /// build.
        /// </summary>
        private bool timerEnabled;
        private System.Threading.Timer timer;
        /// <summary>
        /// Set when BuildTree had to defer because the control was hidden; the next paint with a
        /// non-empty clip runs the build.
        /// </summary>
        private bool updateWhenShown;
        private bool isUnderVs;
        /// <summary>
        /// Starts true so the first UpdateTree builds the tree; set by OutlineChanged and cleared
        /// once BuildTree finishes.
        /// </summary>
        private bool modified = true;
        private string filter = string.Empty;
        /// <summary>
        /// Shared by all text-span searches; FindNodeByTextSpan resets it after each one.
        /// </summary>
        private OutlineNodesComparer comparer = new OutlineNodesComparer();

        public TreeOutlineControl(IOutline outline)
        {
            BorderStyle = TreeBorderStyle.None;
            // Turns off the base view's own double-click expansion; double-clicks are handled by
            // OnDoubleClick and TreeOutlineControl_MouseDoubleClick.
            DoubleClickExpand = ClickExpandAction.None;
            ImageList = ServiceManager.Images.ImageList;
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Created stopped; OutlineChanged arms it for delayed builds.
            timer = new System.Threading.Timer(timer_Tick, null, Timeout.Infinite, Timeout.Infinite);

            this.outline = outline;
            // With a null outline no events are hooked and BuildTree returns without building.
            if (outline != null)
            {
                outline.OutlineChanged += OutlineChanged;
                outline.OutlineChanging += OutlineChanging;
            }

            isUnderVs = ServiceManager.Shell.IdeType == IdeType.VisualStudio;
            SelectedNoFocusBackColor = SystemColors.InactiveCaption;
            MouseDoubleClick += TreeOutlineControl_MouseDoubleClick;
        }

        public void RecreateHandle()
        {
            base.RecreateHandle();
        }

        /// <summary>
        /// Call when outline was recreated.
        /// </summary>
        public void SynchronizeDocumentOutline()
        {
            // Read before UpdateTree clears modified: a rebuild already selects the active node,
            // so only an unchanged tree needs an explicit selection sync.
            var synchronizeSelection = !modified;
            UpdateTree();
            if (synchronizeSelection)
                SynchronizeSelection();
        }

        public void UpdateTree()
        {
            if (modified)
            {
                // Stops any pending delayed build, then builds even if the control is hidden.
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                BuildTree(true);
            }
        }
        
        public string Filter
        {
            get { return filter; }
            set
            {
                // Compared ignoring case, so changing only the letter case keeps the current
                // filter and does not refilter; the match itself ignores case too.
                if (string.Compare(filter, value, true) != 0)
                {
                    filter = value;
                    ApplyFilter();
                }
            }
        }

        public event EventHandler TreeUpdated;

        #region Events
        public override void OnAfterSelect(Node node)
        {
            // Only a selection made while the tree has focus is pushed to the outline, so
            // SynchronizeSelection setting SelectedNode while the tree lacks focus doesn't call
            // Synchronize back.
            if (Focused && node.Tag != null)
            {
                outline.Synchronize(((TreeNodeValue) node.Tag).Node);
                Refresh();
            }
            base.OnAfterSelect(node);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            NavigateOutline();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Inside Visual Studio the key is also run through ProcessDialogKey.
            if (isUnderVs)
                ProcessDialogKey(e.KeyData);
            if (e.KeyCode == Keys.Return)
                NavigateOutline(SelectedNode);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Selects the node under the pointer for any mouse button, not just the left one.
            var node = GetNodeAt(e.X, e.Y);
            if (node != null)
                SelectedNode = node;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Runs a build deferred by BuildTree only when this paint covers visible area;
                // errors go to ServiceManager.HandleException so painting still goes on.
                if (updateWhenShown && !e.Graphics.IsVisibleClipEmpty)
                {
                    updateWhenShown = false;
                    BuildTree(false);
                }
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
            base.OnPaint(e);
        }
        #endregion

        #region Methods
        private void SynchronizeSelection()
        {
            if (outline != null)
            {
                var activeNode = outline.ActiveNode;
                // FindNode falls back to an ancestor or the root tree node when no exact match
                // exists; a node hidden by the filter is not selected.
                var activeTreeNode = FindNode(activeNode);
                if (activeTreeNode != null && activeTreeNode.Visible)
                {
                    SelectedNode = activeTreeNode;
                    EnsureDisplayed(activeTreeNode);
                }
            }
        }

        /// <summary>
        /// Resolves an outline node to its tree node by first resolving its parent chain
        /// recursively, then searching the parent's children by text span or, without a span, by
        /// reference. A null node, the root outline node, or a parent that can't be resolved maps
        /// to the root tree node, or to null when the tree is empty.
        /// </summary>
        private Node FindNode(IOutlineNode node)
        {
            if (node != null && node.Parent != null)
            {
                var parentTreeNode = FindNode(node.Parent);
                if (parentTreeNode != null)
                {
                    if (node.TextSpan != null)
                        return FindNodeByTextSpan(node, parentTreeNode);
                    return FindNodeByValue(node, parentTreeNode);
                }
            }
            return Nodes.Count > 0 ? Nodes[0] : null;
        }

        /// <summary>
        /// Looks among direct children only, comparing outline nodes by reference; returns
        /// parentNode when none is found.
        /// </summary>
        private static Node FindNodeByValue(IOutlineNode node, Node parentNode)
        {
            foreach (Node treeNode in parentNode.Nodes)
                if (((TreeNodeValue) treeNode.Tag).Node == node)
                    return treeNode;
            return parentNode;
        }

        /// <summary>
        /// Binary-searches the children by span position, which assumes they are ordered by Top
        /// then Left; on a miss it returns a node near the span start taken from the comparer, or
        /// parentNode when the search visited nothing.
        /// </summary>
        private Node FindNodeByTextSpan(IOutlineNode node, Node parentNode)
        {
            try
            {
                int index;
                // Algorithms.BinarySearch returns how many equal items it found, with index at the
                // first of them.
                if (Algorithms.BinarySearch(parentNode.Nodes, node, comparer, out index) > 0)
                    return parentNode.Nodes[index];
                
                // Otherwise the result starts from the closest node the comparer saw; the loops
                // compare it with siblings going back, then forward if nothing earlier replaced
                // it, and stop as soon as GetNearest keeps the current result.
                if (comparer.NearestNode != null)
                {
                    var result = comparer.NearestNode;
                    Node newResult = null;
                    var isTop = true;
                    for (var i = comparer.NearestNode.Index; i >= 0; i--)
                    {
                        newResult = comparer.GetNearest(result, comparer.NearestNode.Parent.Nodes[i], node.TextSpan.Start);
                        if (newResult == result)
                            break;
                        result = newResult;
                        isTop = false;
                    }

                    if (isTop)
                    {
                        for (var i = comparer.NearestNode.Index; i < comparer.NearestNode.Parent.Nodes.Count; i++)
                        {
                            newResult = comparer.GetNearest(result, comparer.NearestNode.Parent.Nodes[i], node.TextSpan.Start);
                            if (newResult == result)
                                break;
                            result = newResult;
                        }
                    }
                    return result;
                }
            }
            finally
            {
                // Cleared in every case so the next search does not start with this search's
                // nearest node.
                comparer.Reset();
            }

            return parentNode;
        }

        /// <summary>
        /// Updates the tree from outline.Root, reusing tree nodes that still match. Unless forced,
        /// it waits until the control can take focus and its tool window is on screen; the early
        /// returns leave modified set.
        /// </summary>
        private void BuildTree(bool forceBuild)
        {
            var toolWindow = Parent as ToolWindowControl;
            var canBuild = (CanFocus && (toolWindow == null || toolWindow.IsOnScreen)) || forceBuild;
            if (!canBuild) // for properly redrawing scrollbar
            {
                updateWhenShown = true;
                return;
            }

            if (outline == null || outline.Root == null)
                return;

            BeginUpdate();
            try
            {
                var rootNode = outline.Root;
                // An outline root with no children empties the tree; otherwise one root tree node
                // is kept or created and reused between builds.
                if (!rootNode.HasChildren)
                    Nodes.Clear();
                if (Nodes.Count == 0)
                    Nodes.Add(new Node());

                var treeRoot = Nodes[0];
                // The root's tag is replaced with a fresh value each build, so its Matched flag is
                // true.
                treeRoot.Tag = new TreeNodeValue(rootNode);
                treeRoot.Text = rootNode.Text;
                treeRoot.ImageIndex = treeRoot.SelectedImageIndex = rootNode.ImageIndex;
                if (rootNode.HasChildren)
                {
                    var place = 0;
                    // Updates existing children in place and inserts new ones; RefineNode then
                    // removes the ones no outline node matched.
                    BuildNode(rootNode, null, ref place, true);
                    if (treeRoot.Nodes != null)
                        RefineNode(treeRoot);
                    treeRoot.Expand();
                }
                
                // Reapplied because inserted nodes start visible whatever the current filter.
                ApplyFilter();
                SynchronizeSelection();
            }
            finally
            {
                EndUpdate();
                // Runs in finally, so even a failed build clears modified and raises TreeUpdated.
                modified = false;
                OnTreeUpdated();
            }
        }

        /// <summary>
        /// Walks children from last to first so removals and replacements don't shift indexes still
        /// to visit. Unmatched children are removed; kept ones get Matched reset to false for the
        /// next build, and a group node left with one child is replaced by that child. Example: a
        /// group at index 2 holding only 'A' becomes 'A' at index 2.
        /// </summary>
        private void RefineNode(Node treeNode)
        {
            for (var i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                var child = treeNode.Nodes[i];
                var value = (TreeNodeValue) child.Tag;
                if (value.Matched)
                {
                    value.Matched = false;
                    if (value.IsGroup)
                    {
                        RefineNode(child);
                        if (child.Nodes.Count == 1)
                        {
                            treeNode.Nodes.RemoveAt(i);
                            treeNode.Nodes.Insert(i, child.Nodes[0]);
                        }
                    }
                }
                else
                    child.Remove();
            }
        }

        /// <summary>
        /// Matches node's children against parentTreeNode's children in order, with place as the
        /// first tree index still open to matching. Hidden outline nodes are skipped, and a
        /// collapsed node with children contributes its own children at this level instead of
        /// itself. refineList is not read.
        /// </summary>
        private void BuildNode(IOutlineNode node, Node parentTreeNode, ref int place, bool refineList)
        {
            // A childless outline node empties the tree node below it, except the root tree node,
            // whose clearing BuildTree handles.
            if (!node.HasChildren)
            {
                if (parentTreeNode != Nodes[0])
                    parentTreeNode.Nodes.Clear();
                return;
            }
            
            if (parentTreeNode == null)
                parentTreeNode = Nodes[0];
            foreach (IOutlineNode outlineNode in node.Nodes)
            {
                if (outlineNode.Visibility == VisibilityState.Hidden)
                    continue;
                
                if (outlineNode.Visibility == VisibilityState.Collapsed && outlineNode.HasChildren)
                {
                    foreach (IOutlineNode child in outlineNode.Nodes)
                    {
                        if (!SyncExistingNode(child, parentTreeNode, ref place))
                            InsertNewNode(child, parentTreeNode, ref place);
                    }
                }
                else
                {
                    if (!SyncExistingNode(outlineNode, parentTreeNode, ref place))
                        InsertNewNode(outlineNode, parentTreeNode, ref place);
                }
            }
        }

        /// <summary>
        /// Synchronize existing treeNode with outlineNode and refine (if necessary) tree.
        /// parentTreeNode.Nodes[place] must have the same var, but may have other value (so go to child nodes).
        /// </summary>
        /// <returns>True if outlineNode was matched and refined.</returns>
        private bool SyncExistingNode(IOutlineNode outlineNode, Node parentTreeNode, ref int place)
        {
            // Each tree node passed over gets its Matched flag rewritten, so a skipped node stays
            // unmatched and RefineNode drops it unless another scan flags it again.
            for (var i = place; i < parentTreeNode.Nodes.Count; i++)
            {
                var treeNode = parentTreeNode.Nodes[i];
                var value = (TreeNodeValue) treeNode.Tag;
                // An equal outline node matches a plain tree node only when it doesn't belong in a
                // group here; a group heading matches an equal outline node directly.
                if (outlineNode.Equals(value.Node) && (value.IsGroup || !IsGroupCandidate(outlineNode, parentTreeNode, treeNode)))
                {
                    value.Matched = true;
                    value.Node = outlineNode;
                }
                else
                    value.Matched = false;

                if (value.IsGroup)
                {
                    // A matched group of the same GroupIndex takes the outline node among its own
                    // children, resuming after its last matched child; place in the parent is not
                    // advanced.
                    if (value.Matched && IsSameGroup(outlineNode, value.Node as IOutlineGroupNode))
                    {
                        var groupPlace = GetGroupPlace(treeNode);
                        if (!SyncExistingNode(outlineNode, treeNode, ref groupPlace))
                            InsertNewNode(outlineNode, treeNode, ref groupPlace);
                        return true;
                    }
                    else
                    {
                        // Otherwise scanning restarts one position further on.
                        place++;
                        return SyncExistingNode(outlineNode, parentTreeNode, ref place);                        
                    }
                }
                
                if (value.Matched)
                {
                    // A plain match refreshes image and text from the outline node, then its
                    // children recursively, and the next search begins just after it.
                    treeNode.ImageIndex = treeNode.SelectedImageIndex = value.Node.ImageIndex;
                    treeNode.Text = value.Node.Text;
                    var p = 0;
                    BuildNode(outlineNode, treeNode, ref p, true);
                    if (treeNode.Nodes != null)
                        RefineNode(treeNode);
                    place = i + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when node carries a positive GroupIndex, the tree node is not a group heading, and
        /// the parent isn't a group of that same index, meaning the outline node should sit inside
        /// a group rather than match the plain tree node.
        /// </summary>
        private bool IsGroupCandidate(IOutlineNode node, Node parentNode, Node currentNode)
        {
            var group = node as IOutlineGroupNode;
            var parentTag = parentNode.Tag as TreeNodeValue;
            var currentTag = currentNode.Tag as TreeNodeValue;
            return group != null && group.GroupIndex > 0 &&
                   !currentTag.IsGroup && (!parentTag.IsGroup || !IsSameGroup(node, parentTag.Node as IOutlineGroupNode));
        }

        /// <summary>
        /// A GroupIndex of zero or below, or a node that isn't an IOutlineGroupNode, never counts
        /// as the same group.
        /// </summary>
        private bool IsSameGroup(IOutlineNode node, IOutlineGroupNode currentGroup)
        {
            var group = node as IOutlineGroupNode;
            return group != null && group.GroupIndex > 0 && group.GroupIndex == currentGroup.GroupIndex;
        }

        /// <summary>
        /// Returns the index just after the last matched child of a group, ignoring trailing
        /// unmatched ones. Example: Matched flags T, F, T, F, F give 3.
        /// </summary>
        private int GetGroupPlace(Node groupNode)
        {
            var place = groupNode.Nodes == null ? 0 : groupNode.Nodes.Count;
            while (place > 0)
            {
                var tag = groupNode.Nodes[place - 1].Tag as TreeNodeValue;
                if (tag.Matched)
                    break;
                place--;
            }
            return place;
        }

        /// <summary>
        /// A group heading is needed for a node with a positive GroupIndex unless the parent tree
        /// node is already the heading for that index.
        /// </summary>
        private bool NeedAddGroupNode(IOutlineGroupNode node, Node parentNode)
        {
            var parentGroup = (parentNode.Tag as TreeNodeValue).Node as IOutlineGroupNode;
            return node != null && node.GroupIndex > 0 && (parentGroup == null || parentGroup.GroupIndex != node.GroupIndex);
        }
        #endregion

        /// <summary>
        /// Creates a tree node for node at place under parentNode (the root tree node when null),
        /// appending when place is past the end, and builds its subtree. A node that needs a group
        /// heading gets the heading, titled GroupTitle, inserted first, then itself under it; that
        /// path returns without advancing place.
        /// </summary>
        private void InsertNewNode(IOutlineNode node, Node parentNode, ref int place)
        {
            if (parentNode == null)
                parentNode = Nodes[0];
                
            var group = node as IOutlineGroupNode;
            var addGroupNode = NeedAddGroupNode(group, parentNode);
            var treeNode = new Node(addGroupNode && group != null ? group.GroupTitle : node.Text);
            treeNode.ImageIndex = treeNode.SelectedImageIndex = node.ImageIndex;
            treeNode.Tag = new TreeNodeValue(node, addGroupNode);

            if (place >= parentNode.Nodes.Count)
                parentNode.Nodes.Add(treeNode);
            else
                parentNode.Nodes.Insert(place, treeNode);
            
            if (addGroupNode)
            {
                var childPlace = 0;
                // The heading is now the parent, so NeedAddGroupNode is false and this call adds
                // the real node.
                InsertNewNode(node, treeNode, ref childPlace);
                return;
            }
            
            if (node.HasChildren)
            {
                var childPlace = 0;
                foreach (IOutlineNode child in node.Nodes)
                {
                    // Hidden children are skipped, and collapsed ones contribute their own
                    // children directly.
                    if (child.Visibility == VisibilityState.Visible)
                    {
                        // childPlace is raised here and again inside each call, so it stays at or
                        // past the child count and every child is appended in outline order.
                        childPlace++;
                        InsertNewNode(child, treeNode, ref childPlace);
                    }
                    else if (child.Visibility == VisibilityState.Collapsed && child.HasChildren)
                    {
                        foreach (IOutlineNode gChild in child.Nodes)
                        {
                            childPlace++;
                            InsertNewNode(gChild, treeNode, ref childPlace);
                        }
                    }
                }
            }
            // Leaves place just after the inserted node for the caller's next insert.
            place++;
        }

        private void NavigateOutline()
        {
            NavigateOutline(GetNodeAt(PointToClient(MousePosition)));
        }

        /// <summary>
        /// Brings the document window hosting the outline to the front and asks the outline to
        /// navigate to the node. The node's expansion is toggled only when Navigate returns false
        /// or there is no outline.
        /// </summary>
        private void NavigateOutline(Node node)
        {
            if (node != null)
            {
                var navigateSuccessful = true;
                if (outline != null)
                {
                    var docWindow = ServiceManager.Windows.GetWindowFromControl(outline as Control) as IDocumentWindow;
                    if (docWindow != null)
                        docWindow.Activate();
                    navigateSuccessful = !outline.Navigate(((TreeNodeValue) node.Tag).Node);
                }
                if (navigateSuccessful)
                    node.Toggle();
            }
        }

        private void OnBuildTree(object sender, EventArgs args)
        {
            BuildTree(false);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the build is posted through SyncInvoke instead of
        /// touching the control here. The timer repeats every 2000 ms until stopped; a tick while
        /// timerEnabled is false builds nothing.
        /// </summary>
        private void timer_Tick(object state)
        {
            if (timerEnabled)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                ServiceManager.SyncInvoke.BeginInvoke(new EventHandler(OnBuildTree), new object[] { this, EventArgs.Empty });
            }

            timerEnabled = false;
        }

        /// <summary>
        /// Any change marks the tree modified, even one reporting an error, so the next UpdateTree
        /// rebuilds; with an error message nothing else happens. A change without delay builds now,
        /// posted through SyncInvoke inside Visual Studio. A delayed change arms the timer for 2000
        /// ms unless a delay is already pending, so repeated delayed changes don't push the build
        /// further back.
        /// </summary>
        private void OutlineChanged(IOutlineNode node, bool buildDelay, string errorMessage)
        {
            modified = true;
            if (!string.IsNullOrEmpty(errorMessage))
                return;

            if (!buildDelay)
            {
                if (ServiceManager.Shell.IdeType == IdeType.VisualStudio)
                    ServiceManager.SyncInvoke.BeginInvoke(new EventHandler(OnBuildTree), new object[] { this, EventArgs.Empty });
                else
                    BuildTree(false);
            }
            else if (buildDelay && !timerEnabled)
            {
                timerEnabled = true;
                timer.Change(2000, 2000);
            }
        }

        /// <summary>
        /// A starting change cancels a pending delayed build; the next delayed OutlineChanged arms
        /// it again.
        /// </summary>
        private void OutlineChanging(IOutlineNode node)
        {
            timerEnabled = false;
        }

        /// <summary>
        /// Shows only nodes whose text contains the filter text, matched literally and ignoring
        /// case, plus the ancestors of such nodes; an empty filter shows everything. The root tree
        /// node itself is never hidden.
        /// </summary>
        private void ApplyFilter()
        {
            BeginUpdate();
            try
            {
                var strPattern = ".*" + Regex.Escape(filter) + ".*";
                var regex = new Regex(strPattern, RegexOptions.IgnoreCase);
                if (Nodes.Count > 0)
                {
                    var rootNode = Nodes[0];
                    if (rootNode != null && rootNode.Nodes != null)
                    {
                        foreach (Node node in rootNode.Nodes)
                            CheckFilterMatch(node, regex);
                    }
                }
            }
            finally
            {
                EndUpdate();
                // Keeps the selection scrolled into view after the visible set changes.
                if (SelectedNode != null)
                    EnsureDisplayed(SelectedNode);
            }
        }

        /// <summary>
        /// Uses |= rather than ||, so every descendant is visited and gets its own Visible flag.
        /// Example: filter 'foo' on 'Bar' with child 'FooX' shows both.
        /// </summary>
        private bool CheckFilterMatch(Node node, Regex regex)
        {
            node.Visible = regex.IsMatch(node.Text);
            if (node.Nodes != null)
            {
                foreach (Node subnode in node.Nodes)
                    node.Visible |= CheckFilterMatch(subnode, regex);
            }
            return node.Visible;
        }

        private void OnTreeUpdated()
        {
            if (TreeUpdated != null)
                TreeUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Flips expansion of the node under the pointer on a double-click, in addition to what
        /// OnDoubleClick does.
        /// </summary>
        private void TreeOutlineControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var node = GetNodeAt(e.Location);
            if (node != null)
                node.Expanded = !node.Expanded;
        }
    }
}
