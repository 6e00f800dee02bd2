namespace Devart.Shell.Wizards
{
    // Simple: a spinning circle with a message; Bar: one progress bar; DoubleBar: overall and
    // current operation bars.
    public enum ProgressType
    {
        Simple,
        Bar,
        DoubleBar
    }
}
