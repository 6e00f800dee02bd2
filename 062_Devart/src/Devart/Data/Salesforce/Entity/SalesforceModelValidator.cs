/*
 * Model validator registered for Salesforce as IModelValidator; it passes both dependency sets to
 * RelationalModelValidator and adds no checks, so models are validated by the relational rules
 * alone.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Infrastructure.Internal;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

namespace Devart.Data.Salesforce.Entity
{
  internal class SalesforceModelValidator : RelationalModelValidator
  {
    public SalesforceModelValidator(
      ModelValidatorDependencies dependencies,
      RelationalModelValidatorDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }
  }
}
