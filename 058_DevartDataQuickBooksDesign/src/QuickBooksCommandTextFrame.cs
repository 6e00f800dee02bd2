/*
 * Command-text frame for QuickBooks. It removes the stored-procedure command type, hides the
 * all-objects checkbox and widens the object combo into its space. Table names come from the
 * connection's "Tables" schema, and dotted names are quoted one part at a time.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Common;
using Devart.Common.Design;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
	/// <summary>
	/// CommandTextFrame class implementation.
  /// </summary>
	internal class QuickBooksCommandTextFrame : CommandTextFrame
	{
    private System.ComponentModel.IContainer components;

    public QuickBooksCommandTextFrame()
    {
      InitializeComponent();
      cbCommandType.Items.Remove( CommandType.StoredProcedure );
      chkAll.Visible = false;    
      // Adds the checkbox width and the gap between combo and checkbox, minus one pixel, so the
      // combo's right edge lands just short of where the checkbox ended; e.g. combo at 10 with
      // width 200 and checkbox at 220 with width 60 gives 200 + (60 + 10) - 1 = 269.
      cbDBObject.Width = cbDBObject.Width + (chkAll.Width+(chkAll.Left-cbDBObject.Left-cbDBObject.Width)) - 1;
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null ) 
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    protected override void LoadTableNames(IDbConnection connection, IList list, bool bCombo)
    {
      if(connection == null)
        return;
      connection.Open();
      DbConnection conn = (DbConnection)connection;
      if(conn != null)
      {
        using(DataTable schemaTable = conn.GetSchema("Tables"))
        {        
          foreach(DataRow row in schemaTable.Rows)
          {
            string s = (string)row["Name"];
            list.Add(s);
          }
        }
      }
    }

    protected override string QuoteQualifiedName(string tableName)
    {
      if(Utils.IsEmpty(tableName))
        return tableName;
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      string[] ss = tableName.Split('.');
      for (int i = 0; i<ss.Length; i++)
      {
        if (i>0)
          sb.Append(".");
        // Each dot-separated part is quoted on its own, so a.b becomes QuoteIfNeed("a") + "." +
        // QuoteIfNeed("b").
        sb.Append(SqlShimUtils.QuoteIfNeed(ss[i]));
      }
      return sb.ToString();
    } 

    protected override ConnectionHelperService GetConnectionHelper
    {
      get { return new QuickBooksConnectionHelperService(null); }
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
