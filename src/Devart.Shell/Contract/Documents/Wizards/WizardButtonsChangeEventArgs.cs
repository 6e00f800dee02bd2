using System;

namespace Devart.Shell.Wizards
{
    /// <summary>
    /// Carries the values passed to IWizard.SetButtonsState.
    /// </summary>
    public class WizardButtonsChangeEventArgs : EventArgs
    {
        public WizardButtonsChangeEventArgs(WizardButtons buttons, bool enabled)
        {
            Buttons = buttons;
            Enabled = enabled;
        }

        public WizardButtons Buttons { get; private set; }
        public bool Enabled { get; private set; }
    }
}
