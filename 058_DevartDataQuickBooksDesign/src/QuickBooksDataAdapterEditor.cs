using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design 
{
  /// <summary>
  /// Represents the DataAdapterEditor class.
  /// </summary>
  public class QuickBooksDataAdapterEditor : ParentTypeEditor
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksDataAdapterEditor"/> class.
    /// </summary>
    public QuickBooksDataAdapterEditor() : base(new TreeViewControl(true))
		{
      // Restricts the tree picker to components of type QuickBooksDataAdapter.
      parentComponentType = typeof(QuickBooksDataAdapter);
		}
	}
}
