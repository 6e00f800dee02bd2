using System;
using System.Drawing;
using Devart.Shell;

namespace EntityDeveloper
{
    /// The program's name, version, texts and icon. No licence source is built in, so it has no
    /// licence key and reports the licence state as an error (not licensed).
    public sealed class EdProductInfo : IProductInfo, ILaysenseInfo
    {
        public static readonly EdProductInfo Instance = new EdProductInfo();

        private const string Product = "ORM Model Designer";
        private const string Company = "Vendor";
        private const string Site = "http://www.vendor.example";

        private EdProductInfo()
        {
        }

        public Version Version { get { return typeof(EdProductInfo).Assembly.GetName().Version; } }
        public BuildType BuildType { get { return BuildType.Release; } }
        public Icon Icon { get { return SystemIcons.Application; } }
        public int LaysenseStatus { get { return Devart.Common.LaysenseStatus.Error; } }

        public string GetString(ProductInfoString kind)
        {
            switch (kind)
            {
                case ProductInfoString.Name:
                case ProductInfoString.Title:
                case ProductInfoString.Product:
                case ProductInfoString.ProductName:
                case ProductInfoString.ShortName:
                    return Product;
                case ProductInfoString.Company:
                case ProductInfoString.DeveloperName:
                    return Company;
                case ProductInfoString.Version:
                case ProductInfoString.ProductVersion:
                    return Version.ToString();
                case ProductInfoString.ProductRelease:
                    // The release names the build (the UI cache is tied to it): the version and the
                    // build ids of the program and of the shell.
                    return Version + " " + typeof(EdProductInfo).Module.ModuleVersionId + " " + typeof(IProductInfo).Module.ModuleVersionId;
                case ProductInfoString.Copyright:
                    return "Copyright \u00A9 " + Company;
                case ProductInfoString.Support:
                case ProductInfoString.SupportEmail:
                    return "support@vendor.example";
                case ProductInfoString.WebSite:
                    return "www.vendor.example";
                case ProductInfoString.WebSiteUrl:
                case ProductInfoString.Site:
                    return Site;
                default:
                    return null;
            }
        }

        public Image GetImage(ProductImage kind)
        {
            return kind == ProductImage.Icon ? Icon.ToBitmap() : null;
        }
    }
}
