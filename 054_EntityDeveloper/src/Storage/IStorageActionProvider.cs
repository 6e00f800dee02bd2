/*
 * Declares storage actions: adding functions, relations, parameters, columns, defining queries,
 * command texts and entities; creating classes and methods from storage tables and functions; and
 * mapping between model and storage objects.
 */
using System.Collections;
using System.Collections.Generic;
using EntityDeveloper;
using Devart.Common;

namespace EntityDeveloper.Storage
{
    public interface IStorageActionProvider
    {
        bool AddNewFunction();

        bool AddNewRelation();

        BaseClass CreateClass(StorageTableBase baseTable);

        void FindAndSelectStorageObjects(List<ModelObjectBase> modelObjects);

        void CreateStorageAndMapping(List<ModelObjectBase> modelObjects);

        /// <summary>
        /// This pairs with FindConceptualObjects, which maps the other way, from one storage object
        /// to its model objects.
        /// </summary>
        List<StorageModelObjectBase> FindStorageObjects(ModelObjectBase modelObject);

        List<ModelObjectBase> FindConceptualObjects(StorageModelObjectBase storageObject);

        Method CreateMethod(StorageFunctionBase baseFunction);

        StorageColumnBase AddNewColumn(StorageTableBase baseTable);

        bool AddNewParameter(StorageFunctionBase baseFunction);

        bool AddNewDefiningQuery();

        bool AddNewCommandText();

        void MoveColumns(IList<StorageColumnBase> columns, int index);

        StorageTableBase AddNewEntity();

    }
}
