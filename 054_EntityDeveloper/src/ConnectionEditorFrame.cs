/*
 * Lets the user pick an ADO.NET provider and edit its connection settings in a property grid.
 * InitConnectionEditorFrame fills the provider list and picks a starting provider. Picking a
 * provider runs cbConnection_SelectedIndexChanged, which binds a connection string builder to the
 * grid. The read-only box shows that string with security keyword values masked. Enabled-state
 * changes go out through OkEnabledChanged, and TestConnection opens a real connection with the
 * unmasked string.
 */
namespace EntityDeveloper
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;
  using Devart.Common;
  using Devart.Shell;
  using EntityDeveloper;
  using Microsoft.Win32;

  internal partial class ConnectionEditorFrame : FixedUserControl
  {
    /// <summary>
    /// Registry value name holding the last chosen provider description; ConnectionEditorForm
    /// writes it on OK and InitConnectionEditorFrame reads it back.
    /// </summary>
    internal const string Provider = "Provider";
    /// <summary>
    /// Column names in the table returned by DbProviderFactories.GetFactoryClasses.
    /// </summary>
    private const string Description = "Description";
    private const string InvariantName = "InvariantName";

    internal const string SuccessfullyConnected = "Successfully connected.";
    internal const string ExNotInitializedForCatch = "ConnectionString property not initialized.";
    internal const string MsExNotInitializedForCatch = "The ConnectionString property has not been initialized.";

    public ConnectionEditorFrame ()
    {
      InitializeComponent ();
    }

    /// <summary>
    /// Raised with the state the host's OK button should take.
    /// </summary>
    public event BTChangeEventHandler OkEnabledChanged;
    
    private List<string> providers;

    protected DbConnectionStringBuilder connectionString;
    private DataTable providersInfo;
    private DbProviderFactory selectedProvider;
    /// <summary>
    /// True while a preset provider and builder are being shown, so the selection handler keeps the
    /// existing builder instead of creating a fresh one.
    /// </summary>
    private bool prevState;
    private string currentInvariantProviderName;
    private bool connectionSuccess = false;

    /// <summary>
    /// Must run after Providers, and optionally SelectedProvider, CurrentInvariantProviderName and
    /// ConnectionString, are set; ConnectionEditorForm calls it from its Load handler.
    /// </summary>
    internal void InitConnectionEditorFrame()
    {
      try
      {
        providersInfo = DbProviderFactories.GetFactoryClasses();
        if (Providers == null)
        {
          Providers = new List<string>();
        }
        for (int i = 0; i < providersInfo.Rows.Count; i++)
        {
          // Only providers that are both installed and listed in Providers are offered; a null
          // Providers list therefore offers none.
          if (Providers.Contains(providersInfo.Rows[i][InvariantName].ToString()))
          {
            this.cbProvider.Items.Add(providersInfo.Rows[i][Description]);
          }
        }

        // With no preset provider, a single candidate is picked outright; otherwise the last
        // provider saved in the registry is restored if it is still installed.
        if (this.selectedProvider == null)
        {
          if (cbProvider.Items.Count == 1)
          {
            cbProvider.SelectedItem = cbProvider.Items[0];
          }
          else
          {
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"Software\Devart\Entity Developer for EntityDAC");
            bool isRegistredProvider = false;
            string regKey = null;
            if (reg != null)
            {
              regKey = reg.GetValue(Provider) as string;
              // The loop does not stop at a match, so the last row with that description sets the
              // invariant name.
              for (int i = 0; i < providersInfo.Rows.Count; i++)
              {
                if (providersInfo.Rows[i][Description].ToString() == regKey)
                {
                  isRegistredProvider = true;
                  currentInvariantProviderName = providersInfo.Rows[i][InvariantName].ToString();
                }
              }                                          
              if (regKey != null)
              {
                if (isRegistredProvider)
                {
                    cbProvider.SelectedItem = regKey;                                   
                }
              }
            }
          }
        }
        else
        {
          // Set before selecting the item, because selecting raises SelectedIndexChanged and that
          // handler would otherwise replace the preset builder.
          prevState = true;
          this.tbConnStr.Text = GetUsersConnectionString();
          for (int i = 0; i < providersInfo.Rows.Count; i++)
          {
            if (providersInfo.Rows[i][InvariantName].ToString() == currentInvariantProviderName)
            {
              cbProvider.SelectedItem = providersInfo.Rows[i][Description];
            }
          }
        }
        // Nothing selected means no provider and no builder, so Test and OK stay disabled.
        if (cbProvider.Items.Count == 0 || cbProvider.SelectedItem == null)
        {
          this.btTest.Enabled = false;
          OnOkEnabledChanged(false);
        }
        string oneProviderDllVer;
        // With a single installed provider the choice is fixed, so the combo box and its label are
        // locked.
        if (ProvidersManager.OneProviderInstalled(out oneProviderDllVer))
        {
          cbProvider.Enabled = false;
          lbConnection.Enabled = false;
        }
      }
      catch (Exception e)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e);
      }
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    private void OnOkEnabledChanged(bool enabled)
    {
      if (OkEnabledChanged != null)
      {
        OkEnabledChanged(this, new BTChangeEventArgs(enabled));
      }
    }

    public string[] SecurityKeywords { get; set; }

    /// <summary>
    /// Restores the selected property's default value and refreshes the masked string display.
    /// </summary>
    private void miReset_Click(object sender, System.EventArgs e)
    {
      if (propertyGrid.GridControl.SelectedObject != null)
      {
        this.propertyGrid.GridControl.SelectedGridItem.PropertyDescriptor.ResetValue(this.propertyGrid.GridControl.SelectedObject);
        this.tbConnStr.Text = GetUsersConnectionString();
        // The tooltip shows the full masked string, which may not fit in the box.
        this.toolTip.SetToolTip(this.tbConnStr, this.tbConnStr.Text);
        this.propertyGrid.Refresh();
      }
    }

    private void miDescription_Click(object sender, System.EventArgs e)
    {
      this.propertyGrid.GridControl.HelpVisible = !this.propertyGrid.GridControl.HelpVisible;
      this.miDescription.Checked = this.propertyGrid.GridControl.HelpVisible;
    }
    
    /// <summary>
    /// Runs whenever the selection changes, including changes made in code by
    /// InitConnectionEditorFrame.
    /// </summary>
    private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      try
      {
        if (cbProvider.SelectedItem.ToString() == String.Empty)
        {
          btTest.Enabled = false;
          OnOkEnabledChanged(false);
        }
        else
        {
          btTest.Enabled = true;
          OnOkEnabledChanged(true);
        }
        Vendor vendor = null;
        // On a user choice the invariant name is looked up again from the description and the
        // provider factory is replaced.
        if (!prevState)
        {
          if (providersInfo != null)
          {
            for (int i = 0; i < providersInfo.Rows.Count; i++)
            {
              // Matches when a row's description is a substring of the selected text, and the
              // first such row wins, so one description contained in another can be matched first.
              if (cbProvider.SelectedItem.ToString().Contains(providersInfo.Rows[i][Description].ToString()))
              {
                currentInvariantProviderName = providersInfo.Rows[i][InvariantName].ToString();
                break;
              }
            }
          }
          if (!String.IsNullOrEmpty(currentInvariantProviderName))
          {
            vendor = ProvidersManager.GetVendor(currentInvariantProviderName, "");
            this.selectedProvider = vendor.ProviderFactory;
          }
        }
        if (!String.IsNullOrEmpty(currentInvariantProviderName))
        {
          if (!prevState)
          {
            if (vendor == null)
            {
              vendor = ProvidersManager.GetVendor(currentInvariantProviderName, "");
            }
            // A new builder per provider switch means settings typed for the previous provider are
            // dropped.
            this.connectionString = vendor.CreateConnectionStringBuilder();            
          }       
          this.propertyGrid.GridControl.SelectedObject = this.connectionString;
        }
        this.tbConnStr.Text = GetUsersConnectionString();
        toolTip.SetToolTip(tbConnStr, this.tbConnStr.Text);
        // Cleared after one use so later selections create new builders.
        prevState = false;
      }
      catch (Exception ex)
      {
        // On any failure Test and OK are disabled until a later selection succeeds.
        btTest.Enabled = false;
        OnOkEnabledChanged(false);
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
      }
    }

    /// <summary>
    /// Builds the display text: an empty string when there is no builder, otherwise a copy whose
    /// security keyword values are replaced by asterisks of equal length, for example a
    /// six-character value becomes "******". The builder bound to the grid is left unchanged.
    /// </summary>
    private string GetUsersConnectionString()
    {
      string result = this.connectionString != null && this.connectionString.ConnectionString != null ?
        this.connectionString.ConnectionString : String.Empty;
      if (!String.IsNullOrEmpty(result))
      {
        DbConnectionStringBuilder sb = new DbConnectionStringBuilder();
        sb.ConnectionString = result;

        if (this.SecurityKeywords != null)
        {
          foreach (string secKey in SecurityKeywords)
          {
            // Keywords absent from the string are skipped.
            if (sb.ContainsKey(secKey))
              sb[secKey] = new String('*', sb[secKey].ToString().Length);
          }
        }
        return sb.ConnectionString;
      }
      return result;
    }

    internal bool CanChangeProvider
    {
      get { return cbProvider.Enabled; }
      set { cbProvider.Enabled = value; }
    }

    private void propertyGrid_SelectedGridItemChanged(object sender, System.Windows.Forms.SelectedGridItemChangedEventArgs e)
    {
      object selectedObject = this.propertyGrid.GridControl.SelectedObject;
      // Category rows have no property descriptor. Reset is enabled only when ShouldSerializeValue
      // reports a value that differs from its default.
      if (e.NewSelection.PropertyDescriptor != null)
        this.miReset.Enabled = e.NewSelection.PropertyDescriptor.ShouldSerializeValue(selectedObject);
      else
        this.miReset.Enabled = false;
    }

    internal DbProviderFactory SelectedProvider
    {
		get { return this.selectedProvider; }
		set { this.selectedProvider = value; }
    }

		internal List<string> Providers
    {
		get { return providers; }
		set { providers = value; }
    }

		internal string CurrentInvariantProviderName
    {
		get { return currentInvariantProviderName; }
		set { this.currentInvariantProviderName = value; }
    }

		internal DbConnectionStringBuilder ConnectionString
    {
		get { return this.connectionString; }
		set { this.connectionString = value; }
    }
    
		internal bool ConnectionSuccess
    {
		get { return connectionSuccess; }
		set { this.connectionSuccess = value; }
    }

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
    {
      this.edInfo.Text = String.Empty;
      this.tbConnStr.Text = GetUsersConnectionString();
      this.toolTip.SetToolTip(this.tbConnStr, this.tbConnStr.Text);
    }
        
    private void TestConnection()
    {
      DbConnection connection = null;
      try
      {
        ServiceManager.Wait.Start();
        // Without a provider or builder the test silently does nothing and ConnectionSuccess keeps
        // its old value.
        if (SelectedProvider != null && ConnectionString != null)
        {
          connection = SelectedProvider.CreateConnection();
          // Uses the real, unmasked string, not the text shown in tbConnStr.
          connection.ConnectionString = ConnectionString.ConnectionString;
          connection.Open();
          ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, SuccessfullyConnected);
          // Set only on success and never cleared here, so a later failed test leaves it true.
          this.ConnectionSuccess = true;   
        }
      }
      catch (Exception e)
      {
        // Detected by exact message text, so a provider whose message differs falls through to the
        // generic error display.
        if (e.Message == ConnectionEditorFrame.ExNotInitializedForCatch)
        {
          ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Connection properties are not properly initialized.");
        }
        else
        {
            ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e);
        }
      }
      finally
      {
        // Runs after success or failure so an opened connection is always closed and the wait
        // indicator stopped.
        if (connection != null)
          connection.Close();
        this.edInfo.Text = String.Empty;
        ServiceManager.Wait.Stop();
      }      
    }

		private void btTest_Click(object sender, System.EventArgs e)
    {
      TestConnection();
    }
  }
  
  /// <summary>
  /// Carries the new Enabled state for the host's OK button in change.
  /// </summary>
  internal class BTChangeEventArgs : EventArgs
  {
	  public bool change;

    public BTChangeEventArgs(bool change)
    {
      this.change = change;
    }
  }
}
