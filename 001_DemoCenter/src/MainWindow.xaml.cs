/*
 * Hosts the demo's navigation shell, swapping one content area between pages that are each created
 * once and reused. A single DemoContext is loaded before any page exists, handed to the pages that
 * need it, and saved when the window closes. Routed commands pick a page or start an external
 * link, and the navigation bar's visibility follows the shown page's title.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DemoCenter.Pages;
using System.Diagnostics;
using System.IO;
using DemoCenter.Controls;

namespace DemoCenter
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared with the connection, SQL, EF and cache pages, so state one page changes is seen
        /// by the others.
        /// </summary>
        private DemoContext context;
        private ConnectionPage connPage;
        private HomePage homePage;
        private SqlPage sqlPage;
        private EfPage efPage;
        private CachePage cachePage;

        public MainWindow() {
            context = new DemoContext();
            // Runs before the pages are built, so they start from the restored state.
            context.LoadState();

            InitializeComponent();

            connPage = new ConnectionPage(context);
            homePage = new HomePage();
            sqlPage = new SqlPage(context);
            efPage = new EfPage(context);
            cachePage = new CachePage(context);

            // The connection page is shown first, with the navigation bar left as the XAML sets
            // it.
            pagesHost.Content = connPage;
        }

        private void ShowPage(UIElement page, string title) {
            pagesHost.Content = page;
            // The home link shows on the home page or any titled feature page; the connection
            // page, having a null title and not being the home page, hides both links.
            navBar.HomePageVisible = (page == homePage) || !string.IsNullOrEmpty(title);
            navBar.FeaturePageVisible = !string.IsNullOrEmpty(title);
            navBar.FeaturePageTitle = title;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Every bound command stays enabled; gating such as the edition check happens on
            // execution.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (e.Command == Commands.ShowConnectionPage)
                ShowPage(connPage, null);
            else if (e.Command == Commands.ShowHomePage)
                ShowPage(homePage, null);
            else if (e.Command == Commands.ShowSqlPage)
                ShowPage(sqlPage, "SQL-92 Support");
            else if (e.Command == Commands.ShowEfPage) {
                // Failing this check shows a message and leaves the current page in place.
                if (context.IsProfessionalEdition())
                    ShowPage(efPage, "Entity Framework Support");
                else
                    UIUtils.ShowInfo("Entity Framework is supported only in Professional Edition of dotConnect for Salesforce.");
            }
            else if (e.Command == Commands.ShowCachePage)
                ShowPage(cachePage, "Cache Management");
            else if (e.Command == Commands.HomePage)
                StartProcess("http://www.devart.com/dotconnect/salesforce/");
            else if (e.Command == Commands.SupportPage)
                StartProcess("http://www.devart.com/dotconnect/salesforce/support.html");
            else if (e.Command == Commands.ShowHelp) {
                string helpPath = Path.GetDirectoryName(GetType().Assembly.Location);
                // The help file is found one folder above the assembly's folder, so it depends on
                // the install layout.
                helpPath = Path.Combine(helpPath, @"..\Doc\dcSalesforce.chm");
                StartProcess(helpPath);
            }
        }

        private static void StartProcess(string link) {
            UIUtils.InvokeAction(() => Process.Start(link));
        }

        private void Window_Closed(object sender, EventArgs e) {
            // Pairs with LoadState in the constructor.
            context.SaveState();
        }
    }
}
