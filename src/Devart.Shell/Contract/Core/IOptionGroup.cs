using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell
{
    /// A named set of option values, stored in the registry and exported to XML.
    public interface IOptionGroup
    {
        void SetDefaults();
        void Load(RegistryKey key);
        void Save(RegistryKey key);
        void Load(XmlReader xmlIn);
        void Save(XmlWriter xmlOut);
        object GetDefaultValue(string optionName);
        object GetValue(string optionName);
        void SetValue(string optionName, object value);
        bool IsOptionSupported(string optionName);
        void CopyTo(IOptionGroup optionGroup);
    }
}
