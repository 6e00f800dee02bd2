namespace Devart.Shell.Vs
{
  // The view names a document is opened with (mapped to the IDE's logical views).
  internal static class PredefinedView
  {
    public const string Text = "Text";
    public const string Code = "Code";
    public const string Design = "Design";
  }
}
