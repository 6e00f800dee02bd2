using System;

namespace Devart.Shell.Wizards
{
    public interface IWizard : IPropertyProvider
    {
        string Caption { get; }
        string Name { get; }
        bool Aborted { get; }
        IWizardPage CurrentPage { get; }
        /// <summary>
        /// enabled is applied to all of the buttons given.
        /// </summary>
        void SetButtonsState(WizardButtons buttons, bool enabled);
        event EventHandler<WizardProgressEventArgs> Progress;
    }
}
