/*
 * Shows a WPF page that lists sample Entity Framework queries and insert, update and delete
 * operations against a DemoContext. When the ExecuteSQL command fires, it runs the selected one,
 * binds the returned list to a grid and shows the elapsed time. The constructor builds the
 * SampleItem list; each item's Tag holds a QueryItem pairing display text with a delegate that
 * does the real work. On first load the cache switch is set from the cache state of Account and
 * Contact, and toggling it enables or disables caching for both tables together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DemoCenter.Entity;

namespace DemoCenter.Pages
{
    /// <summary>
    /// Interaction logic for EfPage.xaml
    /// </summary>
    public partial class EfPage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared by every sample delegate and the cache handlers; each delegate gets its entity
        /// set through GetEntities.
        /// </summary>
        DemoContext context;
        /// <summary>
        /// Bound to navList, so the order of entries here is the order and index shown in the list.
        /// </summary>
        List<SampleItem> items;

        public EfPage(DemoContext context)
        {
            this.context = context;
            this.items = new List<SampleItem>();
            // Must fill the list before it becomes ItemsSource, because a plain List raises no
            // change notifications and later additions would not appear.
            this.PrepareSamples();
            
            InitializeComponent();
            this.navList.ItemsSource = this.items;
            // Index 1 is "Accounts", the first entry with a delegate; index 0 is the "SELECT"
            // entry, which cannot run.
            this.navList.SelectedIndex = 1;
            // The handler removes itself on first run, so the cache check happens once even if the
            // page is loaded again.
            this.Loaded += new RoutedEventHandler(SqlPage_Loaded);
        }

        void PrepareSamples()
        {
            // Level-0 entries carry a QueryItem with no text and no delegate; executing one only
            // shows the "select sample query" warning.
            this.items.Add(new SampleItem(0, "SELECT", "", new QueryItem(null, null )));

            // The text is only a display string and is separate from the delegate, so the two must
            // be kept in step by hand.
            this.items.Add(new SampleItem(1, "Accounts", "", new QueryItem("from a in context.Account\r\nselect a",
                new Func<IList>(SelectAccounts))));
            this.items.Add(new SampleItem(1, "Contacts", "", new QueryItem("from c in context.Contact\r\nselect c",
                new Func<IList>(SelectContacts))));
            this.items.Add(new SampleItem(1, "Contacts JOIN Accounts", "", new QueryItem("from c in ctx.Contact\r\njoin a in ctx.Account on c.AccountId equals a.Id\r\nselect new { ContactName = c.Name, ContactPhone = c.Phone, ContactEmail = c.Email, AccountName = a.Name, AccountCity = a.BillingCity };",
                new Func<IList>(SelectContactsJoinAccounts))));
            this.items.Add(new SampleItem(1, "Accounts JOIN Contacts", "", new QueryItem("from a in ctx.Account\r\njoin c in ctx.Contact on a.Id equals c.AccountId\r\nselect new { AccountName = a.Name, AccountCity = a.BillingCity, ContactName = c.Name, ContactPhone = c.Phone, ContactEmail = c.Email};",
                new Func<IList>(SelectAccountsJoinContacts))));
            this.items.Add(new SampleItem(1, "Accounts COUNT Contacts", "", new QueryItem("from a in ctx.Account\r\nselect new { Name = a.Name, ContactCount = a.Contact.Count() };",
                new Func<IList>(SelectAccountsCountContacts))));

            this.items.Add(new SampleItem(0, "CUD", "", new QueryItem(null, null)));

            // The CUD entries depend on each other: UPDATE and DELETE look up the account that
            // INSERT creates by its name.
            this.items.Add(new SampleItem(1, "INSERT Account", "", new QueryItem(@"Account a = new Account();
a.Name = ""Account 1"";
SfEntities ctx = context.GetEntities();
ctx.Account.AddObject(a);
ctx.SaveChanges();",
                new Func<IList>(InsertAccount))));

            this.items.Add(new SampleItem(1, "UPDATE Account", "", new QueryItem(@"SfEntities ctx = context.GetEntities();
Account a = ctx.Account.Where(x => x.Name == ""Account 1"").First();
a.Phone = ""000-000-00-00"";
ctx.SaveChanges();",
                new Func<IList>(UpdateAccount))));

            this.items.Add(new SampleItem(1, "DELETE Account", "", new QueryItem(@"SfEntities ctx = context.GetEntities();
Account a = ctx.Account.Where(x => x.Name == ""Account 1"").First();
ctx.Account.DeleteObject(a);
ctx.SaveChanges();",
                new Func<IList>(DeleteAccount))));
        }

        IList SelectAccounts()
        {
            // ToList runs the query inside the timed call and hands the grid a materialised list.
            return this.context.GetEntities().Account.ToList();
        }

        IList SelectContacts()
        {
            return this.context.GetEntities().Contact.ToList();
        }

        IList SelectContactsJoinAccounts()
        {
            SfEntities ctx = this.context.GetEntities();
            // An inner join, so contacts whose AccountId matches no account are left out. Rows are
            // anonymous objects.
            return (from c in ctx.Contact
                    join a in ctx.Account on c.AccountId equals a.Id
                    select new { ContactName = c.Name, ContactPhone = c.Phone, ContactEmail = c.Email, AccountName = a.Name, AccountCity = a.BillingCity }).ToList();
        }

        IList SelectAccountsJoinContacts()
        {
            SfEntities ctx = this.context.GetEntities();
            return (from a in ctx.Account
                    join c in ctx.Contact on a.Id equals c.AccountId
                    select new { AccountName = a.Name, AccountCity = a.BillingCity, ContactName = c.Name, ContactPhone = c.Phone, ContactEmail = c.Email }).ToList();
        }

        IList SelectAccountsCountContacts()
        {
            SfEntities ctx = this.context.GetEntities();
            // Accounts with no contacts still appear, with ContactCount 0.
            return (from a in ctx.Account
                    select new { Name = a.Name, ContactCount = a.Contact.Count() }).ToList();
        }

        IList InsertAccount()
        {
            Account a = new Account();
            a.Name = "Account 1";
            SfEntities ctx = this.context.GetEntities();
            ctx.Account.AddObject(a);
            ctx.SaveChanges();

            // Returning null clears the grid's ItemsSource after the change is saved.
            return null;
        }

        IList UpdateAccount()
        {
            SfEntities ctx = this.context.GetEntities();
            // First throws if no account is named "Account 1", for example before INSERT has run.
            // If several match, only the first is changed.
            Account a = ctx.Account.Where(x => x.Name == "Account 1").First();
            a.Phone = "000-000-00-00";
            ctx.SaveChanges();

            return null;
        }

        IList DeleteAccount()
        {
            SfEntities ctx = this.context.GetEntities();
            // Deletes only one match, so after two INSERT runs, DELETE must run twice to remove
            // both.
            Account a = ctx.Account.Where(x => x.Name == "Account 1").First();
            ctx.Account.DeleteObject(a);
            ctx.SaveChanges();

            return null;
        }

        void SqlPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(SqlPage_Loaded);

            var cache = this.context.GetConnection().Cache;
            // The switch shows on only when both caches exist and are enabled; if only one
            // qualifies, it shows off.
            this.cacheOnOff.IsChecked = cache.ExistsAndEnabled("Account") && cache.ExistsAndEnabled("Contact");
        }

        void CommandBinding_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Only ExecuteSQL is marked handled. Other commands are left for bindings further up
            // the tree.
            if (e.Command == Commands.ExecuteSQL)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        void CommandBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Command == Commands.ExecuteSQL)
            {
                // The as cast gives null when nothing is selected or the item is of another type.
                SampleItem tag = this.navList.SelectedItem as SampleItem;
                QueryItem queryItem = null;
                if (tag != null)
                {
                    queryItem = tag.Tag as QueryItem;
                }
                // Covers no selection, a Tag that is not a QueryItem, and level-0 entries with a
                // null delegate.
                if (queryItem == null || queryItem.F == null)
                {
                    UIUtils.ShowWarning("Please select sample query.");
                    return;
                }
                // The grid assignment sits inside the timed delegate, so the reported time
                // includes running the query and the data binding.
                long time = UIUtils.InvokeAction(delegate()
                {
                    this.dataGrid.ItemsSource = queryItem.F();
                });

                this.execTimeBox.Text = time.ToString();
            }
        }

        private void HorizontalToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if the handler is attached to anything but a
            // ToggleSwitchBase.
            ToggleSwitch.ToggleSwitchBase sw = (ToggleSwitch.ToggleSwitchBase)sender;

            // The time returned by InvokeAction is discarded here. IsChecked is nullable, so a
            // null state takes the disable branch.
            UIUtils.InvokeAction(delegate()
            {
                if (sw.IsChecked == true)
                {
                    this.context.CreateOrEnableCache("Account");
                    this.context.CreateOrEnableCache("Contact");
                }
                else
                {
                    this.context.DisableCacheIfExist("Account");
                    this.context.DisableCacheIfExist("Contact");
                }
            });
        }

        /// <summary>
        /// Pairs the text shown for a sample with the delegate that produces its grid rows; a null
        /// delegate marks an entry that cannot run.
        /// </summary>
        sealed class QueryItem
        {
            public string QueryText { get; private set; }
            public Func<IList> F { get; set; }

            public QueryItem(string queryText, Func<IList> f)
            {
                this.QueryText = queryText;
                this.F = f;
            }
        }
    }

    /// <summary>
    /// A list entry for the navigation list. Each setter raises PropertyChanged only when the new
    /// value differs from the stored one, so bindings are not refreshed needlessly.
    /// </summary>
    public sealed class SampleItem : INotifyPropertyChanged
    {
        int level;
        bool highlight;
        string title;
        string description;
        object tag;

        public event PropertyChangedEventHandler PropertyChanged;

        public SampleItem(int level, string title, string description, object tag)
        {
            this.level = level;
            this.title = title;
            this.description = description;
            this.tag = tag;
        }

        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                if (this.level != value)
                {
                    this.level = value;
                    this.OnPropertyChanged("Level");
                }
            }
        }

        public bool Highlight { 
            get
            {
                return this.highlight;
            }
            set
            {
                if (this.highlight != value)
                {
                    this.highlight = value;
                    this.OnPropertyChanged("Highlight");
                }
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    this.OnPropertyChanged("Description");
                }
            }
        }

        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                // For an object field, != compares references, so an equal but distinct object
                // still counts as a change.
                if (this.tag != value)
                {
                    this.tag = value;
                    this.OnPropertyChanged("Tag");
                }
            }
        }

        void OnPropertyChanged(String name)
        {
            // The null check skips raising the event when no handler is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
