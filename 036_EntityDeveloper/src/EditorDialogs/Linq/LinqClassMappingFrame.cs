/*
 * Lets the user edit the source a LINQ class maps to and view its properties in a tree alongside
 * their mapped columns. Assigning CurrentClass fills the text box and binds the tree to a
 * PropertyTreeData built from that class, and AcceptChanges writes the text box back to the class.
 * Tree events choose an icon for each node, lock the column cell for complex-type properties and
 * the inheritances node, and refresh the data after a node is validated.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Devart.Common;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.Linq;
using DevExpress.XtraTreeList.Columns;

namespace EntityDeveloper.EditorDialogs.Linq
{
	class LinqClassMappingFrame : BaseDialogFrame
	{
		private LinqClass mappedClass;
		private IContainer components;
		private SplitContainer splitContainer;
		private Label lbTable;
		private TextBox tbMappedSource;
		private Label lbMappings;
		private TreeList tlMappings;
		private TreeListColumn tlcObjectNode;
		private TreeListColumn tlcMappingColumn;
		private ImageList imageList;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricbMappingColumn;

		public LinqClassMappingFrame()
			: base("Class Mapping Details")
		{
			InitializeComponent();
			this.HelpKeyword = HelpKeywords.LinqClassMappingDialog;
		}

		public LinqClass CurrentClass
		{
			get
			{
				return mappedClass;
			}
			set
			{				
				// AcceptChanges reads this field, so this setter must run before it; a null value
				// throws on the next line.
				mappedClass = value;
				tbMappedSource.Text = mappedClass.Source;
				this.tlMappings.DataSource = new PropertyTreeData(mappedClass);
				this.tlMappings.ExpandAll();
			}
		}

		public override void AcceptChanges()
		{
			mappedClass.Source = tbMappedSource.Text;
		}

		private void tlMappings_GetStateImage(object sender, GetStateImageEventArgs e)
		{
			e.NodeImageIndex = GetStateImageIndex(e.Node);
		}

		/// <summary>
		/// Maps a node to an index in imageList: 0 for the inheritances node, 1 for a plain
		/// property, 2 for a complex-type property and 3 for an enum property, with -1 for no
		/// image. The complex check runs first, so a property that is both complex and enum gets 2.
		/// </summary>
		private int GetStateImageIndex(TreeListNode node)
		{
			object stateInfo = node.GetValue(tlcObjectNode);
			if (stateInfo is string)
			{
				string objectTypeNode = stateInfo as string;
				if (objectTypeNode == PropertyTreeData.InheritancesNodeText)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (stateInfo is Property)
				{
					if (((Property)stateInfo).IsComplexType)
						return 2;
					if (((Property)stateInfo).IsEnumType)
						return 3;
					return 1;
				}
				else
				{
					return -1;
				}
			}
		}

		/// <summary>
		/// Columns[1] is the mapping column. Editing it is switched off, and its editor cleared,
		/// only for the inheritances node and complex-type properties; every other node allows
		/// editing.
		/// </summary>
		private void tlMappings_AfterFocusNode(object sender, NodeEventArgs e)
		{
			object stateInfo = e.Node.GetValue(tlcObjectNode);
			if (stateInfo is string)
			{
				string objectTypeNode = stateInfo as string;
				if (objectTypeNode == PropertyTreeData.InheritancesNodeText)
				{
					tlMappings.Columns[1].OptionsColumn.AllowEdit = false;
					tlMappings.Columns[1].ColumnEdit = null;
				}
				else
				{
					tlMappings.Columns[1].OptionsColumn.AllowEdit = true;
				}
			}
			else
			{
				if (stateInfo is Property)
				{
					if (((Property)stateInfo).IsComplexType)
					{
						tlMappings.Columns[1].OptionsColumn.AllowEdit = false;
						tlMappings.Columns[1].ColumnEdit = null;
					}
					else
					{
						tlMappings.Columns[1].OptionsColumn.AllowEdit = true;
					}
				}
				else
				{
					tlMappings.Columns[1].OptionsColumn.AllowEdit = true;
				}
			}
		}

		private void tlMappings_ValidateNode(object sender, ValidateNodeEventArgs e)
		{
			// Makes the tree re-read its virtual cells so that a value changed by
			// VirtualTreeSetCellValue is shown.
			e.Node.TreeList.RefreshDataSource();
		}

		#region Component Designer generated code		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinqClassMappingFrame));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.tbMappedSource = new System.Windows.Forms.TextBox();
			this.lbTable = new System.Windows.Forms.Label();
			this.tlMappings = new DevExpress.XtraTreeList.TreeList();
			this.tlcObjectNode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcMappingColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.ricbMappingColumn = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.lbMappings = new System.Windows.Forms.Label();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tlMappings)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ricbMappingColumn)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.IsSplitterFixed = true;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer.Panel1.Controls.Add(this.tbMappedSource);
			this.splitContainer.Panel1.Controls.Add(this.lbTable);
			this.splitContainer.Panel2.Controls.Add(this.tlMappings);
			this.splitContainer.Panel2.Controls.Add(this.lbMappings);
			this.splitContainer.Size = new System.Drawing.Size(652, 441);
			this.splitContainer.SplitterDistance = 52;
			this.splitContainer.TabIndex = 7;
			// 
			// tbMappedSource
			// 
			this.tbMappedSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbMappedSource.Location = new System.Drawing.Point(10, 31);
			this.tbMappedSource.Name = "tbTable";
			this.tbMappedSource.Size = new System.Drawing.Size(319, 21);
			this.tbMappedSource.TabIndex = 1;
			// 
			// lbTable
			// 
			this.lbTable.AutoSize = true;
			this.lbTable.Location = new System.Drawing.Point(10, 10);
			this.lbTable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lbTable.Name = "lbTable";
			this.lbTable.Size = new System.Drawing.Size(37, 13);
			this.lbTable.TabIndex = 0;
			this.lbTable.Text = "&Table:";
			// 
			// tlMappings
			// 
			this.tlMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tlMappings.Appearance.FocusedRow.Options.UseBackColor = true;
			this.tlMappings.Appearance.FocusedRow.Options.UseBorderColor = true;
			this.tlMappings.Appearance.FocusedRow.Options.UseFont = true;
			this.tlMappings.Appearance.FocusedRow.Options.UseForeColor = true;
			this.tlMappings.Appearance.FocusedRow.Options.UseImage = true;
			this.tlMappings.Appearance.FocusedRow.Options.UseTextOptions = true;
			this.tlMappings.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.tlMappings.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
				this.tlcObjectNode,
				this.tlcMappingColumn});
			this.tlMappings.Location = new System.Drawing.Point(10, 31);
			this.tlMappings.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.tlMappings.LookAndFeel.UseDefaultLookAndFeel = false;
			this.tlMappings.LookAndFeel.UseWindowsXPTheme = true;
			this.tlMappings.Name = "tlMappings";
			this.tlMappings.OptionsMenu.EnableColumnMenu = false;
			this.tlMappings.OptionsMenu.EnableFooterMenu = false;
			this.tlMappings.OptionsView.ExpandButtonCentered = false;
			this.tlMappings.OptionsView.ShowIndicator = false;
			this.tlMappings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				this.ricbMappingColumn});
			this.tlMappings.Size = new System.Drawing.Size(632, 345);
			this.tlMappings.StateImageList = this.imageList;
			this.tlMappings.TabIndex = 3;
			this.tlMappings.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.tlMappings_GetStateImage);
			this.tlMappings.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.tlMappings_AfterFocusNode);
			this.tlMappings.ValidateNode += new DevExpress.XtraTreeList.ValidateNodeEventHandler(this.tlMappings_ValidateNode);
			// 
			// tlcObjectNode
			// 
			this.tlcObjectNode.Caption = "Property";
			this.tlcObjectNode.FieldName = "Property";
			this.tlcObjectNode.MinWidth = 56;
			this.tlcObjectNode.Name = "tlcObjectNode";
			this.tlcObjectNode.OptionsColumn.AllowEdit = false;
			this.tlcObjectNode.OptionsColumn.AllowMove = false;
			this.tlcObjectNode.OptionsColumn.AllowSort = false;
			this.tlcObjectNode.OptionsColumn.ShowInCustomizationForm = false;
			this.tlcObjectNode.Visible = true;
			this.tlcObjectNode.VisibleIndex = 0;
			// 
			// tlcMappingColumn
			// 
			this.tlcMappingColumn.Caption = "Column";
			this.tlcMappingColumn.FieldName = "Column";
			this.tlcMappingColumn.Name = "tlcMappingColumn";
			this.tlcMappingColumn.OptionsColumn.AllowMove = false;
			this.tlcMappingColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.tlcMappingColumn.OptionsColumn.AllowSort = false;
			this.tlcMappingColumn.OptionsColumn.ShowInCustomizationForm = false;
			this.tlcMappingColumn.Visible = true;
			this.tlcMappingColumn.VisibleIndex = 1;
			// 
			// ricbMappingColumn
			// 
			this.ricbMappingColumn.AutoHeight = false;
			this.ricbMappingColumn.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ricbMappingColumn.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.ricbMappingColumn.Name = "ricbMappingColumn";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Inheritance.png");
			this.imageList.Images.SetKeyName(1, "Property.png");
			this.imageList.Images.SetKeyName(2, "ComplexTypeProperty.png");
			this.imageList.Images.SetKeyName(3, "EnumTypeProperty.png");
			// 
			// lbMappings
			// 
			this.lbMappings.AutoSize = true;
			this.lbMappings.Location = new System.Drawing.Point(10, 10);
			this.lbMappings.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lbMappings.Name = "lbMappings";
			this.lbMappings.Size = new System.Drawing.Size(101, 13);
			this.lbMappings.TabIndex = 2;
			this.lbMappings.Text = "&Property Mappings:";
			// 
			// LinqClassMappingFrame
			// 
			this.Controls.Add(this.splitContainer);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.MinimumSize = new System.Drawing.Size(652, 441);
			this.Name = "LinqClassMappingFrame";
			this.Size = new System.Drawing.Size(652, 441);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tlMappings)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ricbMappingColumn)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion		
	}
}
