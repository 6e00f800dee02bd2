/*
 * Fills the return-type drop-down for an EntityMethod. It lists a "(None)" entry, every
 * EntityDataType value, then the model's classes, complex types and enum types, each group sorted
 * by name, followed by a final blank entry. Complex types come from the model itself when its
 * descriptor reports support for them. Otherwise they are gathered from the return types of the
 * model's methods.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;

namespace EntityDeveloper.EntityDAC
{
    class EntityMethodReturnTypeEditor : ObjectSelectorEditor
    {
        private EntityMethod editMethod;

        public EntityMethodReturnTypeEditor()
        {
        }

        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context,
            IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);

            // context.Instance must be an EntityMethod with a ContextModel for the steps below to
            // run.
            editMethod = context.Instance as EntityMethod;

            selector.AddNode("(None)", "(None)", null);
            foreach (EntityDataType value in Enum.GetValues(typeof(EntityDataType)))
            {
                // A node is preselected only when the return type is an EntityDataType value;
                // class and complex-type return types get no selection here.
                if (editMethod.ReturnType is EntityDataType
                    && (EntityDataType)editMethod.ReturnType == value)
                    selector.SelectedNode = selector.AddNode(value.ToString(), value, null);
                else
                    selector.AddNode(value.ToString(), value, null);
            }

            // Nodes are added in this list's order: classes, then complex types, then enum types.
            List<ModelObjectBase> objectList = new List<ModelObjectBase>();
            foreach (EntityClass entityClass in from c in ((EntityMethod)context.Instance).ContextModel.Classes
                                                orderby c.Name
                                                select c)
            {
                objectList.Add(entityClass);
            }
            if (Services.GetModelDescriptor(((EntityMethod)context.Instance).ContextModel).IsComplexTypeSupported)
            {
                foreach (EntityComplexType complexType in from c in ((EntityMethod)context.Instance).ContextModel.ComplexTypes
                                                          orderby c.Name
                                                          select c)
                {
                    objectList.Add(complexType);
                }
            }
            else
            {
                // Deduplicates complex types found as single or list return types. If two methods
                // return T and a third returns [T, U], the list holds T and U once each.
                List<ModelObjectBase> complexTypesFromMethods = new List<ModelObjectBase>();
                foreach (Method method in ((EntityMethod)context.Instance).ContextModel.Methods)
                {
                    if (method.ReturnType is ComplexType)
                    {
                        if (!complexTypesFromMethods.Contains((ComplexType)method.ReturnType))
                            complexTypesFromMethods.Add((ComplexType)method.ReturnType);
                    }
                    else if (method.ReturnType is IList)
                    {
                        foreach (BaseClass bclass in method.ReturnType as IList)
                        {
                            if (bclass is ComplexType && !complexTypesFromMethods.Contains(bclass))
                                complexTypesFromMethods.Add(bclass);
                        }
                    }
                }
                // This list is sorted by name, like the other groups.
                objectList.AddRange(from c in complexTypesFromMethods
                                    orderby c.Name
                                    select c);
            }
            foreach (EntityEnumType enumType in from c in ((EntityMethod)context.Instance).ContextModel.EnumTypes
                                                orderby c.Name
                                                select c)
            {
                objectList.Add(enumType);
            }

            foreach (ModelObjectBase modelObject in objectList)
            {
                selector.AddNode(modelObject.Name, modelObject, null);
            }
            // A blank label that carries the "(None)" value, the same value as the first entry.
            selector.AddNode(string.Empty, "(None)", null);
        }
        /// <summary>
        /// Resizable because the list grows with the model's classes and types.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return true; }
        }
    }
}
