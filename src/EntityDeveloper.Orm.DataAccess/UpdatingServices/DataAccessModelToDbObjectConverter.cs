namespace EntityDeveloper.DataAccess.UpdatingServices
{
  public partial class DataAccessModelToDbObjectConverter
  {
    // The update and script wizards convert the whole model, so the extra database objects its
    // configuration asks for (the key generator table) are made too.
    private bool addExtraObjects = true;
  }
}
