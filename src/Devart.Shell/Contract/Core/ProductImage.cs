namespace Devart.Shell
{
    public enum ProductImage
    {
        Icon,
        AboutBox
    }
}
