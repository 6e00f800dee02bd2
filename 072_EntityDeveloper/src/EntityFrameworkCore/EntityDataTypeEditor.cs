/*
 * Offers a drop-down type picker in a property grid for a method's return type and returns the
 * chosen type.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class EntityDataTypeEditor : UITypeEditor
	{
    /// <summary>
    /// Without an editor service the original value comes back unchanged. Otherwise the picker
    /// lists none, enum, complex and class types from the method's model, preselects ReturnType,
    /// waits in DropDownControl and returns the selection; context.Instance must be an
    /// EntityMethod.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, 
      IServiceProvider provider, object value)
    {
      IWindowsFormsEditorService editorService =
         (IWindowsFormsEditorService)provider.GetService(
         typeof(IWindowsFormsEditorService));
      
      if (editorService != null)
      {
        var ctrl = new EntityDataTypeControl(editorService);
        ctrl.ShowNoneType = true;
        ctrl.ShowEnumTypes = true;
        ctrl.ShowComplexTypes = true;
        ctrl.ShowClasses = true;
        var method = (EntityMethod)context.Instance;
        ctrl.Model = (EntityContextModel)method.Model;

        ctrl.SelectedType = method.ReturnType;

        editorService.DropDownControl(ctrl);
        return ctrl.SelectedType;
      }

      return value; 
    }

    /// <summary>
    /// The drop-down style makes the grid show an arrow button that invokes EditValue.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }
	}		
}
