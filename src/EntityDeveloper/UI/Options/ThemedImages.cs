namespace Devart.Controls
{
  // Whether the designer draws its images and shapes in the flat Metro look; the shell has no
  // Metro style, so it stays off unless a host turns it on.
  public static class ThemedImages
  {
    public static bool UseMetro { get; set; }
  }
}
