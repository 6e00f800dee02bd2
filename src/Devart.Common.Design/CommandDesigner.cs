using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The designer of a provider's command: its verb opens the provider's command editor; the text, type and
    // parameters edited there go into the command as one component change.
    public abstract class CommandDesigner : ComponentDesigner, IServiceProvider
    {
        protected IComponentChangeService ccs;
        private DesignerVerbCollection verbs;

        protected CommandDesigner()
        {
        }

        protected abstract Form CreateEditorForm();

        // The provider's adapter over a command (the editor runs the command through it).
        protected abstract IDbDataAdapter CreateDataAdapter();

        // Fills the parameters of a stored procedure command from the server.
        public virtual void DescribeStoredProc(IDbCommand command)
        {
        }

        // The characters that start a parameter name in the command text.
        protected virtual char[] ParameterMarkers
        {
            get { return new char[] { ':', '@', '?' }; }
        }

        // The designer gives the services of its component's site (and those it adds itself).
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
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
                    verbs = new DesignerVerbCollection(new DesignerVerb[] { new DesignerVerb("Edit Command...", delegate { ShowEditor(); }) });
                return verbs;
            }
        }

        public override void DoDefaultAction()
        {
            ShowEditor();
        }

        // Returns whether the command was changed.
        public bool ShowEditor()
        {
            IDbCommand command = (IDbCommand)Component;
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(Component);
            string[] names = { "CommandText", "CommandType", "Parameters" };
            object[] oldValues = { command.CommandText, command.CommandType, null };
            using (CommandEditorForm form = (CommandEditorForm)CreateEditorForm())
            {
                form.ParameterMarkers = ParameterMarkers;
                if (ccs != null)
                    foreach (string name in names)
                        ccs.OnComponentChanging(Component, properties[name]);
                form.Edit(command, Component.Site);
                if (DesignDialogs.Show(Component.Site, form) != DialogResult.OK)
                    return false;
                if (command.CommandType == CommandType.StoredProcedure && command.Parameters.Count == 0)
                    DescribeStoredProc(command);
                if (ccs != null)
                    for (int i = 0; i < names.Length; i++)
                        ccs.OnComponentChanged(Component, properties[names[i]], oldValues[i], properties[names[i]].GetValue(Component));
                return true;
            }
        }
    }

    // The designer of a provider's command builder: the quoting properties show only where the builder quotes.
    public class CommandBuilderDesigner : ComponentDesigner
    {
        protected virtual bool QuotingSupport
        {
            get { return false; }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            if (!QuotingSupport)
            {
                properties.Remove("QuotePrefix");
                properties.Remove("QuoteSuffix");
            }
        }
    }
}
