using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.Common;
using Devart.Common;

namespace EntityDeveloper
{
  /// <summary>
  /// User control used to configure SQL Server CE connection
  /// </summary>
  public partial class SqlCeConnectionUIControl : ConnectionUIControl
  {
    /// <summary>
    /// Creates instance of SqlCeConnectionUIControl
    /// </summary>
    /// <param name="vendor">Current vendor</param>
    public SqlCeConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary>
    /// Handles the user clicking the browse button.
    /// Prompts the user to choose a SQL CE database file.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The event arguments.</param>
    private void btBrowse_Click(object sender, EventArgs e)
    {
      // Any exception from the dialog is swallowed, and the text box keeps its previous value.
      try
      {
        // The dialog opens at the current file name. Existence checks are off so the user can name
        // an .sdf file that does not exist yet.
        OpenFileDialog dlgFile = new OpenFileDialog();
        dlgFile.Filter = "SQL Server Compact Databases (*.sdf)|*.sdf|All Files (*.*)|*.*";
        dlgFile.FilterIndex = 1;
        dlgFile.FileName = tbDataSource.Text;
        dlgFile.CheckFileExists = false;
        dlgFile.CheckPathExists = false;
        if (dlgFile.ShowDialog() == DialogResult.OK)
        {
          tbDataSource.Text = dlgFile.FileName;
          // Setting Text in code does not raise Leave, so the handler is called directly to store
          // the file in the builder and refresh the shown string.
          tbDataSource_Leave(sender, e);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Loads connection properties
    /// </summary>
    public override void LoadProperties()
    {
      tbDataSource.Text = this.ConnectionStringBuilder["Data Source"] as string;
      tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ConnectionString);
    }

    /// <summary>
    /// Event handler of database file name leave
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="e">Sender arguments</param>
    private void tbDataSource_Leave(object sender, EventArgs e)
    {
      // The builder is only updated when focus leaves the box, so the connection string shown lags
      // behind typing until then.
      this.ConnectionStringBuilder["Data Source"] = tbDataSource.Text;
      tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ConnectionString);
    }
    
    #region Dispose

    /// <summary>
    /// Performs object destruction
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
  }
}
