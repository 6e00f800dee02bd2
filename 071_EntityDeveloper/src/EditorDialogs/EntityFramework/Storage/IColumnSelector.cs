/*
 * Contract for a control that selects a storage column and reports the selected object.
 */
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
  interface IColumnSelector
  {
    void SetSelection(StorageColumn colum);
    object SelectedObject { get; }

  }
}
