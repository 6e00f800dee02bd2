/*
 * Names which context menu the shell is asked to show through IVsThemeService.ShowContextMenu. It
 * covers the database explorer, the groups, items and sub-items of the model tree, store objects,
 * and the diagram and editor surfaces.
 */
namespace EntityDeveloper.NetShell
{
	public enum ContextMenuKind
	{
		DatabaseExplorer,

		#region MODEL TABLE

		/// <summary>
		/// Values are implicit and sequential, so inserting a member renumbers every member after
		/// it.
		/// </summary>
		Model,
		
		ModelClasses,
		ModelAssociations,
		ModelInheritances,
		ModelMethods,
		ModelComplexTypes,
		ModelEnumTypes,
		ModelDiagrams,

		// Tree items:
		ModelClass,			
		ModelComplexType,
		ModelEnumType,
		ModelAssociation,
		ModelInheritance,
		ModelMethod,
		ModelDiagram,

		// Tree sub-items
		ModelClassProperty,
		ModelClassRelationProperty,
		ModelComplexTypeProperty,
		ModelEnumMember,

		ModelTemplates,
		ModelTemplate,

		ModelStore,

		ModelStoreTables,
		ModelStoreProcedures,
		ModelStoreConstraints,
		
		ModelStoreTable,
		ModelStoreTableColumn,
		ModelStoreProcedure,
		ModelStoreProcedureParameter,
		ModelStoreConstraint,
		#endregion MODEL TABLE

		DiagramStamp,
		DiagramNote,
		QueryEditor,
		TemplateEditor,
	}
}
