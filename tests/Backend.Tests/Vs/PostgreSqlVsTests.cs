using System;
using Devart.Data.PostgreSql.Vs;
using Devart.Data.PostgreSql.Vs.DDEX;
using Microsoft.VisualStudio.Data;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The PostgreSQL provider's Visual Studio package (part 012, assembly Devart.Data.PostgreSql.Vs).
    [Collection("Program")]
    public class PostgreSqlVsTests
    {
        // Loaded as VsHost loads it, the package's service callback makes its DDEX object factory and the
        // package reports its product, version and (trial) edition.
        [Fact]
        public void PackageServesItsFactoryAndReportsTheProduct()
        {
            PackageReport report = PackageHost.Load(typeof(PgSqlDataProviderPackage));

            Assert.IsType<PgSqlProviderObjectFactory>(report.Factory);
            Assert.Equal("Devart dotConnect for PostgreSQL", report.Name);
            Assert.Equal("8.3.10.0", report.Id);
            Assert.EndsWith("\r\nEdition: Trial", report.Details);
            Assert.Equal("dotConnect for PostgreSQL 8.3 Trial", report.Title);
        }

        // The identifier converter splits a name into the type's parts (right-aligned, dots inside quotes
        // kept), unquotes them, and quotes back only the parts that need it.
        [Fact]
        public void IdentifierConverterSplitsAndQuotesNames()
        {
            DataObjectIdentifierConverter converter = new PgSqlDataObjectIdentifierConverter(new DataConnection());

            Assert.Equal(new object[] { "", "public", "Order.Items" }, converter.ConvertToArray("Table", "public.\"Order.Items\""));
            Assert.Equal("public.\"Order.Items\".id", converter.ConvertToString("Column", new object[] { "", "public", "Order.Items", "id" }));
            Assert.Throws<FormatException>(() => converter.ConvertToArray("Table", "a.b.c.d"));
            Assert.Throws<NotSupportedException>(() => converter.ConvertToArray("Trigger", "t"));
        }
    }
}
