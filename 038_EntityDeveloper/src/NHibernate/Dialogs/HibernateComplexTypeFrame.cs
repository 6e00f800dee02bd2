/*
 * Supplies the NHibernate editor frame for complex types, along with a tree node that shows a
 * composite element mapping inside a property mapping grid. The frame joins the type's name,
 * namespace and assembly into one full name in its text box, and shows the external flag in a
 * check box. AcceptChanges parses the box text back into the three parts. The tree node has one
 * child per property of the related class.
 */
using System.Windows.Forms;
using Devart.Common;
using EntityDeveloper.EditorDialogs;
using static DevExpress.XtraTreeList.TreeList;
using DevExpress.XtraTreeList;
using EntityDeveloper.Mapping;
using EntityDeveloper.Common.Utils;
using Devart.Shell.Designer.Delegates;
using EntityDeveloper.Dialogs;
using EntityDeveloper.Resources;
using EntityDeveloper.Dialogs.Utils;
using EntityDeveloper.Common;

namespace EntityDeveloper.NHibernate.Dialogs
{
	/// <summary>
	/// Read-only virtual tree node: setting a cell value does nothing, and its image index is
	/// always -1.
	/// </summary>
	class CompositeElementTreeData : ITreeListData, IVirtualTreeListData
	{
		PropertyMappingsViewGrid grid;

		HibernateRelationProperty relationProperty;

		PropertyMappingKey key;

		public CompositeElementTreeData(PropertyMappingsViewGrid _grid, HibernateRelationProperty _relP, PropertyMappingKey _key)
		{
			this.grid = _grid;
			this.relationProperty = _relP;
			this.key = _key;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
			case "tlcObject":
				// The object column holds the node itself, so the grid can reach this data from a
				// row.
				info.CellData = this;
				break;
			case "tlcPropertyName":
				info.CellData = string.Format("Composite element mapping ({0})", this.relationProperty.RelationClass.Name);
				break;
			}
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();
			foreach (HibernateProperty p in this.relationProperty.RelationClass.Properties)
			{
				// Each child is built by the grid against the relation's parent class, not the
				// related class, and every child shares this node's key.
				info.Children.Add(grid.CreatePropertyDataSource(grid, this.relationProperty.ParentClass, p, this.key));
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		public int GetImageIndex()
		{
			return -1;
		}
	}

	public class HibernateComplexTypeFrame : ComplexTypeFrame
	{
		private global::System.ComponentModel.IContainer components = null;

		protected CheckBox chkExternal;

		#region Constructors

		public HibernateComplexTypeFrame()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Protected methods

		protected override void InitControlsValues()
		{
			base.InitControlsValues();

			// The cast throws InvalidCastException if the edited class is not a
			// HibernateComplexType.
			var complexType = (HibernateComplexType)ModifiedClass;

			tbName.Text = BaseClass.GetFullName(complexType.Name, complexType.Namespace, complexType.Assembly);
			chkExternal.Checked = complexType.IsExternal;
		}

		#endregion

		#region Public methods

		public override void AcceptChanges()
		{
			// The base frame commits its own fields first; this override then writes the name
			// parts and the external flag.
			base.AcceptChanges();

			string strName;
			string strNamespace;
			string strAssembly;
			// Splits the edited text back into the name, namespace and assembly that
			// InitControlsValues joined.
			BaseClass.ParseClassName(this.tbName.Text, out strName, out strNamespace, out strAssembly);

			var complexType = (HibernateComplexType)ModifiedClass;
			complexType.Name = strName;
			complexType.Namespace = strNamespace;
			complexType.Assembly = strAssembly;
			complexType.IsExternal = chkExternal.Checked;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Gives the frame an NHibernate column mapping grid in place of the base one.
		/// </summary>
		protected override PropertyMappingsViewGrid CreatePropertyGrid() { return new HibernateColumnMappingGrid(); }

		protected override void Dispose(bool disposing) { if (disposing && (components != null)) { components.Dispose(); } base.Dispose(disposing); }

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.chkExternal = new System.Windows.Forms.CheckBox();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbAccess
            // 
            this.lbAccess.Size = new System.Drawing.Size(49, 13);
            this.lbAccess.Text = "&Modifier:";
            // 
            // chkExternal
            // 
            this.chkExternal.AutoSize = true;
            this.chkExternal.Location = new System.Drawing.Point(75, 35);
            this.chkExternal.Name = "chkExternal";
            this.chkExternal.Size = new System.Drawing.Size(78, 17);
            this.chkExternal.TabIndex = 7;
            this.chkExternal.Text = "Is &External";
            this.chkExternal.UseVisualStyleBackColor = true;
            // 
            // HibernateComplexTypeFrame
            // 
            this.pnTop.Controls.Add(this.chkExternal);
            this.Name = "HibernateComplexTypeFrame";
            this.HelpKeyword = HelpKeywords.HIBERNATE_COMPLEX_TYPES_MODEL_DLG;
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);

        }

		#endregion
	}
}
