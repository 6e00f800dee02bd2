namespace Devart.Shell
{
  // Licence state a product info may offer: LaysenseStatus.None, LaysenseStatus.Error, or a
  // trial state packing two 16-bit counts.
  public interface ILaysenseInfo
  {
    int LaysenseStatus { get; }
  }
}
