namespace Devart.Shell
{
  // A control that scales itself to its font once, when its page is first shown.
  public interface IScalableControl
  {
    void PerformFontScaling();
  }
}
