using Devart.Shell.LanguageService;

namespace Devart.Shell
{
    public interface ICodeEditor : ITextEditor, IIntellisenseProvider
    {
        ISource Source { get; set; }
        void CommentCode();
        void UncommentCode();
        /// <summary>
        /// codeSnippet is typed object, so its concrete type is left to the implementation.
        /// </summary>
        void InsertCodeSnippet(object codeSnippet);
        void ToggleOutlining(bool currentBlockOnly);
    }
}
