namespace Devart.Common
{
    /// <summary>
    /// How the SSH connection authenticates the user.
    /// </summary>
    public enum SshAuthenticationType
    {
        Password,
        PublicKey,
        KeyboardInteractive
    }
}
