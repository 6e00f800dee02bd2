/*
 * Resolves a diagram note's hyperlink to an existing file or folder when it can, and reports
 * whether it found a file. A relative path stored on the note is tried first against the folder of
 * the open document, then the stored hyperlink itself. If neither exists, or the hyperlink isn't a
 * valid path, the raw hyperlink comes back with isFile false.
 */
using System.IO;
using Devart.Diagram;
using Devart.Shell.Utils;

namespace EntityDeveloper
{
    internal static class HyperlinkHelper
    {
        public static string GetHyperlink(ControllerService controllerService, NoteVwModel noteModel)
        {
            bool isFile;
            return GetHyperlink(controllerService, noteModel, out isFile);
        }
        public static string GetHyperlink(ControllerService controllerService, NoteVwModel noteModel, out bool isFile)
        {
            if (FileUtils.IsFileOrFolderPathValid(noteModel.Hyperlink))
            {
                var fileName = noteModel.Hyperlink;

                if (noteModel.RelativePath != null)
                {
                    // The explicit cast throws InvalidCastException if the document service
                    // doesn't implement IPersistFileFormat.
                    var document = (Devart.Shell.IPersistFileFormat)controllerService.GetService<Devart.Shell.IDocument>();
                    var dir = Path.GetDirectoryName(document.FileName);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        fileName = FileUtils.EvaluateAbsolutePath(dir, noteModel.RelativePath);
                        isFile = File.Exists(fileName);
                        if (isFile || Directory.Exists(fileName))
                            return fileName;

                        fileName = noteModel.Hyperlink;
                    }
                }

                isFile = File.Exists(fileName);
                if (isFile || Directory.Exists(fileName))
                    return fileName;
            }

            isFile = false;
            return noteModel.Hyperlink;
        }
    }
}
