using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The LINQ package (part 002, assembly Devart.Data.Linq.Vs).
    [Collection("Program")]
    public class LinqVsTests
    {
        // With a model selected in Solution Explorer, Refresh Classes runs the model's custom tool and Export
        // SQL Metadata writes the model's database side to <model>.map, added to the project.
        [Fact]
        public void MenuCommandsWorkOnTheSelectedModel()
        {
            // A fresh folder per run, so the model file and the exported Shop.map never meet files
            // left by another run.
            string folder = Path.Combine(Path.GetTempPath(), "LinqVs_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Shop.lqml");
            XNamespace ns = "http://schemas.devart.com/linqconnect/mapping";
            new XElement(ns + "Database", new XAttribute("Name", "shop"), new XAttribute("Class", "ShopContext"),
                new XElement(ns + "Table", new XAttribute("Name", "public.orders"), new XAttribute("Member", "Orders"),
                    new XElement(ns + "Type", new XAttribute("Name", "Order"), new XAttribute("Id", "1"),
                        new XElement(ns + "Column", new XAttribute("Name", "id"), new XAttribute("Member", "Id"), new XAttribute("Type", "System.Int32"), new XAttribute("IsPrimaryKey", "true"))))).Save(file);
            HostProject project = new HostProject(folder, "Shop", HostProject.SdkCSharpKind);
            HostItem model = project.Items.Add(project, file);
            HostDte dte = new HostDte(project);
            // Both menu commands act on the Solution Explorer selection, so the model has to be
            // selected before either runs.
            dte.Selected.Add(model);

            PackageHost.RunLinqCommand("RefreshClassHandler", dte);
            PackageHost.RunLinqCommand("ExportSqlMetadataHandler", dte);

            // Refresh Classes runs the model's custom tool exactly once.
            Assert.Equal(1, model.CustomToolRuns);
            XElement column = XDocument.Load(Path.Combine(folder, "Shop.map")).Descendants(ns + "Column").Single();
            // The exported column carries Name, Member and IsPrimaryKey in that order, and not the
            // model's CLR Type attribute.
            Assert.Equal("id Id true", string.Join(" ", column.Attributes().Select(a => a.Value)));
            // The export adds the map file to the project as well as writing it to disk.
            Assert.Contains(project.Items.Items, i => i.FullPath.EndsWith("Shop.map"));
        }
    }
}
