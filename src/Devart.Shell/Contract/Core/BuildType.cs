namespace Devart.Shell
{
    /// <summary>
    /// Release is the default value (0).
    /// </summary>
    public enum BuildType
    {
        Release,
        Alpha,
        Beta,
        CTP
    }
}
