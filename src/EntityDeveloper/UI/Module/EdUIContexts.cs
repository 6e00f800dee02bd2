using System;

namespace EntityDeveloper.NetShell
{
    // The UI contexts of the designer: a diagram, a template or a data preview is the active document;
    // AlwaysInactive is never set active.
    internal static class EdUIContexts
    {
        public static readonly Guid DiagramContextGuid = new Guid("{6A1F0C52-3E7B-4C38-9F55-2B7D0A6E41C1}");
        public static readonly Guid TemplateContextGuid = new Guid("{0D9E47B3-81A6-4F2C-B0D4-5C3E92F71A08}");
        public static readonly Guid PreviewDataGuid = new Guid("{C4B2A8E1-6F0D-4A93-8E7C-1D5F3B9A2E64}");
        public static readonly Guid AlwaysInactiveContextGuid = new Guid("{93E5D7F0-2C41-4B8A-A6E9-7F1C0B4D5A32}");

        public const string Diagram = "Diagram";
        public const string Template = "Template";
        public const string PreviewData = "PreviewData";
    }
}
