/*
 * Wraps a storage function as a list entry whose text is its signature, or "(None)" when null;
 * Function returns the wrapped object.
 */
namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    class FunctionComboboxItem
    {
        private EntityDeveloper.EntityFramework.Storage.StorageFunction function;
        public FunctionComboboxItem(EntityDeveloper.EntityFramework.Storage.StorageFunction function)
        {
            this.function = function;
        }

        public override string ToString()
        {
            // The constructor accepts null, so one item can represent choosing no function.
            if (function != null)
                return function.FunctionSignature;
            else
                return "(None)";
        }

        public EntityDeveloper.EntityFramework.Storage.StorageFunction Function
        {
            get { return function; }
        }
    }
}
