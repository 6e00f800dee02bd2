namespace Devart.Shell
{
     /// <summary>
     /// Command group names.
     /// </summary>
     internal static class CommandGroups
    {
        public const string Standard = "Standard";
    }
}
