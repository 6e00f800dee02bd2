/*
 * Exposes a ServerStorage setting as Entity Framework Core singleton options.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Common.Entity
{
  internal interface IEntityOptions : ISingletonOptions
  {
    ServerStorage Storage { get; }
  }
}
