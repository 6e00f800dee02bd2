using System.Collections;

namespace Devart.Shell
{
    public interface IPersistFileFormat
    {
        string FileName { get; }
        void Save(string fileName, int formatIndex, bool saveCopy);
        /// <summary>
        /// currentFormatIndex is passed by ref, so the implementation may replace the caller's
        /// value.
        /// </summary>
        void GetFormatList(IList formatList, ref int currentFormatIndex);
    }
}
