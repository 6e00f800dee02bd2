namespace Devart.Diagram
{
  /// <summary>
  /// One property change; PropertyName is the key used to merge changes within a batch.
  /// </summary>
  public class ModelChange
  {
    public ModelChange(string propertyName, object oldValue, object newValue)
    {
      PropertyName = propertyName;
      OldValue = oldValue;
      NewValue = newValue;
    }

    public string PropertyName { get; }
    public object OldValue { get; }
    /// <summary>
    /// Settable so that a batch can replace it with the latest value.
    /// </summary>
    public object NewValue { get; set; }
  }
}
