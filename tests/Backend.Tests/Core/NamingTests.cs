using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Program")]
    public class NamingTests
    {
        [Fact]
        public void DatabaseNamesBecomeClassAndPropertyNames()
        {
            // Matching prefixes and the suffix are stripped, underscores are dropped and the name
            // is singularized: "tbl_order_items" gives "OrderItem". A name that is only a prefix
            // is not stripped to empty: "t_" gives "T".
            var classRules = new NamingRules("", "", "tbl_;t_", "_tab", NameCase.Capitalized, Pluralization.Singularize, true, true);
            Assert.Equal("OrderItem", classRules.Convert("tbl_order_items"));
            Assert.Equal("Person", classRules.Convert("t_people_tab"));
            Assert.Equal("Knife", classRules.Convert("knives"));
            Assert.Equal("Address", classRules.Convert("ADDRESS"));
            Assert.Equal("T", classRules.Convert("t_"));
            // With case unchanged, underscores stay ("Order_Box" gives "Order_Boxes"), and
            // "Status" is left as it is.
            var setRules = new NamingRules(NameCase.Unchanged, Pluralization.Pluralize, false, true);
            Assert.Equal("Children", setRules.Convert("Child"));
            Assert.Equal("Order_Boxes", setRules.Convert("Order_Box"));
            Assert.Equal("Status", setRules.Convert("Status"));
            // Prefix "p" is added, the leading digit is dropped, the space becomes "_" and the
            // first letter is raised.
            var memberRules = new NamingRules("p", "", "", "", NameCase.FirstLetterUppercase, Pluralization.Unchanged, false, false);
            Assert.Equal("pOrder_date", memberRules.Convert("2order date"));
            memberRules.RemoveInvalidCharacters = true;
            // With this flag set, the hyphen is removed instead of replaced by "_".
            Assert.Equal("pOrderdate", memberRules.Convert("order-date"));
        }

        [Fact]
        public void ModelFirstTemplatesGiveColumnNames()
        {
            var settings = new ModelFirstSettings();
            Assert.Equal("Customers", settings.DbObjectRules.Convert("Customer"));
            Assert.Equal("Id", settings.GetPrimaryKeyColumnName("Id", "Customer"));
            // Tokens match whatever their case; the upper-case token still gives "Customer", not
            // "CUSTOMER".
            settings.ForeignKeyColumnRule = "%MASTER ENTITY NAME%_%master property name%";
            Assert.Equal("Customer_Id", settings.GetForeignKeyColumnName("Id", "CustomerID", "Customer", "Order"));
            Assert.Equal("HomeStreet", settings.GetComplexTypePropertyColumnName("Street", "Address", "HomeAddress"));
            Assert.Equal("PersonDiscriminator", settings.GetTPHDiscriminatorColumnName("Person"));
            // A rule with a space is rejected, and the previous value is kept.
            Assert.Throws<EDApplicationException>(() => settings.PrimaryKeyColumnRule = "%entity name% %property name%");
            Assert.Equal(ModelFirstSettings.PrimaryKeyColumnRuleDefault, settings.PrimaryKeyColumnRule);
            // An empty TPT rule falls back to the property name.
            settings.TPTPrimaryKeyColumnRule = "";
            Assert.Equal("Id", settings.GetTPTPrimaryKeyColumnName("Id", "Person", "Employee"));
        }
    

        /// <summary>
        /// Adds a table with the named columns to schema.
        /// </summary>
        private static DbTable Table(DbSchema schema, string name, params string[] columns)
        {
            DbTable table = schema.AddNewTable();
            table.Name = name;
            foreach (string c in columns)
                table.AddNewColumn().Name = c;
            return table;
        }

        [Fact]
        public void ExcludedDifferencesAreNotUpdated()
        {
            var database = new DbDataSource();
            DbSchema dbSchema = database.AddNewSchema();
            dbSchema.Name = "dbo";
            DbTable orders = Table(dbSchema, "Orders", "Id", "Total", "Note");
            DbTable customers = Table(dbSchema, "Customers", "Id");
            DbTable logs = Table(dbSchema, "Logs", "Id");
            var model = new DbDataSource();
            DbSchema modelSchema = model.AddNewSchema();
            modelSchema.Name = "dbo";
            Table(modelSchema, "Orders", "Id");
            Table(modelSchema, "Audit", "Id");

            // The database is the source and the model the target: source-only objects are
            // created, target-only ones dropped.
            var difference = DbDatabaseDifference.GetDifference(database, model, new ComparisonOptions(false));
            // A whole table and a single column are excluded. What is left is Customers, the Total
            // column and the Audit drop, three actions in all.
            var exclude = new List<object> { logs, orders.Columns[2] };
            var actions = new List<UpdateAction>();
            new DifferenciesVisitorWithIgnoreList(exclude).Visit(difference, new DifferenceToActionConverter(actions));

            Func<UpdateActionType, object, bool> done = (type, source) => actions.Any(a => a.ActionType == type && a.Source == source);
            Assert.True(done(UpdateActionType.Create, customers));
            Assert.True(done(UpdateActionType.Create, orders.Columns[1]));
            Assert.True(done(UpdateActionType.Drop, model.Schemas[0].Tables[1]));
            Assert.Equal(3, actions.Count);
        }

        [Fact]
        public void RenamedTableDropsTheKeysOfTheOldTable()
        {
            var database = new DbDataSource();
            DbSchema dbSchema = database.AddNewSchema();
            dbSchema.Name = "dbo";
            DbTable regions = Table(dbSchema, "Regions", "Id");
            DbTable clients = Table(dbSchema, "Clients", "Id", "RegionId");
            DbForeignKey dbKey = clients.AddNewForeignKey(new List<string> { "RegionId" }, regions, new List<string> { "Id" });
            var model = new DbDataSource();
            DbSchema modelSchema = model.AddNewSchema();
            modelSchema.Name = "dbo";
            DbTable modelRegions = Table(modelSchema, "Regions", "Id");
            DbTable customers = Table(modelSchema, "Customers", "Id", "RegionId");
            DbForeignKey modelKey = customers.AddNewForeignKey(new List<string> { "RegionId" }, modelRegions, new List<string> { "Id" });

            var difference = DbDatabaseDifference.GetDifference(database, model, new ComparisonOptions(false));
            // Declares Customers the renamed Clients, so the key of the old table is dropped
            // rather than kept.
            difference.Schemas.ChangedObjects.Cast<DbSchemaDifference>().Single().TablesAndViews.ResolveRename(customers, clients);
            var actions = new List<UpdateAction>();
            new DifferenciesVisitorWithIgnoreList(new List<object>()).Visit(difference, new DifferenceToActionConverter(actions));

            Assert.Contains(actions, a => a.ActionType == UpdateActionType.Drop && a.Source == modelKey);
        }

        // An ORM plug-in's rejector with no rules of its own.
        private class PlainRejector : DifferenciesRejector { }

        [Fact]
        public void RejectorTurnsDropAndAddIntoRename()
        {
            var database = new DbDataSource();
            DbSchema dbSchema = database.AddNewSchema();
            dbSchema.Name = "dbo";
            DbTable clients = Table(dbSchema, "Clients", "Id", "Name");
            Table(dbSchema, "Orders", "Id");
            var modelSide = new DbDataSource();
            DbSchema modelSchema = modelSide.AddNewSchema();
            modelSchema.Name = "dbo";
            DbTable customers = Table(modelSchema, "Customers", "Id", "Name");
            Table(modelSchema, "Orders", "Id");
            var difference = DbDatabaseDifference.GetDifference(database, modelSide, new ComparisonOptions(false));

            ContextModel model = new TemplateTestModel { Connection = new Connection { ProviderName = ProvidersManager.SqlClientInvariantName } };
            // Clients and Customers have the same columns, and Orders is on both sides. The
            // rejector folds the drop and add into one renamed change.
            new PlainRejector().Visit(difference, model, new ModelToDbObjectConverterBase(model));

            DbTableBaseDifferenceTree tables = difference.Schemas.ChangedObjects.Cast<DbSchemaDifference>().Single().TablesAndViews;
            Assert.Empty(tables.AddedObjects);
            Assert.Empty(tables.DroppedObjects);
            DbTableBaseDifference renamed = tables.ChangedObjects.Cast<DbTableBaseDifference>().Single();
            Assert.True(renamed.Renamed);
            Assert.Same(clients, renamed.Source);
            Assert.Same(customers, renamed.Target);
        }
    }
}
