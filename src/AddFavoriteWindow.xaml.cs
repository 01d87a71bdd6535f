namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Interaction logic for AddFavoriteWindow.xaml
    /// </summary>
    public partial class AddFavoriteWindow
    {
        /// <summary>
        /// The WS_EX_DLGMODALFRAME
        /// </summary>
        private const int WS_EX_DLGMODALFRAME = 0x0001;

        /// <summary>
        /// The SWP_NOSIZE
        /// </summary>
        private const int SWP_NOSIZE = 0x0001;

        /// <summary>
        /// The SWP_NOMOVE
        /// </summary>
        private const int SWP_NOMOVE = 0x0002;

        /// <summary>
        /// The SWP_NOZORDER
        /// </summary>
        private const int SWP_NOZORDER = 0x0004;

        /// <summary>
        /// The SWP_FRAMECHANGED
        /// </summary>
        private const int SWP_FRAMECHANGED = 0x0020;

        /// <summary>
        /// The WM_SETICON
        /// </summary>
        private const uint WM_SETICON = 0x0080;

        /// <summary>
        /// The is favorite exists
        /// </summary>
        private bool m_favExists;

        /// <summary>
        /// The favorites
        /// </summary>
        private ObservableCollection<Favorite> m_favorites;

        /// <summary>
        /// The GWL_EXSTYLE
        /// </summary>
        private const int GWL_EXSTYLE = -20;

        /// <summary>
        /// The current URL
        /// </summary>
        private string m_currrentUrl = string.Empty;

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="hwnd">The hwnd.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="wParam">The w param.</param>
        /// <param name="lParam">The l param.</param>
        /// <returns>IntPtr result</returns>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, UInt32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Gets or sets the favorites.
        /// </summary>
        /// <value>The favorites.</value>
        public ObservableCollection<Favorite> Favorites
        {
            get
            {
                return m_favorites;
            }
            set
            {
                m_favorites = value;
            }
        }

        /// <summary>
        /// Gets or sets the current URL.
        /// </summary>
        /// <value>The current URL.</value>
        public string CurrrentUrl
        {
            get
            {
                return m_currrentUrl;
            }
            set
            {
                m_currrentUrl = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddFavoriteWindow" /> class.
        /// </summary>
        public AddFavoriteWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddFavoriteWindow" /> class.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="title">The title.</param>
        /// <param name="favCol">The fav col.</param>
        public AddFavoriteWindow(string url, string title, ObservableCollection<Favorite> favCol)
        {
            InitializeComponent();
            this.CurrrentUrl = url;
            this.favTitle.Text = title;
            this.Favorites = favCol;
            Closing += AddFavoriteWindow_Closing;
        }

        /// <summary>
        /// Adds the favorite window_ source initialized.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void AddFavoriteWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Runs once the native handle exists, which is the earliest point the extended style
            // can be changed.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // Adding the dialog-modal frame style is what removes the icon from the title bar of
            // this dialog.
            int savedExStyle = Telbeno.Zalsatia.Helper.NativeMethods.GetWindowLong(hwnd, GWL_EXSTYLE);

            int newExStyle = savedExStyle | WS_EX_DLGMODALFRAME;

            Telbeno.Zalsatia.Helper.NativeMethods.SetWindowLong(hwnd, GWL_EXSTYLE, (uint)newExStyle);

            // Style changes to an existing window take effect only after SWP_FRAMECHANGED; the
            // other flags keep size, position and z-order unchanged.
            Telbeno.Zalsatia.Helper.NativeMethods.SetWindowPos(
                hwnd,
                IntPtr.Zero,
                0,
                0,
                0,
                0,
                SWP_NOZORDER | SWP_NOSIZE | SWP_NOMOVE | SWP_FRAMECHANGED);
        }

        /// <summary>
        /// Adds the favorite_ closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
        private void AddFavoriteWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While a duplicate title is pending, a close that did not accept the dialog is
            // cancelled, so the overwrite question must be answered through the Add button.
            if (m_favExists)
            {
                if (this.DialogResult == false)
                {
                    e.Cancel = true;
                }

                // Setting DialogResult on a shown modal window itself closes it, so this runs
                // inside the close already in progress.
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the Addfavbutton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Addfavbutton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Throws UriFormatException for a URL UriBuilder cannot parse, before any duplicate
            // check is made.
            UriBuilder ub = new UriBuilder(CurrrentUrl);

            // Titles are compared exactly and case-sensitively; the first match is enough to
            // require confirmation.
            foreach (Favorite fav in this.Favorites)
            {
                if (this.favTitle.Text == fav.Title)
                {
                    m_favExists = true;
                    break;
                }
            }

            if (m_favExists)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(
                    "The name you have entered for the shortcut already exists on your Favorites menu. Would you like to overwrite it?",
                    Telbeno.Zalsatia.Common.TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("TelbenoTabLabel"),
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning);

                // Cancel leaves the flag cleared so a later edit of the title is checked afresh.
                if (result == MessageBoxResult.Cancel)
                {
                    DialogResult = false;
                    m_favExists = false;
                }

                if (result == MessageBoxResult.OK)
                {
                    // The flag is cleared before closing so the Closing handler lets this close
                    // through.
                    m_favExists = false;
                    DialogResult = true;
                    this.Close();
                }
            }
            else
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the Cancelfavbutton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Cancelfavbutton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Handles the TextChanged event of the favTitle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs" /> instance containing the event data.</param>
        private void favTitle_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Every keystroke is published to the browser window, so it sees the edited title even
            // if the dialog is cancelled.
            ResearchBrowserWindow.currentTabTitle = this.favTitle.Text;
        }
    }
}
