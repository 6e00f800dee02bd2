/*
 * Supplies the Visual Studio add-in description for the Salesforce data provider by overriding
 * AddinHelperBase. CreateAddinInfo fills an IAddInAttribute with display names, a registry path, a
 * help title and six assembly-qualified provider type names. The other overrides open the license
 * dialog, supply the options form, pick a toolbox item per component type and answer capability
 * flags, of which only product registration is turned on.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Common;
using Devart.Common.Vs;

using Devart.Data.Salesforce.Design;
using Devart.Common.Addin;

namespace Devart.Data.Salesforce.Addin
{
  class SalesforceAddin : AddinHelperBase
  {
    public SalesforceAddin()
      : base(null)
    {
    }

    internal override IAddInAttribute CreateAddinInfo()
    {
      IAddInAttribute attribute;
      attribute = new IAddInAttribute();
      string dataProviderAssemblyName = "Devart.Data.Salesforce";
      // The version literal is substituted into the {0} placeholder of the pv query parameter, so
      // a new product version means editing this literal.
      attribute.FeedbackUrl = String.Format("http://vendor.example/dotconnect/Salesforce/feedback.html?pn=dotConnect%20for+Salesforce&pv={0}&pe=Professional&pt=yes&pp=FW2.0&s=2", "5.1.10.0");
      attribute.Name = "dotConnect for Salesforce";
      attribute.RegistryPath = "Software\\Devart\\dotConnect\\Salesforce";
      attribute.DataSourceName = "Salesforce Data";
      // In Windows Forms text the ampersand marks the next character as the menu access key, so
      // this displays as Salesforce with the l as the mnemonic.
      attribute.DataSourceShortName = "Sa&lesforce";
      attribute.DataProviderName = "Salesforce";
      attribute.DataProviderShortName = "Salesforce";
      attribute.HelpDocName = "dotConnect for Salesforce Documentation";
      // Each entry joins a full type name, a comma and dataProviderAssemblyName, forming an
      // assembly-qualified name; the declared size 6 must match the initializer count or the code
      // will not compile.
      attribute.Providers = new string[6] { "Devart.Data.Salesforce.SalesforceConnection, " + dataProviderAssemblyName, "Devart.Data.Salesforce.SalesforceCommand, " + dataProviderAssemblyName, "Devart.Data.Salesforce.SalesforceDataAdapter, " + dataProviderAssemblyName, "Devart.Data.Salesforce.SalesforceCommandBuilder, " + dataProviderAssemblyName, "Devart.Data.Salesforce.SalesforceLoader, " + dataProviderAssemblyName, "Devart.Data.Salesforce.SalesforceMonitor, " + dataProviderAssemblyName };
      return attribute;
    }

    internal override void ShowLicenseDialog()
    {
      SalesforceLicenseDialogLauncherService.ActivateLicenseDialog(getFrameworkServices());
    }

    /// <summary>
    /// There is no state held by this class to clear, so the override is empty.
    /// </summary>
    internal override void Reset()
    {
    }

    protected override Form CreateOptionsForm()
    {
      return new OptionsForm();
    }

    /// <summary>
    /// DataLink gets its own DataLinkToolboxItem; every other component type falls back to the base
    /// choice built from defaultToolboxItemType.
    /// </summary>
    protected override ToolboxItem GetToolboxItem(Type defaultToolboxItemType, Type componentClass)
    {
      if (componentClass == typeof(DataLink))
        return new DataLinkToolboxItem();
      else
        return base.GetToolboxItem(defaultToolboxItemType, componentClass);
    }

    #region Visual Studio Integration Startup

    internal override bool SupportsDataSourceNode
    {
      get { return false; }
    }

    internal override bool SupportsSolutionExplorer
    {
      get { return false; }
    }

    internal override bool SupportsSetupWizard
    {
      get { return false; }
    }

    /// <summary>
    /// Among these capability flags this is the only one returning true; data source node, Solution
    /// Explorer, setup wizard and upgrade support are all reported off.
    /// </summary>
    internal override bool SupportsProductRegistration
    {
      get { return true; }
    }

    internal override bool SupportsUpgrade
    {
      get { return false; }
    }

    #endregion
  }
}
