/*
 * Salesforce IModelSource registration; it only passes its dependencies to the shared provider
 * model source base and adds no behaviour.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity
{
  internal class SalesforceModelSource : EntityModelSourceBase
  {
    public SalesforceModelSource(ModelSourceDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}
