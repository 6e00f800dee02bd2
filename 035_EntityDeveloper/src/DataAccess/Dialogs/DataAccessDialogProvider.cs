/*
 * Routes editing requests from the model designer to editors for the data-access model. Each
 * type-checked Show*Editor override tests whether the incoming object is the data-access subtype.
 * Only then does it fill a new frame with that object and pass it to the inherited ShowDialog,
 * along with a window title and the undo flag. For any other subtype these overrides return false
 * without showing anything. The inheritance editor is the exception, since it casts without a
 * test. Factory overrides build the model-properties, reverse-engineering wizard and configuration
 * pages, and the remaining properties supply fixed help keywords for the settings and migration
 * dialogs.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.SelectConnection;
using EntityDeveloper.ORM;
using EntityDeveloper.Core.Server;
using Devart.Common;
using EntityDeveloper.Core.Extensibility;
using EntityDeveloper.OrmAds;
using EntityDeveloper.OrmAds.TvList;
using Devart.Data;
using EntityDeveloper.SourceGeneration;
using EntityDeveloper.OrmAds.Migrations;
using EntityDeveloper.Core.Extensibility.Dialogs;
using EntityDeveloper.EditorDialogs.Import;
using EntityDeveloper.EditorDialogs.ModelSettings.Advanced.AdvancedDatabaseRules;
using EntityDeveloper.EditorDialogs.ModelSettings.Advanced.AdvancedDefaultsSettings;
using EntityDeveloper.EditorDialogs.ModelSettings.Naming_Rules.Fitting_Database_First_Model;
using EntityDeveloper.EditorDialogs.ModelSettings.Naming_Rules.Fitting_Model_First_Model;
using EntityDeveloper.EditorDialogs.ModelSettings.Synchronization;
using EntityDeveloper.EditorDialogs.Named;
using EntityDeveloper.DataAccess;
namespace EntityDeveloper.DataAccess.Dialogs
{
  public partial class DataAccessDialogProvider : ModelDialogProvider
  {
    public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
    {
      // The outcome of ShowDialog is returned unchanged, so false comes back both for a
      // non-matching class and for a dialog that itself reports false.
      if (classModel is DataAccessClass)
        return ShowDialog(new DataAccessClassFrame() { ModifiedClass = (DataAccessClass)classModel }, "Class edit", undoable, isReadOnly);

      return false;
    }

    public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
    {
      if (complexType is DataAccessComplexType)
        return ShowDialog(new DataAccessComplexTypeFrame() { ModifiedClass = (DataAccessComplexType)complexType }, "Complex Type edit", undoable, isReadOnly);

      return false;
    }

    protected override bool ShowEnumTypeEditor(EnumType enumType, bool undoable, EnumTypeMember selectedMember)
    {
      // The selected member travels into the frame together with the enum type, and the shorter
      // ShowDialog form is used, with no read-only flag.
      if (enumType is DataAccessEnumType)
        return ShowDialog(new DataAccessEnumTypeFrame() { EnumType = (DataAccessEnumType)enumType, EnumTypeMember = selectedMember }, "Enum Type edit", undoable);

      return false;
    }

    public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
    {
      // The parameters argument is handed to the frame as ToParameterPage.
      if (methodModel is DataAccessMethod)
        return ShowDialog(new EditorDialogs.DataAccess.DataAccessMethodFrame() { ModifiedMethod = (DataAccessMethod)methodModel, ToParameterPage = parameters }, "Method edit", undoable);

      return false;
    }

    public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
    {
      // Of the editors here, only this frame also receives the provider's Model alongside the
      // edited object.
      if (propertyModel is DataAccessProperty)
        return ShowDialog(new DataAccessPropertyFrame() { Model = Model, ModifiedProperty = (DataAccessProperty)propertyModel }, "Property edit", undoable);

      return false;
    }

    public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
    {
      // Undo is requested only for an existing association: isNewAssociation true gives undoable
      // false, and false gives true.
      if (associationModel is DataAccessAssociation)
        return ShowDialog(new DataAccessAssociationFrame() { IsNewAssociation = isNewAssociation, ModifiedAssociation = (DataAccessAssociation)associationModel }, "Association edit", !isNewAssociation);

      return false;
    }

    public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds)
    {
      // No type test precedes this direct cast, so any object other than a DataAccessInheritance
      // throws InvalidCastException, while null passes through as a null ModifiedInheritance.
      return ShowDialog(new DataAccessInheritanceFrame() { ModifiedInheritance = (DataAccessInheritance)inheritanceModel, EditableInheritanceEnds = editableInheritanceEnds }, "Inheritance edit", undoable);

    }

    public override EditorDialogs.BaseDialogFrame CreateModelPropertiesFrame()
    {
      // The frame is loaded from the current Model before it is returned, so Model must be a
      // DataAccessContextModel or the cast on the next line throws.
      EditorDialogs.DataAccess.DataAccessModelPropertiesFrame frame = new EditorDialogs.DataAccess.DataAccessModelPropertiesFrame();
      frame.LoadFromModel((DataAccessContextModel)Model);
      return frame;
    }

    public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
    {
      // The same frame type is returned whether isModelFirstMode is true or false.
      return new REWizDataAccessModelPropertiesFrame();
    }

    public override EditorDialogs.ModelSettings.IModelSettingsPage CreateConfigurationModelPage()
    {
      return new EditorDialogs.ModelSettings.DataAccessModelConfigurationPage();
    }

    /// <summary>
    /// Each settings keyword property maps one settings page to a fixed HelpKeywords value.
    /// </summary>
    public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword
    {
      get
      {
        return HelpKeywords.ModelSettingsModelFirstNamingRules;
      }
    }

    public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword
    {
      get
      {
        return HelpKeywords.ModelSettingsDatabaseFirstNamingRules;
      }
    }

    public override HelpKeywords ModelSettingsSynchronizationHelpKeyword
    {
      get
      {
        return HelpKeywords.ModelSettingsSynchronization;
      }
    }

    public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword
    {
      get
      {
        return HelpKeywords.ModelSettingsAdvancedDatabaseRules;
      }
    }

    public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword
    {
      get
      {
        return HelpKeywords.ModelSettingsAdvancedDefaultsSettings;
      }
    }

    /// <summary>
    /// Migration help points at a keyword specific to data access, unlike the general settings
    /// pages above.
    /// </summary>
    public override HelpKeywords MigratePropertiesHelpKeyword
    {
      get
      {
        return HelpKeywords.DialogDataAccessMigrateProperties;
      }
    }
  }
}
