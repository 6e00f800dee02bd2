/*
 * Commits the inheritance edit according to the type picked in the combo box, and passes base and
 * derived class changes on to the table-per-type subframe. For TPH, the TPH subframe writes its
 * settings and any TPT column mappings are cleared. For TPT, the discriminator fields are cleared
 * before the TPT subframe writes its mappings, so the saved inheritance keeps only the settings of
 * the chosen type.
 */
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
  internal partial class LinqConnectInheritanceFrame
  {
    #region Methods

    protected override void AcceptFrameChanges()
    {
      // TypeFromText throws NotSupportedException for an item text that matches neither type
      // description.
      switch (TypeFromText((string)cbInheritenceType.SelectedItem))
      {
        case InheritanceType.TPH:
          TPHInheritanceFrame.AcceptChanges();
          ((LinqConnectInheritance)ModifiedInheritance).TPTColumnMappings.Clear();
          break;
        case InheritanceType.TPT:
          ModifiedInheritance.InheritanceDefault = null;
          ModifiedInheritance.DiscriminatorProperty = null;
          ModifiedInheritance.BaseClassDiscriminatorValue = null;
          ModifiedInheritance.DerivedClassDiscriminatorValue = null;
          TPTInheritanceFrame.AcceptChanges();
          break;
        default:
          throw new System.NotSupportedException("InheritanceType");
      }
    }

    protected override void RefreshFrameWhenBaseClassChanged(LinqClass baseClass)
    {
      base.RefreshFrameWhenBaseClassChanged(baseClass);
      // Runs after the base refresh so the TPT subframe works from the updated base class.
      TPTInheritanceFrame.BaseClassChanged(baseClass);
    }

    protected override void RefreshFrameWhenDerivedClassChanged(LinqClass derivedClass)
    {
      base.RefreshFrameWhenDerivedClassChanged(derivedClass);
      TPTInheritanceFrame.DerivedClassChanged(derivedClass);
    }

    #endregion
  }
}
