using System;
using System.Collections.Generic;

namespace Devart.Shell.LanguageService
{
    public interface ILanguagesSupplierService
    {
        IList<Guid> LanguageServices { get; }
        string GetLanguageServiceName(Guid languageServiceId);
        ILanguageService GetLanguageService(Guid languageServiceId);
    }
}
