using System;

namespace Devart.Shell.Wizards
{
    // Progress of a running wizard: the overall step and the current operation, positions 0 to 100.
    public class WizardProgressEventArgs : EventArgs
    {
        public WizardProgressEventArgs(string mainMessage, int mainPosition, string subMessage, int subPosition)
        {
            MainMessage = mainMessage;
            MainPosition = mainPosition;
            SubMessage = subMessage;
            SubPosition = subPosition;
        }

        public string MainMessage { get; private set; }
        public int MainPosition { get; private set; }
        public string SubMessage { get; private set; }
        public int SubPosition { get; private set; }
    }
}
