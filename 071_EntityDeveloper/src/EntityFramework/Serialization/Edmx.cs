/*
 * Reads and writes Entity Framework EDMX model files for an EntityContextModel, and can also emit
 * the storage, conceptual and mapping sections as separate files or in-memory streams. Parsing is
 * a forward-only state machine over one XmlTextReader: the root element fixes the framework
 * version, and each section element is handed to the Ssdl, Csdl or MappingSpecSerializer parser
 * sharing that reader. The designer section is parsed here into context options. Saving creates
 * fresh section serializers over the same Edmx, so the ssdl, csdl and msl fields hold whichever
 * objects the last load or save produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Devart.Common;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.OrmObjects;
using EntityDeveloper.EntityFramework.Common;

namespace EntityDeveloper.EntityFramework.Serialization
{
  /// <summary>
  /// EDMX reader and writer holding the context model and the three section serializers. Instances
  /// are built only through the static factory methods, each of which passes the target context.
  /// </summary>
  public class Edmx : EdmFile
  {
    private const string StringSource = "EDMX";
    private const string ParsingFailedError = "EDMX parsing failed";
    private const string ParsingFailedAtLineError = "EDMX parsing failed at line #{0} with message: '{1}'";
    /// <summary>
    /// Appended to every parse error shown to the user, because a failed parse leaves part of the
    /// model unread and a later save would drop it.
    /// </summary>
    private const string FailureWarningMessage = "Warning! The error means that a part of the model cannot be read. If you save model after this, the unrecognized XML will be lost. It is strongly recommended to create a backup copy of the model to be able to restore it to the original state if needed.";

    /// <summary>
    /// Maps each framework version to five strings. Parse matches the Version attribute against
    /// First, and Save writes First as the Version attribute and Second as the edmx namespace.
    /// Version5 and Version6 share one instance, so a file with Version "3.0" matches both of them.
    /// </summary>
    internal Dictionary<EntityFrameworkVersion, TextQuintet>
        VersionDescriptors = new Dictionary<EntityFrameworkVersion, TextQuintet>(2);

    private Csdl csdl;
    private Ssdl ssdl;
    private MappingSpecSerializer msl;
    private EntityContextModel context;
    /// <summary>
    /// Set to true only by ToXmlMappingStreams, where the section serializers write to
    /// MemoryStreams instead of files or a shared writer.
    /// </summary>
    private bool streaming = false;
    private bool errorLogEnabled = false;
    private List<string> errorLog;

    /// <summary> Create empty instance of EDMX model </summary>
    private Edmx()
    {
      EntityFrameworkModelDescriptor descriptor = new EntityFrameworkModelDescriptor();
      // Default context from a new descriptor. The overload that takes a context replaces it right
      // after this constructor runs.
      context = (EntityContextModel)descriptor.CreateContextModel();

      // These message formats are assigned to inherited members. Their placeholders take tag names
      // and the reader's current line number.
      AttributeMissingError = "EDMX parsing failed: The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.";
      UnwantedTagError = "EDMX parsing failed: The unexpected tag '{0}' found at line #{1}.";
      UnexpectedTagFoundError = "EDMX parsing failed: The tag '{0}' waiting, but tag '{1}' found at line #{2}.";
      ClosingTagWaitingError = "EDMX parsing failed: The closing tag '{0}' waiting, but tag '{1}' found at line #{2}.";
      UnexpectedClosingTagFoundError = "EDMX parsing failed: The tag '{0}' waiting, but closing tag '{1}' found at line #{2}.";

      streaming = false;

      VersionDescriptors.Add(EntityFrameworkVersion.Version1,
          new TextQuintet("1.0",
              "http://schemas.microsoft.com/ado/2007/06/edmx",
              "http://schemas.microsoft.com/ado/2006/04/edm/ssdl",
              "http://schemas.microsoft.com/ado/2006/04/edm",
              "urn:schemas-microsoft-com:windows:storage:mapping:CS"));

      VersionDescriptors.Add(EntityFrameworkVersion.Version4,
          new TextQuintet("2.0",
              "http://schemas.microsoft.com/ado/2008/10/edmx",
              "http://schemas.microsoft.com/ado/2009/02/edm/ssdl",
              "http://schemas.microsoft.com/ado/2008/09/edm",
              "http://schemas.microsoft.com/ado/2008/09/mapping/cs"));

      TextQuintet edmxVersion = new TextQuintet("3.0",
          "http://schemas.microsoft.com/ado/2009/11/edmx",
          "http://schemas.microsoft.com/ado/2009/11/edm/ssdl",
          "http://schemas.microsoft.com/ado/2009/11/edm",
          "http://schemas.microsoft.com/ado/2009/11/mapping/cs");
      VersionDescriptors.Add(EntityFrameworkVersion.Version5, edmxVersion);
      VersionDescriptors.Add(EntityFrameworkVersion.Version6, edmxVersion);

      // Error dialogs listing ErrorLog entries are suppressed when the program runs as a console
      // application.
      ErrorLogEnabled = !StartupInfo.IsConsole;
      ErrorLog = new List<string>();
    }

    /// <summary> Create EDMX model and configure it for specified context </summary>
    private Edmx(EntityContextModel context)
      : this()
    {
      this.context = context;
    }

    /// <summary> Save EDMX model into a stream </summary>
    /// <param name="context">Context model</param>
    public static void Save(EntityContextModel context, Stream stream)
    {
      // Serializes the whole model as one indented UTF-8 document. No XML declaration is written
      // here, unlike the section writers built by SetupXmlTextWriter.
      Edmx edmx = new Edmx(context);
      XmlTextWriter xml = new XmlTextWriter(stream, Encoding.UTF8);
      xml.Formatting = Formatting.Indented;
      edmx.Save(xml);
    }

    /// <summary>
    /// The writer is built over LineCountingWriter with UTF-8. The caller keeps that wrapper and
    /// hands it to the section serializer together with the stream.
    /// </summary>
    private static XmlTextWriter SetupXmlTextWriter(MemoryStream ms, out LineCountingWriter tw)
    {
      // The LineCountingWriter is returned through the out parameter so the caller can hand it to
      // the section serializer along with the stream.
      tw = new LineCountingWriter(ms, Encoding.UTF8);
      return SetupXmlTextWriter(new XmlTextWriter(tw));
    }

    private static XmlTextWriter SetupXmlTextWriter(string fileName)
    {
      // Creates the file, or empties an existing one, before the XmlTextWriter opens it by name.
      File.WriteAllText(fileName, string.Empty, Encoding.UTF8);
      return SetupXmlTextWriter(new XmlTextWriter(fileName, Encoding.UTF8));
    }

    private static XmlTextWriter SetupXmlTextWriter(XmlTextWriter xtw)
    {
      xtw.Formatting = Formatting.Indented;
      // Every writer from these helpers has already emitted the XML declaration, so callers write
      // the root element next.
      xtw.WriteStartDocument();

      return xtw;
    }

    /// <summary>
    /// Uses the context's FileName as the base name for the three output files.
    /// </summary>
    public static Edmx SaveXmlMappingToFiles(EntityContextModel context, string destinationFolder)
    {
      return Edmx.SaveXmlMappingToFiles(context, destinationFolder, context.FileName);
    }

    /// <summary> Save SSDL, CSDL and MSL into separate files </summary>
    /// <param name="context">Context model</param>
    /// <param name="destinationFolder">Directory to save SSDL, CSDL and MSL</param>
    public static Edmx SaveXmlMappingToFiles(EntityContextModel context, string destinationFolder, string baseFileName)
    {
      Edmx edmx = new Edmx(context);
      // Sets the Ssdl, Csdl and Msl properties of the returned instance to the serializers that
      // wrote the files.
      edmx.ToXmlMappingFiles(destinationFolder, baseFileName);

      return edmx;
    }

    /// <summary> Create EDMX model from XML file </summary>
    /// <param name="reader">XML file reader</param>
    /// <param name="context">Context model</param>
    public static Edmx LoadFromReader(XmlTextReader reader, EntityContextModel context)
    {
      Edmx edmx = new Edmx(context);
      // Parse shows errors in a dialog instead of throwing, so the returned Edmx may hold only the
      // sections read before the failure.
      edmx.Parse(reader);

      return edmx;
    }

    /// <summary> Parse </summary>
    /// <param name="reader">Text reader </param>
    protected override void Parse(XmlTextReader reader)
    {
      // A null reader leaves the instance unparsed, and it is also not closed.
      if (reader == null)
        return;

      this.reader = reader;
      // Tracks the last recognised top-level element. Each element must be the one expected after
      // the current state, in this order: Edmx, Runtime, StorageModels, ConceptualModels,
      // Mappings, Designer.
      EdmxPart edmxPart = EdmxPart.None;
      bool done = false;

      try
      {
        while (reader.Read())
        {
          string name = reader.Name;
          XmlNodeType nodeType = reader.NodeType;

          // Text, comments, whitespace and end tags are skipped. Only start elements drive the
          // transitions.
          if (nodeType == XmlNodeType.Element)
          {
            switch (edmxPart)
            {
              case EdmxPart.None:
                if (EdmxNames.NameMatches(name, "edmx:Edmx"))
                  edmxPart = EdmxPart.Edmx;
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:Edmx", name, reader.LineNumber));

                string version = reader.GetAttribute("Version");
                if (String.IsNullOrEmpty(version))
                  throw new EdmException(
                      string.Format(AttributeMissingError, "Version", "edmx:Edmx", reader.LineNumber));

                // Finds every framework version whose Version string equals the attribute. If
                // nothing matches, First() throws, and the catch below reports it as a parse
                // error.
                List<KeyValuePair<EntityFrameworkVersion, TextQuintet>> localVersions =
                    VersionDescriptors.Where(kvp => kvp.Value.First == version).ToList();

                // An ambiguous match keeps the current setting when it is among the candidates.
                // For example, "3.0" with the setting at Version6 stays Version6, but with the
                // setting at Version4 it becomes the first matching entry the dictionary
                // enumerates.
                if ((localVersions.Count > 1) && (localVersions.Any(kvp => kvp.Key == Context.Settings.EntityFrameworkVersion)))
                    Context.Settings.EntityFrameworkVersion = localVersions.First(kvp => kvp.Key == Context.Settings.EntityFrameworkVersion).Key;
                else
                    Context.Settings.EntityFrameworkVersion = localVersions.First().Key;
                break;

              case EdmxPart.Edmx:
                if (EdmxNames.NameMatches(name, "edmx:Runtime"))
                  edmxPart = EdmxPart.Runtime;
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:Runtime", name, reader.LineNumber));
                break;

              case EdmxPart.Runtime:
                if (EdmxNames.NameMatches(name, "edmx:StorageModels"))
                {
                  edmxPart = EdmxPart.Ssdl;
                  // The section parser reads from the shared reader, so the next loop iteration
                  // resumes wherever it stopped.
                  ssdl = Ssdl.Parse(this, reader);
                }
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:StorageModels", name, reader.LineNumber));
                break;

              case EdmxPart.Ssdl:
                if (EdmxNames.NameMatches(name, "edmx:ConceptualModels"))
                {
                  edmxPart = EdmxPart.Csdl;
                  csdl = Csdl.Parse(this, reader);
                }
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:ConceptualModels", name, reader.LineNumber));
                break;


              case EdmxPart.Csdl:
                if (EdmxNames.NameMatches(name, "edmx:Mappings"))
                {
                  edmxPart = EdmxPart.Msl;
                  msl = MappingSpecSerializer.Parse(this, reader);
                }
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:Mappings", name, reader.LineNumber));
                break;

              case EdmxPart.Msl:
                if (EdmxNames.NameMatches(name, "edmx:Designer"))
                {
                  edmxPart = EdmxPart.Designer;
                  // ParseDesigner reads up to edmx:Diagrams or the end of edmx:Designer, and the
                  // outer loop then stops without reading the diagram content.
                  ParseDesigner();
                  done = true;
                }
                else
                  throw new EdmException(
                      string.Format(UnexpectedTagFoundError, "edmx:Designer", name, reader.LineNumber));
                break;

              case EdmxPart.Designer:
                done = true;
                break;
            }
          }

          if (done)
            break;
        } // while ...

        // Errors collected in ErrorLog don't stop the parse. They are shown in one dialog
        // afterwards, followed by the data-loss warning.
        if (ErrorLogEnabled && ErrorLog.Count > 0)
        {
          string errorMessage = string.Join(Environment.NewLine, ErrorLog.ToArray()) + Environment.NewLine + FailureWarningMessage;
          Messages.ShowError(Windows.DialogOwner, errorMessage);
        }
      }
      catch (Exception e)
      {
          // Any exception ends parsing and is shown to the user rather than rethrown, so callers
          // still get the partly filled instance.
          Messages.ShowError(Windows.DialogOwner, e.Message + Environment.NewLine + FailureWarningMessage);
      }
      finally
      {
        // Runs even after a failure, so a storage model that was read keeps its name from the SSDL
        // schema namespace.
        if (ssdl != null)
          Context.StorageModel.Name = this.Ssdl.Schema.GetNamespace();

        // The reader is closed on every path, including errors.
        reader.Close();
      }
    }

    /// <summary>
    /// Reads the designer section into context settings. The three flags record whether the reader
    /// is inside Connection, Options or a DesignerInfoPropertySet. End tags clear them, so nesting
    /// is enforced only by these flags.
    /// </summary>
    private void ParseDesigner()
    {
      bool connectionPart = false;
      bool optionsPart = false;
      bool designerInfoPropertySetPart = false;

      try
      {
        while (reader.Read())
        {
          string name = reader.Name;
          XmlNodeType nodeType = reader.NodeType;

          if (nodeType == XmlNodeType.Element)
          {
            if (EdmxNames.NameMatches(name, "edmx:Connection"))
              connectionPart = true;
            else if (EdmxNames.NameMatches(name, "edmx:Options"))
              optionsPart = true;
            else if (name == "DesignerInfoPropertySet")
            {
              // A property set is accepted only inside Connection or Options.
              if (!(optionsPart | connectionPart))
                throw new EdmException(string.Format(UnwantedTagError, "DesignerInfoPropertySet", reader.LineNumber));
              
              designerInfoPropertySetPart = true;
            }
            else if (name == "DesignerProperty")
            {
              if(!designerInfoPropertySetPart)
                throw new EdmException(string.Format(UnexpectedTagFoundError, "DesignerInfoPropertySet", "DesignerProperty", reader.LineNumber));

              string designerPropertyName = reader.GetAttribute("Name");
              if(string.IsNullOrEmpty(designerPropertyName))
                throw new EdmException(string.Format(AttributeMissingError, "Name", "DesignerProperty", reader.LineNumber));

              string designerPropertyValue = reader.GetAttribute("Value");
              if(string.IsNullOrEmpty(designerPropertyValue))
                throw new EdmException(
                  string.Format(AttributeMissingError, "Value", "DesignerProperty", reader.LineNumber));

              // Each property is applied only in its own section. For example, ValidateOnBuild
              // inside Connection is read but ignored.
              if (connectionPart && designerPropertyName == "MetadataArtifactProcessing")
                context.MetadataArtifactProcessing 
                  = (MetadataArtifactProcessing)Enum.Parse(typeof(MetadataArtifactProcessing), designerPropertyValue);
              if(optionsPart && designerPropertyName == "ValidateOnBuild")
                context.ValidateOnBuild = bool.Parse(designerPropertyValue);
              if (optionsPart && designerPropertyName == "IncludeForeignKeysInModel")
                context.Settings.IncludeForeignKeysInModel = bool.Parse(designerPropertyValue);
              // Only a true value changes anything, and it sets all three pluralization rules. A
              // false value leaves the existing rules as they are.
              if (optionsPart && designerPropertyName == "EnablePluralization" && bool.Parse(designerPropertyValue))
              {
                context.Settings.DatabaseFirstSettings.MemberRules.Pluralization = Pluralization.Pluralize;
                context.Settings.DatabaseFirstSettings.EntitySetRules.Pluralization = Pluralization.Pluralize;
                context.Settings.DatabaseFirstSettings.EntityRules.Pluralization = Pluralization.Pluralize;
              }
            }
            else if (EdmxNames.NameMatches(name, "edmx:Diagrams"))
              return;
          }
          else if (nodeType == XmlNodeType.EndElement)
          {
            if (EdmxNames.NameMatches(name, "edmx:Connection"))
              connectionPart = false;
            else if (EdmxNames.NameMatches(name, "edmx:Options"))
              optionsPart = false;
            else if (name == "DesignerInfoPropertySet")
              designerInfoPropertySetPart = false;
            else if (EdmxNames.NameMatches(reader.Name, "edmx:Designer"))
              return;
          }
        }
      }
      catch (EdmException)
      {
        // EdmExceptions already carry a formatted message and pass through unchanged.
        throw;
      }
      catch(Exception e)
      {
        // Other failures, such as a Value that Enum.Parse or bool.Parse rejects, are wrapped with
        // the current line number.
        throw new EdmException(string.Format(ParsingFailedAtLineError, reader.LineNumber, e.Message), e);
      }
    }

    public override void Save(XmlTextWriter writer)
    {
      writer.WriteStartElement("edmx:Edmx");
      
      // Indexing by the current setting throws KeyNotFoundException if the version has no
      // descriptor. Version and namespace always come from the same entry.
      writer.WriteAttributeString("Version", VersionDescriptors[Context.Settings.EntityFrameworkVersion].First);
      writer.WriteAttributeString("xmlns:edmx", VersionDescriptors[Context.Settings.EntityFrameworkVersion].Second);
      SaveRuntime(writer);

      // The designer section follows the runtime section, which is the order Parse requires on
      // reading.
      SaveDesigner(writer);
      writer.WriteEndElement();

      writer.Flush();
    }

    private void ToXmlMappingFiles(string destinationFolder, string baseFileName)
    {
        // The current directory is changed below so that a relative destinationFolder resolves
        // against the model file's folder. The finally block restores the original directory even
        // if a write fails.
        string currentDirectory = Directory.GetCurrentDirectory();

        try
        {
            if (!string.IsNullOrEmpty(Context.FullFileName))
            {
                string directoryName = Path.GetDirectoryName(Context.FullFileName);
                // When the model has no file name or its folder is missing, relative paths resolve
                // against the unchanged current directory.
                if (Directory.Exists(directoryName))
                    Directory.SetCurrentDirectory(directoryName);
            }

            // For example, folder "out" with base name "Model" writes out\Model.ssdl, then
            // Model.csdl and Model.msl beside it.
            string fileName = Path.Combine(destinationFolder, baseFileName + ".ssdl");
            // Each using block disposes its writer, closing that file before the next section
            // starts.
            using (XmlTextWriter writer = SetupXmlTextWriter(fileName))
            {
                this.ssdl = new Ssdl(this);
                ssdl.FileName = fileName;
                ssdl.Save(writer);
            }

            fileName = Path.Combine(destinationFolder, baseFileName + ".csdl");
            using (XmlTextWriter writer = SetupXmlTextWriter(fileName))
            {
                this.csdl = new Csdl(this);
                csdl.FileName = fileName;
                csdl.Save(writer);
            }

            fileName = Path.Combine(destinationFolder, baseFileName + ".msl");
            using (XmlTextWriter writer = SetupXmlTextWriter(fileName))
            {
                this.msl = new MappingSpecSerializer(this);
                msl.FileName = fileName;
                msl.Save(writer);
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(currentDirectory);
        }
    }

    /// <summary> Save SSDL, CSDL and MSL into MemoryStream </summary>
    /// <param name="context">Context model</param>
    public static Edmx SaveXmlMappingToStreams(EntityContextModel context)
    {
      Edmx edmx = new Edmx(context);
      edmx.ToXmlMappingStreams();
      return edmx;
    }

    private void ToXmlMappingStreams()
    {
      // Marks the instance as streaming before any section is saved.
      streaming = true;

      // Each section gets its own MemoryStream and LineCountingWriter, which are attached to the
      // serializer so they can be read back after the save.
      MemoryStream stream = new MemoryStream();
      LineCountingWriter tw;
      XmlTextWriter writer = SetupXmlTextWriter(stream, out tw);
      this.ssdl = new Ssdl(this);
      ssdl.Stream = stream;
      ssdl.StreamWriterWrapper = tw;
      ssdl.Save(writer);
      // Flushing pushes buffered XML into the stream before it is rewound, so readers see the
      // whole section from position 0.
      writer.Flush();
      stream.Position = 0;

      stream = new MemoryStream();
      writer = SetupXmlTextWriter(stream, out tw);
      this.csdl = new Csdl(this);
      csdl.Stream = stream;
      csdl.StreamWriterWrapper = tw;
      csdl.Save(writer);
      writer.Flush();
      stream.Position = 0;

      stream = new MemoryStream();
      writer = SetupXmlTextWriter(stream, out tw);
      this.msl = new MappingSpecSerializer(this);
      msl.Stream = stream;
      msl.StreamWriterWrapper = tw;
      msl.Save(writer);
      writer.Flush();
      stream.Position = 0;
    }

    /// <summary>
    /// Writes one edmx:Runtime element holding the storage, conceptual and mapping sections, each
    /// preceded by an XML comment. The writer is shared, so the element order here is the order
    /// Parse expects.
    /// </summary>
    private void SaveRuntime(XmlTextWriter xml)
    {
      xml.WriteComment(" EF Runtime content ");
      xml.WriteStartElement("edmx:Runtime");

      xml.WriteComment(" SSDL content ");
      xml.WriteStartElement("edmx:StorageModels");
      // A new serializer is created on every save and replaces any parsed one in the field.
      this.ssdl = new Ssdl(this);
      ssdl.Save(xml);
      xml.WriteEndElement();

      xml.WriteComment(" CSDL content ");
      xml.WriteStartElement("edmx:ConceptualModels");
      this.csdl = new Csdl(this);
      csdl.Save(xml);
      xml.WriteEndElement();

      xml.WriteComment(" MSL content ");
      xml.WriteStartElement("edmx:Mappings");
      this.msl = new MappingSpecSerializer(this);
      msl.Save(xml);
      xml.WriteEndElement();

      xml.WriteEndElement();
    }

    /// <summary>
    /// Writes the designer section that ParseDesigner reads back. The Connection and Options
    /// property sets mirror the names it recognises.
    /// </summary>
    private void SaveDesigner(XmlTextWriter xml)
    {
      xml.WriteComment(" EF Designer content ");
      xml.WriteStartElement("edmx:Designer");

      // Declares the edmx namespace as the default namespace on the Designer element, so the
      // unprefixed DesignerInfoPropertySet and DesignerProperty elements fall in it.
      xml.WriteAttributeString("xmlns", VersionDescriptors[Context.Settings.EntityFrameworkVersion].Second);

      // Connection
      xml.WriteStartElement("edmx:Connection");
      xml.WriteStartElement("DesignerInfoPropertySet");
        xml.WriteStartElement("DesignerProperty");
          xml.WriteAttributeString("Name", "MetadataArtifactProcessing");
          xml.WriteAttributeString("Value", this.context.MetadataArtifactProcessing.ToString());
        xml.WriteEndElement();
      xml.WriteEndElement();
      xml.WriteEndElement();

      // Options      
      xml.WriteStartElement("edmx:Options");
      xml.WriteStartElement("DesignerInfoPropertySet");
        xml.WriteStartElement("DesignerProperty");
          xml.WriteAttributeString("Name", "ValidateOnBuild");
          // Booleans are lowercased, so True is written as "true".
          xml.WriteAttributeString("Value", this.context.ValidateOnBuild.ToString().ToLower());
        xml.WriteEndElement();
        xml.WriteStartElement("DesignerProperty");
          xml.WriteAttributeString("Name", "EnablePluralization");
          // Written as true only when all three rule sets pluralize, which is the state a true
          // value produces on load. Any mix is written as false.
          xml.WriteAttributeString("Value", (context.Settings.DatabaseFirstSettings.EntityRules.Pluralization == Pluralization.Pluralize 
                && context.Settings.DatabaseFirstSettings.EntitySetRules.Pluralization == Pluralization.Pluralize
                && context.Settings.DatabaseFirstSettings.MemberRules.Pluralization == Pluralization.Pluralize)
            .ToString().ToLower());
        xml.WriteEndElement();
        xml.WriteStartElement("DesignerProperty");
        xml.WriteAttributeString("Name", "IncludeForeignKeysInModel");
        xml.WriteAttributeString("Value",
            this.context.Settings.IncludeForeignKeysInModel.ToString().ToLower());
        xml.WriteEndElement();

      xml.WriteEndElement();
      xml.WriteEndElement();

      // Designer
      xml.WriteStartElement("edmx:Diagrams");
      // The diagrams part always holds one empty diagram named Main. Parse stops before reading
      // it.
      xml.WriteStartElement("Diagram");
      xml.WriteAttributeString("Name", "Main");

      xml.WriteEndElement();
      xml.WriteEndElement();

      xml.WriteEndElement();
    }

    /// <summary>
    /// Builds section streams from the EDMX that the query executor retrieves for a code-first
    /// model. If retrieval raises EDApplicationException, the returned instance has null Ssdl, Csdl
    /// and Msl.
    /// </summary>
    public static Edmx SaveFluentMappingAsXmlToStreams(EntityContextModel context)
    {
        if (context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
            throw new InvalidOperationException("Unexpected EntityFrameworkVersion 'Version1'.");

      var generator = new EntityModelQueryExecutor(context);

      Stream originalMappingStream = null;
      var oldViewGeneration = context.ViewGeneration;

      try
      {
        // View generation is switched off only for the retrieval call. The finally block restores
        // the previous value whether or not it fails.
        context.ViewGeneration = false;
        originalMappingStream = generator.RetrieveCodeFirstMetadata();
      }
      catch (EDApplicationException)
      {
        // No changes, do nothing
      }
      finally
      {
        context.ViewGeneration = oldViewGeneration;
      }

      var result = new Edmx(context);

      if (originalMappingStream != null)
      {
        var xDocument = XDocument.Load(originalMappingStream);
        // Section elements are looked up in the root's namespace, so any edmx version is accepted.
        var ns = xDocument.Root.Name.Namespace;

        // Single throws unless the document holds exactly one element of each kind.
        var ssdl = xDocument.Descendants(ns + "StorageModels").Single();
        var csdl = xDocument.Descendants(ns + "ConceptualModels").Single();
        var msl = xDocument.Descendants(ns + "Mappings").Single();

        result.ssdl = new Ssdl(result);
        result.ssdl.Stream = CreateFromXElement(ssdl, "Schema");

        result.csdl = new Csdl(result);
        result.csdl.Stream = CreateFromXElement(csdl, "Schema");

        result.msl = new MappingSpecSerializer(result);
        result.msl.Stream = CreateFromXElement(msl, "Mapping");
      } 
      
      return result;
    }

    /// <summary>
    /// Copies the single child element with the given local name into a new MemoryStream, rewound
    /// to the start. Single throws if there isn't exactly one.
    /// </summary>
    private static MemoryStream CreateFromXElement(XElement xElement, string destinationElementName)
    {
      var requiredElement = xElement.Elements().Single(e => e.Name.LocalName == destinationElementName);
      var result = new MemoryStream();
      // The StreamWriter is flushed but not disposed, because disposing it would close the
      // returned MemoryStream.
      var sw = new StreamWriter(result);
      var content = requiredElement.ToString();
      sw.Write(content);
      sw.Flush();
      result.Position = 0;
      return result;
    }

    /// <summary> Context of EDMX model </summary>
    public EntityContextModel Context
    {
      get
      {
        return context;
      }
    }

    /// <summary> SSDL model </summary>
    public Ssdl Ssdl
    {
      get
      {
        return ssdl;
      }
    }

    /// <summary> CSDL model </summary>
    public Csdl Csdl
    {
      get
      {
        return csdl;
      }
    }

    /// <summary> MSL model </summary>
    public MappingSpecSerializer Msl
    {
      get
      {
        return msl;
      }
    }

    public bool Streaming
    {
      get
      {
        return this.streaming;
      }
    }


    /// <summary> Specify that errors found during parsing of the EDMX should be logged </summary>
    public bool ErrorLogEnabled
    {
      get
      {
        return errorLogEnabled;
      }
      set
      {
        errorLogEnabled = value;
      }
    }

    /// <summary> Error log items with information about errors found during parsing of the EDMX </summary>
    public List<string> ErrorLog
    {
      get
      {
        return errorLog;
      }
      private set
      {
        errorLog = value;
      }
    }
  }
}
