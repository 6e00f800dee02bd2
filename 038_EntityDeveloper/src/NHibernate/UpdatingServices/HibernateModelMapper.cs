/*
 * Derives table names, column names and SQL types for an NHibernate model from its class and
 * property names, using the model-first naming rules. The Add and Modify overrides all pass into
 * ModifyClass and ModifyProperty, which act only on certain changed attributes; an empty attribute
 * means a full pass. ModifyProperty recurses into complex-type members and hands other properties
 * to UpdateProperty, which resolves the type facets and asks the target server for a type name.
 * RemoveModelMapping clears table, schema, column and parameter type data across classes, complex
 * types, associations and methods.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Mapping;
using EntityDeveloper.Common.Schema;
using EntityDeveloper.Common.Data;
using EntityDeveloper.Common.Data.SchemaProvider;
using EntityDeveloper.Common.Data.TypeMapping;
using System.Data;
using Devart.Common;

namespace EntityDeveloper.NHibernate.UpdatingServices
{
	public class HibernateModelMapper : ModelMapper
	{
		public HibernateModelMapper(ContextModel model) : base(model)
		{
		}

		/// <summary>
		/// Regeneration here only clears the existing mapping; it does not rebuild it.
		/// </summary>
		public override void RegenerateMapping()
		{
			this.RemoveModelMapping();
		}

		protected override void AddModelMapping()
		{
			base.AddModelMapping();
			// Complex-type members also go through AddPropertyMapping, so their columns get names
			// and SQL types the same way class properties do.
			foreach (ComplexType complexType in this.Model.ComplexTypes)
			{
				foreach (Property property in complexType.Properties)
				{
					this.AddPropertyMapping(property);
				}
			}
		}

		protected override void RemoveModelMapping()
		{
			foreach (HibernateClass hibernateClass in this.Model.Classes)
			{
				hibernateClass.Table = null;
				hibernateClass.Schema = null;
				// The discriminator column is cleared along with the property columns.
				this.RemoveHibernateColumn(hibernateClass.Discriminator.Column);
				foreach (HibernateProperty hibernateProperty in hibernateClass.Properties)
				{
					hibernateProperty.PropertyMapping.ClearRefs();
					this.RemoveHibernateColumn(hibernateProperty.Column);
				}
			}
			foreach (ComplexType complexType in this.Model.ComplexTypes)
			{
				foreach (HibernateProperty complexTypeProperty in ((HibernateComplexType)complexType).Properties)
				{
					complexTypeProperty.PropertyMapping.ClearRefs();
					this.RemoveHibernateColumn(complexTypeProperty.Column);
				}
			}
			foreach (HibernateAssociation hibernateAssociation in this.Model.Associations)
			{
				hibernateAssociation.Schema = null;
				hibernateAssociation.Table = null;
				// Both ends of each association are cast to HibernateRelationProperty, and the
				// index and collection-id columns of each end are cleared.
				this.RemoveHibernateColumn(((HibernateRelationProperty)hibernateAssociation.Parent).IndexColumn);
				this.RemoveHibernateColumn(((HibernateRelationProperty)hibernateAssociation.Child).IndexColumn);
				this.RemoveHibernateColumn(((HibernateRelationProperty)hibernateAssociation.Parent).CollectionId.Column);
				this.RemoveHibernateColumn(((HibernateRelationProperty)hibernateAssociation.Child).CollectionId.Column);
			}
			foreach (HibernateMethod hibernateMethod in this.Model.Methods)
			{
				foreach (HibernateParameter hibernateParameter in hibernateMethod.Parameters)
				{
					hibernateParameter.DbType = null;
				}
			}
		}

		/// <summary>
		/// Name and NotNull become null, but SqlType becomes an empty string, the same value
		/// UpdateProperty writes for a type it cannot map.
		/// </summary>
		private void RemoveHibernateColumn(HibernateColumn column)
		{
			column.Name = null;
			column.SqlType = string.Empty;
			column.NotNull = null;
		}

		public HibernateContextModel Model
		{
			get
			{
				return (HibernateContextModel)base.Model;
			}
		}

		public override void AddClassMapping(Class cls)
		{
			HibernateClass hibernateClass = (HibernateClass)cls;
			foreach (Property property in cls.Properties)
			{
				this.AddPropertyMapping(property);
			}
			// A class that already has a table name keeps it; only a class without one gets a
			// generated name, after its properties are mapped.
			if (!string.IsNullOrEmpty(hibernateClass.Table))
			{
				return;
			}
			this.ModifyClass(hibernateClass, string.Empty);
		}

		public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
		{
			this.ModifyClass((HibernateClass)cls, changedAttribute);
		}

		public override void AddPropertyMapping(Property property)
		{
			this.ModifyProperty((HibernateProperty)property, string.Empty, new PropertyMappingKey(null));
		}

		public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
		{
			// A "Type" change alone never reaches the naming step in ModifyProperty, so a property
			// that stops being complex has its column name rebuilt from its name here.
			if (changedAttribute == "Type" && !property.IsComplexType && oldValue is ComplexType)
			{
				((HibernateProperty)property).Column.Name = base.ServerInfo.QuoteIfNeed(base.GetDbObjectName(property.Name, base.ModelFirstSettings.DbObjectMemberRules));
			}
			this.ModifyProperty((HibernateProperty)property, changedAttribute, new PropertyMappingKey(null));
		}

		public override void AddInheritanceMapping(Inheritance inheritance)
		{
			// Under table-per-hierarchy the derived class uses its base class's table, so its own
			// table and schema are cleared.
			if (inheritance.Type == InheritanceType.TPH)
			{
				HibernateClass hibernateClass = (HibernateClass)inheritance.DerivedClass;
				hibernateClass.Table = null;
				hibernateClass.Schema = null;
			}
		}

		public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
		{
			// The class that is no longer derived gets a full pass, so it receives a generated
			// table name unless it is mapped by a subselect.
			this.ModifyClass((HibernateClass)derviedClass, string.Empty);
		}

		private void ModifyClass(HibernateClass cls, string changedAttribute)
		{
			if (!string.IsNullOrEmpty(cls.Subselect))
			{
				return;
			}
			// Only a full pass or a "Name" change renames the table; for example, a "Schema"
			// change returns here.
			if (!string.IsNullOrEmpty(changedAttribute) && !(changedAttribute == "Name"))
			{
				return;
			}
			string dbObjectName = base.GetDbObjectName(cls.Name, base.ModelFirstSettings.DbObjectRules);
			cls.Table = base.ServerInfo.QuoteIfNeed(dbObjectName);
		}

		private void ModifyProperty(HibernateProperty property, string changedAttribute, PropertyMappingKey mappingKey)
		{
			// An empty attribute means the call comes from an Add path, so every step runs.
			bool isFullPass = string.IsNullOrEmpty(changedAttribute);
			if (isFullPass || changedAttribute == "Name")
			{
				property.Column.Name = base.ServerInfo.QuoteIfNeed(base.GetDbObjectName(property.Name, base.ModelFirstSettings.DbObjectMemberRules));
			}
			ComplexType complexType = property.Type as ComplexType;
			if (complexType == null)
			{
				// The SQL type is recomputed only on a full pass or when one of the listed
				// attributes changes; a "Name" change renames the column and returns here.
				if (!isFullPass && !(changedAttribute == "Type") && !(changedAttribute == "MaxLength") && !(changedAttribute == "Scale") && !(changedAttribute == "Precision") && !(changedAttribute == "Unicode") && !(changedAttribute == "FixedLength") && !(changedAttribute == "DefaultValue") && !(changedAttribute == "Nullable") && !(changedAttribute == "Generated"))
				{
					return;
				}
				this.UpdateProperty(property, mappingKey);
				return;
			}
			else if (isFullPass)
			{
				// The key extends the incoming property path with this property, and each member
				// is handled as a full pass, so nested complex types are expanded too.
				PropertyMappingKey propertyMappingKey = new PropertyMappingKey(mappingKey.PropertyPath, property);
				foreach (HibernateProperty memberProperty in complexType.Properties)
				{
					this.ModifyProperty(memberProperty, "", propertyMappingKey);
				}
			}
		}

		private void UpdateProperty(HibernateProperty property, PropertyMappingKey mappingKey)
		{
			System.Type type;
			if (property.IsEnumType)
			{
				type = ((HibernateEnumType)property.Type).UnderlyingType;
			}
			else
			{
				// A type that is neither an enum nor a HibernateType gets an empty SQL type.
				if (!(property.Type is HibernateType))
				{
					property.Column.SqlType = "";
					return;
				}
				type = HibernateTypes.ToNetType((HibernateType)property.Type);
			}
			// Each facet takes the column value, then the model default, then -1; for example, a
			// null length with a model default of 255 gives 255.
			int length = property.Column.Length.HasValue ? property.Column.Length.Value : this.Model.DefaultLength.HasValue ? this.Model.DefaultLength.Value : -1;
			int precision = property.Column.Precision.HasValue ? property.Column.Precision.Value : this.Model.DefaultPrecision.HasValue ? this.Model.DefaultPrecision.Value : -1;
			int scale = property.Column.Scale.HasValue ? property.Column.Scale.Value : this.Model.DefaultScale.HasValue ? this.Model.DefaultScale.Value : -1;
			bool isUnicode = property.Column.Unicode.HasValue ? property.Column.Unicode.Value : this.Model.DefaultUnicode;
			ServerDataTypeInfo serverDataTypeInfo = new ServerDataTypeInfo(length, precision, scale);
			serverDataTypeInfo.IsFixedLength = property.Column.FixedLength;
			serverDataTypeInfo.IsUnicode = isUnicode;
			// An explicit NotNull wins and is inverted; NotNull true gives IsNullable false, and
			// without it the property's Nullable is used.
			serverDataTypeInfo.IsNullable = (property.Column.NotNull.HasValue ? (!property.Column.NotNull.Value) : property.Nullable);
			// The column is marked as identity only when the property is generated on insert.
			serverDataTypeInfo.IsIdentity = (property.Generated == HibernatePropertyGenerated.Insert);
			// The default is an SQL expression, not a name, so it is handed on as it stands.
			serverDataTypeInfo.DefaultValue = property.Column.Default;
			// The server type is chosen from the CLR type's full name, which for an enum is its
			// underlying type.
			property.Column.SqlType = base.ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(type.ToString(), serverDataTypeInfo, ServerDataTypeGenerationBehaviour.CheckSequenceNotExist);
		}
	}
}
