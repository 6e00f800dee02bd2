/*
 * Parameter editing frame for Salesforce commands, built on the shared ParametersFrame. It reads
 * and writes each parameter's type as a SalesforceType and offers Input as the only direction. The
 * type list is sorted by name, and the size field is enabled only for String.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design  {
	internal class SalesforceParametersFrame : Devart.Common.Design.ParametersFrame
  {

    private IContainer components;

		public SalesforceParametersFrame()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

      // Moves the name label to the back of the z-order, behind the frame's other controls.
      lbParameterName.SendToBack();
		}

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing)
        if(components != null)
          components.Dispose();

      base.Dispose( disposing );
    }

    #region Override Methods
	    
    /// <summary>
    /// Expects every entry in Command.Parameters to be a SalesforceParameter; any other type makes
    /// the cast throw.
    /// </summary>
    protected override Enum GetDbType(int paramIndex)
    {
      return (Enum)((SalesforceParameter)Command.Parameters[paramIndex]).SalesforceType;
    }

    /// <summary>
    /// dbType must be a SalesforceType value, as GetDbTypeValues supplies, or the cast throws.
    /// </summary>
    protected override void SetDbType(int paramIndex, Enum dbType)
    {
      ((SalesforceParameter)Command.Parameters[paramIndex])
          .SalesforceType = (SalesforceType)dbType;
    }
	    
    protected override Array GetParameterDirection()
    {
    	return new object[] {ParameterDirection.Input};
    }

    /// <summary>
    /// Size applies only to String; for every other type both the label and the edit box
    /// are disabled.
    /// </summary>
    protected override void ParameterDbTypeChanged(Enum dbType)
    {
      SalesforceType salesforcedbtype = (SalesforceType)dbType;
      lbSize.Enabled = salesforcedbtype == SalesforceType.String;
      edSize.Enabled = lbSize.Enabled;   	
    }
    
    /// <summary>
    /// Base handling runs first. loadingParam is raised while the selected parameter is read and is
    /// cleared in finally, even if the cast throws.
    /// </summary>
    protected override void SelectedParameterChanged(int index)
    {
      base.SelectedParameterChanged(index);
      loadingParam = true;
      try
      {
        SalesforceType type = ((SalesforceParameter)this[index]).SalesforceType;
        SalesforceParameter param = (SalesforceParameter)this[index];
      }
      finally
      {
        loadingParam = false;
      }
    }

    /// <summary>
    /// Sorting the names before parsing orders the type list alphabetically by name, not by numeric
    /// enum value. Each name is then parsed back to its SalesforceType.
    /// </summary>
    protected override  Array GetDbTypeValues()
    {
      string[] names = Enum.GetNames(typeof(SalesforceType));
      Array.Sort(names);
      SalesforceType[] dbtypes = new SalesforceType[names.Length];
      for (int i = 0; i < names.Length; i++)
        dbtypes[i] = (SalesforceType)Enum.Parse(typeof(SalesforceType), names[i]);

      return dbtypes;
    }
    #endregion

    #region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
			this.panel1.SuspendLayout(  );
			this.SuspendLayout(  );
			// 
			// lvParamName
			// 
			this.lvParamName.Size = new System.Drawing.Size( 152, 220 );
			// 
			// btRemove
			// 
			this.btRemove.Location = new System.Drawing.Point( 88, 254 );
			// 
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point( 8, 254 );
			// 
			// lbSourceVersion
			// 
			this.lbSourceVersion.TabIndex = 15;
			// 
			// lbSourceColumn
			// 
			this.lbSourceColumn.TabIndex = 13;
			// 
			// cbSourceVersion
			// 
			this.cbSourceVersion.TabIndex = 16;
			// 
			// cbSourceColumn
			// 
			this.cbSourceColumn.TabIndex = 14;
			// 
			// lbSize
			// 
			this.lbSize.Anchor =  ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.lbSize.Location = new System.Drawing.Point( 152, 111 );
			// 
			// edSize
			// 
			this.edSize.Anchor =  ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
			| System.Windows.Forms.AnchorStyles.Right ) ) );
			// 
			// cbNull
			// 
			this.cbNull.Location = new System.Drawing.Point( 8, 115 );
			// 
			// lbValue
			// 
			this.lbValue.Location = new System.Drawing.Point( 8, 61 );
			// 
			// SalesforceParametersFrame
			// 
			this.Controls.Add( this.btRemove );
			this.Controls.Add( this.btAdd );
			this.Controls.Add( this.lbParameterName );
			this.Controls.Add( this.lvParamName );
			this.Controls.Add( this.panel1 );
			this.Name = "SalesforceParametersFrame";
			this.Size = new System.Drawing.Size( 481, 288 );
			this.panel1.ResumeLayout( false );
			this.ResumeLayout( false );

	}
		#endregion
  
	}
}
