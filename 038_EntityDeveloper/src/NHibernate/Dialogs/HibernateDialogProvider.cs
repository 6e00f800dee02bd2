namespace EntityDeveloper.NHibernate.Dialogs
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Devart.Data.Model;
	using EntityDeveloper.Common;
	using EntityDeveloper.EditorDialogs;
	using EntityDeveloper.NHibernate.UpdatingServices;
	using EntityDeveloper.RevEngAPIWrapper;
	using EntityDeveloper.EditorDialogs.NHibernate;
	using EntityDeveloper.Hibernate;
	using EntityDeveloper.EditorDialogs.ModelSettings;

	/// <summary>Provides an interface for accessing generic dialogs from EDMX library.</summary>
	public partial class HibernateDialogProvider : ModelDialogProvider
	{
		/// <summary>Shows the Class editor.</summary>
		/// <param name="classModel">Class model.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="isReadOnly">Determines, if dialog is in read-only mode.</param>
		/// <param name="isNewClass">The dialog shows up after creating of a new class.</param>
		public override bool ShowClassEditor(Class classModel, bool undoable, bool isReadOnly, bool isNewClass)
		{
			// Objects that are not Hibernate types are not shown and return false. The same
			// pattern is used in the editors below.
			if (classModel is HibernateClass)
				return ShowDialog(new HibernateClassFrame() { ModifiedClass = (HibernateClass)classModel }, "Class edit", undoable, isReadOnly);

			return false;
		}

		/// <summary>Shows the ComplexType editor.</summary>
		/// <param name="complexType">Complex type.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="isReadOnly">Determines, if dialog is in read-only mode.</param>
		public override bool ShowComplexTypeEditor(ComplexType complexType, bool undoable, bool isReadOnly)
		{
			if (complexType is HibernateComplexType)
				return ShowDialog(new HibernateComplexTypeFrame { ModifiedClass = (HibernateComplexType)complexType }, "Complex Type edit", undoable, isReadOnly);

			return false;
		}

		/// <summary>Shows the Enum Type editor.</summary>
		/// <param name="enumType">Enum type model.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="selectedMember">The initially selected member.</param>
		protected override bool ShowEnumTypeEditor(EnumType enumType, bool undoable, EnumTypeMember selectedMember)
		{
			if (enumType is HibernateEnumType)
				return ShowDialog(new HibernateEnumTypeFrame() { EnumType = (HibernateEnumType)enumType, EnumTypeMember = selectedMember }, "Enum Type edit", undoable);

			return false;
		}

		/// <summary>Shows the Method editor.</summary>
		/// <param name="methodModel">Context Method instance.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="parameters">If set to <c>true</c>, start editing from Parameters Page.</param>
		public override bool ShowMethodEditor(Method methodModel, bool undoable, bool parameters)
		{
			if (methodModel is HibernateMethod)
				return ShowDialog(new HibernateMethodFrame() { ModifiedMethod = (HibernateMethod)methodModel, ToParameterPage = parameters }, "Method edit", undoable);

			return false;
		}

		/// <summary>Shows the Property editor.</summary>
		/// <param name="propertyModel">Represents a class property.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="isNewProperty">The dialog shows up after creating of a new property.</param>
		public override bool ShowPropertyEditor(Property propertyModel, bool undoable, bool isNewProperty)
		{
			if (propertyModel is HibernateProperty)
				return ShowDialog(new HibernatePropertyFrame() { Model = this.Model, ModifiedProperty = (HibernateProperty)propertyModel }, "Property edit", undoable);
			
			return false;
		}

		/// <summary>Shows the Association editor.</summary>
		/// <param name="associationModel">Represents an association in a data model instance.</param>
		/// <param name="isNewAssociation">The dialog shows up after creating of a new association.</param>
		public override bool ShowAssociationEditor(Association associationModel, bool isNewAssociation)
		{
			if (associationModel is HibernateAssociation)
				return ShowDialog(new HibernateAssociationFrame() { IsNewAssociation = isNewAssociation, ModifiedAssociation = (HibernateAssociation)associationModel }, "Association edit", !isNewAssociation);

			return false;
		}

		/// <summary>Shows the Inheritance editor.</summary>
		/// <param name="inheritanceModel">Represents an inheritance in an inheritance instance.</param>
		/// <param name="undoable">Controls, if Cancel button should function or not.</param>
		/// <param name="createdObjects">List of created objects.</param>
		/// <param name="editableInheritanceEnds">Specifies if inheritance ends should be editable.</param>
		public override bool ShowInheritanceEditor(Inheritance inheritanceModel, bool undoable, List<BaseClass> createdObjects, bool editableInheritanceEnds)
		{
			// There is no type check here: the cast throws InvalidCastException for any
			// inheritance that is not a HibernateInheritance.
			return ShowDialog(new HibernateInheritanceFrame() { ModifiedInheritance = (HibernateInheritance)inheritanceModel, EditableInheritanceEnds = editableInheritanceEnds }, "Inheritance edit", undoable);
		}

		/// <summary>Shows the query to retrieve preview data for the class.</summary>
		/// <param name="cls">Represents a class of instance data.</param>
		public override void ShowClassPreviewData(Class cls)
		{
			// Preview data is refused for any class that has derived classes, and the check runs
			// before a query executor is created.
			if (cls.DerivedClasses.Count > 0)
				throw new EDApplicationException("Retrieve Data for a base class within inheritance hierarchy is not supported.");

			ModelQueryExecutor queryExecutor = Services.CreateQueryExecutor(this.Model);
			// When no executor is available, no preview document is opened and no error is
			// reported.
			if (queryExecutor != null)
			{
				queryExecutor.QueryType = QueryType.Text;
				queryExecutor.Query = HibernateQueryInvoker.BuildFromClause(cls);
				Services.GetPreviewDocumentFactoryService().CreateDocument(cls.Name, queryExecutor);
			}
		}

		/// <summary>Create instance of IModelSettings for current ORM.</summary>
		/// <returns>The model settings instance.</returns>
		public override BaseDialogFrame CreateModelPropertiesFrame()
		{
			HibernateModelPropertiesFrame frame = new HibernateModelPropertiesFrame();
			// Assumes the current model is a HibernateContextModel; any other model type makes the
			// cast throw.
			frame.SetCurrentModel((HibernateContextModel)this.Model);
			return frame;
		}

		/// <summary>Creates the Reverse Enginerring Wizard frame for selecting model properties.</summary>
		/// <param name="isModelFirstMode">This flag indicates that the frame is showed not at the stage of editing the model.</param>
		/// <returns>RevEng Wizard frame instance.</returns>
		public override REWizBaseFrame CreateREWizardPropertiesFrame(bool isModelFirstMode)
		{
			return new REWizHibernateModelPropertiesFrame();
		}

		/// <summary>Creates Reverse Enginerring Wizard frame for the import objects from database.</summary>
		/// <returns>RevEng Wizard frame instance.</returns>
		public override REWizBaseFrame CreateREWizardImportFrame()
		{
			return new HibernateImportFrame();
		}

		/// <summary>Creates Reverse Enginerring Wizard frame for the import objects result.</summary>
		/// <returns>RevEng Wizard frame instance.</returns>
		public override REWizBaseFrame CreateREWizardImportResultFrame()
		{
			return new REWizHibernateImportResultFrame();
		}

		/// <summary>Creates the model configuration page.</summary>
		/// <returns>ModelSettings page instance.</returns>
		public override EditorDialogs.ModelSettings.IModelSettingsPage CreateConfigurationModelPage()
		{
			return new EditorDialogs.ModelSettings.HibernateModelConfigurationPage();
		}

		/// <summary>Attach model settings dialog help key to the "Model First Naming Rules" page.</summary>
		public override HelpKeywords ModelSettingsModelFirstNamingRulesHelpKeyword { get { return HelpKeywords.re_ModelFirstNamingRulesDBPage; } }
		/// <summary>Attach model settings dialog help key to the "Database First Naming Rules" page.</summary>
		public override HelpKeywords ModelSettingsDatabaseFirstNamingRulesHelpKeyword { get { return HelpKeywords.re_DatabaseFirstNamingRulesDBPage; } }
		/// <summary>Attach model settings dialog help key to the "Synchronization" page.</summary>
		public override HelpKeywords ModelSettingsSynchronizationHelpKeyword { get { return HelpKeywords.re_SynchronizationDBPage; } }
		/// <summary>Attach model settings dialog help key to the "Advanced Database Rules" page.</summary>
		public override HelpKeywords ModelSettingsAdvancedDatabaseRulesHelpKeyword { get { return HelpKeywords.re_AdvancedDatabaseRulesDBPage; } }
		/// <summary>Attach model settings dialog help key to the "Advanced Defaults Settings" page.</summary>
		public override HelpKeywords ModelSettingsAdvancedDefaultsSettingsHelpKeyword { get { return HelpKeywords.re_AdvancedDefaultsSettingsDBPage; } }

		/// <summary>Control HelpKeywords for Migrate Properties dialog.</summary>
		public override HelpKeywords MigratePropertiesHelpKeyword { get { return HelpKeywords.re_MigratePropertiesHBDlg; } }
	}
}
