/*
 * Loads and saves an entity model in EDMX form through the Edmx helper, always working on the
 * model held by the base serializer, cast to EntityContextModel. Separate mapping files are
 * written only when the model does not embed its metadata in the output assembly. A static helper
 * reads just the storage provider name from an EDMX stream without building a model.
 */
using System.IO;
using System.Xml.Serialization;
using EntityDeveloper.Core.Model.Groups;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Serialization;
using EntityDeveloper.Core;

namespace EntityDeveloper.EntityFramework.Serialization
{
    internal class EntityModelSerializer : ModelSerializer
    {
        protected override ModelSettingsSerializer CreateModelSettingsSerializer()
        {
            return new EntityModelSettingsSerializer(GetContextModel());
        }

        public override void SaveXmlMappingFiles()
        {
            // The mapping files go into the directory that contains the model file (FullFileName),
            // so that path must be set before this runs.
            if (GetContextModel().MetadataArtifactProcessing != MetadataArtifactProcessing.EmbedInOutputAssembly)
                Edmx.SaveXmlMappingToFiles(GetContextModel(), Path.GetDirectoryName(GetContextModel().FullFileName));
        }

        public override void SaveModel(Stream stream)
        {
            Edmx.Save(GetContextModel(), stream);
        }

        public override void LoadModel(Stream stream)
        {
            // Setting XmlResolver to null stops the reader from resolving external resources such
            // as DTDs while the EDMX is parsed.
            Edmx.LoadFromReader(new System.Xml.XmlTextReader(stream) { XmlResolver = null }, GetContextModel());
        }

        public static string GetProviderName(Stream stream)
        {
            var document = new System.Xml.XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);

            var nsmgr = new System.Xml.XmlNamespaceManager(document.NameTable);
            nsmgr.AddNamespace("edmx", "http://schemas.microsoft.com/ado/2007/06/edmx");
            nsmgr.AddNamespace("ssdl", "http://schemas.microsoft.com/ado/2006/04/edm/ssdl");
            // The first Provider attribute found on the storage schema under Runtime/StorageModels
            // is returned. A document without that path gives an empty string rather than null.
            var attribute = document.SelectSingleNode("//edmx:Edmx/edmx:Runtime/edmx:StorageModels/ssdl:Schema/@Provider", nsmgr);
            if (attribute != null)
                return ((System.Xml.XmlAttribute)attribute).Value;
            return string.Empty;
        }

        public EntityContextModel GetContextModel()
        {
            // Every member goes through this cast, so the serializer only works with an
            // EntityContextModel; any other model type throws InvalidCastException.
            return (EntityContextModel)base.Model;
        }
    }
}
