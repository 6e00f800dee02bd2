using System;

namespace Devart.Shell
{
    public interface IError
    {
        ErrorCategory Category { get; }
        string Description { get; }
        string Moniker { get; set; }
        string Location { get; set; }
        TextSpan Span { get; }
        int Line { get; }
        int Column { get; }
        Guid EditorFactoryId { get; }
        IErrorProvider ErrorProvider { get; set; }
        // What the error is about (its provider navigates to it).
        object Tag { get; set; }
    }
}
