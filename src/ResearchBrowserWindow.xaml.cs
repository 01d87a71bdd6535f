namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms.Integration;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Gadgets;
    using Helper;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Client;
    using Telbeno.Zalsatia.Helper;
    using Telbeno.Zalsatia.Hosting;
    using Telbeno.Zalsatia.Logger;
    using Telbeno.Zalsatia.CommunicationModel;
    using Telbeno.Zalsatia.Themes.Common;
    using System.Linq;
    using ExtensionMethods;
    using System.IO;
    using System.Xml.Linq;
    using System.Configuration;
    using System.Globalization;
    using Telbeno.Zalsatia.Diagnostics;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for ResearchBrowserWindow.xaml
    /// </summary>
    public partial class ResearchBrowserWindow : Window
    {
        #region Member Variable
        /// <summary>
        ///  Gets or sets DocumentName.
        /// </summary>
        public string DocumentName
        {
            get { return this.documentName; }
            set { this.documentName = value; }
        }
        /// <summary>
        /// Gets or sets source.
        /// </summary>
        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }   

        /// <summary>
        /// Target Item of HistoryTreeView Mouse Right 
        /// button pressed Event.
        /// </summary>
        private TreeViewItem m_selectedHistoryItem = null;

        private WindowsFormsHost m_host = null;

        /// <summary>
        /// This variable represents that the window is in docked or poped up
        /// </summary>
        public bool IsDockMode { get; set; }

        public Guid CurrentTabId { get; set; }

        public string CurrentTabUrl { get; set; }
        
        private string currentTabURL = null;

        public static string currentTabTitle = null;
        
        private int m_LastSelectedHistoryIndex;
        
        /// <summary>
        /// Selected tool bat item text block.
        /// </summary>
        private TextBlock m_selectedToolBarItem = null;

        /// <summary>
        /// Selected tool bat item text block.
        /// </summary>
        private Image m_selectedToolBarImage = null;

        private FavoriteManager m_FavoriteManager = null;

        private HistoryManager m_HistoryManager = null;

        /// <summary>
        /// Share for driver for OfficeTaskPaneUIService left pane panel
        /// </summary>
        private ILeftPaneNotifier m_Mediator = null;

        private System.Timers.Timer m_timer;

        private Thread m_PreocessKillerThread;

        private string source = string.Empty;

        private string documentName = string.Empty;

        private Dictionary<int, string> m_dicSearchOptions = new Dictionary<int, string>();

        private IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// Flag to show/hide address bar
        /// </summary>
        private bool m_ShowAddressBar = true;

        private int m_currentTheme = 1;  // by default Blue theme is loaded

        private string m_officeVersion = string.Empty;

        /// <summary>
        /// Pin close image url.
        /// </summary>
        private string m_favCloseImage = "pack://application:,,,/ResearchBrowser;component/Images/clear.png";

        /// <summary>
        /// Pin image url.
        /// </summary>
        private string m_favPinImage = "pack://application:,,,/ResearchBrowser;component/Images/FavoritesPinCenter.png";
        #endregion

        #region Public Methods

        /// <summary>
        /// Window navigate event.
        /// </summary>
        /// <param name="args">Research browser event args.</param>
        public void Navigate(ResearchBrowserEventArgs args)
        {
            // Only a first launch gets a default link. The button handlers pass string.Empty
            // rather than null, so the Contains calls below do not throw.
            if (string.IsNullOrEmpty(args.BrowserSpecificArgs.TabLink))
            {
                if (args.IsFirstTimeLaunch)
                    args.BrowserSpecificArgs.TabLink = Resource.TelbenoHome;
            }

            // StaysOpen is False in XAML and after HideResearchBrowser, so any navigation closes
            // the favorites/history popup.
            if (!HistoryWindow.StaysOpen)
            {
                HistoryWindow.IsOpen = false;
            }          

            // The event viewer page is sent with the EventMap operation. It is also kept out of
            // history and out of the history rebuild below.
            if (args.BrowserSpecificArgs.TabLink.Contains("Telbeno.Zalsatia.EventViewer.html"))
            {
                args.BrowserSpecificArgs.Operation = "EventMap";
            }
            m_Mediator.ExecuteSynchronous(m_handle, "ExecuteShowResearchBrowserUrl", null, new object[] { args.BrowserSpecificArgs });

            // The 200 ms wait gives the hosting side time to update before the address is read
            // back.
            if (!string.IsNullOrEmpty(args.BrowserSpecificArgs.Operation) && args.BrowserSpecificArgs.Operation.Equals(ResearchBrowserArgsType.Refresh.ToString()))
            {
                Thread.Sleep(200);
                this.txtAddress.Text = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
            }

            // for maintaining history setting
            if (!string.IsNullOrEmpty(args.BrowserSpecificArgs.Operation) &&
                !args.BrowserSpecificArgs.Operation.Equals(ResearchBrowserArgsType.Print.ToString()) &&
                !string.IsNullOrEmpty(args.BrowserSpecificArgs.TabLink) &&
                !string.IsNullOrEmpty(args.BrowserSpecificArgs.SearchText) &&
                !args.BrowserSpecificArgs.TabLink.Contains("Telbeno.Zalsatia.EventViewer.html"))
            {
                UpdateHistorySettings(args.BrowserSpecificArgs.TabLink, args.BrowserSpecificArgs.TabLink);
            }

            if (!args.BrowserSpecificArgs.TabLink.Contains("Telbeno.Zalsatia.EventViewer.html"))
                BuildHistoryList();

            // The one-second wait comes before the back/forward state, title and favorite-button
            // state are queried from the current tab.
            Thread.Sleep(1000);
            EnableBackAndForwardNavigationButtons();
            ShowTitleOnWindow();
            EnableAddFavButton();
        }

        /// <summary>
        /// Click on an item of the favorites overflow list.
        /// Navigates to the favorite and closes the overflow popup.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        public void ListView_MouseClick(object sender, RoutedEventArgs e)
        {
            ListView overFlowItemsList = sender as ListView;
            if (overFlowItemsList != null)
            {
                Favorite favorite = overFlowItemsList.SelectedItem as Favorite;
                if (favorite != null)
                {
                    FavoriteManager_OnFavoritesClicked(favorite.Url);
                    TlbFavorites_Loaded(sender, e);
                }
            }
        }

        /// <summary>
        /// Navigates to the given url and brings the window to front.
        /// </summary>
        /// <param name="args">Research browser event args.</param>
        public void ExecuteOpenDRBUrl(ResearchBrowserEventArgs args)
        {
            Navigate(args);
            ExecuteShowResearchBrowser();
        }

        /// <summary>
        /// Shows the window and brings it to front.
        /// </summary>
        public void ExecuteShowResearchBrowser()
        {
            Show();
            Topmost = true;
            WindowState = System.Windows.WindowState.Normal;
            // Subscribed once per show. The handler removes itself after it runs.
            Activated += ResearchBrowserWindow_Activated;
            Activate();
        }

        /// <summary>
        /// Broadcasts that the research browser has completed loading.
        /// </summary>
        public void ExecuteSendRbLoadComplete()
        {
            try
            {
                m_Mediator.ExecuteBroadCastRBLoadComplete();
            }
            catch (Exception)
            {
                Trace.WriteLine("Exception at SendRb Load complete");
            }
        }

        public void ExecuteRBLoadComplete()
        {
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ResearchBrowserWindow class.
        /// </summary>
        public ResearchBrowserWindow(string clientId , bool IsStandAlone = false)
        {
            try
            {
                WindowInteropHelper interopObj = new WindowInteropHelper(this);
                m_handle = new IntPtr(89393);
                this.InitializeComponent();

                IPaneHost paneHost = new WPFPaneHost();
                Mediator.Current.MyPipeName = clientId;
                this.m_Mediator = new LeftPaneNotifier(interopObj.Handle, "enhancedPane");
                // Calls arriving through the pane service are dispatched by name in Route.
                OfficePaneService.OnExecuteHandler = this.Route;
                // The handle is passed by ref, so Init may replace the value set above. Later
                // calls use whatever handle is in m_handle after this call.
                paneHost.Init(this.m_Mediator, ref this.m_handle, "enhancedPane", ApplicationType.RB);
                this.m_Mediator.OnUrlChanged += new Action<string, Guid>(Mediator_OnUrlChanged);
                this.m_Mediator.OnTabChanged += new Action<string, Guid>(Mediator_OnTabChanged);
                this.m_Mediator.OnUpdateTheme += new Action(Mediator_OnUpdateTheme);

                docPageContainer.Children.Add(paneHost as UserControl);

                // When a standalone launch fails validation, the constructor returns here. The
                // home page is then never loaded and no deferred setup is queued.
                if(IsStandAlone)
                {
                    bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
                    if (!activated)
                        return;
                }

                string TelbenoURL = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("ResearchBrowserHomePage");
                this.txtAddress.Text = TelbenoURL;               

               
                // This is deferred so that it runs after construction on the dispatcher.
                // InitSetting must come before Navigate, because Navigate builds the history list
                // from m_HistoryManager, and InitSetting creates it when it is still null.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InitSetting();
                        if (IsStandAlone)
                        {
                            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
                            if (!activated)
                                Application.Current.Shutdown();
                        }
                        ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                        researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                        researchArgs.BrowserSpecificArgs.TabLink = TelbenoURL;
                        // This first navigation has no Operation, so Navigate does not record it
                        // in history.
                        researchArgs.BrowserSpecificArgs.SearchText = "Telbeno";
                        Navigate(researchArgs);
                        AddSearchItmesToCombobox();
                    }));
            }
            catch (Exception exception)
            {
                AddInTrace.WriteException(exception);
            }
        }
        #endregion

        #region Manager Events        
        /// <summary>
        /// Event triggerd when favorite item is clicked in the favorites window
        /// </summary>
        /// <param name="url">Favorite url</param>
        private void FavoriteManager_OnFavoritesClicked(string url)
        {
            if (!HistoryWindow.StaysOpen)
            {
                HistoryWindow.IsOpen = false;
            }

            if ((bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false }))
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.Operation = "ZalsatiaNull";
                // about:blank is sent as the literal "Blank Page" for both link and search text.
                if (!url.Equals("about:blank"))
                {
                    researchArgs.BrowserSpecificArgs.TabLink = url;
                    researchArgs.BrowserSpecificArgs.SearchText = url;
                }
                else
                {
                    researchArgs.BrowserSpecificArgs.TabLink = "Blank Page";
                    researchArgs.BrowserSpecificArgs.SearchText = "Blank Page";
                }
                Navigate(researchArgs);
            }
        }

        /// <summary>
        /// Handling event for HistoryManager_OnHistoryItemClicked
        /// On clicking history item it will navigates to url
        /// </summary>
        /// <param name="url">Given url.</param>
        private void HistoryManager_OnHistoryItemClicked(string url)
        {
            if (!HistoryWindow.StaysOpen)
            {
                HistoryWindow.IsOpen = false;
            }

            if ((bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false }))
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.Operation = "ZalsatiaNull";
                if (!url.Equals("about:blank"))
                {
                    researchArgs.BrowserSpecificArgs.TabLink = url;
                    researchArgs.BrowserSpecificArgs.SearchText = url;
                }
                else
                {
                    researchArgs.BrowserSpecificArgs.TabLink = "Blank Page";
                    researchArgs.BrowserSpecificArgs.SearchText = "Blank Page";
                }
                Navigate(researchArgs);
            }
        }
        #endregion

        #region UI Events
        #region Buttons and comboboxes and texboxes on research browser
        /// <summary>
        /// Selection changed event of the combobox which ia used for Showing History, Favorite, Visited
        /// is  clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Selection-changed event args.</param>
        private void Cmb_HistorySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selected index will be previous value.
            int selectedIndex = this.cmbHistory.SelectedIndex;

            // Setting SelectedIndex to -1 to place Title Heading on CombbBox.
            this.cmbHistory.SelectedIndex = -1;
            // The assignment to -1 just above fires this handler again, with -1, before this line
            // runs. That nested pass hides every image and matches no branch. This call then runs
            // last, so only the chosen option's image stays visible.
            ShowImageOfSelectedOption(selectedIndex);

            // Indexes follow the item order in XAML: 0 By Date, 1 By Title, 2 Most Visited, 3 the
            // Separator, 4 Clear History. Index 3 matches no branch, so choosing the separator
            // changes nothing.
            if (selectedIndex == 1)
            {
                m_LastSelectedHistoryIndex = selectedIndex;
                this.FavoriteList.Visibility = System.Windows.Visibility.Collapsed;
                this.grdFavoriteHistoryDate.Visibility = System.Windows.Visibility.Collapsed;

                if (this.HistoryTree != null)
                {
                    this.m_HistoryManager.History.Sort("Title", System.ComponentModel.ListSortDirection.Ascending);
                    this.HistoryTree.Visibility = System.Windows.Visibility.Collapsed;
                    this.VisitedList.Visibility = System.Windows.Visibility.Visible;
                    this.VisitedList.ItemsSource = m_HistoryManager.History;
                }
            }
            else if (selectedIndex == 0)
            {
                m_LastSelectedHistoryIndex = selectedIndex;
                this.FavoriteList.ItemsSource = null;
                this.FavoriteList.Visibility = System.Windows.Visibility.Collapsed;

                if (this.HistoryTree != null)
                {
                    if (this.VisitedList != null)
                    {
                        BuildHistoryList();
                        this.VisitedList.ItemsSource = null;
                        this.VisitedList.Visibility = System.Windows.Visibility.Collapsed;                       
                        this.HistoryTree.Visibility = System.Windows.Visibility.Visible;
                        this.grdFavoriteHistoryDate.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            else if (selectedIndex == 2)
            {
                // Shows urls visited more often than the configured visit count
                m_LastSelectedHistoryIndex = selectedIndex;
                this.FavoriteList.Visibility = System.Windows.Visibility.Collapsed;
                this.grdFavoriteHistoryDate.Visibility = System.Windows.Visibility.Collapsed;

                if (this.HistoryTree != null)
                {
                    this.HistoryTree.Visibility = System.Windows.Visibility.Collapsed;
                    // The count is exclusive: with DRBVisitCount set to 3, only urls visited 4 or
                    // more times are listed. A missing setting converts to 0, which lists every
                    // url visited at least twice.
                    string viewCount = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("DRBVisitCount");
                    int count = Convert.ToInt32(viewCount);

                    var visitedItem = from HistoryItem data in m_HistoryManager.History
                                      where data.VisitedCount > count
                                      select data;
                    this.VisitedList.Visibility = System.Windows.Visibility.Visible;
                    this.VisitedList.ItemsSource = visitedItem.ToList();

                }
            }
            else if (selectedIndex == 4)
            {
                // removes all history items
                m_LastSelectedHistoryIndex = selectedIndex;
                this.FavoriteList.Visibility = System.Windows.Visibility.Collapsed;
                this.grdFavoriteHistoryDate.Visibility = System.Windows.Visibility.Collapsed;

                if (this.HistoryTree != null)
                {
                    // The in-memory list is cleared before the stored history is deleted, so the
                    // open views empty at once.
                    this.m_HistoryManager.History.Clear();
                    this.HistoryTree.Visibility = System.Windows.Visibility.Collapsed;
                    this.VisitedList.Visibility = System.Windows.Visibility.Visible;
                    this.VisitedList.ItemsSource = null;
                    HistoryManager.DeleteHistory();
                }
            }
        }

        /// <summary>
        /// To show image of selected option in combobox and
        /// remvoing image of other options.
        /// </summary>
        /// <param name="index">Index from combobox.</param>
        private void ShowImageOfSelectedOption(int index)
        {
            // setting all images visibility to hidden.
            for (int i = 0; i < this.cmbHistory.Items.Count; i++)
            {
                ComboBoxItem item = this.cmbHistory.Items[i] as ComboBoxItem;
                if (item != null)
                {
                    StackPanel sp = item.Content as StackPanel;
                    if (sp != null)
                    {
                        Image img = sp.Children[0] as Image;
                        if (img != null)
                        {
                            img.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                }
            }

            // if items out of range then list will be closed so not showing any image
            if (index < 0 || index > this.cmbHistory.Items.Count - 1)
            {
                return;
            }

            // Showing the image at selected option.
            ComboBoxItem selecteditem = this.cmbHistory.Items[index] as ComboBoxItem;
            if (selecteditem != null)
            {
                StackPanel sp = selecteditem.Content as StackPanel;
                if (sp != null)
                {
                    Image img = sp.Children[0] as Image;
                    if (img != null)
                    {
                        img.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Execute of search button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            ExecuteSearch(null);
        }

        /// <summary>
        /// Execute search.
        /// </summary>
        /// <param name="instrumentationCategory">instrumentation category.</param>
        private void ExecuteSearch(string instrumentationCategory)
        {
            // Whitespace-only input is ignored.
            if (string.IsNullOrEmpty(this.txtSearch.Text.Trim()))
            {
                return;
            }

            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated && m_dicSearchOptions.ContainsKey(this.cmbSearch.SelectedIndex))
            {
                string searchOperation = m_dicSearchOptions[this.cmbSearch.SelectedIndex];
                this.InstrumentSearchLog(searchOperation, instrumentationCategory);
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.Operation = "SearchRB";
                researchArgs.BrowserSpecificArgs.TabLink = string.Empty;
                researchArgs.BrowserSpecificArgs.SearchText = this.txtSearch.Text.Trim();
                researchArgs.BrowserSpecificArgs.SelectedOptionForSearchRB = searchOperation;
                Navigate(researchArgs);
            }
        }

        /// <summary>
        /// Click event for Btn_AddFav.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnAddFav_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false }))
            {
                Thread.Sleep(200);
                currentTabTitle = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabTitle", null, new object[] { }) as string;
                currentTabURL = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
            }
            // A blank page cannot be added to favorites. Its title is only set to "Blank Page".
            if (currentTabURL != null && currentTabURL.Equals("about:blank"))
            {
                currentTabTitle = "Blank Page";
                return;
            }

            if (!string.IsNullOrEmpty(currentTabURL))
            {
                // Trim returns a new string that is not assigned, so currentTabURL keeps any
                // surrounding spaces.
                currentTabURL.Trim();
                AddFavoriteWindow addFavWindow = new AddFavoriteWindow(currentTabURL, currentTabTitle, m_FavoriteManager.Favorites);
                addFavWindow.Owner = this;

                addFavWindow.ShowDialog();

                if (addFavWindow.DialogResult != null)
                {
                    if (addFavWindow.DialogResult.Value)
                    {
                        // The Uri constructor throws on a relative or malformed address.
                        Uri uri = new Uri(currentTabURL);
                        // OK on a name that exists overwrites that favorite.
                        Favorite existing = m_FavoriteManager.Favorites.FirstOrDefault(fr => fr.Title == currentTabTitle);
                        if (existing != null)
                            m_FavoriteManager.DeleteFavorite(existing);
                        m_FavoriteManager.AddFavorite(uri, currentTabTitle);
                    }
                }
            }
        }

        /// <summary>
        /// Displaying favorites
        /// when clicked on Favorites button
        /// Showing favorites window with all items
        /// if closed then not showing
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route Event Args.</param>
        private void BtnViewFav_Click(object sender, RoutedEventArgs e)
        {
            // In docked mode the panel is already on screen, so the popup is not opened.
            if (!IsDockMode)
                this.HistoryWindow.IsOpen = true;

            // -1 hides every option image, since the favorites view is not a combo option.
            ShowImageOfSelectedOption(-1);
            this.FavoriteList.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// KeyUp event of address text box.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The Key event args.</param>
        private void TextAddress_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.IsNullOrEmpty(this.txtAddress.Text))
                {
                    return;
                }
            }

            if (e.Key == Key.Return && !string.IsNullOrEmpty(this.txtAddress.Text.Trim()))
            {
                string textAddress = this.txtAddress.Text;
                if (this.txtAddress.Text.Equals("about:blank"))
                {
                    return;
                }

                bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
                if (activated)
                {
                    ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                    researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                    researchArgs.BrowserSpecificArgs.Operation = "ZalsatiaNull";
                    researchArgs.BrowserSpecificArgs.TabLink = textAddress;
                    researchArgs.BrowserSpecificArgs.SearchText = textAddress;
                    Navigate(researchArgs);               
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// KeyUp event of search text box.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The Key event args.</param>
        private void TextSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.IsNullOrEmpty(this.txtSearch.Text))
                {
                    return;
                }
            }

            if (e.Key == Key.Return && this.txtSearch.Text != string.Empty)
            {
                bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });

                if (activated)
                {
                    this.ExecuteSearch(null);
                }
            }

            e.Handled = true;
        }
        #endregion

        #region Favorites Window Common Functionalities
        /// <summary>
        /// Handling Delete_Click event
        /// Deletes item from Favoriteslist
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route Event Args.</param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure, you want to delete ?", TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("TelbenoTabLabel"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
            Favorite favorite = null;
            Favorite selectedFavorite = null;

            if (result == MessageBoxResult.OK)
            {
                // if favorites  list is in focus
                if (this.FavoriteList.SelectedItem != null)
                {
                    selectedFavorite = this.FavoriteList.SelectedItem as Favorite;
                    if (selectedFavorite != null)
                    {
                        if (!string.IsNullOrEmpty(selectedFavorite.Title))
                        {
                            // Favorites are found by Title, and the first one with that title
                            // wins. The toolbar branches use First, which throws when no title
                            // matches, whereas this one yields null.
                            favorite = m_FavoriteManager.Favorites.FirstOrDefault(fr => fr.Title == selectedFavorite.Title);
                        }
                    }
                }
                else if (this.m_selectedToolBarImage != null)
                {
                    selectedFavorite = m_selectedToolBarImage.DataContext as Favorite;
                    if (selectedFavorite != null)
                    {
                        if (!string.IsNullOrEmpty(selectedFavorite.Title))
                        {
                            favorite = m_FavoriteManager.Favorites.First(fr => fr.Title == selectedFavorite.Title);
                        }
                    }
                }
                else if (this.m_selectedToolBarItem != null)
                {
                    if (!string.IsNullOrEmpty(this.m_selectedToolBarItem.Text))
                    {
                        favorite = m_FavoriteManager.Favorites.First(fr => fr.Title == this.m_selectedToolBarItem.Text);
                    }
                }

                if (favorite != null)
                {
                    m_FavoriteManager.DeleteFavorite(favorite);
                }

                m_selectedToolBarImage = null;
                m_selectedToolBarItem = null;
            }
            else if (result == MessageBoxResult.Cancel)
            {
                this.m_selectedToolBarItem = null;
                m_selectedToolBarImage = null;
            }

        }

        /// <summary>
        /// Handling Rename_Click event
        /// Shows rename window if opens 
        /// else not open
        /// Renames the item acc to given name
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route Event Args.</param>
        private void Rename_Click(object sender, RoutedEventArgs e)
        {
            Favorite favoriteSelected = null;
            //Populate Item from favorites list or tool bar
            if (this.FavoriteList.SelectedItem != null)
            {
                favoriteSelected = this.FavoriteList.SelectedItem as Favorite;
            }
            else if (this.m_selectedToolBarImage != null)
            {
                favoriteSelected = m_selectedToolBarImage.DataContext as Favorite;
            }
            else if (this.m_selectedToolBarItem != null)
            {
                if (!string.IsNullOrEmpty(this.m_selectedToolBarItem.Text))
                {
                    favoriteSelected = m_FavoriteManager.Favorites.First(fr => fr.Title == this.m_selectedToolBarItem.Text);
                }
            }

            //Show window for renaming
            if (favoriteSelected != null)
            {
                // The position is captured before deletion so that the renamed item goes back in
                // the same slot.
                int fvIndex = m_FavoriteManager.Favorites.IndexOf(favoriteSelected);

                ManageFavoriteWindow manageFavWindow = new ManageFavoriteWindow(favoriteSelected);
                manageFavWindow.Owner = this;
                manageFavWindow.ShowDialog();
                // if ok is clicked
                if (manageFavWindow.DialogResult != null && manageFavWindow.DialogResult.Value)
                {
                    // remove item from collection
                    m_FavoriteManager.DeleteFavorite(favoriteSelected);

                    // if rename textBox not empty then set title as RenameText 
                    if (!string.IsNullOrEmpty(manageFavWindow.RenameTextBox.Text.Trim()))
                    {
                        favoriteSelected.Title = manageFavWindow.RenameTextBox.Text.Trim();
                    }

                    // insert item in same old position
                    m_FavoriteManager.Favorites.Insert(fvIndex, favoriteSelected);

                    // sort favorite
                    m_FavoriteManager.sortFavorite();

                    m_selectedToolBarImage = null;
                    m_selectedToolBarItem = null;
                }
                else // if cancel clicked then deselects the item
                {
                    this.FavoriteList.SelectedItem = null;
                    this.m_selectedToolBarItem = null;
                    this.m_selectedToolBarImage = null;
                }
            }
        }

        /// <summary>
        /// Sort ClickEvent
        /// Sort the collection using static method obtained
        /// as extension property
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route Event Args.</param>
        private void Sort_Click(object sender, RoutedEventArgs e)
        {

            //obtains Sort method as a extension property, impllementation given in
            //CollectionExtensionMethod file
            m_FavoriteManager.Favorites.Sort("Title", ListSortDirection.Ascending);

            m_FavoriteManager.sortFavorite();
        }

        /// <summary>
        /// Executes OnClick element of "Home" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnHome_Click(object sender, RoutedEventArgs e)
        {
            string TelbenoURL = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("ResearchBrowserHomePage");

            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.Operation = "ZalsatiaNull";
                researchArgs.BrowserSpecificArgs.TabLink = TelbenoURL;
                researchArgs.BrowserSpecificArgs.SearchText = "Telbeno";
                Navigate(researchArgs);
            }
        }

        /// <summary>
        /// Executes OnClick element of "Back" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            string searchText = string.Empty;
            string url = string.Empty;
            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.TabLink = url;
                researchArgs.BrowserSpecificArgs.SearchText = searchText;
                researchArgs.BrowserSpecificArgs.Operation = ResearchBrowserArgsType.Back.ToString();
                Navigate(researchArgs);
                Thread.Sleep(200);
                string currentUrl = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
                this.txtAddress.Text = currentUrl;
                
            }
        }

        /// <summary>
        /// Executes OnClick element of "Forward" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnForward_Click(object sender, RoutedEventArgs e)
        {
            string searchText = string.Empty;
            string url = string.Empty;
            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.TabLink = url;
                researchArgs.BrowserSpecificArgs.SearchText = searchText;
                researchArgs.BrowserSpecificArgs.Operation = ResearchBrowserArgsType.Forward.ToString();
                Navigate(researchArgs);
                Thread.Sleep(200);
                string currentUrl = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
                this.txtAddress.Text = currentUrl;
            }
        }

        /// <summary>
        /// Executes OnClick element of "Print" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string searchText = string.Empty;
            string url = string.Empty;
            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.TabLink = url;
                researchArgs.BrowserSpecificArgs.SearchText = searchText;
                researchArgs.BrowserSpecificArgs.Operation = ResearchBrowserArgsType.Print.ToString();
                Navigate(researchArgs);
            }
        }

        /// <summary>
        /// Executes OnClick element of "Refresh" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            string searchText = string.Empty;
            string url = string.Empty;
            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.TabLink = url;
                researchArgs.BrowserSpecificArgs.SearchText = searchText;
                researchArgs.BrowserSpecificArgs.Operation = ResearchBrowserArgsType.Refresh.ToString();
                Navigate(researchArgs);
                Thread.Sleep(200);
                string currentUrl = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
                this.txtAddress.Text = currentUrl;
            }
        }

        /// <summary>
        /// Executes OnClick element of "Stop" Button
        /// which stops the current executing task
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            string searchText = string.Empty;
            string url = string.Empty;
            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });
            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.TabLink = url;
                researchArgs.BrowserSpecificArgs.SearchText = searchText;
                researchArgs.BrowserSpecificArgs.Operation = ResearchBrowserArgsType.Stop.ToString();
                Navigate(researchArgs);
            }
        }
        #endregion

        #region History Window Common Functionalilties
        /// <summary>
        /// Mouse Right buttong pressed Event Handler.
        /// Selecting the TreeView item on which event occured.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void HistoryTree_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Source is the TreeViewItem the event bubbled through, so for an entry inside a group
            // it may be the group node.
            this.m_selectedHistoryItem = e.Source as TreeViewItem;
        }

        /// <summary>
        /// Handling Favorites Toolbar ContextMenu 
        /// Checks the Context menu hierarchy and populates the
        /// given toolbar item.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Context menu event args.</param>
        private void TlbFavorites_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is shared with the favorites list, whose selection Delete and Rename take
            // first, so that selection is cleared here.
            this.FavoriteList.SelectedItem = null;

            //only textblock or image
            if (e.OriginalSource.GetType() == typeof(TextBlock))
            {
                this.m_selectedToolBarItem = e.OriginalSource as TextBlock;
            }
            else if (e.OriginalSource.GetType() == typeof(Image))
            {
                this.m_selectedToolBarImage = e.OriginalSource as Image;
            }

            // These fields keep their value from earlier openings until Delete or Rename clears
            // them. A stale one can therefore still make the menu visible.
            if (this.m_selectedToolBarItem != null)
            {
                // ">>" is the text of the disclosure button, which gets no favorites menu.
                if (this.m_selectedToolBarItem.Text.Equals(">>"))
                {
                    tlbFavorites.ContextMenu.Visibility = Visibility.Hidden;
                    return;
                }
            }
            
            if (this.m_selectedToolBarItem != null || this.m_selectedToolBarImage != null)
            {
                tlbFavorites.ContextMenu.Visibility = Visibility.Visible;
            }
           else
            {
                tlbFavorites.ContextMenu.Visibility = Visibility.Hidden;
            }
            
        }

        /// <summary>
        /// Click event for history item "Open".
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void HistoryItemOpen_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                ContextMenu contextMenu = mi.Parent as ContextMenu;
                TreeViewItem tvi = null;
                HistoryItem selectedItem = null;

                // Populating code
                if (contextMenu != null)
                {
                    // if cliked from TreeView
                    if (contextMenu.PlacementTarget.GetType() == typeof(TreeViewItem))
                    {
                        tvi = contextMenu.PlacementTarget as TreeViewItem;
                        if (tvi != null)
                        {
                            // Header holds a HistoryItem here because each group's ItemsSource is
                            // a list of HistoryItem.
                            selectedItem = (HistoryItem)tvi.Header;

                            // Navigating
                            if (selectedItem != null)
                            {
                                HistoryManager_OnHistoryItemClicked(selectedItem.Url);
                            }
                        }
                    }                   
                }
            }
        }

        /// <summary>
        /// Click event for history item "Delete".
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void HistoryItemDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                ContextMenu contextMenu = mi.Parent as ContextMenu;
                TreeViewItem tvi = null;
                HistoryItem selectedItem = null;

                // Populating code
                if (contextMenu != null)
                {
                    // if clicked from TreeView
                    if (contextMenu.PlacementTarget.GetType() == typeof(TreeViewItem))
                    {
                        tvi = contextMenu.PlacementTarget as TreeViewItem;
                        if (tvi != null)
                        {
                            selectedItem = tvi.Header as HistoryItem;
                        }
                    }


                    // confirmation message
                    MessageBoxResult result = MessageBox.Show("Are you sure, you want to delete ?", TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("TelbenoTabLabel"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    
                    if (result == MessageBoxResult.OK)
                    {
                        List<HistoryItem> his = null;
                        if (this.m_selectedHistoryItem != null)
                        {
                            // m_selectedHistoryItem is the group node captured on right-button up,
                            // so its Header is the group's string ("Today" and so on). The item
                            // itself comes from the menu's PlacementTarget. A header that matches
                            // no case deletes nothing.
                            switch (m_selectedHistoryItem.Header.ToString())
                            {
                                case "Today":
                                    his = (List<HistoryItem>)this.TodayList.ItemsSource;
                                    his.Remove(selectedItem);
                                    // The list is reassigned as a new instance because List<T>
                                    // raises no change notification, so the TreeViewItem would
                                    // keep showing the removed entry.
                                    this.TodayList.ItemsSource = his.ToList();
                                    this.m_HistoryManager.History.Remove(selectedItem);
                                    this.m_HistoryManager.SaveHistory();
                                    break;

                                case "This Week":
                                    his = (List<HistoryItem>)this.ThisWeek.ItemsSource;
                                    his.Remove(selectedItem);
                                    this.ThisWeek.ItemsSource = his.ToList();
                                    this.m_HistoryManager.History.Remove(selectedItem);
                                    this.m_HistoryManager.SaveHistory();
                                    break;

                                case "Last Week":
                                    his = (List<HistoryItem>)this.LastWeek.ItemsSource;
                                    his.Remove(selectedItem);
                                    this.LastWeek.ItemsSource = his.ToList();
                                    this.m_HistoryManager.History.Remove(selectedItem);
                                    this.m_HistoryManager.SaveHistory();
                                    break;

                                case "Older":
                                    his = (List<HistoryItem>)this.Older.ItemsSource;
                                    his.Remove(selectedItem);
                                    this.Older.ItemsSource = his.ToList();
                                    this.m_HistoryManager.History.Remove(selectedItem);
                                    this.m_HistoryManager.SaveHistory();
                                    break;

                                default:
                                    break;
                            }
                        }

                        
                    }
                }
            }
        }

        /// <summary>
        /// Mouse Right button down Eventhandler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Mouse Right Button EventArgs.</param>
        private void TlbFavorites_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is marked handled so the toolbar's own handling does not run. The menu
            // opened below is the window's ContextMenu property, not the toolbar's.
            e.Handled = true;

            // Context menu can be null as this handler is invoked from all
            // togglebutton on ToolBar to avoid the exception.
            if (this.ContextMenu == null)
                return;

            this.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Click event for routing to overflow popup menu
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void DisclosureButton_Click(object sender, RoutedEventArgs e)
        {
            Popup overFlowPopup = this.tlbFavorites.Template.FindName("OverflowPopup", this.tlbFavorites) as Popup;

            if (overFlowPopup != null)
            {
                overFlowPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Loaded event of the tool bar
        /// This method closes the overflow popup
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void TlbFavorites_Loaded(object sender, RoutedEventArgs e)
        {
            Popup overFlowPopup = this.tlbFavorites.Template.FindName("OverflowPopup", this.tlbFavorites) as Popup;

            if (overFlowPopup != null)
            {
                overFlowPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Adding favorites that overflowed the toolbar panel to the popup
        /// whenever it is loaded
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void ListOverflowItems_Loaded(object sender, RoutedEventArgs e)
        {
            ListView overFlowItemsList = sender as ListView;

            ToolBarPanel panel = this.tlbFavorites.Template.FindName("PART_ToolBarPanel", this.tlbFavorites) as ToolBarPanel;

            if ((panel != null) && (this.tlbFavorites.HasOverflowItems))
            {
                // The favorites that fit on the toolbar are the first panel.Children.Count items,
                // so the rest go to the popup. With 10 favorites and 6 showing on the bar, the
                // popup lists the last 4.
                overFlowItemsList.ItemsSource = m_FavoriteManager.Favorites.Skip(panel.Children.Count);

                // Link to another event will cause the popup menue to lost its position after the event,
                // so utilized this event
                overFlowItemsList.RemoveHandler(MouseLeftButtonUpEvent, new RoutedEventHandler(ListView_MouseClick));
                overFlowItemsList.AddHandler(MouseLeftButtonUpEvent, new RoutedEventHandler(ListView_MouseClick));
            }
        }

        /// <summary>
        /// When Grid_MouseDown event is triggered,
        /// Checks if the selected item is from Listview list or ToolBar 
        /// then selects the Favorite and proceeds to favorite_MouseClick handler
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void FavoriteList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Favorite favoriteSelected = null;
            TextBlock selectedItem = null;
            Image image = null;

            if (e.OriginalSource.GetType() == typeof(TextBlock))
            {
                selectedItem = e.OriginalSource as TextBlock;

                if (selectedItem != null)
                {
                    if (!string.IsNullOrEmpty(selectedItem.Text))
                    {
                        favoriteSelected = m_FavoriteManager.Favorites.First(fr => fr.Title == selectedItem.Text);
                    }
                }
            }
            else if (e.OriginalSource.GetType() == typeof(Image))
            {
                image = e.OriginalSource as Image;
                if (image != null)
                {
                    favoriteSelected = (Favorite)image.DataContext;
                }
            }

            if (favoriteSelected != null)
            {
                FavoriteManager_OnFavoritesClicked(favoriteSelected.Url);
            }
        }

        #endregion

        /// <summary>
        /// Selection Changed Event of Combobox Search.
        /// Navigates to retrieved url.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Selection-changed event args.</param>
        private void CmbSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A scope change repeats the current search under the new scope and is logged as a
            // dropdown search.
            if (!string.IsNullOrEmpty(this.txtSearch.Text))
            {
                this.ExecuteSearch(InstrumentationCategory.Dropdown.ToString());
            }
        }

        /// <summary>
        /// Click event for history item "Open".
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void ListViewItemOpen_Click(object sender, RoutedEventArgs e)
        {
            HistoryItem selectedItem = null;
            if (this.VisitedList.SelectedItem != null)
            {
                selectedItem = (HistoryItem)this.VisitedList.SelectedItem;
            }

            // Navigating
            if (selectedItem != null)
            {
                this.HistoryManager_OnHistoryItemClicked(selectedItem.Url);
            }
        }

        /// <summary>
        /// Click event for history item "Delete".
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void ListViewItemDelete_Click(object sender, RoutedEventArgs e)
        {
            HistoryItem selectedItem = null;
            if (this.VisitedList.SelectedItem != null)
            {
                selectedItem = (HistoryItem)this.VisitedList.SelectedItem;
            }

            // Which list is rebuilt after a delete depends on the last view chosen in cmbHistory
            // (1 is By Title, 2 is Most Visited).
            int index = this.m_LastSelectedHistoryIndex;

            // recent urls
            if (index == 1)
            {
                if (selectedItem != null)
                {
                    this.m_HistoryManager.History.Remove(selectedItem);
                    this.m_HistoryManager.SaveHistory();
                    var val = from data in m_HistoryManager.History
                              select data;
                    this.VisitedList.ItemsSource = val;
                }
            }
            // Most Viewed Url
            else if (index == 2)
            {
                string viewCount = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("DRBVisitCount");
                int count = Convert.ToInt32(viewCount);
                
                if (selectedItem != null)
                {
                    // The removal is saved, as the date tree's delete saves it.
                    this.m_HistoryManager.History.Remove(selectedItem);
                    this.m_HistoryManager.SaveHistory();
                    var visitedItem = from HistoryItem data in m_HistoryManager.History
                                      where data.VisitedCount > count
                                      select data;
                    this.VisitedList.ItemsSource = visitedItem;
                }
            }
        }
        #endregion

        #region Private Methods        

        /// <summary>
        /// Handles when DisclosureButton gets enabled
        /// Shows the button if the PART_ToolBarPanel has overflow items, else hides it 
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Property Changed EventArgs.</param>
        private void DisclosureButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ToolBarPanel panel = this.tlbFavorites.Template.FindName("PART_ToolBarPanel", this.tlbFavorites) as ToolBarPanel;
            if (panel == null)
                return;

            Button disclosureButton = sender as Button;

            if (this.tlbFavorites.HasOverflowItems)
            {
                disclosureButton.Visibility = Visibility.Visible;
            }
            else
            {
                disclosureButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Handling PinCloseImage_MouseLeftButtonUp event
        /// If it was unpinned then it makes as Pinned
        /// If it was pinned then it makes as Unpinned
        /// Also handles all the external modifications that should
        /// be done when it is pinned/unpinned
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void PinCloseImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image imgPinClose = sender as Image;
            UserControl framePage = null;
            // if window is in popup mode
            if (!IsDockMode)
            {
                // Index 1 is the hosted pane added in the constructor after ParentBorder. In
                // docked mode the order is PopupOuterBorder then the pane, so index 1 is still the
                // pane. Any change to the child order of docPageContainer breaks both branches.
                framePage = this.docPageContainer.Children[1] as UserControl;
                // removes popup border from dockpanel
                docPageContainer.Children.Remove(ParentBorder);
                // revoning child popup
                HistoryWindow.Child = null;

                // then moves page to left side 
                docPageContainer.Children.Remove(framePage);
                docPageContainer.Children.Add(PopupOuterBorder);
                docPageContainer.Children.Add(framePage);

                /// setting dock property left to page mount
                DockPanel.SetDock(PopupOuterBorder, System.Windows.Controls.Dock.Left);
                DockPanel.SetDock(framePage, System.Windows.Controls.Dock.Left);
                /// Maximizing the height of history window
                docTreeDockPanel.Height = 705;
                IsDockMode = true;
                imgPinClose.Source = new ImageSourceConverter().ConvertFromString(m_favCloseImage) as ImageSource;
            }
            else
            {
                IsDockMode = false;
                framePage = this.docPageContainer.Children[1] as UserControl;
                Border outerBorder = PopupOuterBorder;
                // The order is the reverse of docking: first free PopupOuterBorder from the dock
                // panel, then give it back to the popup. Re-adding ParentBorder before the pane
                // keeps the pane at index 1.
                docPageContainer.Children.Remove(framePage);
                docPageContainer.Children.Remove(PopupOuterBorder);
                HistoryWindow.Child = outerBorder;
                docPageContainer.Children.Add(ParentBorder);
                docPageContainer.Children.Add(framePage);

                /// Restoring the height of history window
                docTreeDockPanel.Height = 260;

                imgPinClose.Source = new ImageSourceConverter().ConvertFromString(m_favPinImage) as ImageSource;
            }
        }
        
        /// <summary>
        /// Handling events when button is clicked in the favorites window
        /// Sets itemsource as collection on clicking window
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route Event Args.</param>
        private void BtnFavorites_Click(object sender, RoutedEventArgs e)
        {
            ShowImageOfSelectedOption(-1);
            if (this.FavoriteList != null)
            {
                // Rebinding to the manager's collection restores the list after the By Date view
                // cleared its ItemsSource.
                this.FavoriteList.ItemsSource = m_FavoriteManager.Favorites;
                this.FavoriteList.Visibility = System.Windows.Visibility.Visible;
                this.grdFavoriteHistoryDate.Visibility = System.Windows.Visibility.Visible;

                if (this.HistoryTree != null)
                {
                    this.HistoryTree.Visibility = System.Windows.Visibility.Collapsed;
                }

                if (this.VisitedList != null)
                {
                    this.VisitedList.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Topmost was set only to bring the window to the front. It is cleared on the first
        /// activation, and then the handler unsubscribes itself.
        /// </summary>
        private void ResearchBrowserWindow_Activated(object sender, EventArgs e)
        {
            Topmost = false;
            this.Focus();
            ///avoid repeated bringing window to front
            Activated -= ResearchBrowserWindow_Activated;
        }

        private void EnableBackAndForwardNavigationButtons()
        {
            bool canGoBack = (bool)m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabCanGoBack", null, new object[] { });
            bool canGoForward = (bool)m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabCanGoForward", null, new object[] { });

            // Disabling the status of back button if canGoback is false
            if (canGoBack == true)
            {
                this.btnBack.IsEnabled = true;
            }
            else
            {
                this.btnBack.IsEnabled = false;
            }

            // Disabling the status of forward button if canGoForward is false
            if (canGoForward == true)
            {
                this.btnForward.IsEnabled = true;
            }
            else
            {
                this.btnForward.IsEnabled = false;
            }
        }

        private void ShowTitleOnWindow()
        {
            string title = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabTitle", null, new object[] { }) as string;
            // The brand suffix is appended only when the tab has a title. Otherwise the plain
            // product name is shown.
            if (!string.IsNullOrEmpty(title))
                this.Title = title + TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("ProductBrowserWithHyphen");
            else
                this.Title = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("ProductBrowser");
        }

        /// <summary>
        /// This method is used for History window
        /// To modify or add items to the history window.
        /// </summary>
        /// <param name="url">Url taken from the browser navigate event.</param>
        /// <param name="title">Title taken from the browser navigate event.</param>
        private void UpdateHistorySettings(string url, string title)
        {
            if (m_HistoryManager == null)
                m_HistoryManager = new HistoryManager();

            // History entries are matched by exact Url, and only the first match is updated.
            // Navigate passes the url as the title too, so Title equals Url for items recorded
            // here.
            foreach (HistoryItem hstitm in m_HistoryManager.History)
            {
                if (hstitm.Url == url)
                {
                    hstitm.Url = url;
                    hstitm.Title = title;
                    // ViewedDate is always a midnight value (Today). The date buckets in
                    // BuildHistoryList compare against that.
                    hstitm.ViewedDate = DateTime.Today;
                    hstitm.VisitedCount = hstitm.VisitedCount + 1;
                    m_HistoryManager.SaveHistory();
                    return;
                }
            }

            HistoryItem item = new HistoryItem();
            item.VisitedCount = 1;
            item.ViewedDate = DateTime.Today;
            item.Url = url;
            item.Title = title;
            m_HistoryManager.AddItemtoHistory(item);
            m_HistoryManager.SaveHistory();
        }

        /// <summary>
        /// To initialize research browser window before
        /// fetching url.
        /// </summary>
        private void InitSetting()
        {
            /// hides address bar if false
            if (m_ShowAddressBar)
            {
                brAddressBar.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                brAddressBar.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Favorites load on a pool thread. m_FavoriteManager stays null until this work item
            // assigns it. The toolbar and list bindings are marshalled to the UI thread with
            // Invoke. Any exception is logged, and both views are left without favorites.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    m_FavoriteManager = new FavoriteManager(m_Mediator, m_handle);
                    m_FavoriteManager.LoadFavorites();
                    this.tlbFavorites.Dispatcher.Invoke(new Action(() =>
                    {
                        this.tlbFavorites.ItemsSource = m_FavoriteManager.Favorites;
                    }));

                    this.FavoriteList.Dispatcher.Invoke(new Action(() =>
                    {
                        this.FavoriteList.ItemsSource = m_FavoriteManager.Favorites;
                    }));

                    m_FavoriteManager.OnFavoritesUpdatedEventHandler += new OnFavoritesUpdated(FavoriteManager_OnFavoritesUpdated);

                    m_FavoriteManager.OnFavoritesClickedEventHandler += new OnFavoritesClicked(FavoriteManager_OnFavoritesClicked);
                }
                catch (Exception exception)
                {
                    AddInTrace.WriteException(exception);
                }
            });


            // Keys are cmbSearch indexes and values are search scope ids. ExecuteSearch only
            // searches when the selected index is a key here. InstrumentSearchLog switches on the
            // same ids, so the two must change together.
            m_dicSearchOptions.Add(0, "2");
            m_dicSearchOptions.Add(1, "2-telbeno");
            m_dicSearchOptions.Add(2, "2-my-computer");
            m_dicSearchOptions.Add(3, "2-web");
            this.m_host = new WindowsFormsHost();

            if (m_HistoryManager == null)
            {
                m_HistoryManager = new HistoryManager(m_Mediator, m_handle);
            }

            m_HistoryManager.OnHistoryItemClickedEventHandler += new OnHistoryItemClicked(HistoryManager_OnHistoryItemClicked);
        }

        /// <summary>
        /// Event triggered when Host Favorite window items changes
        /// </summary>
        private void FavoriteManager_OnFavoritesUpdated()
        {
            // Both views bind to the same collection instance and are reassigned whenever the
            // manager reports an update.
            this.tlbFavorites.ItemsSource = m_FavoriteManager.Favorites;
            this.FavoriteList.ItemsSource = m_FavoriteManager.Favorites;
        }

        /// <summary>
        /// Executes OnClick element of "Fetch" Button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Route event args.</param>
        private void BtnNavigate_Click(object sender, RoutedEventArgs e)
        {
            string textAddress = this.txtAddress.Text.Trim();

            if (string.IsNullOrEmpty(textAddress))
            {
                return;
            }

            if (textAddress.Equals("about:blank"))
            {
                return;
            }

            bool activated = (bool)m_Mediator.ExecuteSynchronous(IntPtr.Zero, "ExecuteValidateAndOpenForms", null, new object[] { false });

            if (activated)
            {
                ResearchBrowserEventArgs researchArgs = new ResearchBrowserEventArgs();
                researchArgs.BrowserSpecificArgs = new BrowserGadgetEventArgs();
                researchArgs.BrowserSpecificArgs.Operation = "ZalsatiaNull";
                researchArgs.BrowserSpecificArgs.TabLink = textAddress;
                researchArgs.BrowserSpecificArgs.SearchText = textAddress;
                Navigate(researchArgs);
            }
        }
        #endregion

        #region Implement syncronized execute

        /// <summary>
        /// With a zero window handle, the call targets a public method of this window by name, so
        /// methods reached this way (for example ExecuteShowResearchBrowser) must stay public. Any
        /// other handle is forwarded to the mediator. Exceptions from either path are only traced,
        /// never rethrown.
        /// </summary>
        private void Route(IntPtr window, string methodName, object source, object[] args)
        {
            var mediator = this.m_Mediator;
            try
            {
                if (window == IntPtr.Zero)
                {
                    System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName);

                    if (method != null)
                    {
                        method.Invoke(this, args);
                    }
                }
                else if (mediator != null)
                {
                    var mi = mediator.GetType().GetMethod(methodName);
                    mi.Invoke(mediator, args);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Mediator's Tab Change event handler
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tabId"></param>
        private void Mediator_OnTabChanged(string url, Guid tabId)
        {
            CurrentTabUrl = url;
            CurrentTabId = tabId;
            txtAddress.Text = CurrentTabUrl;
            EnableBackAndForwardNavigationButtons();
            ShowTitleOnWindow();
            EnableAddFavButton();
        }

        private void EnableAddFavButton()
        {
            string curUrl = m_Mediator.ExecuteSynchronous(m_handle, "ExecuteGetCurrentTabUrl", null, new object[] { }) as string;
            // An empty tab url is treated as a search results page, per the tooltip, and disables
            // adding a favorite.
            if (string.IsNullOrEmpty(curUrl))
            {
                btnAddFav.IsEnabled = false;
                btnAddFav.ToolTip = "The Favorites button is disabled when viewing search results";
                return;
            }

            if (curUrl.Contains("Telbeno.Zalsatia.EventViewer.html"))
            {
                btnAddFav.IsEnabled = false;
                btnAddFav.ToolTip = "The Favorites button is disabled when viewing History Map";
                return;
            }
            
            btnAddFav.IsEnabled = true;
            btnAddFav.ToolTip = "Add this site to your Favorites bar";
        }

        /// <summary>
        /// Event raised from the mediator to update the window theme.
        /// </summary>
        private void Mediator_OnUpdateTheme()
        {
            this.UpdateTheme();
        }

        /// <summary>
        /// Method to handle Mediator's URL change events
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tabId"></param>
        private void Mediator_OnUrlChanged(string url, Guid tabId)
        {
            // The address box follows url changes only for the tab last reported by OnTabChanged.
            if (CurrentTabId == tabId)
            {
                CurrentTabUrl = url;
                this.txtAddress.Text = CurrentTabUrl;
            }
            if (this.txtAddress.Text =="about:blank")
            {
                this.btnBack.IsEnabled = false;
                this.btnForward.IsEnabled = false;
            }
            EnableBackAndForwardNavigationButtons();           
            EnableAddFavButton();
            ShowTitleOnWindow();
        }

        /// <summary>
        /// This methos reads config.xml to add search options from
        /// application configuration to combobox.
        /// </summary>
        private void AddSearchItmesToCombobox()
        {
            XDocument xDoc = null;
            // This throws when Config.xml is missing from the user folder. The file is opened
            // read-only with shared read, so other readers are not blocked.
            using (FileStream stream = new FileStream(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + "Config.xml", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                xDoc = XDocument.Load(stream);
            }
            XElement searchOptions = xDoc.Descendants("search-options").FirstOrDefault();
            if (searchOptions != null)
            {
                var searchOption = xDoc.Descendants("search-option").ToList();
                foreach (XElement search in searchOption)
                {
                    // The attribute is looked up by its lower-case name ("title"). Items with a
                    // missing or blank title are skipped, so combo indexes follow only the titled
                    // items.
                    if (search.Attribute("Title".ToLower(CultureInfo.CurrentCulture)) != null && !string.IsNullOrWhiteSpace(search.Attribute("Title".ToLower(CultureInfo.CurrentCulture)).Value))
                    {
                        string title = search.Attribute("Title".ToLower(CultureInfo.CurrentCulture)).Value;
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = title;
                        this.cmbSearch.Items.Add(item);
                    }
                }
                // Setting the index raises CmbSearch_SelectionChanged. That handler searches only
                // when the search box already holds text.
                this.cmbSearch.SelectedIndex = 0;
            }           
        }

        private void ResearchBrowserWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ReadHistorySettings();
            BuildHistoryList();
            UpdateTheme();
        }

        /// <summary>
        /// This method reads history duration from "Software\Microsoft\Windows\CurrentVersion\Internet Settings\Url History"
        /// from windows registry
        /// </summary>
        void ReadHistorySettings()
        {
            //Default value of DaystoKeep(Days to keep pages in history) is 20
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
            // The key is opened with write access even though it is only read.
            RegistryKey dirKey = key.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Url History", true);
            if (dirKey == null)
            {
                m_HistoryManager.RetentionPeriod = 20;
            }
            else
            {
                object daysToKeep = dirKey.GetValue("DaystoKeep");
                // Any DaystoKeep value that is not a DWORD, or is missing, falls back to 20 days.
                m_HistoryManager.RetentionPeriod = daysToKeep is int ? (int)daysToKeep : 20;
                dirKey.Close();
            }
        }

        /// <summary>
        /// This method fetches URL history based on duration i.e., retention period and builds treeview.
        /// </summary>
        void BuildHistoryList()
        {
            // Building today's history
            if (m_HistoryManager.RetentionPeriod == 1)
            {
                // RetentionPeriod picks the groups to rebuild: 1 gives Today only, 2 to 7 add This
                // Week, 8 to 15 add Last Week, and anything else (including 0, negatives and
                // values over 15) builds all four. The default of 20 builds all four.
                BuildTodayHistory();
            }
            // Building this week's history
            else if (m_HistoryManager.RetentionPeriod > 1 && m_HistoryManager.RetentionPeriod <= 7)
            {
                BuildTodayHistory();
                BuildThisWeekHistory();
            }
            // Building last week's history
            else if (m_HistoryManager.RetentionPeriod > 7 && m_HistoryManager.RetentionPeriod <= 15)
            {
                BuildTodayHistory();
                BuildThisWeekHistory();
                BuildLastWeekHistory();
            }
            // Building last couple of week's history
            else
            {
                BuildTodayHistory();
                BuildThisWeekHistory();
                BuildLastWeekHistory();
                BuildOlderHistory();
            }

            // This sorts the shared History collection in place, so every view bound to it sees
            // title order afterwards.
            m_HistoryManager.History.Sort("Title", System.ComponentModel.ListSortDirection.Ascending);
            this.VisitedList.ItemsSource = m_HistoryManager.History;
        }

        /// <summary>
        /// This builds TreeView based on today's history with Retention perios set to "Today"
        /// </summary>
        private void BuildTodayHistory()
        {
            if (this.TodayList != null)
            {
                // The All() predicate ignores its character argument. For a non-empty Url it
                // reduces to the date test, but an empty Url passes All() for every group.
                var val = from data in m_HistoryManager.History
                          where data.Url.All((url) => data.ViewedDate == DateTime.Today)
                          select data;
                this.TodayList.ItemsSource = val.ToList();
                this.TodayList.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// This builds TreeView based on this week's history
        /// with Retention perios set to "Today and above".
        /// </summary>
        private void BuildThisWeekHistory()
        {
            // ViewedDate is midnight, and so is dtBegin: on day D this group covers D-6 through D.
            DateTime dtBegin = DateTime.Today.AddDays(-6);
            DateTime dtEnd = DateTime.Today;
            
            if (this.ThisWeek != null)
            {
                var val = from data in m_HistoryManager.History
                          where data.Url.All((url) => data.ViewedDate <= dtEnd && data.ViewedDate >= dtBegin)
                          select data;
                this.ThisWeek.ItemsSource = val.ToList();
                this.ThisWeek.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// This builds TreeView based on history of last week but current week
        /// with Retention perios set to "Today and last previous weeks".
        /// </summary>
        private void BuildLastWeekHistory()
        {
            // On day D this covers items dated D-13 through D-7.
            DateTime dtBegin = DateTime.Today.AddDays(-13);
            DateTime dtEnd = DateTime.Today.AddDays(-7);

            if (this.LastWeek != null)
            {
                var val = from data in m_HistoryManager.History
                          where data.Url.All((url) => data.ViewedDate <= dtEnd && data.ViewedDate >= dtBegin)
                          select data;
                this.LastWeek.ItemsSource = val.ToList();
                this.LastWeek.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// This builds TreeView based on history older than a week
        /// with Retention perios set to "Today and last couple of previous weeks".
        /// </summary>
        private void BuildOlderHistory()
        {
            // Only dates before D-13 midnight land here, so D-14 and earlier.
            DateTime dtBegin = DateTime.Today.AddDays(-13);
            
            if (this.Older != null)
            {
                var val = from data in m_HistoryManager.History
                          where data.Url.All((url) => data.ViewedDate < dtBegin)
                          select data;
                this.Older.ItemsSource = val.ToList();
                this.Older.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void UpdateTheme()
        {
            int currentThemeCode = ThemesHelper.GetOfficeTheme(ref m_officeVersion);

            // -1 means the Office theme could not be read, and the previous theme code is kept.
            // Because m_currentTheme starts at 1, an unreadable theme on first load still reloads
            // theme 1.
            if (m_currentTheme != currentThemeCode)
            {
                if (currentThemeCode != -1)
                {
                    m_currentTheme = currentThemeCode;
                }
                LoadTheme(m_currentTheme);
            }
        }

        private void LoadTheme(int currentThemeCode)
        {
            // Application-wide resources are cleared too, so any other window sharing
            // Application.Current loses its styles until the dictionaries below are added back.
            Application.Current.Resources.Clear();
            Application.Current.Resources.MergedDictionaries.Clear();

            this.Resources.Clear();                                                     // for updating window internal UI controls
            this.Resources.MergedDictionaries.Clear();                                  // for updating images in the VisitAll window style resourece    

            string resourceToLoad = null;

            switch (currentThemeCode)
            {
                case 1:
                    resourceToLoad = "Office_Blue";
                    break;
                case 2:
                    resourceToLoad = "Office_Silver";
                    break;
                case 3:
                    resourceToLoad = "Office_Black";
                    break;
                // Codes other than 1 to 3 fall back by Office version: "14.0" gets Silver, and
                // everything else gets Blue.
                default:
                    switch (m_officeVersion)
                    {
                        case "14.0":
                            resourceToLoad = "Office_Silver";
                            break;
                        default:
                            resourceToLoad = "Office_Blue";
                            break;
                    }
                    break;
            }

            // The theme dictionary is added before ResearchBrowserStyle so that the style file can
            // override theme keys.
            ResourceDictionary rd1 = Application.LoadComponent(new Uri("/Telbeno.Zalsatia.Themes;component/Themes/" + resourceToLoad + ".xaml", UriKind.Relative)) as ResourceDictionary;

            Application.Current.Resources.MergedDictionaries.Add(rd1);                // for updating images in the VisitAll window style resourece  
            this.Resources.MergedDictionaries.Add(rd1);                                // for updating window internal UI controls

            ResourceDictionary rd2 = Application.LoadComponent(new Uri("/Styles/ResearchBrowserStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            Application.Current.Resources.MergedDictionaries.Add(rd2);
            this.Resources.MergedDictionaries.Add(rd2);

            this.UpdateLayout();
        }

        #endregion

        #region Overriden Methods       
        /// <summary>
        /// This method overrides onclosing event of the window.
        /// This is also used to close internal processes such as PaneHost and OfficePanel service.
        /// </summary>
        /// <param name="e">Cancel event args.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            Helpers.GetProcessesByName("winword");
            Helpers.GetProcessesByName("outlook");
            Helpers.GetProcessesByName("OfficeTaskPaneUIService");
            Helpers.GetProcessesByName("ResearchBrowser");

            try
            {
                List<string> processList = new List<string>() { "outlook", "winword" };
                // When CheckStatus returns true, the window hides instead of closing and the
                // helper processes keep running.
                bool status = StateManager.CheckStatusOrKillProcess(processList, "CheckStatus");
                if (!status)
                {
                    // base.OnClosing runs only on the path where closing goes ahead. After it, the
                    // pane service and this process are killed by name.
                    base.OnClosing(e);
                    List<string> lstProcesses = new List<string>() { "OfficeTaskPaneUIService", "ResearchBrowser" };
                    StateManager.CheckStatusOrKillProcess(lstProcesses, "KillProcess");
                }
                else
                {
                    // Cancelling keeps the window object alive so later calls can show it again.
                    e.Cancel = true;
                    HideResearchBrowser();
                }
            }
            catch (Exception exception)
            {
                AddInTrace.WriteException(exception);
            }
        }

        private void HideResearchBrowser()
        {
            HistoryWindow.StaysOpen = false;
            Hide();           
            // This thread only creates and starts the timer and then ends. Elapsed keeps firing on
            // pool threads until the process exits.
            this.m_PreocessKillerThread = new Thread(Kill_Process);
            this.m_PreocessKillerThread.Name = "RBStateTracker";
            this.m_PreocessKillerThread.Start();
        }

        private void Kill_Process(object state)
        {
            // The timer of an earlier hide is replaced, not left running beside the new one.
            if (m_timer != null)
                m_timer.Dispose();
            m_timer = new System.Timers.Timer();
            // The interval comes from the TimerCountInMilliSecs app setting. A missing key
            // converts to 0, and System.Timers.Timer rejects an interval of 0 or less with an
            // ArgumentException.
            m_timer.Interval = Convert.ToDouble(ConfigurationManager.AppSettings["TimerCountInMilliSecs"]);
            m_timer.Enabled = true;
            m_timer.Elapsed += Timer_Elapsed;
        }

        void Timer_Elapsed(object sender, EventArgs args)
        {
            Helpers.GetProcessesByName("winword");
            Helpers.GetProcessesByName("outlook");
            Helpers.GetProcessesByName("ResearchBrowser");
            Helpers.GetProcessesByName("ResearchBrowser.vshost");
            Helpers.GetProcessesByName("OfficeTaskPaneUIService");
            try
            {
                List<string> processList = new List<string>() { "outlook", "winword" };
                bool processStatus = StateManager.CheckStatusOrKillProcess(processList, "CheckStatus");
                // Processes are killed only when the CheckStatus call reports false and the window
                // is hidden. This process is added to the kill list only when its Visibility is
                // not Visible.
                if (!processStatus)
                {
                    // The window state is read on the UI thread, since Elapsed runs on a pool thread.
                    if (!this.Dispatcher.Invoke(() => this.IsVisible))
                    {
                        List<string> processesToClose = new List<string>() { "OfficeTaskPaneUIService" };
                        if (this.Dispatcher.Invoke(() => this.Visibility) != System.Windows.Visibility.Visible)
                        {
                            this.m_PreocessKillerThread.Abort();
                            processesToClose.Add("ResearchBrowser");
                            processesToClose.Add("ResearchBrowser.vshost");
                        }
                       
                        StateManager.CheckStatusOrKillProcess(processesToClose, "KillProcess");
                    }
                }
            }
            catch (NullReferenceException e)
            {
                AddInTrace.WriteException(e);
            }
        }

        #endregion

        /// <summary>
        /// instrument search log.
        /// </summary>
        /// <param name="selectedItem">search id.</param>
        /// <param name="instrumentationCategory">instrumentation category.</param>
        private void InstrumentSearchLog(string selectedItem, string instrumentationCategory)
        {
            string instrumentationFunctionality = null;
            switch (selectedItem)
            {
                case "2":
                    instrumentationFunctionality = InstrumentationFunctionality.TelbenoContent.ToString();
                    break;
                case "2-telbeno":
                    instrumentationFunctionality = InstrumentationFunctionality.TelbenoContentAndWeb.ToString();
                    break;
                case "2-my-computer":
                    instrumentationFunctionality = InstrumentationFunctionality.MyComputer.ToString();
                    break;
                case "2-web":
                    instrumentationFunctionality = InstrumentationFunctionality.Web.ToString();
                    break;
                default:
                    break;
            }

            // A scope id that matches no case is logged with a null functionality.
            Instrumentation.Current.InstrumentLog(InstrumentationHelper.PrepareInstrumentationData(instrumentationFunctionality, instrumentationCategory, ApplicationType.RB.ToString(), null));
        }
    }
}
