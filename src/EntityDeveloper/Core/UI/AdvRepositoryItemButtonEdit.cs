using DevExpress.XtraEditors.Repository;

namespace EntityDeveloper.Editors
{
  // The settings of an AdvancedButtonEdit: a button edit's settings that know their editor.
  public class AdvRepositoryItemButtonEdit : RepositoryItemButtonEdit
  {
    public AdvRepositoryItemButtonEdit(AdvancedButtonEdit owner)
    {
      Owner = owner;
    }

    public AdvancedButtonEdit Owner { get; private set; }
  }
}
