/*
 * Applies a chosen inheritance modifier to every class in the edited selection.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    class InheritanceModifierEditor : ClassInheritanceModifierEditor
    {
        public InheritanceModifierEditor()
        {
        }

        public override void SetValue(object value)
        {
            // The action provider is looked up from each class's own model, one class at a time.
            foreach (Class entity in parents)
                Services.GetActionProvider(entity.Model).SetClassInheritanceModifier(entity, (ClassInheritanceModifier)value);
        }
    }
}
