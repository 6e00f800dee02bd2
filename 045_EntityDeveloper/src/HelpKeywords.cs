namespace EntityDeveloper
{
	/// <summary>
	/// Each value is a fixed help topic number, so existing values must not be renumbered. Numbers
	/// are grouped in ranges by area: 2000s general and wizards, 3000s LINQ, 4000s Entity, 5000s
	/// storage, 6000s Hibernate, 7000s options.
	/// </summary>
	public enum HelpKeywords
	{
		None = 2000,
		Diagram = 2001,
		DatabaseExplorer = 2002,
		ModelExplorer = 2003,
		DiagramOverviewWindow = 2004,
		ConnectionEditor = 2005,
		TemplateBrowser = 2006,
		Properties = 2007,
		HyperlinkEditor = 2008,

		CreateWizardReference = 2009,
		CreateWizardConnectionDialog = 2010,
		CreateWizardDatabaseFirst = 2011,
		CreateWizardSynchronization = 2012,
		CreateWizardSynchronizationSettings = 2013,
		CreateWizardChooseDatabaseObjects = 2014,
		CreateWizardNamingRules = 2015,
		CreateWizardDbObjectNamingRules = 2016,
		/// <summary>
		/// 2017 is not used, so the create wizard numbers skip from 2015 and 2016 to 2018.
		/// </summary>
		CreateWizardDiagramPage = 2018,
		CreateWizardFinishedSuccessfully = 2019,

		UpdateFromDatabaseWizardReference = 2020,
		UpdateFromDatabaseConnectionDialog = 2021,
		UpdateFromDatabaseChooseDatabaseSchemas = 2022,
		UpdateFromDatabaseChooseDatabaseObjects = 2023,
		UpdateFromDatabaseFinishedSuccessfully = 2024,

		UpdateToDatabaseWizardReference = 2025,
		UpdateToDatabaseConnectionDialog = 2026,
		UpdateToDatabaseDbObjectNamingRules = 2027,
		UpdateToDatabaseChooseDatabaseSchemas = 2028,
		UpdateToDatabaseChooseDatabaseObjects = 2029,
		UpdateToDatabaseScript = 2030,
		UpdateToDatabaseFinishedSuccessfully = 2031,

		GenerateScriptWizardReference = 2032,
		GenerateScriptWizardSynchronizationSettings = 2033,
		GenerateScriptWizardDbObjectNamingRules = 2034,
		GenerateScriptWizardChooseDatabaseObjects = 2035,
		GenerateScriptWizardScript = 2036,
		/// <summary>
		/// These numbers follow the script wizard values even though the names belong to other
		/// wizards, so a new value cannot take the next free number in a group without checking the
		/// whole list.
		/// </summary>
		CreateWizardTemplatePage = 2037,
		TransformWizardStartPage = 2038,
		TransformWizardPropertiesPage = 2039,

		Introduction = 2100,
		LinqTutorial = 2101,
		EntityFrameworkTutorial = 2102,
		ConnectionDialog = 2103,
		QueryDocument = 2104,
		TemplateDocument = 2105,
		Find = 2106,
		ModelFindResults = 2107,
		NewDiagram = 2108,
		NewTemplate = 2109,
		Attributes = 2110,
		SelectAssembly = 2111,
		EnumTypeEditor = 2112,

		MethodResultTypeMappingEditor = 2113,

		/// <summary>
		/// The model settings pages start at 2402, apart from the 2000 to 2113 block.
		/// </summary>
		ModelSettingsExtendedPropertiesPage = 2402,
		ModelSettingsAttributesPage = 2404,


		LinqAssociationEditor = 3001,
		LinqClassEditor = 3002,
		LinqInheritanceEditor = 3003,
		LinqMethodEditor = 3004,
		LinqPropertyEditor = 3005,
		LinqModelSettings = 3006,
		LinqErrorList = 3007,
		LinqConnectModelSettings = 3008,
		LinqComplexTypeEditor = 3009,
		LinqConfigureBehavior = 3010,
		LinqClassMappingDetails = 3011,
		MSLinqCreateWizardModelProperties = 3012,
		LinqConnectCreateWizardModelProperties = 3013,

		LinqConnectInheritanceEditor = 3051,
		LinqMigrateProperties = 3052,


		LinqModelSettingsDatabaseFirstNamingRulesPage = 3071,
		LinqModelSettingsModelFirstNamingRulesPage = 3072,

		LinqModelSettingsSynchronizationPage = 3081,
		LinqModelSettingsAdvancedDatabaseRulesPage = 3082,
		LinqModelSettingsAdvancedDefaultsSettingsPage = 3083,


		EntityAssociationEditor = 4001,
		EntityClassEditor = 4002,
		EntityInheritanceEditor = 4003,
		EntityMethodEditor = 4004,
		EntityPropertyEditor = 4005,
		EntityModelSettings = 4006,
		EntityMappingDetails = 4007,
		EntityAssociationMappingDetails = 4008,
		EntityConfigureBehavior = 4009,
		EntityErrorList = 4010,
		EntityComplexTypeEditor = 4011,
		EntityCreateWizardModelProperties = 4013,
		EntityMigrateProperties = 4014,

		EntityModelSettingsConfigurationPage = 4301,
		EntityModelSettingsDatabaseFirstNamingRulesPage = 4302,
		EntityModelSettingsModelFirstNamingRulesPage = 4303,
		EntityModelSettingsSynchronizationPage = 4304,
		EntityModelSettingsAdvancedDatabaseRulesPage = 4305,
		EntityModelSettingsAdvancedDefaultsSettingsPage = 4306,

		ColumnEditor = 5002,
		TableEditor = 5003,
		DefiningQuery = 5004,
		CommandText = 5005,
		StoredProcedureEditor = 5006,
		ConstraintEditor = 5007,

		HibernateAssociationEditor = 6001,
		HibernateClassEditor = 6002,
		HibernateInheritanceEditor = 6003,
		HibernatePropertyEditor = 6005,
		HibernateModelSettings = 6006,
		HibernateComplexTypeEditor = 6007,
		HibernateCreateWizardModelProperties = 6008,
		HibernateCreateWizardImport = 6009,
		HibernateColumnEditor = 6010,
		HibernateJoinTablesEditor = 6011,
		HibernateCreateWizardImportResult = 6012,
		HibernateMigrateProperties = 6013,


		HibernateModelSettingsConfigurationPage = 6201,
		HibernateModelSettingsDatabaseFirstNamingRulesPage = 6202,
		HibernateModelSettingsModelFirstNamingRulesPage = 6203,
		HibernateModelSettingsSynchronizationPage = 6204,
		HibernateModelSettingsAdvancedDatabaseRulesPage = 6205,
		HibernateModelSettingsAdvancedDefaultsSettingsPage = 6206,

		/// <summary>
		/// The server option pages (7001 to 7023) follow the order of ServerType only in part, so
		/// map them by name, not by offset.
		/// </summary>
		TypeMappingRuleForm = 7000,
		OracleOptions = 7001,
		PgSqlOptions = 7002,
		MySqlOptions = 7003,
		SqlOptions = 7004,
		SQLiteOptions = 7005,
		SalesforceOptions = 7006,
		GeneralOptions = 7007,
		OptionsDiagramGeneral = 7008,
		OptionsDiagramNotation = 7009,
		OptionsDiagramPage = 7010,
		OptionsDiagramPrint = 7011,
		NHibernateOptions = 7012,
		FirebirdOptions = 7013,
		DB2Options = 7014,
		ZohoOptions = 7015,
		SugarOptions = 7016,
		DynamicsOptions = 7017,
		MailChimpOptions = 7018,
		MagentoOptions = 7019,
		ExactTargetOptions = 7020,
		FreshBooksOptions = 7021,
		QuickBooksOptions = 7022,
		BigcommerceOptions = 7023,
		tBigQuery = 7024,
		ZohoBooksOptionsPage = 7025,
		ZohoDeskOptionsPage = 7026,
		ComplexTypeEditor = 7027,
		EntityFrameworkCore_EntityModelPropertiesFrame = 7028,
		EntityFxJoinTablesEditor = 7029,
		HEntityColumnFrame = 7030,
		SqlQueryEditor = 7031,
		ed_EFCore_s_editmodelonelogicalnamingrules = 7032,
		ed_EFCore_s_editmodeldblogicalnamingrules = 7033,
		ed_EFCore_s_editmodelsynchronizationrules = 7034,
		ed_EFCore_s_editmodelgenerationrules = 7035,
		ed_EFCore_s_editmodeldefaultsettings = 7036,
		F77 = 7037,
		// Pages and dialogs of the NHibernate plug-in.
		HIBERNATE_COMPLEX_TYPES_MODEL_DLG = 7100,
		HibernateClassFrame = 7101,
		HibernateInheritanceRelationshipEditor = 7102,
		HibernateSettingsWindow = 7103,
		ModelProperties = 7104,
		NHProperty = 7105,
		SelfMaintainedAssociation = 7106,
		frmMethodGeneral = 7107,
		hibernateImport = 7108,
		hibernateImportResult = 7109,
		linq_to_sql_model_properties = 7110,
		re_AdvancedDatabaseRulesDBPage = 7111,
		re_AdvancedDefaultsSettingsDBPage = 7112,
		re_DatabaseFirstNamingRulesDBPage = 7113,
		re_MigratePropertiesHBDlg = 7114,
		re_ModelFirstNamingRulesDBPage = 7115,
		re_SynchronizationDBPage = 7116,
	}

}
