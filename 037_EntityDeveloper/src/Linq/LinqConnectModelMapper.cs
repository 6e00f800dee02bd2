/*
 * Keeps the storage mapping of a LinqConnect model in step with its many-to-many associations and
 * TPT inheritances during model-first work. When an association becomes many-to-many, or one of
 * its ends changes class, the old join table and link columns are wiped and then regenerated. When
 * it stops being many-to-many, they are only wiped. TPT inheritances get a join column name for
 * each base primary key. All generated names pass through the naming rules and the target server's
 * quoting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EntityDeveloper.CodeGeneration.Linq;

namespace EntityDeveloper.Linq
{
	/// <summary>
	/// Allows a typed string for an association value only when the association is many-to-many, or
	/// when there is no context.
	/// </summary>
	internal class CardinalityStringConverter : System.ComponentModel.StringConverter
	{
		public CardinalityStringConverter()
		{
		}

		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			// When context is not null, its Instance must be a LinqConnectAssociation, or the cast
			// throws.
			if (context != null && ((LinqConnectAssociation)context.Instance).Cardinality != LinqCardinality.ManyToMany)
			{
				return false;
			}

			return true;
		}
	}

	public class LinqConnectModelMapper : LinqModelMapper
	{
		#region Constructors

		public LinqConnectModelMapper(LinqConnectContextModel model) : 
			base(model) { }
				
		#endregion

		#region Public Members

		public override void AddAssociationMapping(Association association)
		{
			LinqConnectAssociation linqAssoc = (LinqConnectAssociation)association;

			// A mapping is generated only while the association has no join table and no link
			// columns on either end, so an existing mapping is left as it is.
			if (linqAssoc.Cardinality == LinqCardinality.ManyToMany &&
				string.IsNullOrEmpty(linqAssoc.JoinTable) &&
				linqAssoc.Parent.LinkColumns.Count == 0 &&
				linqAssoc.Child.LinkColumns.Count == 0)
			{
				createM2MMapping(linqAssoc);
			}
		}

		public override void ModifyAssociationMapping(Association association, string changedAttribute, object oldValue)
		{
			LinqConnectAssociation linqAssoc = (LinqConnectAssociation)association;

			if (changedAttribute == "Cardinality")
			{
				// This test is true whenever cardinality crosses the many-to-many boundary in
				// either direction. Going to ManyToMany wipes the mapping and the next block
				// rebuilds it. Going from ManyToMany to any other value only wipes it. oldValue
				// must be a boxed LinqCardinality.
				if ((LinqCardinality)oldValue == LinqCardinality.ManyToMany && linqAssoc.Cardinality != LinqCardinality.ManyToMany ||
					(LinqCardinality)oldValue != LinqCardinality.ManyToMany && linqAssoc.Cardinality == LinqCardinality.ManyToMany)
				{
					deleteM2MMapping(linqAssoc);
				}

				if ((LinqCardinality)oldValue != LinqCardinality.ManyToMany && linqAssoc.Cardinality == LinqCardinality.ManyToMany)
				{
					AddAssociationMapping(linqAssoc);
				}
			}
		}

		public override void ModifyRelationPropertyMapping(RelationProperty relationProperty, string changedAttribute, object oldValue)
		{
			LinqConnectAssociation linqAssoc = (LinqConnectAssociation)relationProperty.Association;

			if (changedAttribute == "RelationClass" || changedAttribute == "RelationClassForUndo")
			{
				if (linqAssoc.Cardinality == LinqCardinality.ManyToMany)
				{
					// The join table and link column names come from the end classes, so they are
					// rebuilt. The wipe empties them first so that AddAssociationMapping's
					// preconditions hold.
					deleteM2MMapping(linqAssoc);
					AddAssociationMapping(linqAssoc);
				}
			}
		}

		public override void AddInheritanceMapping(Inheritance inheritance)
		{
			base.AddInheritanceMapping(inheritance);

			if (inheritance.Type == InheritanceType.TPT)
			{
				LinqConnectInheritance inh = (LinqConnectInheritance)inheritance;
				// Existing mappings keep their join column; only mappings with an empty one get a
				// generated name.
				if (inh.TPTColumnMappings.Count > 0)
				{
					foreach (InheritanceColumnMapping item in inh.TPTColumnMappings)
					{
						if (string.IsNullOrEmpty(item.ThisJoinColumn))
						{
							item.ThisJoinColumn = ServerInfo.QuoteIfNeed(GetDbObjectName(Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(item.BaseJoinProperty.Name, inheritance.BaseClass.Name, inheritance.DerivedClass.Name), ModelFirstSettings.DbObjectMemberRules));
						}
					}
				}
				else
				{
					// With no mappings yet, one is added for each primary-key property of the
					// hierarchy's root class. If there is no root, nothing is added. Cast throws
					// if a key property is not a LinqConnectProperty.
					Class baseClass = inh.BaseClass.RootClass;
					if (baseClass == null)
						return;
					foreach (LinqConnectProperty item in baseClass.Properties.Where(p => p.PrimaryKey).Cast<LinqConnectProperty>())
					{
						inh.TPTColumnMappings.Add(new InheritanceColumnMapping(item, ServerInfo.QuoteIfNeed(GetDbObjectName(Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(item.Name, inheritance.BaseClass.Name, inheritance.DerivedClass.Name), ModelFirstSettings.DbObjectMemberRules))));
					}
				}
			}
		}

		protected override void RemoveModelMapping()
		{
			// Many-to-many mappings are wiped before the base removes the rest. The foreach cast
			// expects every association to be a LinqConnectAssociation.
			foreach (LinqConnectAssociation linqAssoc in Model.Associations)
			{
				if (linqAssoc.Cardinality == LinqCardinality.ManyToMany)
				{
					deleteM2MMapping(linqAssoc);
				}
			}

			base.RemoveModelMapping();
		}
		
		#endregion

		#region Private & Protected Members

		/// <summary>
		/// Returns an association to the unmapped state that AddAssociationMapping tests for: empty
		/// join table, fresh empty link column lists, and no end properties.
		/// </summary>
		private void deleteM2MMapping(LinqConnectAssociation association)
		{
			association.JoinTable = "";
			association.Parent.LinkColumns = new List<string>();
			association.Child.LinkColumns = new List<string>();

			association.Parent.Properties.Clear();
			association.Child.Properties.Clear();
		}

		private void createM2MMapping(LinqConnectAssociation association)
		{
			deleteM2MMapping(association);

			string schemaName = string.Empty, parentTableName, childTableName, childSchemaName = string.Empty;

			LinqClass parentClass = (LinqClass)association.Parent.RelationClass;
			if (!string.IsNullOrEmpty(parentClass.Source))
			{
				// If the parent's Source cannot be parsed, the schema falls back to the target
				// schema and the table name to the class name under the naming rules. The child's
				// fallback leaves childSchemaName empty.
				try { ServerInfo.ParseTableName(parentClass.Source, out schemaName, out parentTableName); }
				catch { schemaName = ModelFirstSettings.TargetSchema; parentTableName = GetDbObjectName(parentClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules); }
			}
			else
				parentTableName = GetDbObjectName(parentClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);

			LinqClass childClass = (LinqClass)association.Child.RelationClass;
			if (!string.IsNullOrEmpty(childClass.Source))
			{
				try { ServerInfo.ParseTableName(childClass.Source, out childSchemaName, out childTableName); }
				catch { childTableName = GetDbObjectName(childClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules); }
			}
			else
				childTableName = GetDbObjectName(childClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);

			// The parent's schema wins; the child's is used only when the parent gave none. For
			// example, parent Source sales.Orders and child Source Products give Orders_Products
			// in schema sales, provided the server supports schemas.
			string descSchemaName = string.IsNullOrEmpty(schemaName) ? childSchemaName : schemaName;
			string tableName = parentTableName + "_" + childTableName;
			string joinTableName;
			if (!string.IsNullOrEmpty(descSchemaName) && this.ServerInfo.IsSchemasSupported)
				joinTableName = ServerInfo.QuoteIfNeed(descSchemaName) + "." + ServerInfo.QuoteIfNeed(tableName);
			else
				joinTableName = ServerInfo.QuoteIfNeed(tableName);

			string joinTable = joinTableName;
			int count = 1;
			// Tries the name, then appends _1, _2 and so on until no association's join table and
			// no class's Source equals it. For example, if Orders_Products is taken,
			// Orders_Products_1 is tried next.
			while (IsAssociationMapped(joinTable))
			{
				joinTable = joinTableName + "_" + count.ToString();
				count++;
			}

			association.JoinTable = joinTable;

			association.Parent.LinkColumns = new List<string>();
			association.Child.LinkColumns = new List<string>();

			// In a self-referencing association both ends use the same key properties, so the
			// columns are told apart by suffix: key column Id gives Id_1 and Id_2. Otherwise each
			// column is prefixed with its own class's table name, such as Orders_Id and
			// Products_Id.
			if (association.Parent.RelationClass == association.Child.RelationClass)
			{
				foreach (LinqProperty prop in association.Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey))
				{
					association.Parent.Properties.Add(prop);
					association.Parent.LinkColumns.Add(ServerInfo.QuoteIfNeed(ServerInfo.UnQuoteName(prop.Source) + "_1"));
					association.Child.Properties.Add(prop);
					association.Child.LinkColumns.Add(ServerInfo.QuoteIfNeed(ServerInfo.UnQuoteName(prop.Source) + "_2"));
				}
			}
			else
			{
				foreach (LinqProperty prop in association.Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey))
				{
					association.Parent.Properties.Add(prop);
					association.Parent.LinkColumns.Add(ServerInfo.QuoteIfNeed(parentTableName + "_" + ServerInfo.UnQuoteName(prop.Source)));
				}

				foreach (LinqProperty prop in association.Child.RelationClass.AllProperties.Where(p => p.PrimaryKey))
				{
					association.Child.Properties.Add(prop);
					association.Child.LinkColumns.Add(ServerInfo.QuoteIfNeed(childTableName + "_" + ServerInfo.UnQuoteName(prop.Source)));
				}
			}
		}

		private bool IsAssociationMapped(string tableName)
		{
			// Names are compared case-insensitively unless the target server is case-sensitive. A
			// name counts as taken if it matches another join table or any class's table.
			if (Model.Associations.Any(a => string.Compare(((LinqConnectAssociation)a).JoinTable, tableName, !ServerInfo.CaseSensitive) == 0))
				return true;

			if (Model.Classes.Any(a => string.Compare(((LinqClass)a).Source, tableName, !ServerInfo.CaseSensitive) == 0))
				return true;

			return false;
		}
		
		#endregion
	}
}
