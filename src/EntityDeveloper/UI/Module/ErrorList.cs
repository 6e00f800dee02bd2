using Devart.Shell;
using EntityDeveloper.NetShell;

// The error providers of the designer's documents name this namespace; the helpers live in EntityDeveloper.
namespace EntityDeveloper.ErrorListTools
{
}

namespace EntityDeveloper
{
    // The error list entries of one document, known by its moniker.
    internal static class ErrorList
    {
        public static void Clear(EdDocumentBase document)
        {
            string moniker = document.Moniker;
            ServiceManager.ErrorList.RemoveErrors(delegate(IError error) { return error.Moniker == moniker; });
        }

        // The entry goes through the document's error provider, so the error list can navigate back to it.
        public static IError AddEntry(EdDocumentBase document, TextSpan span, ErrorCategory category, string message)
        {
            IErrorProvider provider = document.ErrorProvider;
            if (provider != null)
                return provider.AddError(category, message, document.Moniker, span);
            IError error = new Error(null, category, message, document.Moniker, span);
            ServiceManager.ErrorList.Add(error);
            return error;
        }

        // An entry about a model object, through the designer's error list service.
        public static void AddModelEntry(ContextModel model, string message, ErrorCategory category, object obj)
        {
            Services.GetErrorListService().AddModelEntry(model, message, category, obj);
        }

        // Puts the document's entries in text order (line, then column), after the other entries.
        public static void SortByDocument(EdDocumentBase document)
        {
            string moniker = document.Moniker;
            ServiceManager.ErrorList.SortErrors(delegate(IError x, IError y)
            {
                bool xOwn = x.Moniker == moniker, yOwn = y.Moniker == moniker;
                if (xOwn != yOwn)
                    return xOwn ? 1 : -1;
                if (!xOwn)
                    return 0;
                return x.Line != y.Line ? x.Line.CompareTo(y.Line) : x.Column.CompareTo(y.Column);
            });
        }
    }
}
