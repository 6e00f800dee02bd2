namespace Devart.Shell
{
    public delegate void DocumentEventHandler(IDocument document);
}
