using System;
using System.Collections.Generic;
using Devart.Shell.Controls;

namespace Devart.Shell
{
    /// <summary>
    /// Represents the service that controls navigation to the Database Object Source
    /// </summary>
    
    public class NavigationService : INavigationService
    {
        #region Fields
        /// <summary>
        /// Kept in registration order; duplicates are not filtered.
        /// </summary>
        private List<INavigable> navigables = new List<INavigable>();
        #endregion

        #region Methods

        /// <summary>
        /// Register the modules that support navigation.
        /// </summary>
        /// <param name="navigable">The module that supports navigation.</param>
        
        public void RegisterNavigable(INavigable navigable)
        {
            this.navigables.Add(navigable);
        }

        /// <summary>
        /// Gets the registered modules that support navigation.
        /// </summary>
        /// <param name="path">The navigation path to the source.</param>
        /// <returns>The list of modules that supports navigation to the Object Source.</returns>
        
        public IList<INavigable> GetNavigables(NavigationPath path)
        {
            // A fresh list per call, so callers may change it without affecting registrations.
            List<INavigable> supportedNavigables = new List<INavigable>();
            foreach (INavigable navigable in this.navigables)
                if (navigable.IsPathSupported(path))
                    supportedNavigables.Add(navigable);

            return supportedNavigables;
        }
        #endregion
    }
}
