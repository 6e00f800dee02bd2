/*
 * Base for serializers that read or write one EDM XML file. Subclasses implement Parse over an
 * XmlTextReader and Save over an XmlTextWriter, and they share the edmx model, reader and writer
 * fields. Error text comes from the format templates held as constants. When the model is
 * streaming, MarkValidationStart and MarkValidationEnd bracket an element's output and record the
 * 1-based line range it takes in the written stream. The writer and StreamWriterWrapper must be
 * set before either is called.
 */
using System.IO;
using System.Xml;

using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
    public abstract class EdmFile : ModelSerializerBase
    {
        /// <summary>
        /// Each template starts with a space or ": ", so it reads correctly when placed after a
        /// preceding name.
        /// </summary>
        protected const string BaseParsingFailed = " parsing failed";
        protected const string BaseParsingGeneralError = " at line #{0} with message: '{1}'";
        private const string Separator = ": ";
        /// <summary>
        /// The placeholders are {0} for the attribute name, {1} for the tag name and {2} for the
        /// line number.
        /// </summary>
        protected const string BaseAttributeMissingError = ": The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.";
        protected const string BaseUnwantedTagError = ": The unexpected tag '{0}' found at line #{1}.";
        protected const string BaseUnexpectedTagFoundError = ": The tag '{0}' waiting, but tag '{1}' found at line #{2}.";
        protected const string BaseClosingTagWaitingError = ": The closing tag '{0}' waiting, but tag '{1}' found at line #{2}.";
        protected const string BaseUnexpectedClosingTagFoundError = ": The tag '{0}' waiting, but closing tag '{1}' found at line #{2}.";
        protected const string BaseUnexpectedAttributeValueFoundError = ": The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.";
        protected const string BaseWaitingButAttributeValueFoundError = ": Waiting for value '{0}' of attribute '{1}' but unexpected value '{2}' found at line #{3}.";

        /// <summary>
        /// These per-instance messages are not assigned in this class, so they stay null until set
        /// elsewhere.
        /// </summary>
        protected string AttributeMissingError;
        protected string UnwantedTagError;
        protected string UnexpectedTagFoundError;
        protected string ClosingTagWaitingError;
        protected string UnexpectedClosingTagFoundError;
        protected string UnexpectedAttributeValueFoundError;
        protected string WaitingButAttributeValueFoundError;

        protected Edmx edmx;
        protected XmlTextReader reader;
        protected XmlTextWriter writer;
        private string fileName;
        private MemoryStream stream;
        private LineCountingWriter streamWriterWrapper;

        protected abstract void Parse(XmlTextReader reader);
        public abstract void Save(XmlTextWriter writer);

        /// <summary>
        /// This returns true only when the element implements IValidable, whatever its concrete
        /// type.
        /// </summary>
        internal bool IsValidable(ModelObjectBase element)
        {
            return element is IValidable;
        }

        internal void MarkValidationStart(ModelObjectBase element)
        {
            if (!this.edmx.Streaming)
                return;
            IValidable validable = element;
            // A null element is never checked, so no position is stored for it.
            if (validable == null)
                return;
            this.writer.Flush();
            ((StreamValidationCache)validable.Validator).GetState(this.writer.BaseStream).BeginRange(streamWriterWrapper.GetNewlineCount() + 1);
        }

        internal void MarkValidationEnd(ModelObjectBase element)
        {
            if (!this.edmx.Streaming)
                return;
            IValidable validable = element;
            if (validable == null)
                return;
            // This uses the same flush and count as the start mark, giving the line where the
            // element's output ends in the same base stream's state.
            this.writer.Flush();
            ((StreamValidationCache)validable.Validator).GetState(this.writer.BaseStream).EndRange(streamWriterWrapper.GetNewlineCount() + 1);
        }

        public string FileName
        {
            get => this.fileName;
            set => this.fileName = value;
        }

        public MemoryStream Stream
        {
            get => this.stream;
            set => this.stream = value;
        }

        internal LineCountingWriter StreamWriterWrapper
        {
            get => this.streamWriterWrapper;
            set => this.streamWriterWrapper = value;
        }
    }
}
