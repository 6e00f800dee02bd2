using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.ObjectModel;
using Devart.Ole.UndoManager;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Program")]
    public class TransformTests
    {
        /// <summary>
        /// These are minimal subclasses so the abstract model types can be instantiated.
        /// </summary>
        class TClass : Class { protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior) { return null; } }
        class TProperty : Property { }
        class TAssociation : Association { }
        class TInheritance : Inheritance { }
        class TComplexType : ComplexType { }
        /// <summary>
        /// Only the factories the wizard uses are overridden; methods, method parameters and enum
        /// types still throw.
        /// </summary>
        class TModel : TemplateTestModel
        {
            public override Class CreateNewClass() { return new TClass(); }
            public override Property CreateNewProperty() { return new TProperty(); }
            public override Association CreateNewAssociation() { return new TAssociation(); }
            public override Inheritance CreateNewInheritance() { return new TInheritance(); }
            public override ComplexType CreateNewComplexType() { return new TComplexType(); }
            public override ModelSettings CreateModelSettings() { return new ModelSettings(); }
        }
        class TActions : ModelActionProvider { }
        /// <summary>
        /// Counts Open calls. The tests read Steps == 1 as one undo step covering the whole
        /// transform.
        /// </summary>
        class TUndo : IOleUndoManager
        {
            public int Steps;
            public int Open(IOleParentUndoUnit parentUnit) { Steps++; return 0; }
            public int Close(IOleParentUndoUnit parentUnit, bool commit) { return 0; }
            public void Add(IOleUndoUnit unit) { }
        }
        class TDescriptor : ModelDescriptor
        {
            /// <summary>
            /// The overrides below return these flags, so each test chooses what the ORM supports.
            /// </summary>
            public bool Complex, Tpt, Tpc;
            protected override ContextModel CreateContextModelInstance() { return new TModel(); }
            protected override ModelActionProvider CreateActionProvider() { return new TActions(); }
            protected override ModelDialogProvider CreateDialogProvider() { return null; }
            protected override EntityDeveloper.Serialization.ModelSerializer CreateModelSerializer() { return null; }
            public override ModelMapper CreateModelMapper(ContextModel contextModel) { return null; }
            public override ModelClassesSorter CreateModelClassesSorter(ContextModel model) { return null; }
            public override EntityDeveloper.UpdatingServices.DifferenciesRejector CreateDifferenciesRejector() { return null; }
            public override EntityDeveloper.UpdatingServices.ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel model) { return null; }
            public override string[] FileExtensions { get { return new string[0]; } }
            public override string[] FileFilters { get { return new string[0]; } }
            public override string OrmDescription { get { return "Test"; } }
            public override bool IsComplexTypeSupported { get { return Complex; } }
            public override bool IsTptSupported(ContextModel model) { return Tpt; }
            public override bool IsTpcSupported(ContextModel model) { return Tpc; }
        }

        // Two classes with keys Id and common Name and Code, linked one to zero-or-one.
        private static TransformWizard Wizard(TDescriptor descriptor, TUndo undo = null)
        {
            ContextModel model = descriptor.CreateContextModel();
            // Model edits are recorded through this undo manager. A throwaway TUndo is used when
            // the test doesn't count steps.
            Services.GetUndoHelper(model).NotificationMediator = new NotificationMediator(null, undo ?? new TUndo());
            var classes = new List<BaseClass>();
            foreach (string name in new[] { "Person", "Employee" })
            {
                Class cls = model.CreateNewClass();
                model.AddClass(cls);
                cls.Name = name;
                foreach (string p in new[] { "Id", "Name", "Code" })
                {
                    Property property = model.CreateNewProperty();
                    property.Name = p;
                    property.Type = typeof(int);
                    // Only Id is a key, so Name and Code are the non-key properties both classes
                    // share.
                    property.PrimaryKey = p == "Id";
                    cls.AddProperty(property);
                }
                classes.Add(cls);
            }
            Association association = model.CreateNewAssociation();
            association.Parent.RelationClass = classes[0];
            association.Child.RelationClass = classes[1];
            association.Child.Multiplicity = Multiplicity.ZeroOrOne;
            model.AddAssociation(association);
            return new TransformWizard(classes);
        }

        // Finish as the pages call it; the form is made but never shown.
        private static void Finish(TransformWizard wizard, TransformAction action)
        {
            wizard.Action = action;
            // Both the field and CreateForm are non-public, hence the reflection. The field is
            // declared on the base Wizard class. If either is renamed, the lookup returns null and
            // this line throws.
            FieldInfo form = typeof(Wizard).GetField("form", BindingFlags.NonPublic | BindingFlags.Instance);
            form.SetValue(wizard, typeof(TransformWizard).GetMethod("CreateForm", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizard, null));
            wizard.Finish();
        }

        [Fact]
        public void WizardTurnsOneToOneAssociationIntoTpt()
        {
            TUndo undo = new TUndo();
            TransformWizard wizard = Wizard(new TDescriptor { Tpt = true }, undo);
            Assert.True(wizard.IsExecutionAllowed());
            // Only TPT is enabled: complex types and TPC are off in this descriptor.
            Assert.Equal(TransformAction.CreateTablePerType, wizard.EnabledActions);

            Finish(wizard, TransformAction.CreateTablePerType);
            Assert.Equal(1, undo.Steps);

            Inheritance inheritance = Assert.Single(wizard.Model.Inheritances);
            Assert.Equal(new[] { "Person", "Employee" }, new[] { inheritance.BaseClass.Name, inheritance.DerivedClass.Name });
            Assert.Equal(InheritanceType.TPT, inheritance.DerivedClass.InheritanceType);
            // The association is replaced by the inheritance, not kept alongside it.
            Assert.Empty(wizard.Model.Associations);
            // The base class's properties in their order, then the derived class's own.
            Assert.Equal(inheritance.BaseClass.Properties.Concat(inheritance.DerivedClass.Properties), ((Class)inheritance.DerivedClass).AllProperties);
        }

        // Without TPT the start page moves the TPC option up into the TPT option's place.
        [Fact]
        public void StartPageMovesTpcIntoTheHiddenTptPlace()
        {
            TransformWizard wizard = Wizard(new TDescriptor { Complex = true, Tpc = true });
            // Same reflection as in Finish: the page needs the form to exist.
            typeof(Wizard).GetField("form", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wizard, typeof(TransformWizard).GetMethod("CreateForm", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizard, null));
            TransformWizardStartPage page = new TransformWizardStartPage(wizard);
            Control tpt = page.Controls.Find("rbTpt", true).Single(), tpc = page.Controls.Find("rbTpc", true).Single();
            int top = tpt.Top;
            // With Tpt false, activation hides rbTpt and moves rbTpc to rbTpt's original top.
            page.OnActivateInternal(true);
            Assert.Equal(top, tpc.Top);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExtractComplexTypeOfferedOnlyWhenSupported(bool supported)
        {
            TransformWizard wizard = Wizard(new TDescriptor { Complex = supported });
            // The return value is ignored; the call is made because the tests then read
            // EnabledActions and ExtractedProperties after it.
            wizard.IsExecutionAllowed();
            Assert.Equal(supported ? TransformAction.ExtractComplexType : TransformAction.None, wizard.EnabledActions);
            if (supported)
                Assert.Equal(new[] { "Name", "Code" }, wizard.ExtractedProperties.Select(p => p.Name).ToArray());
        }

        [Fact]
        public void WizardExtractsComplexTypeFromBothClassesInOneStep()
        {
            TUndo undo = new TUndo();
            TransformWizard wizard = Wizard(new TDescriptor { Complex = true }, undo);
            wizard.IsExecutionAllowed();
            wizard.NewComplexTypeName = "Info";
            Finish(wizard, TransformAction.ExtractComplexType);

            ComplexType info = Assert.Single(wizard.Model.ComplexTypes);
            Assert.Equal(new[] { "Name", "Code" }, info.Properties.Select(p => p.Name).ToArray());
            foreach (BaseClass cls in wizard.Classes)
                Assert.Equal(new[] { "Id:Int32", "Info:Info" }, cls.Properties.Select(p => p.Name + ":" + (p.Type is Type ? ((Type)p.Type).Name : ((BaseClass)p.Type).Name)).ToArray());
            Assert.Equal(1, undo.Steps);
        }
    }
}
