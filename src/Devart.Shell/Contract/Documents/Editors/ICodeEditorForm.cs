using System.Windows.Forms;

namespace Devart.Shell
{
    public interface ICodeEditorForm
    {
        string Caption { get; set; }
        string CodeDescription { get; set; }
        string HelpKeyword { get; set; }
        ICodeEditor Editor { get; }
        /// <summary>
        /// Shown modally; the returned DialogResult tells how the user closed it.
        /// </summary>
        DialogResult ShowDialog();
    }
}
