/*
 * A contract that gets the Oid for a given view model.
 */
using Devart.ObjectModel;

namespace Devart.Diagram
{
  public interface IOidExtractor
  {
    Oid ExtractOid(IModel viewModel);
  }
}
