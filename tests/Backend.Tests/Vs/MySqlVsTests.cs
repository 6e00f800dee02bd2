using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Devart.Data.MySql.Vs;
using Devart.Data.MySql.Vs.DDEX;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

namespace Backend.Tests.Vs
{
    // The MySQL provider's Visual Studio package (parts 008, 046, assembly Devart.Data.MySql.Vs).
    [Collection("Program")]
    public class MySqlVsTests
    {
        // The package's service callback (the one InitializeAsync registers) makes its DDEX object factory,
        // which makes the provider's comparers, and the package reports its product, version and edition.
        // Visual Studio's package base can't be constructed outside Visual Studio (its thread helper needs WPF),
        // so the package is made without running its constructors; what is checked is the package's own code.
        [Fact]
        public void PackageServesItsFactoryAndReportsTheProduct()
        {
            MySqlDataProviderPackage package = (MySqlDataProviderPackage)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MySqlDataProviderPackage));
            object factory = ((Task<object>)typeof(MySqlDataProviderPackage).GetMethod("PkgProviderObjectFactory", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(package, new object[] { null, CancellationToken.None, typeof(MySqlProviderObjectFactory) })).Result;
            DataSourceVersionComparer versions = (DataSourceVersionComparer)((DataProviderObjectFactory)factory).CreateObject(typeof(DataSourceVersionComparer));
            DataObjectItemComparer items = (DataObjectItemComparer)((DataProviderObjectFactory)factory).CreateObject(typeof(DataObjectItemComparer));

            string name, details, version;
            ((IVsInstalledProduct)package).OfficialName(out name);
            ((IVsInstalledProduct)package).ProductDetails(out details);
            ((IVsInstalledProduct)package).ProductID(out version);
            Assert.StartsWith(name, details);
            Assert.Equal("9.1.151.0", version);
            Assert.EndsWith("Edition: Professional", details);
            Assert.EndsWith(" 9.1 Professional", package.ProductTitle);

            // 046: versions order by their numeric parts (5.7.30 after 5.7.4), identifiers without regard to case.
            Assert.True(versions.Compare("5.7.30-log", "5.7.4") > 0);
            Assert.Equal(0, items.Compare("Table", new object[] { null, "shop", "Orders" }, 2, "ORDERS"));
            Assert.True(items.Compare("Table", "Name", null, "a") < 0);
        }
    }
}
