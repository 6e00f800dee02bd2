using System;
using System.Xml;

namespace Devart.Shell
{
    public interface IDocumentViewControl
    {
        IDocument Document { get; set; }
        bool HasDataToSerialize { get; }
        bool Modified { get; set; }
        void LoadFromXml(XmlReader reader);
        void SaveToXml(XmlWriter writer);
        event EventHandler Changed;
    }
}
