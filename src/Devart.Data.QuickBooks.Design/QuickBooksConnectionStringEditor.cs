using System.Windows.Forms;
using Devart.Common.Design;
using Devart.Common.Vs.DDEX;

namespace Devart.Data.QuickBooks.Design
{
    // Edits a connection's ConnectionString by signing in again (the sign-in window of the connection designer, in the
    // environment of the current connection string); the signed-in connection string becomes the value.
    public class QuickBooksConnectionStringEditor : ModalEditor
    {
        protected override Form CreateForm(object instance)
        {
            bool sandbox = new QuickBooksConnectionStringBuilder(((QuickBooksConnection)instance).ConnectionString).Sandbox;
            return new OAuthConnectionForm(new QuickBooksOAuthProvider(sandbox));
        }

        protected override object GetValue()
        {
            return ((OAuthConnectionForm)form).ConnectionString;
        }
    }
}
