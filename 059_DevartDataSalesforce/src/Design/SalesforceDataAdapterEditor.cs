/*
 * Type editor built on a tree view control. The constructor sets SalesforceDataAdapter as the
 * parent component type that the shared base editor works with.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.Windows.Forms;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
  /// <summary>
  /// DataAdapter ITypeEditor for design time support.
  /// </summary>
  public class SalesforceDataAdapterEditor : ParentTypeEditor
  {
    #region Constructors

    public SalesforceDataAdapterEditor()
      : base(new TreeViewControl(true))
    {
      parentComponentType = typeof(SalesforceDataAdapter);
    }
    #endregion
  }
}
