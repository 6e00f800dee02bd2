using System;

namespace Devart.Data.QuickBooks.Design
{
    // The Data Source Wizard's helper that QuickBooksDataAdapterDesigner names: the provider's connection services for
    // a wizard that takes over the adapter. (This host has no such wizard, so nothing resolves the name yet.)
    internal class QuickBooksDswHelperService : QuickBooksConnectionHelperService
    {
        public QuickBooksDswHelperService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }
}
