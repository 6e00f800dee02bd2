namespace Devart.Shell.Repository
{
    public interface IDeclaration
    {
        string Name { get; }
        int ImageIndex { get; }
        ITextAddress Address { get; }
        IScope Scope { get; }
        /// <summary>
        /// format selects the layout of the returned description.
        /// </summary>
        string GetInfoText(string format);
    }
}
