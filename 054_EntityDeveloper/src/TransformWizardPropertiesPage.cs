/*
 * Shows the properties picked for extraction into a new complex type as checkable nodes in a flat
 * tree, each with an icon for a plain, complex or enum property. When the page is entered moving
 * forward, it rebuilds the nodes from the wizard's ExtractedProperties. When the page is left
 * moving forward, it drops the unchecked properties from that same list and calls Wizard.Finish.
 * Both forward steps handle only the ExtractComplexType action and return false for any other. A
 * context menu checks or unchecks every node, and a right click selects the node under the cursor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell;

using EntityDeveloper.Properties;

namespace EntityDeveloper
{
	internal class TransformWizardPropertiesPage : TransformWizardPageBase
	{
		public TransformWizardPropertiesPage(TransformWizard wizard)
			: base(wizard)
		{
			InitializeComponent();

			AutoScaleDimensions = new System.Drawing.SizeF(imageShift, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			HelpKeyword = HelpKeywords.TransformWizardPropertiesPage;

			IsFinish = true;

			imageList.Images.Clear();
			// The slot is widened by imageShift so the shifted bitmaps fit. For example, a
			// 16-pixel-wide icon gets a 22-pixel slot. The order of the three adds fixes indices
			// 0, 1 and 2, which OnActivate relies on.
			imageList.ImageSize = new Size(Resources.Property.Width + imageShift, Resources.Property.Height);
			imageList.Images.Add(ShiftBitmapRight(Resources.Property));
			imageList.Images.Add(ShiftBitmapRight(Resources.ComplexTypeProperty));
			imageList.Images.Add(ShiftBitmapRight(Resources.EnumTypeProperty));
		}
		/// <summary>
		/// Builds a copy that is imageShift pixels wider, copying the source one pixel at a time
		/// into columns shifted right, so a transparent strip is left on the icon's left side.
		/// </summary>
		private Bitmap ShiftBitmapRight(Bitmap source)
		{
			Bitmap shift = new Bitmap(source.Width + imageShift, source.Height);
			for (int i = 0; i < imageShift; i++)
			{
				for (int j = 0; j < shift.Height; j++)
				{
					shift.SetPixel(i, j, Color.Transparent);
				}
			}

			for (int i = 0; i < source.Width; i++)
			{
				for (int j = 0; j < source.Height; j++)
				{
					Color color = source.GetPixel(i, j);
					shift.SetPixel(i + imageShift, j, color);
				}
			}
			return shift;
		}

		#region Overrides

		protected override bool OnActivate(bool forward)
		{
			if (forward)
			{
				switch (Wizard.Action)
				{
					case TransformAction.ExtractComplexType:
						// Clearing first means that coming back to the page rebuilds the list from
						// the current ExtractedProperties, with every node checked again.
						tvProperties.Nodes.Clear();
						foreach (Property property in Wizard.ExtractedProperties)
						{
							var node = new TreeNode();
							node.Text = property.Name;
							node.Tag = property;
							node.Checked = true;
							// The complex flag is tested before the enum flag, so a property with
							// both flags gets index 1.
							if (property.IsComplexType)
							{
								node.ImageIndex = 1;
							}
							else if (property.IsEnumType)
							{
								node.ImageIndex = 2;
							}
							else
							{
								node.ImageIndex = 0;
							}
							node.SelectedImageIndex = node.ImageIndex;
							tvProperties.Nodes.Add(node);
						}
						break;
					default:
						// For any other action, a forward activation fails without calling the
						// base class.
						return false;
				}
			}

			return base.OnActivate(forward);
		}
		protected override bool OnDeactivate(bool forward)
		{
			if (forward)
			{
				switch (Wizard.Action)
				{
					case TransformAction.ExtractComplexType:
						var notCheckedNodes = new List<TreeNode>(tvProperties.Nodes.Count);
						foreach (TreeNode node in tvProperties.Nodes)
						{
							if (!node.Checked)
							{
								notCheckedNodes.Add(node);
							}
						}

						// The nodes were built one per extracted property, so equal counts mean
						// nothing is checked. The page then shows an error and stays open.
						if (notCheckedNodes.Count == Wizard.ExtractedProperties.Count)
						{
							ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "To create a new complex type, you must select at least one property.");
							tvProperties.Focus();
							return false;
						}

						// Removal waits until after validation, so a refused exit leaves
						// ExtractedProperties untouched.
						foreach (TreeNode node in notCheckedNodes)
						{
							Property property = (Property)node.Tag;
							Wizard.ExtractedProperties.Remove(property);
						}

						Wizard.Finish();
						break;
					default:
						return false;
				}
			}

			return base.OnDeactivate(forward);
		}

		#endregion

		#region Event Handlers

		private void miCheckAll_Click(object sender, EventArgs e)
		{
			SetCheckedState(true);
		}
		private void miUncheckAll_Click(object sender, EventArgs e)
		{
			SetCheckedState(false);
		}
		/// <summary>
		/// Only top-level nodes are visited, which covers the whole tree because OnActivate adds no
		/// child nodes.
		/// </summary>
		private void SetCheckedState(bool isChecked)
		{
			foreach (TreeNode node in tvProperties.Nodes)
			{
				node.Checked = isChecked;
			}
		}
		private void tvProperties_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Selects the node before the context menu opens. Over empty space, GetNodeAt
				// returns null, which clears the selection.
				TreeNode node = tvProperties.GetNodeAt(e.Location);
				tvProperties.SelectedNode = node;
			}
		}

		#endregion

		#region Dispose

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

		#endregion

		#region Components Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbHeaderBorder = new System.Windows.Forms.Label();
			this.lbQuestion = new System.Windows.Forms.Label();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
			this.miCheckAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tvProperties = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Controls.Add(this.lbQuestion);
			this.pnPage.Controls.Add(this.tvProperties);
			this.pnPage.Location = new System.Drawing.Point(0, 60);
			this.pnPage.Margin = new System.Windows.Forms.Padding(4);
			this.pnPage.Size = new System.Drawing.Size(492, 339);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(190, 13);
			this.lbHeaderTitle.Text = "Choose complex type properties";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(435, 32);
			this.lbHeaderSubtitle.Text = "On this page you can choose new complex type properties.";
			// 
			// lbHeaderBorder
			// 
			this.lbHeaderBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbHeaderBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbHeaderBorder.Location = new System.Drawing.Point(0, 57);
			this.lbHeaderBorder.Name = "lbHeaderBorder";
			this.lbHeaderBorder.Size = new System.Drawing.Size(492, 2);
			this.lbHeaderBorder.TabIndex = 0;
			// 
			// lbQuestion
			// 
			this.lbQuestion.AutoSize = true;
			this.lbQuestion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbQuestion.Location = new System.Drawing.Point(21, 7);
			this.lbQuestion.Name = "lbQuestion";
			this.lbQuestion.Size = new System.Drawing.Size(256, 13);
			this.lbQuestion.TabIndex = 0;
			this.lbQuestion.Text = "What should the new complex type contain?";
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUncheckAll,
            this.miCheckAll});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(138, 48);
			// 
			// miUncheckAll
			// 
			this.miUncheckAll.Name = "miUncheckAll";
			this.miUncheckAll.Size = new System.Drawing.Size(137, 22);
			this.miUncheckAll.Text = "&Uncheck All";
			this.miUncheckAll.Click += new System.EventHandler(this.miUncheckAll_Click);
			// 
			// miCheckAll
			// 
			this.miCheckAll.Name = "miCheckAll";
			this.miCheckAll.Size = new System.Drawing.Size(137, 22);
			this.miCheckAll.Text = "&Check All";
			this.miCheckAll.Click += new System.EventHandler(this.miCheckAll_Click);
			// 
			// tvProperties
			// 
			this.tvProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tvProperties.CheckBoxes = true;
			this.tvProperties.ContextMenuStrip = this.contextMenu;
			this.tvProperties.ImageIndex = 0;
			this.tvProperties.ImageList = this.imageList;
			this.tvProperties.Location = new System.Drawing.Point(24, 32);
			this.tvProperties.Name = "tvProperties";
			this.tvProperties.SelectedImageIndex = 0;
			this.tvProperties.ShowLines = false;
			this.tvProperties.ShowPlusMinus = false;
			this.tvProperties.ShowRootLines = false;
			this.tvProperties.Size = new System.Drawing.Size(429, 282);
			this.tvProperties.TabIndex = 2;
			this.tvProperties.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvProperties_MouseDown);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(20, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// TransformWizardPropertiesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "TransformWizardPropertiesPage";
			this.Size = new System.Drawing.Size(492, 399);
			this.Controls.SetChildIndex(this.pnHeader, 0);
			this.Controls.SetChildIndex(this.pnPage, 0);
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.pnPage.PerformLayout();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Designer controls

		private System.Windows.Forms.Label lbHeaderBorder;
		private System.Windows.Forms.Label lbQuestion;
		private System.Windows.Forms.TreeView tvProperties;
		private System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// The width in pixels of the transparent margin added to each icon, and of the extra width
		/// of each image-list slot.
		/// </summary>
		private const int imageShift = 6;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem miCheckAll;
		private System.Windows.Forms.ToolStripMenuItem miUncheckAll;

		#endregion

	}
}
