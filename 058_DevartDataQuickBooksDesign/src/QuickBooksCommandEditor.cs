using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Devart.Common.Design;
using Devart.Common;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the QuickBooksCommandEditor class.
  /// </summary>
	public class QuickBooksCommandEditor : ParentTypeEditor
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksCommandEditor"/> class.
    /// </summary>
    public QuickBooksCommandEditor() : base(new TreeViewControl(true))
		{
      parentComponentType = typeof(QuickBooksCommand);
		}
	}
}
