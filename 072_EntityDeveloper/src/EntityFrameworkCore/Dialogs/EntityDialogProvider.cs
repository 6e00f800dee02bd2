/*
 * Opens the EF Core editor dialogs for model elements. Most Show methods check that the element is
 * the Entity subtype, wrap it in a matching frame and hand the frame to the inherited ShowDialog.
 * They return false without showing anything when the type does not match. Each frame gets its
 * element through an object initializer before ShowDialog receives it. Preview data goes through a
 * query executor and a preview document instead of a dialog. The help keyword properties tie each
 * model settings page to a fixed keyword.
 */
using System.Collections.Generic;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
  public class EntityDialogProvider : ModelDialogProvider
  {
    public override bool ShowClassMethodMappingDialog(Class classModel, ClassMethodMappingBehavior behavior)
    {
      throw new System.NotImplementedException();
    }

    public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
    {
      // The type test comes before the cast, so a Class from another model kind yields false
      // instead of an InvalidCastException.
      if (classModel is EntityClass)
        return ShowDialog(new EntityClassFrame { ModifiedClass = (EntityClass)classModel }, "Class edit", undoable, isReadOnly);

      return false;
    }

    public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
    {
      if (complexType is EntityComplexType)
        return ShowDialog(new EntityComplexTypeFrame { ModifiedClass = (EntityComplexType)complexType }, "Complex Type edit", undoable, isReadOnly);

      return false;
    }

    protected override bool ShowEnumTypeEditor(EnumType enumType, bool undoable, EnumTypeMember selectedMember)
    {
      if (enumType is EntityEnumType)
        return ShowDialog(new EntityEnumTypeFrame { EnumType = (EntityEnumType)enumType, EnumTypeMember = selectedMember }, "Enum Type edit", undoable);

      return false;
    }

    public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
    {
      if (methodModel is EntityMethod)
        return ShowDialog(new EntityDeveloper.EditorDialogs.EntityFrameworkCore.EntityMethodFrame { ModifiedMethod = (EntityMethod)methodModel, ToParameterPage = parameters }, "Method edit", undoable);

      return false;
    }

    public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
    {
      // Unlike the other frames, the property frame also receives the provider's Model alongside
      // the property being edited.
      if (propertyModel is EntityProperty)
        return ShowDialog(new EntityPropertyFrame { Model = Model, ModifiedProperty = (EntityProperty)propertyModel }, "Property edit", undoable);

      return false;
    }

    public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
    {
      // The undoable argument is the inverse of isNewAssociation: a new association is shown
      // without undo and an existing one with it.
      if (associationModel is EntityAssociation)
        return ShowDialog(new EntityAssociationFrame { IsNewAssociation = isNewAssociation, ModifiedAssociation = (EntityAssociation)associationModel }, "Association edit", !isNewAssociation);

      return false;
    }

    public bool ShowSQLQueryDialog(BaseClass entity, bool undoable)
    {
      // Only null is rejected here; Model is cast to EntityContextModel unconditionally, so a
      // model of another type throws at the cast.
      if (entity != null)
        return ShowDialog(new ModelApplyDialog(new SqlQueryFrame((EntityContextModel)Model, entity, false)),
        "SQL Query edit", undoable);

      return false;
    }

    public override void ShowClassPreviewData(Class cls)
    {
      // The executor may be null, and then no preview opens. Otherwise it is switched to LINQ,
      // given a select query built for the class, and shown in a preview document titled with the
      // class name.
      ModelQueryExecutor executor = Services.CreateQueryExecutor(Model);
      if (executor != null)
      {
        executor.QueryType = QueryType.LINQ;
        executor.Query = EntityLinqQueryInvoker.GetSelectClass(cls);
        Services.GetPreviewDocumentFactoryService().CreateDocument(cls.Name, executor);
      }
    }

    public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds)
    {
      // There is no type test here: a non-Entity inheritance fails at the cast with
      // InvalidCastException instead of returning false.
      return ShowDialog(new EntityInheritanceFrame() { ModifiedInheritance = (EntityInheritance)inheritanceModel, EditableInheritanceEnds = editableInheritanceEnds }, "Inheritance edit", undoable);
    }

    public override EntityDeveloper.EditorDialogs.BaseDialogFrame CreateModelPropertiesFrame()
    {
      EntityDeveloper.EditorDialogs.EntityFrameworkCore.EntityModelPropertiesFrame modelPropertiesFrame = new EntityDeveloper.EditorDialogs.EntityFrameworkCore.EntityModelPropertiesFrame();
      // The frame is loaded from the current model before it is returned, so the caller gets a
      // frame already filled with the model's settings.
      modelPropertiesFrame.LoadFromModel((EntityContextModel)Model);
      return modelPropertiesFrame;
    }

    public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
    {
      // isModelFirstMode is not consulted; both modes get the same frame type.
      return new REWizEntityModelPropertiesFrame();
    }

    public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword { get { return HelpKeywords.ed_EFCore_s_editmodelonelogicalnamingrules; } }

    public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword { get { return HelpKeywords.ed_EFCore_s_editmodeldblogicalnamingrules; } }

    public override HelpKeywords ModelSettingsSynchronizationHelpKeyword { get { return HelpKeywords.ed_EFCore_s_editmodelsynchronizationrules; } }

    public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword { get { return HelpKeywords.ed_EFCore_s_editmodelgenerationrules; } }

    public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword { get { return HelpKeywords.ed_EFCore_s_editmodeldefaultsettings; } }

    public override HelpKeywords MigratePropertiesHelpKeyword { get { return HelpKeywords.F77; } }
  }
}
