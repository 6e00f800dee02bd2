using System;
using System.Collections.Generic;

namespace Devart.Shell.LanguageService
{
    [System.Runtime.InteropServices.Guid("8A8A1CD1-421E-5388-B73F-079A8A4650D9")]
    public interface ILanguagesSupplierService
    {
        /// <summary>
        /// The ids listed here are the keys accepted by GetLanguageServiceName and
        /// GetLanguageService.
        /// </summary>
        IList<Guid> LanguageServices { get; }
        string GetLanguageServiceName(Guid languageServiceId);
        ILanguageService GetLanguageService(Guid languageServiceId);
    }
}
