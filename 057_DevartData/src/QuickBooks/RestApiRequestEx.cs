/*
 * Declares the handler signatures for QuickBooks row-updating and row-updated events.
 */
using Devart.Data.Rest;

namespace Devart.Data.QuickBooks
{
  public delegate void QuickBooksRowUpdatedEventHandler(object sender, QuickBooksRowUpdatedEventArgs e);
  public delegate void QuickBooksRowUpdatingEventHandler(object sender, QuickBooksRowUpdatingEventArgs e);
}
