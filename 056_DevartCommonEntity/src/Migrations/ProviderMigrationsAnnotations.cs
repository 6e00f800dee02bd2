/*
 * Migrations annotation provider that adds nothing, inheriting all behavior from
 * MigrationsAnnotationProvider.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Devart.Common.Entity.Migrations
{
  internal class ProviderMigrationsAnnotations : MigrationsAnnotationProvider
  {
    public ProviderMigrationsAnnotations(MigrationsAnnotationProviderDependencies dependencies)
        : base(dependencies)
    {
    }
  }
}
