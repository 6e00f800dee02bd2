/*
 * Value type pairing a language service with its identifiers and name. Copies are independent, so
 * changing a copy does not update the original.
 */
using System;
namespace Devart.Shell.LanguageService
{
    internal struct LangServiceHolder
    {
        public Guid ID;
        public string Name;
        public Guid ModuleId;
        public ILanguageService Service;
    }
}
