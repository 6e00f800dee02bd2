using System.Collections.Generic;

namespace Devart.Shell
{
    public interface INavigationService
    {
        void RegisterNavigable(INavigable navigable);
        IList<INavigable> GetNavigables(NavigationPath path);
    }
}
