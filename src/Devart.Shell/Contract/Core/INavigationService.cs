using System.Collections.Generic;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("40658CE9-CD19-593E-82B7-0E6A923A86F7")]
    public interface INavigationService
    {
        void RegisterNavigable(INavigable navigable);
        /// <summary>
        /// Returns the navigables registered for a path.
        /// </summary>
        IList<INavigable> GetNavigables(NavigationPath path);
    }
}
