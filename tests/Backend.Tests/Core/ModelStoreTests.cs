using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using EntityDeveloper;
using EntityDeveloper.Serialization;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.TypeResovler;
using Xunit;

namespace Backend.Tests.Core
{
    /// <summary>
    /// Model whose factories hand out StoreClass and StoreProperty, so every class and property
    /// made through it carries a StoreObjectValidator.
    /// </summary>
    public class StoreModel : TemplateTestModel
    {
        public override ModelSettings CreateModelSettings() { return new ModelSettings(); }
        public override Class CreateNewClass() { return new StoreClass(); }
        public override Property CreateNewProperty() { return new StoreProperty(); }
    }

    /// <summary>
    /// Descriptor with only the context model and the serializer filled in; the tests reach it
    /// through CreateContextModel and the serializer alone.
    /// </summary>
    public class StoreDescriptor : ModelDescriptor
    {
        protected override ContextModel CreateContextModelInstance() { return new StoreModel(); }
        protected override ModelActionProvider CreateActionProvider() { return null; }
        protected override ModelDialogProvider CreateDialogProvider() { return null; }
        protected override ModelSerializer CreateModelSerializer() { return new StoreSerializer(); }
        public override ModelMapper CreateModelMapper(ContextModel contextModel) { return null; }
        public override bool IsSynchronizationMappingSupported { get { return false; } }
        public override ModelClassesSorter CreateModelClassesSorter(ContextModel model) { return null; }
        public override DifferenciesRejector CreateDifferenciesRejector() { return null; }
        public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model) { return null; }
        /// <summary>
        /// Same extension as the temp file in SavedModelLoadsBackWithSettings.
        /// </summary>
        public override string[] FileExtensions { get { return new[] { ".stm" }; } }
        public override string[] FileFilters { get { return new[] { "Store model (*.stm)|*.stm" }; } }
        public override string OrmDescription { get { return "Store"; } }
    }

    public class StoreSettingsSerializer : ModelSettingsSerializer
    {
        public StoreSettingsSerializer(ContextModel model) : base(model) { }
    }

    // The ORM's own format: classes and properties, the property facets through the base's helpers.
    public class StoreSerializer : ModelSerializer
    {
        protected override ModelSettingsSerializer CreateModelSettingsSerializer() { return new StoreSettingsSerializer(Model); }

        /// <summary>
        /// Writes Model, then Class, then Property elements; LoadModel walks the same nesting, so
        /// the two must change together.
        /// </summary>
        public override void SaveModel(Stream stream)
        {
            using (XmlWriter w = XmlWriter.Create(stream))
            {
                w.WriteStartElement("Model");
                // Declares the namespace under the prefix EntityDeveloperNamespaceLocalName on the
                // root, in scope for every nested Property.
                w.WriteAttributeString("xmlns", EntityDeveloperNamespaceLocalName, null, EntityDeveloperNamespaceURL);
                w.WriteAttributeString("Name", Model.Name);
                foreach (Class c in Model.Classes)
                {
                    w.WriteStartElement("Class");
                    w.WriteAttributeString("Name", c.Name);
                    foreach (Property p in c.Properties)
                    {
                        w.WriteStartElement("Property");
                        w.WriteAttributeString("Name", p.Name);
                        // Written as a string; LoadModel assigns it back from the attribute text.
                        w.WriteAttributeString("Type", (string)p.Type);
                        // Facet attributes follow Name and Type on the same element and are read
                        // back by ReadAdvancedPropertyAttribute.
                        WriteAdvancedPropertyAttributes(w, p);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        public override void LoadModel(Stream stream)
        {
            using (XmlReader r = XmlReader.Create(stream))
            {
                // Steps past the XML declaration so GetAttribute reads the root Model element.
                r.MoveToContent();
                Model.Name = r.GetAttribute("Name");
                ReadNestedNodes(r, () =>
                {
                    Class c = Model.CreateNewClass();
                    Model.AddClass(c);
                    c.Name = r.GetAttribute("Name");
                    ReadNestedNodes(r, () =>
                    {
                        Property p = Model.CreateNewProperty();
                        c.AddProperty(p);
                        p.Name = r.GetAttribute("Name");
                        p.Type = r.GetAttribute("Type");
                        // Every attribute of the Property element is offered to
                        // ReadAdvancedPropertyAttribute, Name and Type included.
                        ReadAttributes(r, () => ReadAdvancedPropertyAttribute(r, p));
                    });
                });
            }
        }
    }

    public class StoreObjectValidator : Validator
    {
        public StoreObjectValidator(IValidable owner) : base(owner) { }
        public override void Finish() { }
    }

    public class StoreClass : Class
    {
        protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior) { return null; }
        protected override Validator CreateValidator() { return new StoreObjectValidator(this); }
    }

    public class StoreProperty : Property
    {
        protected override Validator CreateValidator() { return new StoreObjectValidator(this); }
    }

    public class StoreComplexType : ComplexType
    {
        protected override Validator CreateValidator() { return new StoreObjectValidator(this); }
    }

    // Laid out as the plug-ins' validators: one pass, run in the foreground or on the worker.
    public class StoreModelValidator : AsyncModelValidator
    {
        /// <summary>
        /// Counts BindErrors calls; the background test expects exactly one.
        /// </summary>
        public int Bound;
        public StoreModelValidator(ContextModel model) : base(model) { }
        protected override void BindErrors() { Bound++; UpdateStatus(); Finish(); }
        protected override void ValidateModel() { CheckCaseErrorsForVB(); CheckWarnings(); BindErrors(); }
        protected override void AsyncValidateModel(object sender, DoWorkEventArgs e) { CheckCaseErrorsForVB(); CheckWarnings(); }
    }

    public class ResolverSample
    {
        public int? Count { get; set; }
        public Dictionary<string, decimal> Prices { get; set; }
    }

    [Collection("Program")]
    public class ModelStoreTests
    {
        /// <summary>
        /// Two case-only clashes (classes Order and order, properties Id and ID) and an unused
        /// complex type. The first class is returned for its own checks.
        /// </summary>
        private static StoreModel InvalidModel(out StoreClass order)
        {
            StoreModel model = new StoreModel { Name = "Shop" };
            order = new StoreClass();
            StoreClass other = new StoreClass();
            StoreComplexType address = new StoreComplexType();
            model.AddClass(order);
            model.AddClass(other);
            model.AddComplexType(address);
            order.Name = "Order";
            other.Name = "order";
            address.Name = "Address";
            order.AddProperty(new StoreProperty { Name = "Id" });
            order.AddProperty(new StoreProperty { Name = "ID" });
            return model;
        }

        private static void AssertErrors(StoreModelValidator validator, StoreClass order)
        {
            // 4 error-severity entries for the whole model, while the order class alone holds 3
            // results; both counts follow from InvalidModel as built.
            Assert.Equal(4, validator.Result.Count(e => e.Severity == ValidationErrorSerevity.Error));
            Assert.Contains(validator.Result, e => e.Message.StartsWith("The property 'ID' differs only in case"));
            Assert.Contains(validator.Result, e => e.Message.StartsWith("The EntityType 'Shop.order' differs only in case"));
            Assert.Contains(validator.Result, e => e.Severity == ValidationErrorSerevity.Warning && e.Message == "The complex type 'Address' is not used by any object within the model.");
            Assert.False(order.IsValid);
            Assert.Equal(3, order.Validator.Result.Count);
        }

        [Fact]
        public void InvalidModelGivesErrorsInForegroundAndBackground()
        {
            ShellRunner.Run(main =>
            {
                StoreClass order;
                StoreModelValidator validator = new StoreModelValidator(InvalidModel(out order));
                validator.Validate();
                AssertErrors(validator, order);

                // A fresh model and validator, so the foreground results cannot carry over into
                // the background run.
                validator = new StoreModelValidator(InvalidModel(out order));
                validator.BeginValidation();
                validator.WaitResult();
                Assert.Equal(1, validator.Bound);
                AssertErrors(validator, order);
            });
        }

        [Fact]
        public void SavedModelLoadsBackWithSettings()
        {
            // A unique name per run keeps runs from meeting on the same file.
            string file = Path.Combine(Path.GetTempPath(), "store_" + Guid.NewGuid().ToString("N") + ".stm");
            try
            {
                StoreDescriptor descriptor = new StoreDescriptor();
                ContextModel model = descriptor.CreateContextModel();
                model.Name = "Shop";
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                Property id = model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = "Int32";
                id.ValidateRequired = true;
                id.DisplayName = "Number";
                model.Settings.DefaultNamespace = "Shop.Data";
                model.Settings.DetectTPTInheritance = false;
                model.Connection.ConnectionString = "Data Source=shop.db";
                Services.GetModelSerializer(model).Save(file);
                // Saving writes the settings to a second file beside the model, named by
                // GetModelSettingsFileName.
                Assert.True(File.Exists(ModelSettingsSerializer.GetModelSettingsFileName(file)));

                ContextModel loaded = descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal("Shop", loaded.Name);
                // Loading records the path it was read from.
                Assert.Equal(file, loaded.FullFileName);
                Property idLoaded = loaded.Classes.Single(c => c.Name == "Order").Properties.Single();
                // Compared as one array so a failure shows all four values at once.
                Assert.Equal(new object[] { "Id", "Int32", true, "Number" }, new object[] { idLoaded.Name, idLoaded.Type, idLoaded.ValidateRequired, idLoaded.DisplayName });
                Assert.Equal("Shop.Data", loaded.Settings.DefaultNamespace);
                Assert.False(loaded.Settings.DetectTPTInheritance);
                Assert.Equal("Data Source=shop.db", loaded.Connection.ConnectionString);
            }
            finally
            {
                // Both files are removed even when an assertion fails; File.Delete does not throw
                // for a file that is absent.
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        [Fact]
        public void PropertyTypeResolvesThroughAssembly()
        {
            TypeResolverManager manager = new TypeResolverManager();
            // Resolver over this test assembly, so ResolverSample is found by namespace and class
            // name.
            manager.RegisterTypeResolver(new AssemblyTypeResolver(typeof(ResolverSample).Assembly));
            ResolverTypeInfo count = manager.ResolvePropertyType("Backend.Tests.Core", "ResolverSample", "Count");
            Assert.Equal("System.Int32", count.TypeName);
            // An int? property resolves to System.Int32 with Nullable set.
            Assert.True(count.Nullable);
            // For Dictionary<string, decimal> the element type is the value type, not the key.
            Assert.Equal("System.Decimal", manager.ResolvePropertyType("Backend.Tests.Core", "ResolverSample", "Prices").ElementTypeName);
            // An unknown property gives null, not an exception.
            Assert.Null(manager.ResolvePropertyType("Backend.Tests.Core", "ResolverSample", "Missing"));
        }
    }
}
