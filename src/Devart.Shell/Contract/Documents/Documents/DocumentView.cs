namespace Devart.Shell
{
    public class DocumentView : IDocumentView
    {
        public DocumentView(string name, string caption, string uiContext, string helpKeyword, int imageId)
        {
            Name = name;
            Caption = caption;
            UIContext = uiContext;
            HelpKeyword = helpKeyword;
            ImageId = imageId;
        }

        /// <summary>
        /// Set only by the constructor. DocumentViewCollection finds views by this name, ignoring
        /// case.
        /// </summary>
        public string Name { get; private set; }
        public string Caption { get; set; }
        public string UIContext { get; set; }
        public string HelpKeyword { get; set; }
        public int ImageId { get; set; }
        /// <summary>
        /// Visible starts false and Control starts null until they are assigned.
        /// </summary>
        public bool Visible { get; set; }
        public IDocumentViewControl Control { get; set; }

        public override string ToString()
        {
            // Returns Caption, which may be null, so anything that displays a view through
            // ToString shows its caption.
            return Caption;
        }
    }
}
