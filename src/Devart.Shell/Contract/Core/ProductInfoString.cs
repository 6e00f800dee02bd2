namespace Devart.Shell
{
    /// Texts a product describes itself with.
    public enum ProductInfoString
    {
        ID,
        Name,
        Title,
        Product,
        ProductName,
        Edition,
        EditionCategory,
        Version,
        ProductRelease,
        Company,
        DeveloperName,
        Copyright,
        Site,
        WebSite,
        WebSiteUrl,
        Support,
        SupportEmail,
        SupportForum,
        UpgradeUrl,
        HelpHomeFile,
        HelpNamespace,
        InstallationReport,
        LicenseKey,
        ShortName,
        ProductVersion,
        /// <summary>
        /// These aliases share their values with Company and Title. Each compares equal to its
        /// target and can't sit beside it as a separate switch case.
        /// </summary>
        CompanyName = Company,
        FullName = Title,
        MainWindowCaption = Title
    }
}
