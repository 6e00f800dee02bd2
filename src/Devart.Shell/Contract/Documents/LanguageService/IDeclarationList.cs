using System.Collections.Generic;

namespace Devart.Shell.Repository
{
    /// <summary>
    /// A read-only, indexed list of declarations that adds no members of its own.
    /// </summary>
    public interface IDeclarationList : IReadOnlyList<IDeclaration>
    {
    }
}
