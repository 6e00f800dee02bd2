/*
 * Model source whose GetModel passes the context and convention set builder unchanged to the
 * framework ModelSource, giving provider model sources a shared base to derive from.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

#nullable disable

namespace Devart.Common.Entity
{
  internal abstract class EntityModelSourceBase : ModelSource
  {
    public EntityModelSourceBase(ModelSourceDependencies dependencies)
      : base(dependencies)
    {
    }

    public override IModel GetModel(
      DbContext context,
      IConventionSetBuilder conventionSetBuilder)
    {
      return base.GetModel(context, conventionSetBuilder);
    }
  }
}
