/*
 * Property-grid editors and converters for entity model objects. Two drop-down selector editors
 * list the types a method return value or a property may take, mark the current one, and, for
 * properties, apply the chosen type inside an undo transaction. Converters decide from the
 * selected object(s) whether a value can be typed in, and they allow it only for model-defined
 * functions. Another converter limits primary-key editing to root classes, and the last is a
 * display-only string converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using EntityDeveloper.EntityFramework.Storage;
using Devart.Shell;
using EntityDeveloper.Serialization;
using EntityDeveloper.Validation;
using EntityDeveloper.EntityFramework.Passes;

namespace EntityDeveloper.EntityFramework
{
    internal class ReturnTypeSelectorEditor : ObjectSelectorEditor
    {
        public ReturnTypeSelectorEditor() : base()
        {
        }

        protected override void FillTreeWithData(ObjectSelectorEditor.Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);
            ObjectSelectorEditor.SelectorNode selectedNode = null;
            // The method's current return type is matched by case-insensitive text against every
            // node label below. Context.Instance must be an EntityMethod, otherwise the cast
            // throws.
            string instanceType = ((EntityMethod) (context.Instance)).ReturnType.ToString();

            // The tree filled by the base call is cleared so that only the lists built below are
            // offered.
            selector.Clear();

            selector.AddNode("(None)", "(None)", null);
            
            // Primitive types are listed by name in sorted order. For example, a ReturnType whose
            // text is "int32" selects the Int32 node.
            foreach (string primType in Enum.GetNames(typeof(EntityDataType)).OrderBy(s => s.ToString()))
            {
                if (instanceType.ToLower() == primType.ToLower())
                {
                    selectedNode = selector.AddNode(primType, (EntityDataType) Enum.Parse(typeof (EntityDataType), primType), null);
                }
                else
                {
                    selector.AddNode(primType, (EntityDataType)Enum.Parse(typeof (EntityDataType), primType), null);
                }
            }

            // Classes and complex types are offered only when the method belongs to a model. If
            // several names match the return type text, the last match becomes the selection.
            if (((EntityMethod)(context.Instance)).Model != null)
            {
                foreach (EntityClass cT in ((EntityMethod)(context.Instance)).Model.Classes.OrderBy(s => s.Name))
                {
                    if (instanceType.ToLower() == cT.Name.ToLower())
                    {
                        selectedNode = selector.AddNode(cT.Name, cT, null);
                    }
                    else
                    {
                        selector.AddNode(cT.Name, cT, null);
                    }
                }

                foreach (EntityComplexType ct in ((EntityMethod)(context.Instance)).Model.ComplexTypes.OrderBy(s => s.Name))
                {
                    if (instanceType.ToLower() == ct.Name.ToLower())
                    {
                        selectedNode = selector.AddNode(ct.Name, ct, null);
                    }
                    else
                    {
                        selector.AddNode(ct.Name, ct, null);
                    }
                }                
            }

            // A trailing node with an empty label also carries the "(None)" value. The selection
            // stays null when nothing matched.
            selector.AddNode(string.Empty, "(None)", null);
            selector.SelectedNode = selectedNode;
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }
    }


    internal class MethodBodyEditor : UITypeEditor
    {
        public MethodBodyEditor()
            : base()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // For a method, the defining-expression dialog edits the method in place, and the
            // method's DefiningExpression after the dialog closes is returned as the new value.
            if (context.Instance is EntityMethod)
            {
                EntityMethod method = (EntityMethod)context.Instance;
                ((EntityFrameworkDialogProvider)Services.GetDialogProvider(method.Model)).ShowMethodDefiningExpressionEditor(method);
                return method.DefiningExpression;
            }

            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The dialog button is offered (Modal) when context or instance is null, or when the
            // instance is a model-defined function. Any other method, or any non-method instance,
            // gets None.
            if (context != null && context.Instance != null && (!(context.Instance is EntityMethod) || ((EntityMethod)context.Instance).MethodKind != EntityMethodKind.ModelDefinedFunction))
                return UITypeEditorEditStyle.None;
            return UITypeEditorEditStyle.Modal;
        }
    }

    internal class ModelFunctionStringConverter : StringConverter
    {
        public ModelFunctionStringConverter()
            : base()
        {
        }

        protected bool IsModelDefined(EntityMethod method)
        {
            return (method.MethodKind == EntityMethodKind.ModelDefinedFunction);
        }

        /// <summary>
        /// The check covers both a single selection and a multi-selection. An enumerable passes
        /// only if every element is a model-defined EntityMethod, so an empty enumerable passes and
        /// one ordinary method fails the whole selection.
        /// </summary>
        private bool CanConvert(object instance)
        {
            if (instance is EntityMethod)
            {
                return IsModelDefined((EntityMethod)instance);
            }
            
            if (instance is IEnumerable)
            {
                foreach (object selectedObject in (IEnumerable)instance)
                {
                    if (!(selectedObject is EntityMethod) || !IsModelDefined((EntityMethod)selectedObject))
                        return false;
                }
                return true;
            }
            
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // The sourceType is ignored: conversion from any type is allowed exactly when the
            // selected objects are model-defined functions.
            return (context != null && CanConvert(context.Instance));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
    }

    internal class ModelFunctionBooleanConverter : BooleanConverter
    {
        public ModelFunctionBooleanConverter()
            : base()
        {
        }

        protected bool IsModelDefined(EntityMethod method)
        {
            return (method.MethodKind == EntityMethodKind.ModelDefinedFunction);
        }

        /// <summary>
        /// Uses the same selection rule as the string converter, so a single method, an
        /// all-model-defined multi-selection, or an empty enumerable qualifies.
        /// </summary>
        private bool CanConvert(object instance)
        {
            if (instance is EntityMethod)
            {
                return IsModelDefined((EntityMethod)instance);
            }
            
            if (instance is IEnumerable)
            {
                foreach (object selectedObject in (IEnumerable)instance)
                {
                    if (!(selectedObject is EntityMethod) || !IsModelDefined((EntityMethod)selectedObject))
                        return false;
                }
                return true;
            }
            
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null && CanConvert(context.Instance));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The true/false list is offered only under the same condition that allows conversion
            // from text.
            return (context != null && CanConvert(context.Instance));
        }
    }

    internal class RootPrimaryKeyConverter : PrimaryKeyConverter
    {
        public RootPrimaryKeyConverter()
            : base()
        {
        }

        /// <summary>
        /// Narrows the base rule to properties of a Class that has no base inheritance, meaning the
        /// root of a hierarchy. Properties of derived classes and of non-Class parents are refused.
        /// </summary>
        protected override bool CanConvert(Property property)
        {
            return (base.CanConvert(property)
                && property.ParentClass is Class && ((Class)property.ParentClass).BaseInheritance == null);
        }
    }

    internal class PropertyTypeSelectorEditor : ObjectSelectorEditor
    {
        /// <summary>
        /// Set by FillTreeWithData and read later by SetValue, so the drop-down must be filled
        /// before a value is set.
        /// </summary>
        private Property myProperty;

        public PropertyTypeSelectorEditor() : base()
        {
        }

        protected override void FillTreeWithData(ObjectSelectorEditor.Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);
            ObjectSelectorEditor.SelectorNode selectedNode = null;

            myProperty = (Property)context.Instance;

            object instanceType = myProperty.Type;

            selector.Clear();
            EntityModelSettings settings = (EntityModelSettings)myProperty.Model.Settings;

            // Spatial types are left out when the model's EntityFrameworkVersion, taken as an
            // integer, is below 3.
            foreach (EntityDataType primType in Enum.GetValues(typeof(EntityDataType)))
            {
                if (primType.IsSpatial() && (int)settings.EntityFrameworkVersion < 3)
                    continue;

                // selectedNode is used only as a temporary here. The selection is set right away
                // for the node whose value equals the property's current EntityDataType.
                selectedNode = selector.AddNode(primType.ToString(), primType, null);
                if (instanceType is EntityDataType && (EntityDataType)instanceType == primType)
                {
                    selector.SelectedNode = selectedNode;
                }
            }

            List<ModelObjectBase> complexesExceptParent = new List<ModelObjectBase>();
            // Complex and enum types come from the parent's model. Without a parent class or
            // model, only primitive types are listed.
            if (myProperty.ParentClass != null && myProperty.ParentClass.Model != null)
            {
                complexesExceptParent.AddRange(myProperty.ParentClass.Model.ComplexTypes.ToArray());
                complexesExceptParent.AddRange(myProperty.ParentClass.Model.EnumTypes.ToArray());
            }
            // Complex and enum types are merged into one list sorted by name, so the two kinds are
            // interleaved rather than grouped.
            complexesExceptParent.Sort(delegate(ModelObjectBase x, ModelObjectBase y) { return x.Name.CompareTo(y.Name); }); 

            foreach (ModelObjectBase cT in complexesExceptParent)
            {
                // The property's own parent type is skipped.
                if (cT == myProperty.ParentClass)
                    continue;

                selectedNode = selector.AddNode(cT.Name, cT, null);
                if (instanceType == cT)
                {
                    selector.SelectedNode = selectedNode;
                }
            }
        }

        public override void SetValue(object value)
        {
            // The whole change runs as a single undo step named "Type change". The delegate
            // returns false to end without changing anything.
            Services.GetUndoHelper(myProperty.Model).ExecuteInTransaction(
                "Type change", 

                delegate()
                {
                    // A complex type is refused for a property that is not already a complex
                    // parent if it cannot be removed from its class or is a primary key.
                    if (value is ComplexType && !myProperty.IsComplexParent && (!((EntityProperty)myProperty).CanRemoveFromClass || ((EntityProperty)myProperty).PrimaryKey))
                    {
                        string message = string.Format("The property '{0}' cannot be of complex type.", ((EntityProperty)myProperty).Name);
                        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, message);
                        return false;                        
                    }

                    if (value is EnumType && myProperty.PrimaryKey)
                    {
                        string message = string.Format("The property '{0}' cannot be of enum type.", myProperty.Name);
                        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, message);
                        return false;
                    }

                    // The old type is captured before assignment so that SyncChangeType receives
                    // both the previous and the new type.
                    object oldType = myProperty.Type;
                    myProperty.Type = value;

                    ((EntityContextModel)myProperty.ParentClass.Model).SyncChangeType(myProperty, oldType, value);

                    // After the sync, complex-typed properties are forced non-nullable, and
                    // complex or enum properties lose any default value.
                    if (myProperty.IsComplexType)
                    {
                        ((EntityProperty)myProperty).Nullable = false;
                    }

                    if (myProperty.IsComplexType || myProperty.IsEnumType)
                    {
                        ((EntityProperty)myProperty).DefaultValue = null;
                    }

                    return true;
                });
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }
    }

    internal class ToStringTypeConverter : TypeConverter
    {
        public ToStringTypeConverter()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Never converts from any type, so values shown with this converter cannot be typed
            // in.
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Only string output is supported; the value's own ToString is the display text.
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
