using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.Project;

namespace EntityDeveloper
{
    // A tool window that shows the active model project's model: it follows the active project and
    // hands the model to OnModelChanged.
    internal class ModelToolWindow : UserControl, IToolWindowControl
    {
        private ContextModel model;

        public ModelToolWindow()
        {
            // The manager is static, so Dispose has to unsubscribe. Otherwise the manager keeps a
            // closed window alive and still calls it.
            if (ModelProjectManager.Current != null)
            {
                ModelProjectManager.Current.ActiveProjectChanged += ModelProjectManager_ActiveProjectChanged;
                ModelProjectManager.Current.ProjectClosed += ModelProjectManager_ProjectClosed;
            }
        }

        public ContextModel Model
        {
            get { return model; }
        }

        protected ModelProject Project
        {
            // Looked up on each read. Null with no model, or once the model's project is gone.
            get { return model != null ? ModelProjectManager.Current.FindProject(model) : null; }
        }

        // Shows the active project's model, or nothing when no project is open.
        protected void SetModel(ContextModel newModel)
        {
            // The same model again doesn't call OnModelChanged.
            if (model == newModel)
                return;
            ContextModel oldModel = model;
            model = newModel;
            OnModelChanged(oldModel, newModel);
        }

        protected virtual void OnModelChanged(ContextModel oldModel, ContextModel newModel)
        {
        }

        private void ModelProjectManager_ActiveProjectChanged(ModelProject project)
        {
            SetModel(project != null ? project.Model : null);
        }

        private void ModelProjectManager_ProjectClosed(ModelProject project)
        {
            // Only the closed project's model is dropped. A window showing another model keeps it.
            if (project.Model == model)
            {
                ModelProject active = ModelProjectManager.Current.ActiveProject;
                SetModel(active != null ? active.Model : null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ModelProjectManager.Current.ActiveProjectChanged -= ModelProjectManager_ActiveProjectChanged;
                ModelProjectManager.Current.ProjectClosed -= ModelProjectManager_ProjectClosed;
            }
            base.Dispose(disposing);
        }

        #region IToolWindowControl

        public IToolWindow Window { get; set; }

        public virtual Size FloatingSize
        {
            get { return new Size(300, 400); }
        }

        public virtual string ShortcutContext
        {
            get { return null; }
        }

        public virtual string UIContext
        {
            get { return null; }
        }

        public event EventHandler Activated;
        public event EventHandler FloatingSizeChanged;

        public virtual void OnToolWindowActivated()
        {
            EventHandler handler = Activated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public virtual bool OnToolWindowClosing()
        {
            return true;
        }

        public virtual void OnToolWindowClosed()
        {
        }


        #endregion
    }
}
