namespace Devart.Shell.Repository
{
    public interface IScope
    {
        /// <summary>
        /// RootScope is the outermost scope of this scope's chain.
        /// </summary>
        IScope RootScope { get; }
        void Navigate(IDeclaration declaration);
    }
}
