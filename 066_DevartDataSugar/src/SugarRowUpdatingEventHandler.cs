namespace Devart.Data.Sugar
{
  /// <summary>
  /// Represents the method that will handle the <see cref='SugarDataAdapter.RowUpdating'/> event of a <see cref='SugarDataAdapter'/>.
  /// </summary>
  public delegate void SugarRowUpdatingEventHandler(object sender, SugarRowUpdatingEventArgs e);
}
