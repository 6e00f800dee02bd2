using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using System.Resources;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;

namespace Devart.Shell.Controls
{
	// ===============================================================================
	/// <summary>
	/// Implements a user control that lists categories and templates.
	/// </summary>
	public class CategoryListView : System.Windows.Forms.UserControl
	{
		#region Fields

		// ==[ visible ]================================================================
		private bool showCategories;
		private bool showDescription = true;
		private int descriptionDelta;

		// ==[ special ]================================================================
		private System.ComponentModel.IContainer components;

		// ==[ controls ]===============================================================
		private DevExpress.XtraEditors.TextEdit edDescription;
		private System.Windows.Forms.TreeView tvCategories;
		private Devart.Shell.ImageListView lvNewItems;
		private System.Windows.Forms.ToolTip toolTip;
		private ButtonWithStyle btSmallIcons;
		private ButtonWithStyle btLargeIcons;
		private System.Windows.Forms.Label lbTemplates;
		private System.Windows.Forms.Label lbCategories;

		#endregion Fields

		#region .ctor

		// ==={ .ctor }=================================================================
		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryListView"/> class.
		/// </summary>
		public CategoryListView()
		{
			InitializeComponent();
			InitializeStrings();

			toolTip.SetToolTip(btSmallIcons, ControlsSR.SmallIcons);
			toolTip.SetToolTip(btLargeIcons, ControlsSR.LargeIcons);

			// make buttons ok
			IVisualStyleService visualStyling = ServiceManager.TryGetService<IVisualStyleService>();
			if (visualStyling != null)
				btLargeIcons.Style = btSmallIcons.Style = ControlsHelper.GetDotNetMagicStyle(visualStyling.Style);
		}

		#endregion .ctor

		#region Properties

		// ==[ visible properties ]======================================================
		/// <summary>
		/// Gets or sets the header of categories list.
		/// </summary>
		/// <value>The header of categories list.</value>
		[DefaultValue("&Categories:")]
		public string CategoryHeader
		{
			get { return lbCategories.Text; }
			set { lbCategories.Text = value; }
		}

		/// <summary>
		/// Gets or sets the header of templates list.
		/// </summary>
		/// <value>The header of templates list.</value>
		[DefaultValue("&Templates:")]
		public string TemplateHeader
		{
			get { return lbTemplates.Text; }
			set { lbTemplates.Text = value; }
		}

		/// <summary>
		/// Defines whether descriptions are shown.
		/// </summary>
		/// <value><c>true</c> if description is shown; otherwise, <c>false</c>.</value>
		[DefaultValue(true)]
		public bool ShowDescription
		{
			get { return showDescription; }
			set
			{
				if (showDescription != value)
				{
					showDescription = value;
					if (showDescription)
					{
						// Re-showing the description gives back the height taken when it was
						// hidden; descriptionDelta is only valid after a hide, and on the first
						// show it is still zero.
						lvNewItems.Height -= descriptionDelta;
						tvCategories.Height -= descriptionDelta;
						edDescription.Visible = true;
					}
					else
					{
						// The gap from the list bottom to the description bottom is captured
						// before hiding, so both lists grow by exactly that much and a later show
						// can shrink them back.
						descriptionDelta = edDescription.Bottom - lvNewItems.Bottom;
						edDescription.Visible = false;
						lvNewItems.Height += descriptionDelta;
						tvCategories.Height += descriptionDelta;
					}
				}
			}
		}

		/// <summary>
		/// Defines whether categories list is shown.
		/// </summary>
		/// <value><c>true</c> if the list of categories is shown; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		public bool ShowCategories
		{
			get { return showCategories; }
			set { ShowCategoryList(value); }
		}

		/// <summary>
		/// Gets the selected item.
		/// </summary>
		/// <value>The selected items.</value>
		[Browsable(false)]
		public ItemInfo SelectedItem
		{
			get { return GetCurrentSelection().SelectedItem; }
		}

		/// <summary>
		/// Gets or sets the size of the small images.
		/// </summary>
		/// <value>The size of the small images.</value>
		[RefreshProperties(RefreshProperties.All)]
		public Size SmallImageSize
		{
			get { return lvNewItems.SmallImageList.ImageSize; }
			set { lvNewItems.SmallImageList.ImageSize = value; }
		}

		/// <summary>
		/// Gets or sets the size of the large images.
		/// </summary>
		/// <value>The size of the large images.</value>
		[RefreshProperties(RefreshProperties.All)]
		public Size LargeImageSize
		{
			get { return lvNewItems.LargeImageList.ImageSize; }
			set { lvNewItems.LargeImageList.ImageSize = value; }
		}

		// ==[ hidden properties ]======================================================
		/// <summary>
		/// Gets all groups (first-level nodes of TreeView).
		/// </summary>
		private List<GroupInfo> AllGroups
		{
			get
			{
				List<GroupInfo> all = new List<GroupInfo>();
				foreach (TreeNode node in tvCategories.Nodes)
					if (node.Tag != null)
						all.Add((GroupInfo)node.Tag);
				return all;
			}
		}

		#endregion Properties

		#region Interface

		// ==[ public section ]=========================================================
		/// <summary>
		/// Clears the categories and items.
		/// </summary>
		public void Clear()
		{
			tvCategories.Nodes.Clear();
			lvNewItems.Items.Clear();
		}

		/// <summary>
		/// Adds a category.
		/// </summary>
		/// <param name="category">The category to add.</param>
		/// <param name="group">The group associated with the category.</param>
		public void AddCategory(string category, GroupInfo group)
		{
			// An empty or null category name becomes the "all items" caption; a null group makes
			// the node list all groups.
			if (string.IsNullOrEmpty(category))
				category = ControlsSR.AllItems;
			TreeNode node = new TreeNode(category);
			node.Tag = group;
			tvCategories.Nodes.Add(node);
		}

		/// <summary>
		/// Refreshes the items.
		/// </summary>
		public void RefreshItems()
		{
			List<GroupInfo> groups = AllGroups;
			if (tvCategories.SelectedNode != null)
			{
				// A node whose Tag is not a GroupInfo, such as the "all items" node from
				// AddCategory, shows every group.
				GroupInfo group = tvCategories.SelectedNode.Tag as GroupInfo;
				if (group != null)
				{
					groups = new List<GroupInfo>();
					groups.Add(group);
				}
				else groups = AllGroups;
			}
			// With no selected node, every group is shown.
			ShowGroups(groups);
		}
		/// <summary>
		/// Shows the list of groups.
		/// </summary>
		/// <param name="groups">The groups to display.</param>
		public void ShowGroups(IList<GroupInfo> groups)
		{
			lvNewItems.Clear();
			// Groups are copied before sorting so the caller's list keeps its own order.
			List<GroupInfo> sortedGroups = new List<GroupInfo>(groups);
			sortedGroups.Sort(new GroupInfoComparer());
			foreach (GroupInfo group in sortedGroups)
			{
				// The caption falls back from Description to DisplayName to Name, taking the first
				// that is not empty.
				string caption = group.Description;
				if (string.IsNullOrEmpty(caption))
					caption = group.DisplayName;
				if (string.IsNullOrEmpty(caption))
					caption = group.Name;
				ListViewGroup lvgroup = new ListViewGroup(caption);
				lvgroup.Tag = group;
				lvNewItems.Groups.Add(lvgroup);
				foreach (var item in group.Items)
				{
					ImageListViewItem lvitem = new ImageListViewItem(item.DisplayName, lvgroup);
					lvitem.Name = item.DisplayName;
					lvitem.SmallImage = item.Images.SmallImage;
					lvitem.LargeImage = item.Images.LargeImage;
					lvitem.Tag = item;
					lvNewItems.Items.Add(lvitem);
				}
			}
			// The first item is focused and selected so keyboard choice and the description line
			// have a target right after the list is filled.
			if (lvNewItems.Items.Count > 0)
			{
				lvNewItems.Items[0].Focused = true;
				lvNewItems.Items[0].Selected = true;
			}
			UpdateControls();
		}

		/// <summary>
		/// Loads user's visual preferences from the specified registry key.
		/// </summary>
		/// <param name="key">The registry key that specifies where to load visual data from.</param>
		public void LoadRegistryInfo(RegistryKey key)
		{
			if (key != null)
			{
				// Creating the handle here runs CreateHandle, which selects a default category,
				// before the saved selection is applied.
				if (!IsHandleCreated)
					CreateHandle();	// to immediately trigger any necessary events
				// The stored flag defaults to the current button state, so a missing value leaves
				// the view as it is.
				if (Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed), CultureInfo.InvariantCulture))
					switchView_Click(btSmallIcons, EventArgs.Empty);
				if (ShowCategories && tvCategories.Nodes.Count > 0)
				{
					TreeNode nd = null;
					string groupName = key.GetValue("SelectedGroup", string.Empty) as string;
					if (!string.IsNullOrEmpty(groupName))
					{
						foreach (TreeNode node in tvCategories.Nodes)
						{
							GroupInfo group = node.Tag as GroupInfo;
							// Group names are matched ignoring case; an unknown or empty name
							// falls back to the first node.
							if (group != null && string.Compare(group.Name, groupName, StringComparison.InvariantCultureIgnoreCase) == 0)
							{
								nd = node;
								break;
							}
						}
					}
					if (nd == null)
						nd = tvCategories.Nodes[0];
					tvCategories.SelectedNode = nd;
				}
				string itemName = key.GetValue("SelectedItem") as string;
				if (!string.IsNullOrEmpty(itemName))
				{
					string itemGroupName = key.GetValue("SelectedItemGroup") as string;
					// The item is matched by text and, when a group name was saved, also by the
					// group's DisplayName, so equal names in different groups are told apart.
					foreach (ListViewItem lvi in lvNewItems.Items)
						if (lvi.Text == itemName)
						{
							if (!string.IsNullOrEmpty(itemGroupName))
							{
								GroupInfo group = lvi.Group.Tag as GroupInfo;
								if (group != null && group.DisplayName != itemGroupName)
								{
									continue;
								}
							}
							lvi.Selected = true;
							lvi.Focused = true;
							break;
						}
				}
			}
		}
		/// <summary>
		/// Saves user's visual preferences to the specified registry key.
		/// </summary>
		/// <param name="key">The registry key that specifies where to save visual data to.</param>
		/// <param name="saveSelectedElement">if set to <c>true</c> the selected template is saved.</param>
		public void SaveRegistryInfo(RegistryKey key, bool saveSelectedElement)
		{
			if (key != null)
			{
				key.SetValue("SmallIcons", btSmallIcons.Pushed);
				if (ShowCategories || saveSelectedElement)
				{
					// Only a single selection is saved; with none, no selection values are written
					// and older ones stay in the key.
					ListViewItem item = lvNewItems.SelectedItems.Count == 1 ? lvNewItems.SelectedItems[0] : null;
					if (item != null && item.Tag != null)
					{
						GroupInfo group = tvCategories.SelectedNode != null ? tvCategories.SelectedNode.Tag as GroupInfo : null;
						if (ShowCategories)
							key.SetValue("SelectedGroup", group == null ? string.Empty : group.Name);
						if (saveSelectedElement)
						{
							key.SetValue("SelectedItem", item.Text);
							// Without a selected category the item's own list group supplies the
							// group name, so LoadRegistryInfo can tell same-named items apart.
							if (group == null)
								group = item.Group.Tag as GroupInfo;
							if (group != null)
								key.SetValue("SelectedItemGroup", group.DisplayName);
						}
					}
				}
			}
		}
		/// <summary>
		/// Selects the last item in the list.
		/// </summary>
		public void SelectLastItem()
		{
			if (lvNewItems.Items.Count > 0)
			{
				ListViewItem item = lvNewItems.Items[lvNewItems.Items.Count - 1];
				item.Selected = true;
				item.Focused = true;
			}
		}
		/// <summary>
		/// Selects the item with the specified name.
		/// </summary>
		/// <param name="name">The display name of the item to select.</param>
		/// <returns><c>true</c> if the item was found and selected; found otherwise</returns>
		public bool SelectItem(string name)
		{
			// The lookup is by Name, which ShowGroups sets to the DisplayName; the first match
			// wins.
			ListViewItem item = lvNewItems.Items[name];
			if (item != null)
			{
				item.Selected = true;
				item.Focused = true;
				return true;
			}
			else return false;
		}


		// ==[ protected section ]=======================================================
		/// <summary>
		/// Creates a handle for the control and makes initialization when the handle is created.
		/// </summary>
		protected override void CreateHandle()
		{
			base.CreateHandle();
			if (ShowCategories)
			{
				if (tvCategories.SelectedNode == null && tvCategories.Nodes.Count > 0)
					tvCategories.SelectedNode = tvCategories.Nodes[0];
			}
		}
		/// <summary>
		/// Raises the <see cref="SelectedIndexChanged"/> event.
		/// </summary>
		/// <param name="args"><see cref="CategoryListEventArgs"/> that contains event data.</param>
		protected void OnSelectedIndexChanged(CategoryListEventArgs args)
		{
			// The description box is updated only while it is visible, so it may show stale text
			// right after being shown again.
			if (this.ShowDescription)
				edDescription.Text = args.SelectedItem != null ? args.SelectedItem.Description : string.Empty;
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, args);
		}
		/// <summary>
		/// Raises the <see cref="ItemChosen"/> event.
		/// </summary>
		/// <param name="e"><see cref="CategoryListEventArgs"/> that contains event data.</param>
		protected void OnItemChosen(CategoryListEventArgs e)
		{
			if (ItemChosen != null)
				ItemChosen(this, e);
		}
		/// <summary>
		/// Raises the <see cref="Control.DoubleClick"/> event.
		/// </summary>
		/// <param name="e"><see cref="CategoryListEventArgs"/> that contains event data.</param>
		protected override void OnDoubleClick(EventArgs e)
		{
			// The current selection is passed as the event data, so DoubleClick handlers can cast
			// the args to CategoryListEventArgs.
			base.OnDoubleClick(GetCurrentSelection());
		}
		/// <summary>
		/// Raises the <see cref="ItemDelete"/> event.
		/// </summary>
		/// <param name="e"><see cref="CategoryListEventArgs"/> that contains event data.</param>
		protected void OnItemDelete(CategoryItemDeleteEventArgs e)
		{
			// Removal happens only when a handler is attached and leaves Cancel false; with no
			// handler Delete does nothing.
			if (ItemDelete != null)
			{
				ItemDelete(this, e);
				if (!e.Cancel)
				{
					// remove item from group and from list view
					foreach (GroupInfo group in AllGroups)
						if (group.Items.Contains(e.Item))
						{
							group.Items.Remove(e.Item);
							break;
						}
					lvNewItems.Items.Remove(lvNewItems.SelectedItems[0]);
				}
			}
		}
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="CategoryListView"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; otherwise, <c>false</c>.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the <see cref="Control.Load"/> event..
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (ServiceManager.Images != null)
			{
				// Images are cloned so the buttons own copies and not the shared images.
				btSmallIcons.Image = (Image)ServiceManager.Images.GetImage(37).Clone();
				btLargeIcons.Image = (Image)ServiceManager.Images.GetImage(38).Clone();
			}
			if (btSmallIcons.Pushed)
			{
				// initial workaround
				lvNewItems.View = View.LargeIcon;
				lvNewItems.View = View.SmallIcon;
			}
			lvNewItems.Select();
		}

		// ==[ private section ]========================================================
		private void UpdateControls()
		{
			if (btSmallIcons.Pushed)
			{
				// initial workaround
				lvNewItems.BeginUpdate();
				lvNewItems.View = View.LargeIcon;
				lvNewItems.View = View.SmallIcon;
				lvNewItems.EndUpdate();
			}

		}
		private CategoryListEventArgs GetCurrentSelection()
		{
			ListViewItem lvi = lvNewItems.SelectedItems.Count == 1 ? lvNewItems.SelectedItems[0] : null;
			if (lvi != null)
				return new CategoryListEventArgs(lvi.Index, (ItemInfo)lvi.Tag);
			else
				return new CategoryListEventArgs();
		}
		private void ShowCategoryList(bool show)
		{
			if (showCategories == show)
				return;	// nothing to do
			// The category tree plus a 4 pixel gap; with the tree 140 wide the template list moves
			// right by 144 and loses 144 of width, and hiding reverses it.
			int delta = tvCategories.Width + 4;
			if (!show)
				delta = -delta;
			lbCategories.Visible = show;
			tvCategories.Visible = show;
			lbTemplates.Location = new Point(lbTemplates.Location.X + delta, lbTemplates.Location.Y);
			lvNewItems.Location = new Point(lvNewItems.Location.X + delta, lvNewItems.Location.Y);
			lvNewItems.Size = new Size(lvNewItems.Size.Width - delta, lvNewItems.Size.Height);
			showCategories = show;
		}

		#endregion InterfaceImplementation

		#region InitializeComponent

		// ==={ InitializeComponent }===================================================
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.edDescription = new DevExpress.XtraEditors.TextEdit();
			this.lbCategories = new System.Windows.Forms.Label();
			this.lbTemplates = new System.Windows.Forms.Label();
			this.lvNewItems = new Devart.Shell.ImageListView();
			this.btSmallIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.btLargeIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.toolTip = new System.Windows.Forms.ToolTip();
			this.tvCategories = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// edDescription
			// 
			this.edDescription.Location = new System.Drawing.Point(0, 284);
			this.edDescription.Name = "edDescription";
			this.edDescription.Properties.ReadOnly = true;
			this.edDescription.Size = new System.Drawing.Size(535, 21);
			this.edDescription.TabStop = false;
			this.edDescription.Text = "";
			this.edDescription.Anchor = AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Left;
			// 
			// lbCategories
			// 
			this.lbCategories.AutoSize = true;
			this.lbCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCategories.Location = new System.Drawing.Point(0, 19);
			this.lbCategories.Name = "lbCategories";
			this.lbCategories.Size = new System.Drawing.Size(49, 17);
			this.lbCategories.TabIndex = 0;
			this.lbCategories.Visible = false;
			this.lbCategories.Text = "&Categories:";
			// 
			// lbTemplates
			// 
			this.lbTemplates.AutoSize = true;
			this.lbTemplates.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTemplates.Location = new System.Drawing.Point(0, 19);
			this.lbTemplates.Name = "lbTemplates";
			this.lbTemplates.Size = new System.Drawing.Size(60, 17);
			this.lbTemplates.TabIndex = 2;
			this.lbTemplates.Text = "&Templates:";
			// 
			// tvCategories
			// 
			this.tvCategories.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
			this.tvCategories.Location = new System.Drawing.Point(0, 35);
			this.tvCategories.Name = "tvCategories";
			this.tvCategories.Scrollable = true;
			this.tvCategories.ShowLines = true;
			this.tvCategories.HideSelection = false;
			this.tvCategories.ShowPlusMinus = true;
			this.tvCategories.ShowRootLines = true;
			this.tvCategories.Size = new System.Drawing.Size(140, 241);
			this.tvCategories.TabIndex = 3;
			this.tvCategories.Visible = false;
			this.tvCategories.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCategories_AfterSelect);
			this.tvCategories.MouseUp += new MouseEventHandler(tvCategories_MouseUp);
			// 
			// lvNewItems
			// 
			this.lvNewItems.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.lvNewItems.HideSelection = false;
			this.lvNewItems.Location = new System.Drawing.Point(0, 35);
			this.lvNewItems.MultiSelect = false;
			this.lvNewItems.ShowGroups = true;
			this.lvNewItems.ShowItemToolTips = false;
			this.lvNewItems.Name = "lvNewItems";
			this.lvNewItems.Size = new System.Drawing.Size(535, 241);
			this.lvNewItems.TabIndex = 1;
			this.lvNewItems.DoubleClick += new EventHandler(lvNewItems_DoubleClick);
			this.lvNewItems.MouseMove += new MouseEventHandler(lvNewItems_MouseMove);
			this.lvNewItems.SelectedIndexChanged += new System.EventHandler(this.lvNewItems_SelectedIndexChanged);
			this.lvNewItems.KeyUp += new KeyEventHandler(lvNewItems_KeyUp);
			// 
			// btLargeIcons
			// 
			this.btLargeIcons.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.btLargeIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.ToggleButton;
			this.btLargeIcons.Location = new System.Drawing.Point(460, 8);
			this.btLargeIcons.Name = "btLargeIcons";
			this.btLargeIcons.Pushed = true;
			this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
			this.btLargeIcons.TabStop = true;
			this.btLargeIcons.TabIndex = 9;
			this.btLargeIcons.Click += new System.EventHandler(this.switchView_Click);
			// 
			// btSmallIcons
			// 
			this.btSmallIcons.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.btSmallIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.ToggleButton;
			this.btSmallIcons.Location = new System.Drawing.Point(487, 8);
			this.btSmallIcons.Name = "btSmallIcons";
			this.btSmallIcons.Size = new System.Drawing.Size(24, 23);
			this.btSmallIcons.TabStop = true;
			this.btSmallIcons.TabIndex = 10;
			this.btSmallIcons.Click += new System.EventHandler(this.switchView_Click);
			// 
			// CategoryListView
			// 
			this.Name = "CategoryListView";
			this.Size = new System.Drawing.Size(535, 305);
			this.Controls.Add(this.btSmallIcons);
			this.Controls.Add(this.lvNewItems);
			this.Controls.Add(this.lbTemplates);
			this.Controls.Add(this.btLargeIcons);
			this.Controls.Add(this.edDescription);
			this.Controls.Add(this.lbCategories);
			this.Controls.Add(this.tvCategories);
			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			this.lbCategories.Text = ControlsRes.CategoryListView_lbCategories_Text;
			this.lbTemplates.Text = ControlsRes.CategoryListView_lbTemplates_Text;
		}

		#endregion InitializeComponent

		#region Events

		/// <summary>
		/// Occurs after the selected item is changed.
		/// </summary>
		public event EventHandler<CategoryListEventArgs> SelectedIndexChanged;
		/// <summary>
		/// Occurs when the user selects an item.
		/// </summary>
		public event EventHandler<CategoryListEventArgs> ItemChosen;
		/// <summary>
		/// Occurs before the item is deleted.
		/// </summary>
		public event EventHandler<CategoryItemDeleteEventArgs> ItemDelete;

		#endregion Events

		#region Events Handle

		// ==={ Events Handle }=========================================================
		private void lvNewItems_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (this.SelectedItem != null)
			{
				// Keys are handled on KeyUp and only while exactly one item is selected.
				if (e.KeyCode == System.Windows.Forms.Keys.Return)
					OnItemChosen(GetCurrentSelection());
				else if (e.KeyCode == System.Windows.Forms.Keys.Delete)
					OnItemDelete(new CategoryItemDeleteEventArgs(this.SelectedItem, false));
			}
		}
		private void lvNewItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnSelectedIndexChanged(GetCurrentSelection());
		}
		private void switchView_Click(object sender, System.EventArgs e)
		{
			// The two toggle buttons act as a radio pair: the clicked one is pushed, the other
			// released.
			btSmallIcons.Pushed = sender == btSmallIcons;
			btLargeIcons.Pushed = !btSmallIcons.Pushed;
			lvNewItems.View = btSmallIcons.Pushed ? View.SmallIcon : View.LargeIcon;
		}
		private void tvCategories_AfterSelect(object sender, TreeViewEventArgs e)
		{
			RefreshItems();
		}
		private void tvCategories_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// select node to show the context menu
				TreeNode node = tvCategories.GetNodeAt(e.Location);
				if (node != null)
					tvCategories.SelectedNode = node;
			}
		}
		// show tooltip in ListView based on Item.Description when mouse is over that item
		private void lvNewItems_MouseMove(object sender, MouseEventArgs e)
		{
			ListViewItem item = lvNewItems.GetItemAt(e.X, e.Y);
			if (item != null)
			{
				// Each item's Tag must be an ItemInfo; the tip is reset only when the text
				// changes, to avoid flicker.
				string tip = ((ItemInfo)item.Tag).Description;
				if (tip != toolTip.GetToolTip(lvNewItems))
					toolTip.SetToolTip(lvNewItems, tip);
			}
			else
				toolTip.SetToolTip(lvNewItems, "");
		}
		private void lvNewItems_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}
		#endregion Events Handle
	}
	// ===============================================================================
}
