/*
 * Declares showing an editor for a storage column, table, function or relation, each with a flag
 * named undoable.
 */
using EntityDeveloper.Storage;

namespace EntityDeveloper.Storage
{
    public interface IStorageDialogProvider
    {
        void ShowColumnEditor(StorageColumnBase baseColumn, bool undoable);

        void ShowTableEditor(StorageTableBase baseTable, bool undoable);

        void ShowFunctionEditor(StorageFunctionBase baseFunction, bool undoable);

        void ShowRelationEditor(StorageRelationBase baseRelation, bool undoable);
    }
}
