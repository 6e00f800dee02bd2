using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Reflection;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The designer of a provider's loader; the provider's designer watches the loader's properties through the host's
    // change service.
    public abstract class DbLoaderDesigner : ComponentDesigner
    {
        protected IComponentChangeService ccs;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
        }

        private DesignerVerbCollection verbs;

        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbs == null)
                {
                    verbs = new DesignerVerbCollection();
                    CreateVerbs(verbs);
                }
                return verbs;
            }
        }

        protected virtual void CreateVerbs(DesignerVerbCollection verbs)
        {
        }

        // The tables of the loader's connection (allSchemas: of every schema); the provider's designer reads them.
        public virtual ArrayList GetTables(bool allSchemas)
        {
            return new ArrayList();
        }

        public virtual string CheckText
        {
            get { return null; }
        }

        // Fills the loader's columns from its table (the loader's CreateColumns) as one change of its Columns.
        protected void OnCreateColumns(object sender, EventArgs e)
        {
            PropertyDescriptor columns = TypeDescriptor.GetProperties(Component)["Columns"];
            try
            {
                if (ccs != null)
                    ccs.OnComponentChanging(Component, columns);
                Component.GetType().GetMethod("CreateColumns", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(Component, null);
                if (ccs != null)
                    ccs.OnComponentChanged(Component, columns, null, null);
            }
            catch (TargetInvocationException ex)
            {
                DesignDialogs.ShowError(Component.Site, ex.InnerException);
            }
        }
    }
}
