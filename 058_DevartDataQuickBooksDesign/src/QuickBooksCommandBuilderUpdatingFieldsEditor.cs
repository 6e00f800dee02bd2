using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the UpdatingFieldsEditor class.
  /// </summary>
  public class QuickBooksCommandBuilderUpdatingFieldsEditor : CommandBuilderFieldsEditor
  {
    /// <summary>
    /// Gets the checked items.
    /// </summary>
    /// <param name="instance">An object that refers to commandbuilder which parameters should be edited.</param>
    /// <returns>An array that contains the checked items.</returns>
    protected override string[] GetCheckedItems(object instance)
    {
      // The cast assumes the edited instance is a QuickBooksCommandBuilder. Any other type throws
      // InvalidCastException. UpdatingFields is split into the items shown as checked.
      return Utils.SplitItems(((QuickBooksCommandBuilder)instance).UpdatingFields, null);
    }
  }
}
