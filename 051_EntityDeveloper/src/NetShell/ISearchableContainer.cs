/*
 * Exposes a single flag telling whether the container's searchable part is active.
 */
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    internal interface ISearchableContainer
    {
        bool SearchableIsActive { get; }
    }
}
