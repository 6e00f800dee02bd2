using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Devart.Common;
using Devart.Data.SQLite;
namespace Devart.Data.SQLite
{
	/// <summary>
	/// Toolbox entry that places a SQLiteDataSet on a form at design time.
	/// </summary>
	[Serializable]
	[ToolboxItemFilter("Devart.Data.SQLite.SQLiteDataSet", ToolboxItemFilterType.Allow)]
	[ToolboxItem(typeof(SQLiteDataSetToolboxItem))]
	internal class SQLiteDataSetToolboxItem : DataSetToolboxItem
	{
		public SQLiteDataSetToolboxItem() : base(typeof(SQLiteDataSet))
		{
		}

		/// <summary>
		/// Used when the toolbox restores a saved item; all state comes from Deserialize.
		/// </summary>
		private SQLiteDataSetToolboxItem(SerializationInfo info, StreamingContext context)
		{
			this.Deserialize(info, context);
		}

		/// <summary>
		/// Sets the display name and bitmap shown in the toolbox.
		/// </summary>
		public SQLiteDataSetToolboxItem(Type type, Bitmap bitmap) : base(typeof(DataSet))
		{
			base.DisplayName = "SQLiteDataSet";
			base.Bitmap = bitmap;
		}

		protected override string ProductName
		{
			get
			{
				return "SQLite";
			}
		}

		protected override string ProductDescription
		{
			get
			{
				return "dotConnect for SQLite";
			}
		}

		protected override string RegistryKeyPath
		{
			get
			{
				return "Software\\Devart\\dotConnect\\SQLite";
			}
		}

		/// <summary>
		/// Returns a new SQLiteDataSet on every call.
		/// </summary>
		protected override DataSet CreateDataSet()
		{
			return new SQLiteDataSet();
		}
	}
}
