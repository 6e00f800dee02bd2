namespace EntityDeveloper.DataAccess.Dialogs
{
  public partial class DataAccessDialogProvider
  {
    // A Data Access class keeps its insert/update/delete method mappings hidden (DataAccessClass.InsertMethodMapping
    // and the others are not browsable): there is no mapping dialog, nothing is changed.
    public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
    {
      return false;
    }
  }
}
