using System;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Carries one string exactly as given to the constructor; null is kept.
  /// </summary>
  public class StringEventArgs : EventArgs
  {
    private readonly string value;

    public StringEventArgs(string value)
    {
      this.value = value;
    }

    public string Value { get { return value; } }
  }
}
