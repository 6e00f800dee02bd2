using System;

namespace Devart.Shell
{
    // An entry of the error list; Line and Column are 1-based and 0 when the span is empty.
    public class Error : IError
    {
        public Error(IErrorProvider errorProvider, ErrorCategory category, string description, string moniker, TextSpan span)
        {
            ErrorProvider = errorProvider;
            Category = category;
            Description = description;
            Moniker = moniker;
            // Location starts out equal to the moniker and can be changed on its own afterwards.
            Location = moniker;
            // A null span becomes an empty TextSpan, so Line and Column read 0 instead of
            // throwing.
            Span = span ?? new TextSpan();
        }

        public ErrorCategory Category { get; private set; }
        public string Description { get; private set; }
        public string Moniker { get; set; }
        public string Location { get; set; }
        public TextSpan Span { get; private set; }
        public int Line { get { return Span.IsEmpty ? 0 : Span.Start.Y + 1; } }
        public int Column { get { return Span.IsEmpty ? 0 : Span.Start.X + 1; } }
        public Guid EditorFactoryId { get; set; }
        public IErrorProvider ErrorProvider { get; set; }
        public object Tag { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
