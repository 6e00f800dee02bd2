/*
 * A property-grid editor for column settings. GetEditStyle offers a modal button only when the
 * edited object is an IModelAccessor. EditValue then binds a column frame to that object's model
 * and shows it through the model's dialog provider.
 */
namespace EntityDeveloper.DataAccess
{
  using System;
  using System.Drawing.Design;
  using System.ComponentModel;
  using EntityDeveloper.DataAccess.Dialogs;

  internal class DataAccessColumnEditor : UITypeEditor
  {
    public DataAccessColumnEditor()
    {
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
      if (context.Instance is IModelAccessor && value is DataAccessColumn)
      {
        IModelAccessor modelAccessor = (IModelAccessor)context.Instance;
        ModelDialogProvider dialogProvider = Services.GetDialogProvider(modelAccessor.Model);

        DataAccessColumnFrame columnFrame = new DataAccessColumnFrame();
        columnFrame.Model = modelAccessor.Model;
        // For a Property, the frame's not-null default is the inverse of its Nullable flag. For
        // example, Nullable false gives DefaultNotNull true.
        if (context.Instance is Property)
          columnFrame.DefaultNotNull = !((Property)context.Instance).Nullable;

        columnFrame.Column = value as DataAccessColumn;
        dialogProvider.ShowDialog(columnFrame, "Column edit", true);

        // The same column reference that came in is returned, and the ShowDialog outcome is not
        // examined.
        return value;
      }
      return base.EditValue(context, provider, value);
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context.Instance is IModelAccessor)
      {
        return UITypeEditorEditStyle.Modal;
      }
      else
        return UITypeEditorEditStyle.None;
    }
  }
}
