using System.Text;

namespace Devart.Shell
{
    /// <summary>
    /// Implemented by documents whose text encoding can be read and changed.
    /// </summary>
    public interface ISupportEncoding
    {
        Encoding Encoding { get; set; }
    }
}
