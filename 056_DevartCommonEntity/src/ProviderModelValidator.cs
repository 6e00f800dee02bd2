/*
 * Model validator that applies only the standard relational validation rules, passing both
 * dependency objects to RelationalModelValidator unchanged.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class ProviderModelValidator : RelationalModelValidator
  {
    public ProviderModelValidator(ModelValidatorDependencies dependencies, 
      RelationalModelValidatorDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }
  }
}
