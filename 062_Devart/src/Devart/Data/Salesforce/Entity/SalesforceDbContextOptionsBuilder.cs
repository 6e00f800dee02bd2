/*
 * Typed options builder returned by UseSalesforce, handed to its optionAction so relational
 * settings land in SalesforceOptionsExtension.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.Salesforce.Entity
{
    public class SalesforceDbContextOptionsBuilder : RelationalDbContextOptionsBuilder<SalesforceDbContextOptionsBuilder, SalesforceOptionsExtension>
    {
        #region Constructors

        public SalesforceDbContextOptionsBuilder(DbContextOptionsBuilder optionsBuilder)
            : base(optionsBuilder)
        {
        }
        #endregion
    }
}
