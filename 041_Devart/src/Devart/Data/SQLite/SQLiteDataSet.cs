using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Resources;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.Common;
namespace Devart.Data.SQLite
{
	/// <summary>
	/// Data set whose tables are created as SQLiteDataTable; the designer and serializer types are
	/// named as strings and loaded from the design assembly at design time.
	/// </summary>
	[DesignerSerializer("Devart.Data.SQLite.Design.SQLiteDataSetSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[DesignTimeVisible(true)]
	[ResourceKey("SQLiteDataSet_Description")]
	[Designer("Devart.Data.SQLite.Design.SQLiteDataSetDesigner, Devart.Data.SQLite.Design")]
	[ToolboxItem(typeof(SQLiteDataSetToolboxItem))]
	internal class SQLiteDataSet : DbDataSet
	{
		private bool connectionSet;

		public SQLiteDataSet()
		{
		}

		public SQLiteDataSet(SerializationInfo info, StreamingContext context, bool constructSchema) : base(info, context, constructSchema)
		{
		}

		public override DbDataTable CreateTable()
		{
			return new SQLiteDataTable();
		}

		/// <summary>
		/// Designer hook found by name: the connection is written while the flag is raised or a
		/// connection is assigned.
		/// </summary>
		private bool ShouldSerializeConnection()
		{
			return this.connectionSet || this.SQLiteConnection != null;
		}

		public DataTableCollection TableCollection
		{
			get
			{
				return base.Tables;
			}
		}

		public DataRelationCollection RelationCollection
		{
			get
			{
				return base.Relations;
			}
		}

		/// <summary>
		/// Typed view of the base connection; the getter throws InvalidCastException if the base
		/// holds another connection type.
		/// </summary>
		public SQLiteConnection SQLiteConnection
		{
			get
			{
				return (SQLiteConnection)base.Connection;
			}
			set
			{
				base.Connection = value;
			}
		}
	}
}
