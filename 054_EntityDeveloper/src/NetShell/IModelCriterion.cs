/*
 * Declares a predicate that tests a ModelObjectBase and returns whether it matches.
 */
using System.Data.Common;
using System.Windows.Forms;
using EntityDeveloper;
using EntityDeveloper.Mapping;
using Devart.Common;
using EntityDeveloper.Storage;
using EntityDeveloper.NetShell;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper.NetShell
{
	public interface IModelCriterion
	{
		bool IsMatch(ModelObjectBase model);
	}
}
