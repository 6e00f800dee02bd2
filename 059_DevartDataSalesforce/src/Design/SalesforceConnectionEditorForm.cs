using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
	/// <summary>
	/// Connection dialog bound to a SalesforceConnectionStringBuilder, with the info tab taken out.
	/// </summary>
	internal class SalesforceConnectionEditorForm : Devart.Common.Design.ConnectionEditorForm
  {
    #region VisualStudio Component Designer generated code
    // Required designer variable.
    private System.ComponentModel.Container components = null;
    #endregion

    private readonly object servicesProvider;

    #region Constructors and Destructor
    public SalesforceConnectionEditorForm(object obj)
		{
			// Stored before InitializeComponent so the connection helper can be created lazily
			// later with the designer host.
			this.servicesProvider = obj;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			connectionString = new SalesforceConnectionStringBuilder();
			// Removes the tab keyed "tpInfo"; RemoveByKey does nothing if no such tab exists.
			tabControl.Controls.RemoveByKey("tpInfo");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.Size = new System.Drawing.Size(300, 458);
        this.Text = "SalesforceConnection Editor";
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Created on first access and then reused for the life of the form.
    /// </summary>
    protected override ConnectionHelperService ConnectionHelperService
		{
		get
			{
			if (connectionHelper == null)
				connectionHelper = new SalesforceConnectionHelper((IServiceProvider)this.servicesProvider, this.IdeProject);
			return connectionHelper;
			}
		}
    #endregion
  }

}
