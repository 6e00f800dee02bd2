using System.Xml;

namespace Devart.Shell
{
    /// Implemented by services and modules whose settings can be exported, imported and reset.
    public interface IUserSettings
    {
        void ExportSettings(string category, XmlTextWriter writer);
        void ImportSettings(string category, XmlTextReader reader);
        void ResetSettings(string category);
    }
}
