using System;

namespace Devart.Shell
{
    /// <summary>
    /// Returning null caches nothing, so the creator runs again on the next request.
    /// </summary>
    public delegate object ServiceCreatorCallback(Guid serviceId);
}
