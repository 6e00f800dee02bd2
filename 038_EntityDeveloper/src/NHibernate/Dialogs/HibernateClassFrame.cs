/*
 * Provides the NHibernate class editing panel and the tree nodes behind its column mapping grid.
 * The panel copies table, schema and flag values from a HibernateClass into its controls in
 * InitControlsValues and writes them back in AcceptChanges. An italic gray font on the table box
 * marks a generated default name, which is stored as an empty table. The node classes build the
 * mapping tree on demand: association, inheritance and join table nodes add ForeignKeyTreeData
 * children, which list key properties as MappedPropertyDataSource rows with complex type expansion
 * suppressed, while index, collection id and composite element nodes show collection-specific
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using IVirtualTreeListData = DevExpress.XtraTreeList.TreeList.IVirtualTreeListData;

using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using EntityDeveloper.Common;
using EntityDeveloper.Orm.Common;

namespace EntityDeveloper.NHibernate.Dialogs
{
	public class HibernateClassFrame : ClassFrame
	{
		private System.ComponentModel.IContainer components = null;
		private TextBox tbTable;
		private Label lbTable;
		private CheckBox checkMutable;
		private CheckBox checkSelectBeforeUpdate;
		private CheckBox checkDynamicUpdate;
		private CheckBox checkDynamicInsert;
		private CheckBox checkAbstract;
		private TextBox tbSchema;
		private Label lbSchema;

		public HibernateClassFrame()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hides the base property with a typed view; the object held by the base must be a
		/// HibernateClass or the cast throws InvalidCastException.
		/// </summary>
		public new HibernateClass ModifiedClass
		{
			get { return (HibernateClass) base.ModifiedClass; }
			set { base.ModifiedClass = value; }
		}

		/// <summary>
		/// The base class fills the shared controls first, then the Hibernate-specific ones are
		/// loaded from the same class.
		/// </summary>
		protected override void InitControlsValues()
		{
			base.InitControlsValues();

			HibernateClass modifiedClass = this.ModifiedClass;

			// A null or empty table puts the box into default mode instead of showing an empty
			// text.
			SetTable(modifiedClass.Table);
			tbSchema.Text   = modifiedClass.Schema;
			checkMutable.Checked = modifiedClass.Mutable;
			checkDynamicInsert.Checked = modifiedClass.DynamicInsert;
			checkDynamicUpdate.Checked = modifiedClass.DynamicUpdate;
			checkSelectBeforeUpdate.Checked = modifiedClass.SelectBeforeUpdate;
			checkAbstract.Checked = modifiedClass.Abstract;
		}

		/// <summary>
		/// GetTable turns a shown default name back into an empty string, so a table name that was
		/// only generated is never stored as an explicit value.
		/// </summary>
		public override void AcceptChanges()
		{
			base.AcceptChanges();

			HibernateClass modifiedClass = this.ModifiedClass;

			modifiedClass.Table = GetTable();
			modifiedClass.Schema = tbSchema.Text;
			modifiedClass.Mutable = checkMutable.Checked;
			modifiedClass.DynamicInsert = checkDynamicInsert.Checked;
			modifiedClass.DynamicUpdate = checkDynamicUpdate.Checked;
			modifiedClass.SelectBeforeUpdate = checkSelectBeforeUpdate.Checked;
			modifiedClass.Abstract = checkAbstract.Checked;
		}

		protected override PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new HibernateColumnMappingGrid();
		}

		/// <summary>
		/// The italic font is the only flag for default mode; for example, an untouched box showing
		/// a generated name yields "" here, while a typed name is returned as is.
		/// </summary>
		private string GetTable()
		{
			return tbTable.Font.Italic ? "" : tbTable.Text;
		}

		private void SetTable(string table)
		{
			if (String.IsNullOrEmpty(table))
			{
				SetTableToDefault(true);
			}
			else
			{
				// Default mode must be left before the text is set, because leaving it clears the
				// text.
				SetTableToDefault(false);
				tbTable.Text = table;
			}
		}

		/// <summary>
		/// With forceState true the box switches to italic gray and fills in the generated name;
		/// with false it returns to the regular font and empties the text. Each branch acts only
		/// when the state actually changes, so repeated calls keep the current text.
		/// </summary>
		private void SetTableToDefault(bool forceState)
		{
			if (forceState)
			{
				if (!tbTable.Font.Italic)
				{
					tbTable.Font = new Font(tbTable.Font, FontStyle.Italic);
					tbTable.ForeColor = Color.Gray;
					// Must run after the font becomes italic, since the handler writes the name
					// only in default mode; its arguments are not used, so nulls are passed.
					tbName_TextChanged(null, null);
				}
				return;
			}

			if (tbTable.Font.Italic)
			{
				tbTable.Font = new Font(tbTable.Font, FontStyle.Regular);
				tbTable.ForeColor = SystemColors.WindowText;
				// The generated name is dropped, so the user starts typing into an empty box
				// rather than editing the default.
				tbTable.Text = "";
			}
		}

		/// <summary>
		/// While in default mode, every change of the class name regenerates the table name. Only
		/// the class part of the parsed name is used; the namespace and file parts are discarded.
		/// </summary>
		private void tbName_TextChanged(object sender, EventArgs e)
		{
			if (tbTable.Font.Italic)
			{
				string className, namespaceName, fileName;
				BaseClass.ParseClassName(tbName.Text, out className, out namespaceName, out fileName);
				tbTable.Text = ModifiedClass.GetDefaultTableName(className);
			}
		}

		/// <summary>
		/// Focusing the box leaves default mode so the user can type an explicit name.
		/// </summary>
		private void tbTable_Enter(object sender, EventArgs e)
		{
			SetTableToDefault(false);
		}

		/// <summary>
		/// Only an exactly empty text restores default mode; text made only of spaces stays as an
		/// explicit table name.
		/// </summary>
		private void tbTable_Leave(object sender, EventArgs e)
		{
			if (tbTable.Text == "")
			{
				SetTableToDefault(true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hides the inherited inheritance controls, places the table, schema and flag controls in
		/// the top panel and wires the table box Enter/Leave handlers and the name box TextChanged
		/// handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbTable = new Label();
			this.tbTable = new TextBox();
			this.checkMutable = new CheckBox();
			this.checkDynamicInsert = new CheckBox();
			this.checkDynamicUpdate = new CheckBox();
			this.checkSelectBeforeUpdate = new CheckBox();
			this.checkAbstract = new CheckBox();
			this.lbSchema = new Label();
			this.tbSchema = new TextBox();
			this.pnTop.SuspendLayout();
			this.pnProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbInheritance
			// 
			this.cbInheritance.Visible = false;
			// 
			// lbInheritance
			// 
			this.lbInheritance.Visible = false;
			// 
			// cbAccess
			// 
			this.cbAccess.Location = new Point(354, 9);
			this.cbAccess.Size = new Size(175, 21);
			this.cbAccess.TabIndex = 3;
			// 
			// tbName
			// 
			this.tbName.TabIndex = 1;
			this.tbName.TextChanged += new EventHandler(this.tbName_TextChanged);
			// 
			// lbAccess
			// 
			this.lbAccess.Size = new Size(49, 13);
			this.lbAccess.TabIndex = 2;
			this.lbAccess.Text = "&Modifier:";
			// 
			// pnTop
			// 
			this.pnTop.Controls.Add(this.tbTable);
			this.pnTop.Controls.Add(this.tbSchema);
			this.pnTop.Controls.Add(this.lbSchema);
			this.pnTop.Controls.Add(this.lbTable);
			this.pnTop.Controls.Add(this.checkMutable);
			this.pnTop.Controls.Add(this.checkDynamicUpdate);
			this.pnTop.Controls.Add(this.checkAbstract);
			this.pnTop.Controls.Add(this.checkDynamicInsert);
			this.pnTop.Controls.Add(this.checkSelectBeforeUpdate);
			this.pnTop.Size = new Size(541, 108);
			this.pnTop.TabIndex = 0;
			this.pnTop.Controls.SetChildIndex(this.checkSelectBeforeUpdate, 0);
			this.pnTop.Controls.SetChildIndex(this.checkDynamicInsert, 0);
			this.pnTop.Controls.SetChildIndex(this.checkAbstract, 0);
			this.pnTop.Controls.SetChildIndex(this.checkDynamicUpdate, 0);
			this.pnTop.Controls.SetChildIndex(this.checkMutable, 0);
			this.pnTop.Controls.SetChildIndex(this.lbName, 0);
			this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
			this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
			this.pnTop.Controls.SetChildIndex(this.lbTable, 0);
			this.pnTop.Controls.SetChildIndex(this.lbSchema, 0);
			this.pnTop.Controls.SetChildIndex(this.tbSchema, 0);
			this.pnTop.Controls.SetChildIndex(this.tbTable, 0);
			this.pnTop.Controls.SetChildIndex(this.tbName, 0);
			this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
			this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
			// 
			// pnProperties
			// 
			this.pnProperties.Location = new Point(0, 108);
			this.pnProperties.Size = new Size(541, 292);
			this.pnProperties.TabIndex = 1;
			// 
			// pnGrid
			// 
			this.pnGrid.Size = new Size(517, 260);
			this.pnGrid.TabIndex = 1;
			// 
			// lbName
			// 
			this.lbName.TabIndex = 0;
			// 
			// lbProperty
			// 
			this.lbProperty.TabIndex = 0;
			// 
			// lbTable
			// 
			this.lbTable.AutoSize = true;
			this.lbTable.Location = new Point(9, 39);
			this.lbTable.Name = "label1";
			this.lbTable.Size = new Size(37, 13);
			this.lbTable.TabIndex = 4;
			this.lbTable.Text = "Table:";
			// 
			// tbTable
			// 
			this.tbTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbTable.Location = new Point(75, 36);
			this.tbTable.Name = "tbTable";
			this.tbTable.Size = new Size(171, 21);
			this.tbTable.TabIndex = 5;
			this.tbTable.Leave += new EventHandler(this.tbTable_Leave);
			this.tbTable.Enter += new EventHandler(this.tbTable_Enter);
			// 
			// checkMutable
			// 
			this.checkMutable.AutoSize = true;
			this.checkMutable.Location = new Point(182, 63);
			this.checkMutable.Name = "checkMutable";
			this.checkMutable.Size = new Size(64, 17);
			this.checkMutable.TabIndex = 19;
			this.checkMutable.Text = "Mutable";
			this.checkMutable.UseVisualStyleBackColor = true;
			// 
			// checkDynamicInsert
			// 
			this.checkDynamicInsert.AutoSize = true;
			this.checkDynamicInsert.Location = new Point(75, 86);
			this.checkDynamicInsert.Name = "checkDynamicInsert";
			this.checkDynamicInsert.Size = new Size(98, 17);
			this.checkDynamicInsert.TabIndex = 20;
			this.checkDynamicInsert.Text = "Dynamic Insert";
			this.checkDynamicInsert.UseVisualStyleBackColor = true;
			// 
			// checkDynamicUpdate
			// 
			this.checkDynamicUpdate.AutoSize = true;
			this.checkDynamicUpdate.Location = new Point(182, 86);
			this.checkDynamicUpdate.Name = "checkDynamicUpdate";
			this.checkDynamicUpdate.Size = new Size(104, 17);
			this.checkDynamicUpdate.TabIndex = 21;
			this.checkDynamicUpdate.Text = "Dynamic Update";
			this.checkDynamicUpdate.UseVisualStyleBackColor = true;
			// 
			// checkSelectBeforeUpdate
			// 
			this.checkSelectBeforeUpdate.AutoSize = true;
			this.checkSelectBeforeUpdate.Location = new Point(292, 86);
			this.checkSelectBeforeUpdate.Name = "checkSelectBeforeUpdate";
			this.checkSelectBeforeUpdate.Size = new Size(128, 17);
			this.checkSelectBeforeUpdate.TabIndex = 22;
			this.checkSelectBeforeUpdate.Text = "Select before Update";
			this.checkSelectBeforeUpdate.UseVisualStyleBackColor = true;
			// 
			// checkAbstract
			// 
			this.checkAbstract.AutoSize = true;
			this.checkAbstract.Location = new Point(75, 63);
			this.checkAbstract.Name = "checkAbstract";
			this.checkAbstract.Size = new Size(67, 17);
			this.checkAbstract.TabIndex = 18;
			this.checkAbstract.Text = "Abstract";
			this.checkAbstract.UseVisualStyleBackColor = true;
			// 
			// lbSchema
			// 
			this.lbSchema.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lbSchema.AutoSize = true;
			this.lbSchema.Location = new Point(267, 39);
			this.lbSchema.Name = "label7";
			this.lbSchema.Size = new Size(48, 13);
			this.lbSchema.TabIndex = 6;
			this.lbSchema.Text = "Schema:";
			// 
			// tbSchema
			// 
			this.tbSchema.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tbSchema.Location = new Point(354, 36);
			this.tbSchema.Name = "tbSchema";
			this.tbSchema.Size = new Size(175, 21);
			this.tbSchema.TabIndex = 7;
			// 
			// HibernateClassFrame
			// 
			this.Name = "HibernateClassFrame";
			this.HelpKeyword = HelpKeywords.HibernateClassFrame;
			this.Size = new Size(571, 400);
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.pnProperties.ResumeLayout(false);
			this.pnProperties.PerformLayout();
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// Tree node for an association; it has no cell values or image of its own and only produces
	/// child nodes.
	/// </summary>
	class AssociationTreeData: ITreeListData, IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private HibernateAssociation association;

		public AssociationTreeData(PropertyMappingsViewGrid owner, HibernateAssociation association)
		{
			this.owner = owner;
			this.association = association;
		}

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			HibernateRelationProperty p = (HibernateRelationProperty)association.Parent;
			HibernateRelationProperty c = (HibernateRelationProperty)association.Child;

			// Orders the ends so that p is the single end: for example, with a parent of
			// ZeroOrMore and a child of One, p becomes the child and c the parent.
			if (association.Parent.Multiplicity == Multiplicity.ZeroOrMore && association.Child.Multiplicity == Multiplicity.One)
			{
				p = (HibernateRelationProperty)association.Child;
				c = (HibernateRelationProperty)association.Parent;
			}
					
			// A foreign key node is tried from each end; AddReference decides whether that end
			// owns one.
			AddReference(info, p, c);
			AddReference(info, c, p);

			AddCollection(info, p);
			AddCollection(info, c);

			// A many-to-many association with a component also gets a composite element node,
			// keyed by the association itself.
			if (p.Multiplicity == Multiplicity.ZeroOrMore && c.Multiplicity == Multiplicity.ZeroOrMore && association.ManyToManyComponent != null)
			{
				PropertyMappingKey key = new PropertyMappingKey(new List<object>(new object[] { association }));
				info.Children.Add(new ManyToManyCompositeElementTreeData(owner, association, key));
			}
		}

		/// <summary>
		/// Adds a foreign key node to p's related entity when the other end is a collection, or for
		/// a one-to-one where p is constrained and uses a separate foreign key. Complex type ends
		/// never get one.
		/// </summary>
		void AddReference(VirtualTreeGetChildNodesInfo info, HibernateRelationProperty p, HibernateRelationProperty c)
		{
			if (p.RelationClass is Class)
			{
				if (c.Multiplicity == Multiplicity.ZeroOrMore ||
					(
						   p.Multiplicity == Multiplicity.One
						&& c.Multiplicity == Multiplicity.One
						&& p.Constrained 
						&& p.SeparateFK
					)
				)
				{
					PropertyMappingKey pk = new PropertyMappingKey(null, p);
					info.Children.Add(new ForeignKeyTreeData(owner, p.RelationClass, p.PropertyRef, pk));
				}
			}
		}

		/// <summary>
		/// Only generated collection ends get nodes: Map, List and Array get an index node, Idbag
		/// gets a collection id node, and other collection types get none from the switch.
		/// </summary>
		void AddCollection(VirtualTreeGetChildNodesInfo info, HibernateRelationProperty p)
		{
			if (p.Multiplicity == Multiplicity.ZeroOrMore && p.Generate)
			{
				switch (p.CollectionType)
				{
					case HibernateCollectionType.Map:
					case HibernateCollectionType.List:
					case HibernateCollectionType.Array:
						info.Children.Add(new IndexTreeData(owner, p));
						break;
					case HibernateCollectionType.Idbag:
						info.Children.Add(new CollectionIdTreeData(owner, p));
						break;
				}
				
				// Collections of a complex type whose opposite end is not a collection are shown
				// as a composite element node keyed by the property.
				if (p.RelationClass is ComplexType && p.Generate && p.Multiplicity == Multiplicity.ZeroOrMore && p.OppositeRelationProperty.Multiplicity != Multiplicity.ZeroOrMore)
				{
					PropertyMappingKey pk0 = new PropertyMappingKey(new List<object>(new object[] { p }));
					info.Children.Add(new CompositeElementTreeData(owner, p, pk0));
				}
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		#region ITreeListData Members

		/// <summary>
		/// -1 shows the node without an image.
		/// </summary>
		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}

	/// <summary>
	/// Tree node for an inheritance; when a base class exists it gets one foreign key node
	/// referring to it, cast to HibernateClass.
	/// </summary>
	class InheritanceTreeData: ITreeListData, IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private HibernateInheritance inheritance;

		public InheritanceTreeData(PropertyMappingsViewGrid owner, HibernateInheritance inheritance)
		{
			this.owner = owner;
			this.inheritance = inheritance;
		}

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			// With no base class the node has no children.
			if (inheritance.BaseClass != null)
			{
				PropertyMappingKey pk = new PropertyMappingKey(null, inheritance);
				info.Children.Add(new ForeignKeyTreeData(owner, (HibernateClass) inheritance.BaseClass, null, pk));
			}

		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}

	/// <summary>
	/// Tree node for a join table; like the inheritance node it adds a foreign key node to its base
	/// class, with no property, so the key columns are listed.
	/// </summary>
	class JoinTableTreeData: ITreeListData, IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private HibernateJoinTable joinTable;

		public JoinTableTreeData(PropertyMappingsViewGrid owner, HibernateJoinTable joinTable)
		{
			this.owner = owner;
			this.joinTable = joinTable;
		}

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			if (joinTable.BaseClass != null)
			{
				PropertyMappingKey pk = new PropertyMappingKey(null, joinTable);
				info.Children.Add(new ForeignKeyTreeData(owner, joinTable.BaseClass, null, pk));
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion
	}


	/// <summary>
	/// Property row that can look up a column override through the mapping key and can be told not
	/// to expand complex type relation rows.
	/// </summary>
	class MappedPropertyDataSource: PropertyMappingsDataSource
	{
		private bool foreignKey = false;

		public MappedPropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
			: base(owner, mappedClass, prop, key)
		{
		}

		/// <summary>
		/// For a plain property reached through a path that starts at a property and ends at a
		/// relation property, the column is first searched under the full key, then under a key
		/// holding only the last relation property. The base lookup runs only if neither exists or
		/// the conditions do not hold; a missing MapableProperty returns null at once.
		/// </summary>
		public override MappableDbColumn GetSource()
		{
			if (!prop.IsComplexType)
			{
				if (propertyKeyMapping.PropertyPath.Count > 0 && propertyKeyMapping.PropertyPath[0] is HibernateProperty && propertyKeyMapping.PropertyPath.Last() is HibernateRelationProperty)
				{
					if (MapableProperty == null)
						return null;

					PropertyMappingValue keyPropertyMapping = MapableProperty.PropertyMapping.SpecificSource[this.propertyKeyMapping];
					if (keyPropertyMapping != null)
						return keyPropertyMapping.Column;

					PropertyMappingKey propertyPropertyMappingKey = new PropertyMappingKey(new object[] { propertyKeyMapping.PropertyPath.Last() });
					keyPropertyMapping = MapableProperty.PropertyMapping.SpecificSource[propertyPropertyMappingKey];
					if (keyPropertyMapping != null)
						return keyPropertyMapping.Column;
				}
			}

			return base.GetSource();
		}

		public override void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			base.VirtualTreeGetChildNodes(info);

			// Suppressed rows, as created under foreign key nodes, keep only the base children.
			// Otherwise a complex property of an entity adds one row per relation property of the
			// complex type, with the key path extended by this property: a path [A] with property
			// B becomes [A, B].
			if (prop.IsComplexType && mappedClass is Class && !foreignKey)
			{
				PropertyMappingKey compositePropertyKey = new PropertyMappingKey(new System.Collections.Generic.List<object>(propertyKeyMapping.PropertyPath) { prop });
				foreach (RelationProperty r in ((ComplexType) prop.Type).RelationProperties)
				{
					RelationPropertyRow ds = new RelationPropertyRow(owner, mappedClass, r, compositePropertyKey);
					info.Children.Add(ds);
				}
			}
		}

		internal bool GetChildrenSuppressed()
		{
			return foreignKey;
		}

		internal void SetChildrenSuppressed(bool value)
		{
			foreignKey = value;
		}
	}

	/// <summary>
	/// Tree node labeled as a foreign key to mappedClass; its children are the key property rows.
	/// </summary>
	class ForeignKeyTreeData : ITreeListData, IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private BaseClass mappedClass;
		private HibernateProperty prop;
		private PropertyMappingKey propertyKeyMapping;

		public ForeignKeyTreeData(PropertyMappingsViewGrid owner, BaseClass mappedClass, HibernateProperty prop, PropertyMappingKey propertyKeyMapping)
		{
			this.owner = owner;
			this.mappedClass = mappedClass;
			this.prop = prop;
			this.propertyKeyMapping = propertyKeyMapping;
		}

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				// The tlcObject column returns the node itself, so the grid can reach it from a
				// cell.
				case "tlcObject":
					info.CellData = this;
					break;
				case "tlcPropertyName":
					info.CellData = String.Format("Foreign key (reference to {0})", mappedClass.Name);
					break;

				default:
					break;
			}
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			// Without a property, all primary key properties of the class are listed. For a
			// HibernateClass they come from its RootClass, so a subclass refers to the keys
			// declared on the root.
			if (this.prop == null)
			{
				BaseClass c = (this.mappedClass as HibernateClass) != null ? ((HibernateClass) this.mappedClass).RootClass : this.mappedClass;
				foreach (HibernateProperty p in c.Properties)
				{
					if (p.PrimaryKey)
					{
						// The owner must create MappedPropertyDataSource rows, or this cast
						// throws; suppression keeps foreign key rows from expanding complex types.
						MappedPropertyDataSource hibernatePropertiesDataSourceID = (MappedPropertyDataSource) owner.CreatePropertyDataSource(owner, c, p, propertyKeyMapping);
						hibernatePropertiesDataSourceID.SetChildrenSuppressed(true);
						info.Children.Add(hibernatePropertiesDataSourceID);
					}
				}
			}
			else
			{
				MappedPropertyDataSource hibernatePropertiesDataSource = (MappedPropertyDataSource) owner.CreatePropertyDataSource(owner, prop.ParentClass, prop, propertyKeyMapping);
				hibernatePropertiesDataSource.SetChildrenSuppressed(true);
				info.Children.Add(hibernatePropertiesDataSource);
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}

	/// <summary>
	/// Tree node for the component of a many-to-many association; each component property becomes a
	/// row with no mapped class, all sharing the association key.
	/// </summary>
	class ManyToManyCompositeElementTreeData: ITreeListData, IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private HibernateAssociation asoc;
		private PropertyMappingKey pk;

		public ManyToManyCompositeElementTreeData(PropertyMappingsViewGrid owner, HibernateAssociation association, PropertyMappingKey mappingkey)
		{
			this.owner = owner;
			this.asoc = association;
			this.pk = mappingkey;
		}

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				case "tlcObject":
					info.CellData = this;
					break;
				case "tlcPropertyName":
					info.CellData = String.Format("Composite element mapping ({0})", asoc.ManyToManyComponent.Name);
					break;

				default:
					break;
			}
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			foreach (HibernateProperty p in asoc.ManyToManyComponent.Properties)
				info.Children.Add(owner.CreatePropertyDataSource(owner, null, p, pk));
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}

	/// <summary>
	/// Tree node for a collection index column. When the index type is a class or complex type
	/// there is no single column: GetSource returns null, CanEdit is false, and the key properties
	/// appear as children instead.
	/// </summary>
	class IndexTreeData : ITreeListData, IVirtualTreeListData, IColumnEdit
	{
		private PropertyMappingsViewGrid owner;
		private HibernateRelationProperty prop;

		public IndexTreeData(PropertyMappingsViewGrid owner, HibernateRelationProperty prop)
		{
			this.owner = owner;
			this.prop = prop;
		}

		#region IColumnEdit Members

		public MappableDbColumn GetSource()
		{
			if (!(prop.IndexType is HibernateClass) && !(prop.IndexType is HibernateComplexType))
				return prop.IndexColumn;
			else
				return null;
		}

		public MappableDbColumn GetSourceForEdit()
		{
			return GetSource();
		}

		/// <summary>
		/// Does nothing; edits reach the column through VirtualTreeSetCellValue.
		/// </summary>
		public void SetSource(MappableDbColumn column)
		{
		
		}


		public bool CanEdit()
		{
			return GetSource() != null;
		}

		#endregion

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				case "tlcObject":
					info.CellData = this;
					break;
				case "tlcPropertyName":
					info.CellData = String.Format("Index for {0}", prop.Name);
					break;

				case "tlcMappingColumn":
					MappableDbColumn m = GetSource();
					if (m != null)
						info.CellData = m.Name;
					break;

				default:
					break;
			}
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new System.Collections.Generic.List<IVirtualTreeListData>();

			// All index child rows share one key built from the property's index mapping key.
			PropertyMappingKey pk = new PropertyMappingKey(prop.IndexMappingKey);

			if (prop.IndexType is HibernateClass)
			{
				// For an entity index, only primary key properties of the root class are listed.
				HibernateClass c = (HibernateClass) ((HibernateClass) prop.IndexType).RootClass;
				foreach (HibernateProperty p in c.Properties)
				{
					if (p.PrimaryKey)
						info.Children.Add(owner.CreatePropertyDataSource(owner, c, p, pk));
				}
			}
			else if (prop.IndexType is HibernateComplexType)
			{
				HibernateComplexType c = (HibernateComplexType) prop.IndexType;
				foreach (HibernateProperty p in c.Properties)
					info.Children.Add(owner.CreatePropertyDataSource(owner, null, p, pk));
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
			// Only edits in the column at visible position 1 rename the index column; a null value
			// becomes an empty name, and class or complex type indexes are left untouched.
			if (info.Column.VisibleIndex == 1)
			{
				if (!(prop.IndexType is HibernateClass) && !(prop.IndexType is HibernateComplexType))
					prop.IndexColumn.Name = info.NewCellData == null ? "" : info.NewCellData.ToString();
			}
		}

		#endregion

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}

	/// <summary>
	/// Tree node for the id column of an Idbag collection; it has no children, and edits rename the
	/// column directly.
	/// </summary>
	class CollectionIdTreeData : ITreeListData, IVirtualTreeListData, IColumnEdit
	{
		private PropertyMappingsViewGrid owner;
		private HibernateRelationProperty prop;

		public CollectionIdTreeData(PropertyMappingsViewGrid owner, HibernateRelationProperty prop)
		{
			this.owner = owner;
			this.prop = prop;
		}

		#region IColumnEdit Members

		public MappableDbColumn GetSource()
		{
			return prop.CollectionId.Column;
		}

		public MappableDbColumn GetSourceForEdit()
		{
			return GetSource();
		}

		public void SetSource(MappableDbColumn column)
		{
		}

		public bool CanEdit()
		{
			return GetSource() != null;
		}


		#endregion

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				case "tlcObject":
					info.CellData = this;
					break;
				case "tlcPropertyName":
					info.CellData = String.Format("Collection Id for {0}", prop.Name);
					break;

				case "tlcMappingColumn":
					MappableDbColumn m = GetSource();
					if (m != null)
						info.CellData = m.Name;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Leaves info.Children as it is, so the node shows no children.
		/// </summary>
		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
			if (info.Column.VisibleIndex == 1)
			{
				// A null value becomes an empty column name.
				prop.CollectionId.Column.Name = info.NewCellData == null ? "" : info.NewCellData.ToString();
			}
		}

		#endregion

		#region ITreeListData Members

		public int GetImageIndex()
		{
			return -1;
		}

		#endregion
	}
}
