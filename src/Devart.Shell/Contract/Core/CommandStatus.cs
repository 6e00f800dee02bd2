namespace Devart.Shell
{
    /// Result of asking a command target to update or invoke a command. The handled spellings
    /// share one value, as do the not-handled ones.
    public enum CommandStatus
    {
        NotSupported = 0,
        Ignored = NotSupported,
        NotImplemented = NotSupported,
        NotHandled = NotSupported,
        Unhandled = NotSupported,
        NotProcessed = NotSupported,
        Default = NotSupported,
        Complete = 1,
        Supported = Complete,
        Handled = Complete,
        Processed = Complete,
        OK = Complete,
        Ok = Complete,
        ResultSuccess = Complete,
        Enabled = Complete,
        Disabled = 2,
        Error = 3,
        Invisible = 4,
        SupportedAndHandled = Complete,
        SupportedButDisabled = Disabled,
        // Not asked yet (the hosted shell's command table starts from it).
        Unknown = 5
    }
}
