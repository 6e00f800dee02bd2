using System;
using System.Collections.Generic;

namespace Devart.Shell.LanguageService
{
    public interface ICodeLexer
    {
        string Text { get; set; }
        object SyncObject { get; }
        bool UseNativeHighlighting { get; }
        string GetWord(object item, int position);
        IList<char> GetSupportedDelimiters(string delimiters);
        bool IsPlainText(object item, int position, bool isCharTyped, bool isValid);
        /// <summary>
        /// state and sourceOffset are ref, so the lexer advances them; pass them back unchanged to
        /// get the next token.
        /// </summary>
        int GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line);
        event EventHandler EnabledChanged;
    }
}
