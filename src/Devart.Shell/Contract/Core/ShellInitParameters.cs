using System;

namespace Devart.Shell
{
    /// What the hosting program tells the shell when it starts it.
    public class ShellInitParameters
    {
        public IProductInfo ProductInfo;
        public IdeType IdeType;
        public string ApplicationName;
        public Version IdeVersion;
        public string IdeEdition;
        public string RegistryRoot;
        public string ConfigFolderName;
        public ShellFeatures Features = new ShellFeatures();
        public ShellUIParameters UI = new ShellUIParameters();
    }
}
