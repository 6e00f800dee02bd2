using System;
using System.Drawing;

namespace Devart.Shell
{
    /// Name, version, texts and images of the product hosted by the shell.
    public interface IProductInfo
    {
        Version Version { get; }
        BuildType BuildType { get; }
        Icon Icon { get; }
        string GetString(ProductInfoString kind);
        Image GetImage(ProductImage kind);
    }
}
