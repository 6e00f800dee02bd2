/*
 * Drop-down selector that lists "(None)" and each storage function of the method's model by its
 * signature. Choosing an entry assigns it as the method's storage procedure and rebuilds the
 * method from it in one undoable transaction. FillTreeWithData stores the edited method in a field
 * that SetValue uses, so the list must be filled first.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
  class StoredProcedureSelectorEditor : ObjectSelectorEditor
  {
    private EntityMethod method;

    public StoredProcedureSelectorEditor()
    {
    }

    protected override void FillTreeWithData(Selector selector, System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
    {
      base.FillTreeWithData(selector, context, provider);

      // The null payload of this node reaches SetValue as null, which clears the procedure.
      selector.AddNode("(None)", null, null);

      method = (EntityMethod)context.Instance;

      // A method with no model gets only the "(None)" entry.
      if (((EntityMethod)context.Instance).Model != null)
      {
        foreach (StorageFunction f in ((EntityMethod)context.Instance).Model.StorageModel.Functions)
        {
          selector.AddNode(f.FunctionSignature, f, null);
        }
      }
    }

    public override void SetValue(object value)
    {
      Services.GetUndoHelper(method.Model).ExecuteInTransaction("Stored Procedure change", () =>
      {
        // The procedure is assigned before the rebuild. A null value still goes through
        // RebuildMethodFromStorage as null.
        method.StorageProcedure = value as StorageFunction;
        EntityFrameworkStorageActionProvider.RebuildMethodFromStorage(method, value as StorageFunction);

        return true;
      });
    }

    public override bool IsDropDownResizable
    {
      get { return true; }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      // The drop-down is shown only for a single function import. Other method kinds, and a
      // multi-selection (an instance that is not an EntityMethod), get no editor.
      if (context != null && context.Instance != null && (!(context.Instance is EntityMethod) || (context.Instance as EntityMethod).MethodKind != EntityMethodKind.FunctionImport))
        return UITypeEditorEditStyle.None;

      return base.GetEditStyle(context);
    }
  }
}
