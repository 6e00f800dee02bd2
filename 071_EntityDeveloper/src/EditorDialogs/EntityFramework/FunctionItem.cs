/*
 * Wraps a storage function for display in a list, showing its signature or "(None)" when null, and
 * returns the wrapped function unchanged.
 */
using System.Windows.Forms;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
	class FunctionItem
	{
		StorageFunction _function;
		public FunctionItem(StorageFunction function)
		{
			_function = function;
		}

		public override string ToString()
		{
			return _function != null ? _function.FunctionSignature : "(None)";
		}

		public StorageFunction GetFunction()
		{
			return _function;
		}
	}

}
