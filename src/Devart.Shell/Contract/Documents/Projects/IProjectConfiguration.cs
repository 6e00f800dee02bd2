namespace Devart.Shell
{
    // A named build configuration of a project (Debug, Release, ...).
    public interface IProjectConfiguration
    {
        string Name { get; }
    }

    public interface IProjectConfigurationCollection
    {
        IProjectConfiguration ActiveConfiguration { get; }
        IProjectConfiguration FindConfiguration(string name);
    }
}
