/*
 * Builds the LINQPad schema explorer tree from a LinqConnect context model. BuildExplorerItems
 * first creates one node per entity class, with column and relation children, and one node per
 * context method, with parameter children. It then links each relation child to its target class
 * node. Finally it arranges all nodes into Tables, Views and Methods folders, either at the top
 * level or under one node per schema. GetRelationIcon picks the association icon, and the two
 * GetSchemaName overloads work out a node's schema from its source name, falling back to the
 * vendor's current schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Linq;
using LINQPad.Extensibility.DataContext;

namespace EntityDeveloper.LinqPad.Driver
{
  class ExplorerItemBuilder
  {
    /// <summary>
    /// Every node keeps its model object in Tag, and the later steps rely on it: the hyperlink pass
    /// matches Tags by reference, and the grouping pass reads them to sort nodes into folders and
    /// schemas. Classes and methods are always built; the includeViews and includeMethods flags
    /// only decide whether a folder is created for them, so nodes of an excluded kind are simply
    /// left out of the result.
    /// </summary>
    public static List<ExplorerItem> BuildExplorerItems(LinqConnectContextModel contextModel, Vendor vendor, 
      bool groupBySchema, bool includeViews, bool includeMethods)
    {
      List<ExplorerItem> retList = new List<ExplorerItem>();
      // process classes
      foreach (LinqClass linqClass in contextModel.Classes)
      {
        // create class
        var explorerItem = new ExplorerItem(
          linqClass.EntitySet,
          ExplorerItemKind.QueryableObject,
          linqClass.IsView ? ExplorerIcon.View : ExplorerIcon.Table) { 
            DragText = linqClass.EntitySet,
            SqlName = linqClass.Source,
            ToolTipText = linqClass.FullName, 
            IsEnumerable = true, 
            Tag = linqClass, 
            Children = new List<ExplorerItem>()
          };

        // add properties
        foreach (LinqProperty linqProperty in linqClass.Properties)
        {
          // The label takes the text after the last dot of the type's string form, so a property
          // Id whose type prints as System.Int32 is shown as "Id (Int32)".
          var childExplorerItem = new ExplorerItem(
            linqProperty.Name + " (" + linqProperty.Type.ToString().Split('.').Last() + ")",
            ExplorerItemKind.Property,
            linqProperty.PrimaryKey ? ExplorerIcon.Key : ExplorerIcon.Column) { 
              DragText = linqProperty.Name,
              ToolTipText = linqProperty.Name, 
              SqlName = linqProperty.Source, 
              SqlTypeDeclaration = linqProperty.ServerDataType,
              Tag = linqProperty
            };

          explorerItem.Children.Add(childExplorerItem);
        }

        // add relations
        foreach (LinqRelationProperty linqRelationProperty in linqClass.RelationProperties)
        {
          // create item
          var childExplorerItem = new ExplorerItem(
            linqRelationProperty.Name,
            linqRelationProperty.Multiplicity == Multiplicity.One ? ExplorerItemKind.ReferenceLink : ExplorerItemKind.CollectionLink,
            GetRelationIcon(linqRelationProperty)) { 
              DragText = linqRelationProperty.Name,
              ToolTipText = linqRelationProperty.Multiplicity == Multiplicity.One 
                ? linqRelationProperty.RelationClass.FullName 
                : "IEnumerable <" + linqRelationProperty.RelationClass.FullName + ">", 
              Tag = linqRelationProperty 
            };

          explorerItem.Children.Add(childExplorerItem);
        }

        retList.Add(explorerItem);
      }
      
      // Update HyperlinkTarget
      foreach (var explorerItem in retList.ToList())
      {
        // This pass runs only after all class nodes exist, so a relation can point to a class that
        // comes later in contextModel.Classes.
        foreach (var childExplorerItem in explorerItem.Children)
        {
          if (childExplorerItem.Tag is RelationProperty)
          {
            // The target is found by comparing the Tag reference with RelationClass. If no class
            // node carries that object, the lookup gives null and the link is left unset.
            childExplorerItem.HyperlinkTarget = retList.FirstOrDefault(ei => ei.Tag == ((RelationProperty)childExplorerItem.Tag).RelationClass);
          }
        }
      }

      // process methods
      foreach (LinqMethod linqMethod in contextModel.Methods)
      {
        // create method
        var explorerItem = new ExplorerItem(
          linqMethod.Name,
          ExplorerItemKind.QueryableObject,
          ExplorerIcon.StoredProc) { 
            DragText = linqMethod.Name,
            SqlName = linqMethod.Source,
            ToolTipText = linqMethod.MethodSignature, 
            Tag = linqMethod, 
            Children = new List<ExplorerItem>()
          };

        // change icon
        if (linqMethod.MethodType == MethodType.Scalar)
        {
          // Scalar functions stay non-enumerable. A method type that is neither scalar, stored
          // procedure nor table-valued function keeps the StoredProc icon and is not enumerable.
          explorerItem.Icon = ExplorerIcon.ScalarFunction;
        }
        else if (linqMethod.MethodType == MethodType.StoredProcedure || linqMethod.MethodType == MethodType.TableValuedFunction)
        {
          explorerItem.IsEnumerable = true;
          explorerItem.Icon = ExplorerIcon.TableFunction;
        }

        // add parameters
        foreach (LinqMethodParameter linqMethodParameter in linqMethod.Parameters)
        {
          var childExplorerItem = new ExplorerItem(
            linqMethodParameter.Name + " (" + linqMethodParameter.Type.ToString().Split('.').Last() + ")",
            ExplorerItemKind.Parameter,
            ExplorerIcon.Parameter) { 
              DragText = linqMethodParameter.Name,
              ToolTipText = linqMethodParameter.Name, 
              SqlName = linqMethodParameter.Source, 
              SqlTypeDeclaration = linqMethodParameter.DbType,
              Tag = linqMethodParameter
            };

          explorerItem.Children.Add(childExplorerItem);
        }

        retList.Add(explorerItem);
      }
      
      // process grouping
      if (groupBySchema)
      {
        // Used whenever a node's own source name gives no schema, so every node always ends up in
        // some schema group.
        var defaultSchema = vendor.CurrentSchema;

        // create schema queries
        var schemaQuery = from explorerItem in retList.ToList()
          select new
          {
            // Methods are told apart from classes by their Tag. Any other node is cast to
            // LinqClass, which holds because only class and method nodes have been added to
            // retList at this point.
            schema = !groupBySchema ? defaultSchema :
              explorerItem.Tag is LinqMethod ? GetSchemaName((LinqMethod)explorerItem.Tag, vendor.ServerInfo, defaultSchema) :
              GetSchemaName((LinqClass)explorerItem.Tag, vendor.ServerInfo, defaultSchema),
            explorerItem
          };

        // group by schema
        var strcutQuery = (from o in schemaQuery
          group o.explorerItem by o.schema);

        // clear items
        retList.Clear();

        // process grouping
        foreach (var group in strcutQuery)
        {
          // create schema node 
          var schemaNode = new ExplorerItem(group.Key, ExplorerItemKind.Schema, ExplorerIcon.Schema) { SqlName = group.Key };
          // The Tables folder is always added, even when it is empty. The Views and Methods
          // folders depend on their flags, and each folder's children are sorted by display text.
          schemaNode.Children = new List<ExplorerItem>();

          // create tables folder
          var tablesFolder = new ExplorerItem("Tables", ExplorerItemKind.Category, ExplorerIcon.Table);
          // Views are excluded here so that each class lands in only one of Tables or Views.
          tablesFolder.Children = group.Where(o => o.Tag is LinqClass && !((LinqClass) o.Tag).IsView).OrderBy(o => o.Text).ToList();
          schemaNode.Children.Add(tablesFolder);

          // create views folder
          if (includeViews)
          {
            var viewsFolder = new ExplorerItem("Views", ExplorerItemKind.Category, ExplorerIcon.View);
            viewsFolder.Children = group.Where(o => o.Tag is LinqClass && ((LinqClass)o.Tag).IsView).OrderBy(o => o.Text).ToList();
            schemaNode.Children.Add(viewsFolder);
          }

          // create methods folder
          if (includeMethods)
          {
            var functionsFolder = new ExplorerItem("Methods", ExplorerItemKind.Category, ExplorerIcon.Box);
            functionsFolder.Children = group.Where(o => o.Tag is LinqMethod).OrderBy(o => o.Text).ToList();
            schemaNode.Children.Add(functionsFolder);
          }

          // add schema node
          retList.Add(schemaNode);
        }

        // return grouped list
        return retList.OrderBy(o => o.Text).ToList();
      }
      
      // create result
      {
        // create sorted result
        var result = new List<ExplorerItem>();

        // create tables folder
        var tablesFolder = new ExplorerItem("Tables", ExplorerItemKind.Category, ExplorerIcon.Table);
        // When nodes are not grouped, the same folder layout sits at the top level and covers
        // every schema, without the final sort by name that the grouped branch applies to its
        // schema nodes.
        tablesFolder.Children = retList.Where(o => o.Tag is LinqClass && !((LinqClass)o.Tag).IsView).OrderBy(o => o.Text).ToList();
        result.Add(tablesFolder);

        // create views folder
        if (includeViews)
        {
          var viewsFolder = new ExplorerItem("Views", ExplorerItemKind.Category, ExplorerIcon.View);
          viewsFolder.Children = retList.Where(o => o.Tag is LinqClass && ((LinqClass)o.Tag).IsView).OrderBy(o => o.Text).ToList();
          result.Add(viewsFolder);
        }

        // create functions folder
        if (includeMethods)
        {
          var functionsFolder = new ExplorerItem("Methods", ExplorerItemKind.Category, ExplorerIcon.Box);
          functionsFolder.Children = retList.Where(o => o.Tag is LinqMethod).OrderBy(o => o.Text).ToList();
          result.Add(functionsFolder);
        }

        // set result
        retList = result;

        // return not grouped list
        return retList.ToList();
      }
    }

    /// <summary>
    /// OneToOne and ManyToMany associations map straight to their icons. For any other cardinality
    /// the property's own multiplicity decides: a single-valued end is shown as ManyToOne, and a
    /// collection end as OneToMany.
    /// </summary>
    private static ExplorerIcon GetRelationIcon(LinqRelationProperty item)
    {
      switch (((LinqAssociation)(object)item.Association).Cardinality)
      {
        case LinqCardinality.OneToOne: return ExplorerIcon.OneToOne;
        case LinqCardinality.ManyToMany: return ExplorerIcon.ManyToMany;
        default:
          {
            if (item.Multiplicity == Multiplicity.One)
              return ExplorerIcon.ManyToOne;
            else
              return ExplorerIcon.OneToMany;
          }
      }
    }

    /// <summary>
    /// Returns defaultSchema in three cases: the class has no source name, ParseTableName throws
    /// any exception, or it yields an empty schema. For example, if parsing gives schema "sales",
    /// then "sales" is returned; if it gives an empty schema, the current schema is used.
    /// </summary>
    private static string GetSchemaName(LinqClass linqClass, ServerInfoBase serverInfo, string defaultSchema)
    {
      if (!string.IsNullOrEmpty(linqClass.Source))
      {
        try
        {
          string schemaName;
          string tableName;
          serverInfo.ParseTableName(linqClass.Source, out schemaName, out tableName);
          return string.IsNullOrEmpty(schemaName) ? defaultSchema : schemaName;
        }
        catch
        {
          return defaultSchema;
        }
      }
      return defaultSchema;
    }

    /// <summary>
    /// Same fallback rules as the class overload. The model's PreserveSchemaName setting is passed
    /// through to ParseProcedureName, and only the parsed schema is used; the object and procedure
    /// parts are discarded.
    /// </summary>
    private static string GetSchemaName(LinqMethod method, ServerInfoBase serverInfo, string defaultSchema)
    {
      if (!string.IsNullOrEmpty(method.Source))
      {
        try
        {
          string schema;
          string objectName;
          string proc;
          serverInfo.ParseProcedureName(method.Source, method.Model.Settings.PreserveSchemaName, out schema, out objectName, out proc);
          return string.IsNullOrEmpty(schema) ? defaultSchema : schema;
        }
        catch
        {
          return defaultSchema;
        }
      }
      return defaultSchema;
    }
  }
}
