using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell;
using EntityDeveloper;
using Microsoft.Win32;

namespace EntityDeveloper.EditorDialogs
{
  public partial class ConnectionEditorForm : System.Windows.Forms.Form
  {
    public ConnectionEditorForm(List<string> supportProviders)
      : base()
    {
      InitializeComponent();

      this.ShowInTaskbar = false;
      if (supportProviders == null)
      {
        connectionEditorFrame.Providers = new List<string>();
      }
      else
      {
        connectionEditorFrame.Providers = supportProviders;
      }
      this.FormClosed += new FormClosedEventHandler(
        ConnectionEditorForm_FormClosed);
    }

    public ConnectionEditorForm(Connection connection, List<string> supportProviders)
      : this(supportProviders)
    {
      if (connection == null)
        return;
      if (connection.ProviderName == null || connection.ProviderName == String.Empty )
        return;      

      try
      {
        if (connectionEditorFrame.Providers.Contains(connection.ProviderName))
        {
          Vendor vendor = ProvidersManager.GetVendor(connection);

          connectionEditorFrame.SelectedProvider = vendor.ProviderFactory;
          connectionEditorFrame.CurrentInvariantProviderName = connection.ProviderName;
          connectionEditorFrame.ConnectionString = vendor.CreateConnectionStringBuilder();
          connectionEditorFrame.ConnectionString.ConnectionString = connection.ConnectionString;
        }
        else
        {
          throw new Exception("Provider " + connection.ProviderName + " not found.");
        }
      }
      catch (Exception e)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e);
      }

      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      EditorHelper.FormStateFromRegistry(
        this.Name,
        this);
    }

    private bool newConnectionSelected = false;
    
    private void btCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private void btOK_Click(object sender, EventArgs e)
    {
      try
      {
        ServiceManager.Wait.Start();
        if (connectionEditorFrame.SelectedProvider != null && connectionEditorFrame.ConnectionString != null)
        {
          newConnectionSelected = true;
          if (connectionEditorFrame.cbProvider.SelectedItem != null)
          {
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Devart\Entity Developer for EntityDAC"))
            {
              regKey.SetValue(ConnectionEditorFrame.Provider, connectionEditorFrame.cbProvider.SelectedItem);
            }
          }
        }
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

		internal bool NewConnectionSelected
    {
			get { return newConnectionSelected; }
    }

		internal string CurrentInvariantProviderName
    {
      get
      {
        return this.connectionEditorFrame.CurrentInvariantProviderName;
      }
    }

    public DbConnectionStringBuilder ConnectionString
    {
      get { return this.connectionEditorFrame.ConnectionString; }
    }
    
		internal bool ConnectionSuccess
    {
			get { return this.connectionEditorFrame.ConnectionSuccess; }
			set { this.connectionEditorFrame.ConnectionSuccess = value; }
    }

    private ConnectionEditorFrame connectionEditorFrame;

    private void ConnectionEditorForm_Load(object sender, System.EventArgs e)
    {     
      this.connectionEditorFrame.InitConnectionEditorFrame();
    }

    private void ConnectionEditorForm_FormClosed(object sender, EventArgs e)
    {
      EditorHelper.FormStateToRegistry(
        this.Name,
        this);
    }

    private void connectionEditorFrame_btOkChanged(object sender, BTChangeEventArgs args)
    {
      this.btOK.Enabled = args.change;
    }

    public string[] SecurityKeywords
    {
      get
      {
        return this.connectionEditorFrame.SecurityKeywords;
      }
      set
      {
        this.connectionEditorFrame.SecurityKeywords = value;
      }
    }

    public bool CanChangeProvider
    {
      get { return this.connectionEditorFrame.CanChangeProvider; }
      set { this.connectionEditorFrame.CanChangeProvider = value; }
    }
  }
}
