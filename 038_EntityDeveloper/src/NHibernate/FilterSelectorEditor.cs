/*
 * Drop-down selector that lets a relation property choose which of its model's filter definitions
 * it uses. FillTreeWithData lists a "(None)" node and one node per filter definition of the owning
 * context model, and marks the node that matches the current filter. It also stores the edited
 * property in a field, and SetValue later writes the choice back to that same property, so
 * FillTreeWithData has to run before SetValue.
 */
using System;
using System.ComponentModel;
using Devart.Common;

namespace EntityDeveloper.NHibernate
{
    #region FilterSelectorEditor
    class FilterSelectorEditor : System.ComponentModel.Design.ObjectSelectorEditor
    {
        /// <summary>
        /// Set by FillTreeWithData and read by SetValue.
        /// </summary>
        HibernateRelationProperty _property;

        public FilterSelectorEditor()
        { }

        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);
            _property = (HibernateRelationProperty)context.Instance;
            // Stays null if the current filter's definition is not among the model's filters, and
            // then no node is selected.
            SelectorNode selected = null;

            if (_property.Filter == null)
            {
                selected = selector.AddNode("(None)", null, null);
            }
            else
            {
                selector.AddNode("(None)", null, null);
            }

            if (_property.Model != null)
            {
                // The model is cast to HibernateContextModel to reach its Filters collection.
                foreach (HibernateFilterDef filterDef in ((HibernateContextModel)_property.Model).Filters)
                {
                    if (_property.Filter != null && _property.Filter.FilterDef == filterDef)
                    {
                        selected = selector.AddNode(filterDef.Name, filterDef, null);
                    }
                    else
                    {
                        selector.AddNode(filterDef.Name, filterDef, null);
                    }
                }
            }

            selector.SelectedNode = selected;
        }

        public override void SetValue(object value)
        {
            // Picking the same definition again builds a new filter but copies the old Condition,
            // so the condition text is kept; a null value clears the filter, and a different
            // definition gets a new filter built from it without the old condition.
            if (_property.Filter != null && _property.Filter.FilterDef == value)
                _property.Filter = new HibernateFilter((HibernateFilterDef)value) { Condition = _property.Filter.Condition };
            else if (value is HibernateFilter)
                _property.Filter = (HibernateFilter)value;
            else if (value == null)
                _property.Filter = null;
            else
                _property.Filter = new HibernateFilter((HibernateFilterDef)value);
        }
    }
    #endregion

}
