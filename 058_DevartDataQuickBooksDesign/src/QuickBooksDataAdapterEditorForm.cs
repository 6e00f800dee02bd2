/*
 * Data adapter editor dialog for QuickBooks that only supports choosing a table; preview, custom
 * queries and parameter editing are turned off. Each constructor builds the form and then attaches
 * a new QuickBooksCommandBuilder to the form's local adapter. The frames are the QuickBooks
 * command-text frame and a generic parameters frame, and table names are quoted only when needed.
 */
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Common;
using Devart.Common.Design;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the QuickBooksDataAdapterEditorForm class.
  /// </summary>
	internal class QuickBooksDataAdapterEditorForm : DataAdapterEditorForm
	{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public QuickBooksDataAdapterEditorForm(bool showSource) : base(showSource)
    {
      InitializeComponent();
      commandBuilder = new QuickBooksCommandBuilder();
      // Must come after the base constructor and InitializeComponent because it reads
      // localDataAdapter from the base form; the cast throws if that adapter is not a
      // QuickBooksDataAdapter.
      commandBuilder.DataAdapter = (QuickBooksDataAdapter)localDataAdapter;
    }

    internal QuickBooksDataAdapterEditorForm(DbDataTable dbDataTable)
      : base(dbDataTable)
    {
      InitializeComponent();
      commandBuilder = new QuickBooksCommandBuilder();
      commandBuilder.DataAdapter = (QuickBooksDataAdapter)localDataAdapter;
    }

    public QuickBooksDataAdapterEditorForm()
      : base()
    {
      InitializeComponent();
      commandBuilder = new QuickBooksCommandBuilder();
      commandBuilder.DataAdapter = (QuickBooksDataAdapter)localDataAdapter;
    }

    protected override bool SupportsPreview(bool value)
    {
      return false;
    }


    protected override bool AllowsCustomQuery
    {
      get { return false; }
    }

    protected override bool AllowsParameterEdit
    {
      get { return false; }
    }

    protected override bool AllowsTableSelection
    {
      get { return true; }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><b>true</b> if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) 
		{
      if(disposing)
      {
        if(components != null)
        {
					components.Dispose();
        }
      }
      base.Dispose( disposing );
		}

		// gets DataAdapter.
    protected override IDbDataAdapter CreateDataAdapter()
		{
			return new QuickBooksDataAdapter();
		}

		//Gets Command.
    protected override IDbCommand CreateCommand(string commandText)
		{
			// commandText is not used; a new QuickBooksCommand is returned every time.
			return new QuickBooksCommand();
		}

    /// <summary>
    /// Left empty, so applying a command has no effect here.
    /// </summary>
    protected override void ApplyCommand(IDbCommand command)
    {
    }

    protected override CommandEditorForm CreateCommandEditorForm()
    {
      return new QuickBooksCommandEditorForm();      
    }

    protected override void CreateFrames()
    {
      selectCommandTextFrame = new QuickBooksCommandTextFrame();
      selectParametersFrame = new ParametersFrame();
    }

    protected override string QuoteIdentifier(string tableName)
    {
      // Quotes the whole name as one identifier, unlike the command-text frame, which splits it on
      // dots.
      return SqlShimUtils.QuoteIfNeed(tableName);
    } 

    private void InitializeComponent()
    {
			tabControl.SuspendLayout();
      SuspendLayout();

      tabControl.Visible = true;
			btPreview.Visible = true;
      dgFields.Visible = true;
      chkDelete.Visible = true;
      chkUpdate.Visible = true;
      chkInsert.Visible = true;
			cbTableName.ItemHeight = 13;
			cbTableName.Visible = true;

      Controls.AddRange(new System.Windows.Forms.Control[] 
        { btPreview, tabControl, btCancel, btOK });

      Name = "QuickBooksDataAdapterEditorForm";
      Text = "QuickBooksDataAdapter Editor";

			tabControl.ResumeLayout(false);
      ResumeLayout(false);
	  }
  }
}
