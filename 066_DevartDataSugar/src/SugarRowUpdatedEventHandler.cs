namespace Devart.Data.Sugar
{
  /// <summary>
  /// Represents the method that will handle the <see cref='SugarDataAdapter.RowUpdated'/> event of a <see cref='SugarDataAdapter'/>.
  /// </summary>
  public delegate void SugarRowUpdatedEventHandler(object sender, SugarRowUpdatedEventArgs e);
}
