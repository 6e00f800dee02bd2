namespace Devart.Shell.Controls
{
  /// <summary>
  /// Handler for list box events that carry a ListBoxEventArgs.
  /// </summary>
  public delegate void ListBoxEventHandler(object sender, ListBoxEventArgs e);
}
