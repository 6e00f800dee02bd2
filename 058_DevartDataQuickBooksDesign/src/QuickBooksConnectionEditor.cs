/*
 * Property editor for the connection string. On each access it builds the QuickBooks connection
 * helper from the editor's service provider and project, and leaves all other behavior to
 * DbConnectionEditor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Devart.Common.Design;
using Devart.Common;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Editor for <see cref="QuickBooksConnection.ConnectionString"/> property 
  /// of <see cref="QuickBooksConnection"/> component.
  /// </summary>
  public class QuickBooksConnectionEditor : DbConnectionEditor
  {
    public override Devart.Common.Design.ConnectionHelperService ConnectionHelperService
    {
      get
      {
        return new QuickBooksConnectionHelperService(serviceProvider, Project);
      }
    }
  }
}
