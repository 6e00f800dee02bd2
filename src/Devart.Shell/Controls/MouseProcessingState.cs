namespace Devart.Shell.Controls
{
  // The mouse events a check header controller handles (BaseCheckController.ProcessMouseEvent).
  public static class MouseProcessingState
  {
    public const int MouseToggle = 0x0021;
    public const int MouseOverObject = 0x02A1;
    public const int MouseOutObject = 0x02A3;
  }
}
