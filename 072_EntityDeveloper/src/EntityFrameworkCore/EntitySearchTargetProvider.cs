/*
 * Binds the shared search-target logic to a context model without adding behavior.
 */
using EntityDeveloper;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class EntitySearchTargetProvider : SearchTargetProvider
	{
		public EntitySearchTargetProvider(ContextModel module) : base(module)
		{
		}
	}
}
