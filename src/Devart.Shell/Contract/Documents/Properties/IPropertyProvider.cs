namespace Devart.Shell
{
    public interface IPropertyProvider
    {
        /// <summary>
        /// Check IsPropertySupported before calling GetProperty or SetProperty with a name.
        /// </summary>
        bool IsPropertySupported(string propertyName);
        object GetProperty(string propertyName);
        void SetProperty(string propertyName, object value);
    }
}
