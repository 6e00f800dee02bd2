/*
 * Adapts the shared class editor for EntityDAC: adds a Source box bound to the class's Source,
 * hides the inheritance and access controls and supplies EntityDacPropertyGrid for property
 * mappings. Any exception from the base AcceptChanges is shown and the dialog result reset to None
 * so the dialog stays open. A name change only refreshes the mapping grid.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Core.ModelMeta;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Devart.Common;
using EntityDeveloper.CustomRuntime;
using EntityDeveloper.Core;
using EntityDeveloper.Code;
using EntityDeveloper.Core.ModelView;
using EntityDeveloper.Core.Forms;
using EntityDeveloper.Common.Forms;
using Devart.Shell.Controls;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Core.Lib;

#endregion

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  internal partial class EntityDacClassFrame : EntityDeveloper.EditorDialogs.ClassFrame
  {

    public EntityDacClassFrame()
    {
      InitializeComponent();
      HelpKeyword = HelpKeywords.EntityDac_class_properties;
      lbInheritance.Visible = false;
      cbInheritance.Visible = false;
      lbAccess.Visible = false;
      cbAccess.Visible = false;
    }

    protected override void InitControlsValues()
    {
      base.InitControlsValues();
    }

    public override void AcceptChanges()
    {
      try
      {
          base.AcceptChanges();
      }
      catch (Exception ex)
      {
        Messages.ShowError(Windows.DialogOwner, ex);
        GetBaseDialog.DialogResult = DialogResult.None;
      }
    }

    /// <summary>
    /// Replaces the base reaction to a name change with a refresh of the property mappings grid's
    /// data.
    /// </summary>
    protected override void NameValueChanged()
    {
      propertyMappingsViewGrid.RefreshDataSource();
    }

    /// <summary>
    /// Called by the base class to obtain the mapping grid, letting it use the EntityDAC version.
    /// </summary>
    protected override PropertyMappingsViewGrid CreatePropertyGrid()
    {
      return new EntityDacPropertyGrid();
    }
  }
}
