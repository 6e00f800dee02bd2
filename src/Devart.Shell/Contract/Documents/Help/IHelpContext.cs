using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IHelpContext
    {
        IList<HelpKeyword> Keywords { get; }
        bool HasSubContexts { get; }
        IList<IHelpContext> SubContexts { get; }
        /// <summary>
        /// IsDirty marks the keywords as stale; Update refreshes them and raises Updated.
        /// </summary>
        bool IsDirty { get; set; }
        HelpContextPriority Priority { get; set; }
        void Update();
        event EventHandler Updated;
    }
}
