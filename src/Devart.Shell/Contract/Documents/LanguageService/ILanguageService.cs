using System;

namespace Devart.Shell.LanguageService
{
    /// <summary>
    /// Has no members but Dispose, so whoever gets a service is expected to dispose it.
    /// </summary>
    [System.Runtime.InteropServices.Guid("51C573C1-DF8D-51EF-B695-7179EC56F70E")]
    public interface ILanguageService : IDisposable
    {
    }
}
