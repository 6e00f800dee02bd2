/*
 * Supplies virtual DevExpress TreeList data listing a class's properties. The root source returns
 * one child source per property of the mapped class. Each child answers cell reads and writes by
 * column name: it maps fixed columns to the property's name and display name, and routes any other
 * column to the property's extended values under that column's name. GetImageIndex chooses a
 * node's icon from the property kind.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Collections;

namespace EntityDeveloper.EditorDialogs
{
	/// <summary>
	/// Root node of the tree; it has no cell values of its own and only produces the property
	/// nodes.
	/// </summary>
	class PropertyPresenationsViewDataSource : ITreeListData, TreeList.IVirtualTreeListData
	{
		private BaseClass mappedClass;

		#region Public Constructors

		public PropertyPresenationsViewDataSource(BaseClass cls)
		{
			mappedClass = cls;
		}

		#endregion Public Constructors

		#region ITreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		// Summary:
		//     Returns a collection of child nodes for the specified parent node.
		//
		// Parameters:
		//   info:
		//     A DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo object which identifies
		//     the parent node. This parent node is specified by the DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo.Node
		//     property.
		//
		// Remarks:
		//     This member is intended to support the VirtualTreeList infrastructure and is not
		//     intended to be used directly from your code.
		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			// A new list is built on each call, so the children reflect Properties at the time the
			// tree asks.
			info.Children = (IList)new System.Collections.Generic.List<TreeList.IVirtualTreeListData>();

			foreach (Property prop in mappedClass.Properties)
				info.Children.Add(new PropertyPresenationsViewPropertyDataSource(prop));
		}

		#endregion ITreeListData Members

		#region IVirtualTreeListData Members

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion IVirtualTreeListData Members

		/// <summary>
		/// Returns -1 for the root, outside the 0–2 range used by property nodes.
		/// </summary>
		public int GetImageIndex()
		{
			return -1;
		}
	}

	/// <summary>
	/// Data for one property row, editable in every column.
	/// </summary>
	class PropertyPresenationsViewPropertyDataSource : ITreeListData, TreeList.IVirtualTreeListData, IEdit, IPropertyDataSource
	{
		protected Property property;

		public PropertyPresenationsViewPropertyDataSource(Property property)
		{
			this.property = property;
		}

		#region Public Properties

		public BaseClass Class
		{
			get
			{
				return this.property.ParentClass;
			}
		}

		public Property Property
		{
			get
			{
				return this.property;
			}
		}

		#endregion Public Properties

		#region IEdit Members

		public bool CanEdit()
		{
			return true;
		}

		#endregion IEdit Members

		#region ITreeListData Members

		public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
		}

		public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			// tlcObject hands back the source itself so callers can reach Property and Class; any
			// unknown column name is read through GetProperty with that name.
			switch (info.Column.Name)
			{
				case "tlcObject": info.CellData = this; break;
				case "tlcPropertyName": info.CellData = property.Name; break;
				case "tlcDisplayName": info.CellData = property.DisplayName; break;
				default: info.CellData = property.GetProperty(info.Column.Name); break;
			}
		}

		public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				// Fixed columns take the new value's ToString; other columns store the raw value
				// through SetExtendedProperty, keyed by column name.
				case "tlcPropertyName": property.Name = info.NewCellData.ToString(); break;
				case "tlcDisplayName": property.DisplayName = info.NewCellData.ToString(); break;
				default: property.SetExtendedProperty(info.Column.Name, info.NewCellData); break;
			}
		}

		public virtual int GetImageIndex()
		{
			// The enum check comes before the complex check, so a property that is both gets 2;
			// all others get 0.
			if (property.IsEnumType)
				return 2;

			if (property.IsComplexType)
				return 1;

			return 0;
		}

		#endregion ITreeListData Members
	}

}
