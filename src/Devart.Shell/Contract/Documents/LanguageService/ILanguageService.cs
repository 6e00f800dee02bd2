using System;

namespace Devart.Shell.LanguageService
{
    public interface ILanguageService : IDisposable
    {
    }
}
