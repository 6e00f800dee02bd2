namespace EntityDeveloper.NHibernate.Dialogs
{
  public partial class HibernateDialogProvider
  {
    // NHibernate classes have no insert/update/delete method mappings (HibernateClassMethodMapping is
    // always empty), so there is nothing to edit.
    public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
    {
      return false;
    }
  }
}
