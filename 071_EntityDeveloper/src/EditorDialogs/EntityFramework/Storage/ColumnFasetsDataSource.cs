/*
 * Adapts a single StorageColumn to a DevExpress virtual tree list, routing each cell read or write
 * by the tree list column's name to one facet of the column. Numeric facets use -1 for "not set",
 * and such a value appears as an empty cell.
 */
using System;
using EntityDeveloper.EntityFramework.Storage;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes.Operations;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
   internal class ColumnFasetsDataSource : TreeList.IVirtualTreeListData
   {
      private StorageColumnsFacetsGrid owner;
      public ColumnFasetsDataSource(StorageColumn column, StorageColumnsFacetsGrid owner)
      {
         this.owner = owner;
         Column = column;
      }

      public StorageColumn Column
      {
         get;
         private set;
      }

      public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
      {
         // tlcObject returns the column object itself. Column names not listed here leave CellData
         // untouched.
         switch (info.Column.Name)
         {
            case "tlcObject":
               info.CellData = Column;
               break;
            case "tlcColumnName":
               info.CellData = Column.Name;
               break;
            case "tlcMaxLength":
               // A negative length, precision or scale displays as an empty string. For example,
               // MaxLength -1 shows "" and 50 shows "50".
               info.CellData = Column.MaxLength >= 0 ? Column.MaxLength.ToString() : "";
               break;
            case "tlcFixedLength":
               info.CellData = Column.FixedLength;
               break;
            case "tlcUnicode":
               info.CellData = Column.Unicode;
               break;
            case "tlcPrecision":
               info.CellData = Column.Precision >= 0 ? Column.Precision.ToString() : "";
               break;
            case "tlcScale":
               info.CellData = Column.Scale >= 0 ? Column.Scale.ToString() : "";
               break;
         }
      }

      /// <summary>
      /// No children are supplied, so the column's node is a leaf.
      /// </summary>
      public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
      {
      }

      public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
      {
         // tlcObject has no case here, so it cannot be written, and unknown column names are
         // ignored.
         switch (info.Column.Name)
         {
            case "tlcColumnName":
               Column.Name = info.NewCellData.ToString();
               break;
            case "tlcMaxLength":
               {
                  // An empty string resets the facet to -1. Anything else goes through
                  // Convert.ToInt32, so "50" stores 50 and a non-numeric string throws
                  // FormatException.
                  if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
                     Column.MaxLength = -1;
                  else
                     Column.MaxLength = Convert.ToInt32(info.NewCellData);
               }
               break;
            case "tlcFixedLength":
               // Convert.ToBoolean accepts a bool or the strings "True" and "False".
               Column.FixedLength = Convert.ToBoolean(info.NewCellData);
               break;
            case "tlcUnicode":
               Column.Unicode = Convert.ToBoolean(info.NewCellData);
               break;
            case "tlcPrecision":
               {
                  if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
                     Column.Precision = -1;
                  else
                     Column.Precision = Convert.ToInt32(info.NewCellData);
               }
               break;
            case "tlcScale":
               {
                  if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
                     Column.Scale = -1;
                  else
                     Column.Scale = Convert.ToInt32(info.NewCellData);
               }
               break;
         }
      }
   }
}
