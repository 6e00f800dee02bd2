/*
 * Property-grid collection editors for a type definition's default parameter values and for a
 * model's type definitions. Each editor takes its owner from Context.Instance, names new items so
 * they don't clash within that owner, and removes destroyed items from the owner. The
 * type-definition editor runs the whole edit in one undo transaction and uses CancelChanges to
 * record whether the user cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;

namespace EntityDeveloper.NHibernate
{
    internal class DefaultParameterValuesEditor : CollectionEditor
    {
        public DefaultParameterValuesEditor()
            : base(typeof(System.Collections.ObjectModel.Collection<HibernateTypeDefParameterValue>))
        { }

        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();

            form.Text = "Default Parameter Values Editor";

            return form;
        }

        /// <summary>
        /// Context.Instance must be the HibernateTypeDef whose collection is open; an item not in
        /// DefaultParameterValues is ignored.
        /// </summary>
        protected override void DestroyInstance(object instance)
        {
            HibernateTypeDef typedef = (HibernateTypeDef)Context.Instance;
            if(typedef.DefaultParameterValues.Contains((HibernateTypeDefParameterValue)instance))
            {
                typedef.DefaultParameterValues.Remove((HibernateTypeDefParameterValue)instance);
            }
        }

        /// <summary>
        /// Picks the first free name: "param" if unused, then "param1", "param2" and so on, so with
        /// "param" and "param1" taken the loop yields "param2". The item gets the type definition
        /// as Parent but is not added to its collection here.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            HibernateTypeDef typedef = (HibernateTypeDef)Context.Instance;
            HibernateTypeDefParameterValue value = new HibernateTypeDefParameterValue(typedef);
            string name = "param";
            int index = 1;
            while(typedef.DefaultParameterValues.Any(i => i.Name == name))
            {
                name = "param" + index.ToString();
                index++;
            }
            value.Name = name;
            return value;
        }
    }

    internal class TypeDefsEditor : CollectionEditor
    {
        public TypeDefsEditor()
            : base(typeof(System.Collections.ObjectModel.Collection<HibernateTypeDef>))
        { }

        #region CollectionEditor

        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();

            form.Text = "TypeDefs Editor";

            return form;
        }

        protected override void DestroyInstance(object instance)
        {
            HibernateContextModel model = (HibernateContextModel)Context.Instance;
            model.RemoveTypeDef((HibernateTypeDef)instance);
        }

        /// <summary>
        /// Set by CancelChanges during base.EditValue and cleared at the start of every EditValue
        /// call.
        /// </summary>
        bool canceled = false;
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // We should execute base.EditValue in our transaction, to avoid multiple
            // undo elements.
            canceled = false;
            // The delegate returns false when the dialog was cancelled, and value becomes whatever
            // base.EditValue returned inside the callback.
            Services.GetUndoHelper((HibernateContextModel)context.Instance).
                ExecuteInTransaction("TypeDefs edit", delegate
                    {
                        value = base.EditValue(context, provider, value);
                        return !canceled;
                    });
            return value;
        }

        protected override void CancelChanges()
        {
            this.canceled = true;
            base.CancelChanges();
        }
        
        /// <summary>
        /// Naming starts at "TypeDef1" and then tries "TypeDef2", "TypeDef3"; with TypeDef1 and
        /// TypeDef2 taken the result is TypeDef3.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            HibernateContextModel model = (HibernateContextModel)Context.Instance;
            HibernateTypeDef typedef = new HibernateTypeDef(model);
            string name = "TypeDef1";
            int index = 2;
            while(model.TypeDefs.Any(i => i.Name == name))
            {
                name = "TypeDef" + index.ToString();
                index++;
            }
            typedef.Name = name;
            return typedef;
        }

        #endregion
    }
}
