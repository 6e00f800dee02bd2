/*
 * Model source that keeps EF Core's default model building with the given dependencies.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Devart.Common;

namespace Devart.Common.Entity
{
	internal class ProviderModelSource : ModelSource
	{
		public ProviderModelSource(ModelSourceDependencies dependencies) : base(dependencies)
		{
		}
	}
}
