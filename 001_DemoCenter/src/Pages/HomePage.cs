namespace DemoCenter.Pages
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before controls are used.
        /// </summary>
        public HomePage()
        {
            InitializeComponent();
        }
    }
}
