using System;

namespace Devart.Common.Design
{
    // The project (of the IDE) a design-time service works for.
    public interface IIdeProject
    {
    }

    // A provider's design-time connection services: its invariant name.
    public abstract class ConnectionHelperService
    {
        protected ConnectionHelperService(IServiceProvider serviceProvider, IIdeProject project)
        {
        }

        public abstract string ProviderName { get; }
    }
}
