/*
 * A WPF page that lists the tables reported by the Salesforce connection's sys_tables query and
 * edits each table's cache through the connection's Cache API. Each row carries a TableItem that
 * mirrors the cache's existence and settings. UpdateUI copies a TableItem into the controls, and
 * the event handlers read the controls back and call Create, Drop, Alter, Enable or Disable. A
 * TableItem is updated and the UI refreshed only when UIUtils.InvokeAction returns something other
 * than -1. While UpdateUI runs, the uiUpdating flag makes the toggle handler ignore the control
 * changes it causes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using Devart.Data.Salesforce;

namespace DemoCenter.Pages
{
    /// <summary>
    /// Interaction logic for CachePage.xaml
    /// </summary>
    public partial class CachePage : UserControl
    {
        private DemoContext context;
        private List<SampleItem> items;
        /// <summary>
        /// Set only while UpdateUI writes to the controls, so the toggle's Checked handler does not
        /// treat those programmatic changes as user actions.
        /// </summary>
        private bool uiUpdating;
        /// <summary>
        /// Loaded can fire each time the page is shown, so this separates the first load, which
        /// builds the list, from later reloads.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Kept so later Loaded events can re-read the cache state for these two tables without
        /// walking the whole list.
        /// </summary>
        private TableItem accountItem = null;
        private TableItem contactItem = null;

        public CachePage(DemoContext context)
        {
            this.context = context;

            items = new List<SampleItem>();

            InitializeComponent();

            this.Loaded += new RoutedEventHandler(CachePage_Loaded);

            // The order in which items are added fixes the indexes the handlers depend on: 0 is
            // Full and 1 is Smart; the default is Smart.
            refreshCombo.Items.Add("Full");
            refreshCombo.Items.Add("Smart");
            refreshCombo.SelectedIndex = 1;

            // Indexes 0, 1 and 2 map to Second, Minute and Hour in UpdateUI and in both handlers;
            // the default is Hour.
            unitCombo.Items.Add("Second");
            unitCombo.Items.Add("Minute");
            unitCombo.Items.Add("Hour");
            unitCombo.SelectedIndex = 2;
        }

        private void CachePage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                PrepareSamples();

                navList.ItemsSource = items;
                if (navList.SelectedIndex < 0 && items.Count > 0)
                    navList.SelectedIndex = 0;
            }
            else
            {
                // On later loads only Account and Contact are re-read from the cache. If a cache
                // no longer exists, only Exists becomes false and the old settings stay in the
                // item.
                SalesforceConnection con = context.GetConnection();
                if (accountItem != null)
                {
                    // The assignment both stores the existence flag and tests it, so settings are
                    // copied only from a cache that exists.
                    if (accountItem.Exists = con.Cache.Exists(accountItem.Name))
                        SyncItems(con.Cache.GetCacheItem(accountItem.Name), accountItem);
                }
                if (contactItem != null)
                {
                    if (contactItem.Exists = con.Cache.Exists(contactItem.Name))
                        SyncItems(con.Cache.GetCacheItem(contactItem.Name), contactItem);
                }
                UpdateUI(GetSelectedItem());
            }
        }

        private void PrepareSamples()
        {
            // Any failure in the query or the cache lookups is swallowed. The list then holds
            // whatever rows were added before the failure, possibly none.
            try
            {
                SalesforceConnection conn = context.GetConnection();
                using (SalesforceCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT table_name FROM sys_tables ORDER BY table_name";
                    using (SalesforceDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                        {
                            TableItem tableItem = new TableItem() { Name = reader.GetString(0) };

                            SalesforceCacheItem item;
                            if (tableItem.Exists = conn.Cache.Exists(tableItem.Name))
                            {
                                item = conn.Cache.GetCacheItem(tableItem.Name);
                                SyncItems(item, tableItem);
                            }

                            // Names are matched without regard to case, so "account" also fills
                            // accountItem.
                            if (string.Equals(tableItem.Name, "Account", StringComparison.CurrentCultureIgnoreCase))
                                accountItem = tableItem;
                            else if (string.Equals(tableItem.Name, "Contact", StringComparison.CurrentCultureIgnoreCase))
                                contactItem = tableItem;

                            // The row is highlighted when a cache exists, and the TableItem is
                            // passed so GetSelectedItem can read it back through Tag.
                            items.Add(new SampleItem(0, tableItem.Name, null, tableItem) { Highlight = tableItem.Exists });
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the server-side cache settings into the UI model. The existence flag is set
        /// separately by the callers.
        /// </summary>
        private void SyncItems(SalesforceCacheItem src, TableItem dst)
        {
            dst.Enabled = src.Enabled;
            dst.Filter = src.Filter;
            dst.FullRefresh = src.FullRefresh;
            dst.Interval = src.RefreshInterval;
            dst.Unit = src.RefreshIntervalUnit;
    }

        /// <summary>
        /// Returns null when nothing is selected or the selected row carries no TableItem, which
        /// makes UpdateUI disable the settings grid.
        /// </summary>
        private TableItem GetSelectedItem()
        {
            SampleItem sampleItem = navList.SelectedItem as SampleItem;
            TableItem tableItem = null;
            if (sampleItem != null)
                tableItem = sampleItem.Tag as TableItem;
            return tableItem;
        }

        private void UpdateUI(TableItem item)
        {
            uiUpdating = true;

            try
            {
                if (item != null)
                {
                    settingsGrid.IsEnabled = true;

                    cacheOnOff.IsChecked = item.Exists;

                    filterBox.Text = item.Filter;
                    intervalBox.Text = item.Interval.ToString();

                    // Enable/Disable only makes sense for an existing cache. The caption shows the
                    // action that a click would perform.
                    btnEnableDisable.IsEnabled = item.Exists;
                    btnEnableDisable.Content = item.Enabled ? "Disable" : "Enable";

                    refreshCombo.SelectedIndex = item.FullRefresh ? 0 : 1;

                    // Units other than these three leave unitCombo at its previous index.
                    if (item.Unit == RefreshIntervalUnit.Hour)
                        unitCombo.SelectedIndex = 2;
                    else if (item.Unit == RefreshIntervalUnit.Minute)
                        unitCombo.SelectedIndex = 1;
                    else if (item.Unit == RefreshIntervalUnit.Second)
                        unitCombo.SelectedIndex = 0;

                    // The cast assumes the selected row is a SampleItem, which holds because a
                    // non-null item only comes from GetSelectedItem.
                    SampleItem sampleItem = (SampleItem)navList.SelectedItem;
                    sampleItem.Highlight = item.Exists;
                }
                else
                {
                    settingsGrid.IsEnabled = false;
                }
            }
            finally
            {
                uiUpdating = false;
            }
        }

        /// <summary>
        /// Accepts only ASCII digits, so "", "-5", " 5" and "1.5" are rejected. Digit strings too
        /// large for int, such as "99999999999", still pass.
        /// </summary>
        private static bool IsValidInteger(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;

            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        private void HorizontalToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            if (uiUpdating)
                return;

            TableItem item = GetSelectedItem();
            SalesforceConnection conn = context.GetConnection();

            // Turning the switch off drops the cache. Turning it on creates a cache from the
            // current filter, interval, unit and refresh mode.
            if (!cacheOnOff.IsChecked)
            {
                if (UIUtils.InvokeAction(delegate()
                {
                    conn.Cache.Drop(item.Name);
                }) != -1)
                {
                    item.Exists = false;
                    UpdateUI(item);
                }
            }
            else
            {
                int interval;
                string filter = filterBox.Text;

                // Only int.TryParse has to succeed here, so an out-of-range value like
                // "99999999999" is refused with a warning instead of being clamped.
                if (string.IsNullOrEmpty(intervalBox.Text) || !int.TryParse(intervalBox.Text, out interval))
                {
                    UIUtils.ShowWarning("Please enter correct refresh interval.");
                    return;
                }

                // Hour is also the fallback if no unit is selected (index -1).
                RefreshIntervalUnit unit = RefreshIntervalUnit.Hour;
                if (unitCombo.SelectedIndex == 0)
                    unit = RefreshIntervalUnit.Second;
                else if (unitCombo.SelectedIndex == 1)
                    unit = RefreshIntervalUnit.Minute;
                else if (unitCombo.SelectedIndex == 2)
                    unit = RefreshIntervalUnit.Hour;

                bool fullRefresh = refreshCombo.SelectedIndex == 0;

                // The local model changes only when InvokeAction does not return -1, which keeps
                // the model in line with the server when the call fails.
                if (UIUtils.InvokeAction(delegate()
                {
                    conn.Cache.Create(item.Name, filter, interval, unit, fullRefresh);
                }) != -1)
                {
                    item.Exists = true;
                    item.Filter = filter;
                    item.Interval = interval;
                    item.Unit = unit;
                    item.FullRefresh = fullRefresh;
                    UpdateUI(item);
                }
            }
        }

        private void navList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateUI(GetSelectedItem());
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int interval;
            string filter = filterBox.Text;

            if (!IsValidInteger(intervalBox.Text))
            {
                UIUtils.ShowWarning("Refresh interval is not valid integer. Please enter correct value.");
                return;
            }

            // Reached only for digit strings that overflow int. For example, "99999999999" passes
            // IsValidInteger, fails TryParse, and is sent as int.MaxValue.
            if (!int.TryParse(intervalBox.Text, out interval))
                interval = int.MaxValue;

            RefreshIntervalUnit unit = RefreshIntervalUnit.Hour;
            if (unitCombo.SelectedIndex == 0)
                unit = RefreshIntervalUnit.Second;
            else if (unitCombo.SelectedIndex == 1)
                unit = RefreshIntervalUnit.Minute;
            else if (unitCombo.SelectedIndex == 2)
                unit = RefreshIntervalUnit.Hour;

            bool fullRefresh = refreshCombo.SelectedIndex == 0;

            TableItem item = GetSelectedItem();
            SalesforceConnection conn = context.GetConnection();

            // Alter is called whether or not a cache exists, and on success the item is marked as
            // existing.
            if (UIUtils.InvokeAction(delegate()
            {
                conn.Cache.Alter(item.Name, filter, interval, unit, fullRefresh);
            }) != -1)
            {
                item.Exists = true;
                item.Filter = filter;
                item.Interval = interval;
                item.Unit = unit;
                item.FullRefresh = fullRefresh;
                UpdateUI(item);
            }
        }

        private void btnEnableDisable_Click(object sender, RoutedEventArgs e)
        {
            TableItem item = GetSelectedItem();
            SalesforceConnection conn = context.GetConnection();

            if (UIUtils.InvokeAction(delegate()
            {
                if (item.Enabled)
                    conn.Cache.Disable(item.Name);
                else
                    conn.Cache.Enable(item.Name);
            }) != -1)
            {
                // The flag is flipped only after the server call returns something other than -1.
                // UpdateUI then changes the button caption to match.
                item.Enabled = !item.Enabled;
                UpdateUI(item);
            }
        }

        /// <summary>
        /// Only Name and Exists raise PropertyChanged. The settings fields below are plain fields
        /// that UpdateUI reads directly.
        /// </summary>
        private sealed class TableItem : INotifyPropertyChanged
        {
            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    // Notifications fire only on a real change, so assigning the same value, as
                    // the Loaded and PrepareSamples checks do, raises no event.
                    if (this.name != value)
                    {
                        this.name = value;
                        this.OnPropertyChanged("Name");
                    }
                }
            }

            public bool Exists
            {
                get
                {
                    return this.exists;
                }
                set
                {
                    if (this.exists != value)
                    {
                        this.exists = value;
                        this.OnPropertyChanged("Exists");
                    }
                }
            }

            /// <summary>
            /// Returns the table name as the item's text.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string name)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            /// <summary>
            /// Defaults to enabled until SyncItems copies the cache's actual state.
            /// </summary>
            public bool Enabled = true;
            public int Interval;
            public RefreshIntervalUnit Unit;
            public string Filter;
            public bool FullRefresh;

            private string name;
            private bool exists;
        }
    }
}
