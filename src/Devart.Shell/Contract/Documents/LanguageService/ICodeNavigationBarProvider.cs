using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Repository;

namespace Devart.Shell.LanguageService
{
    // Items of the editor's navigation bar: level 0 lists objects, level 1 the members of the
    // selected object.
    public interface ICodeNavigationBarProvider : IDisposable
    {
        ImageList ImageList { get; }
        IDeclarationList GetItems(int level);
        int GetSelectedIndex(int level);
        string FormatItemText(int level, IDeclaration declaration);
        void Synchronize(Point caretPosition);
        event EventHandler SynchRequired;
    }
}
