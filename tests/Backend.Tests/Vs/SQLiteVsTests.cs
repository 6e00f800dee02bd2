using Devart.Data.SQLite.Vs;
using Devart.Data.SQLite.Vs.DDEX;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The SQLite provider's Visual Studio package (part 047, assembly Devart.Data.SQLite.Vs).
    [Collection("Program")]
    public class SQLiteVsTests
    {
        // Loaded as VsHost loads it, the callback the package declares with its services makes its DDEX
        // object factory, and the package reports its product, version and (trial) edition.
        [Fact]
        public void PackageServesItsFactoryAndReportsTheProduct()
        {
            PackageReport report = PackageHost.Load(typeof(SQLiteDataProviderPackage));

            Assert.IsType<SQLiteProviderObjectFactory>(report.Factory);
            Assert.Equal("6.0.0.0", report.Id);
            Assert.EndsWith("\r\nEdition: Trial", report.Details);
            Assert.Equal("dotConnect for SQLite 6.0 Trial", report.Title);
        }
    }
}
