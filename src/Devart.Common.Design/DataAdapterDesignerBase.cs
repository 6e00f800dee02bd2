using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The designer of a provider's data adapter: its verb opens the provider's adapter editor, and the commands edited
    // there go into the adapter as one component change.
    public abstract class DataAdapterDesignerBase : ComponentDesigner
    {
        protected IComponentChangeService ccs;
        private DesignerVerbCollection verbs;

        protected DataAdapterDesignerBase()
        {
        }

        // The provider's adapter editor (a designer names it by one of the two).
        protected virtual Form CreateDataAdapterEditorForm()
        {
            return CreateEditorForm();
        }

        protected virtual Form CreateEditorForm()
        {
            return null;
        }

        // Whether the editor generates the commands through the designer's command builder (else through the editor
        // form's own).
        protected virtual bool IsCommandBuilderEnabled
        {
            get { return true; }
        }

        protected abstract object CreateCommandBuilder(object dataAdapter);

        protected abstract IDbCommand CreateCommand();

        // The host's Data Source Wizard helper type (assembly-qualified); this host has no such wizard.
        protected virtual string DswHelperServiceFullName
        {
            get { return GetDswHelperServiceName; }
        }

        // Whether the host's data set wizard is offered for the adapter.
        protected virtual bool DataSetWizardSupport
        {
            get { return true; }
        }

        protected virtual string GetDswHelperServiceName
        {
            get { return null; }
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbs == null)
                    verbs = new DesignerVerbCollection(new DesignerVerb[] { new DesignerVerb("Configure Data Adapter...", delegate { ShowEditor(); }) });
                return verbs;
            }
        }

        public override void DoDefaultAction()
        {
            ShowEditor();
        }

        // Opens the adapter editor on the adapter; its builder is the designer's. Returns whether the adapter was changed.
        public bool ShowEditor()
        {
            IDbDataAdapter adapter = (IDbDataAdapter)Component;
            using (DataAdapterEditorForm form = (DataAdapterEditorForm)CreateDataAdapterEditorForm())
            {
                if (IsCommandBuilderEnabled)
                    form.CommandBuilder = (DbCommandBuilder)CreateCommandBuilder(form.LocalDataAdapter);
                form.Edit(adapter, Component.Site == null ? null : Component.Site.Container, Component.Site);
                if (DesignDialogs.Show(Component.Site, form) != DialogResult.OK)
                    return false;
                string[] names = { "SelectCommand", "InsertCommand", "UpdateCommand", "DeleteCommand" };
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(Component);
                object[] oldValues = new object[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    oldValues[i] = properties[names[i]].GetValue(Component);
                    if (ccs != null)
                        ccs.OnComponentChanging(Component, properties[names[i]]);
                }
                form.ApplyTo(adapter, CreateCommand);
                for (int i = 0; i < names.Length; i++)
                    if (ccs != null)
                        ccs.OnComponentChanged(Component, properties[names[i]], oldValues[i], properties[names[i]].GetValue(Component));
                return true;
            }
        }
    }
}
