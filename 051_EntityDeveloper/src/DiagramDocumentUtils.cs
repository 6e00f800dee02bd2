/*
 * Small string and path helpers for diagram documents: building a display moniker, recognising
 * .dbml and .edmx extensions, and resolving a view file against its model file's folder.
 */
using System;
using System.IO;
using EntityDeveloper.Project;

namespace EntityDeveloper
{
    internal static class DiagramDocumentUtils
    {
        /// <summary>
        /// Example: moniker "C:\M.edml" and diagram "Main" give "C:\M.edml (Main)".
        /// </summary>
        internal static string FormatMoniker(string diagramName, string moniker)
        {
            return moniker + " (" + diagramName + ")";
        }

        internal static bool IsMicrosoftFile(string extension)
        {
            // Ordinal and case-insensitive, so ".EDMX" also returns true; a null extension
            // compares unequal and yields false.
            if (string.Compare(extension, ".dbml", StringComparison.OrdinalIgnoreCase) == 0) return true;
            if (string.Compare(extension, ".edmx", StringComparison.OrdinalIgnoreCase) == 0) return true;
            return false;
        }

        internal static string GetFullDiagramFileName(string modelMoniker, string viewFile)
        {
            return Path.Combine(Path.GetDirectoryName(modelMoniker), viewFile);
        }
    }
}
