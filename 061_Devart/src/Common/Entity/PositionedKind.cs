/*
 * Pairs a StoreTypeCode with a maximum length; both stay settable and neither is validated, so
 * zero or negative lengths pass through.
 */
namespace Devart.Common.Entity
{
  internal class PositionedKind
  {
    private StoreTypeCode _kind;
    private int _maxLength;
    public PositionedKind(StoreTypeCode kind, int maxLength)
    {
      Kind = kind;
      MaxLength = maxLength;
    }
    public StoreTypeCode Kind
    {
      get { return _kind; }
      set { _kind = value; }
    }
    public int MaxLength
    {
      get { return _maxLength; }
      set { _maxLength = value; }
    }
  }
}
