/*
 * Design-time designer for the Salesforce command builder, built on the shared command-builder
 * designer.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
  /// <summary>
  /// Designer for the SalesforceCommandBuilder component.
  /// </summary>
  public class SalesforceCommandBuilderDesigner : CommandBuilderDesigner
  {
    #region Methods

    /// <summary>
    /// Always true, so the base designer treats identifier quoting as available.
    /// </summary>
    protected override bool QuotingSupport 
    {
      get
      {
        return true;
      }
    }

    #endregion
  }
}
