namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.CommunicationModel;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The RBWindow
        /// </summary>
        private ResearchBrowserWindow RBWindow;

        /// <summary>
        /// The myId
        /// </summary>
        private string myId = string.Empty;

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Application.Startup" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.StartupEventArgs" /> that contains the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Configuration must be loaded before the folder path used to start the task-pane
            // service is read.
            TelbenoVcmConfiguration.Current.LoadConfigFromDisk();

            // A fresh id per run identifies this window to the service, and the same id is used to
            // unregister on exit.
            myId = System.Guid.NewGuid().ToString();
            string processArgs = this.myId + " ";

            if (!IsOfficePaneAlreadyRunning())
            {
                Process.Start(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoFolderPath + @"OfficeTaskPaneUIService.exe", processArgs);
                // Fixed five second wait giving the newly started service time to come up before
                // the window connects to it.
                Thread.Sleep(5000);
                this.RBWindow = new ResearchBrowserWindow(myId, true);
            }
            else
            {
                this.RBWindow = new ResearchBrowserWindow(myId, false);
            }

            RBWindow.Show();
            RBWindow.Focus();
            // Sent only after the window is shown, so the service is told the browser is ready
            // once it is visible.
            RBWindow.ExecuteSendRbLoadComplete();
        }

        /// <summary>
        /// The Activate
        /// </summary>
        protected void Activate()
        {
            if (RBWindow != null)
            {
                RBWindow.ExecuteShowResearchBrowser();
            }
        }

        /// <summary>
        /// checks if office pane process is running, and process is
        /// instantiated via another instance of this application, then return true, else false.
        /// </summary>
        /// <returns>returns boolean</returns>
        private bool IsOfficePaneAlreadyRunning()
        {
            // Any running process with this name counts, whichever instance started it.
            if (Helpers.GetProcessesByName("OfficeTaskPaneUIService").Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Application.Exit" /> event before
        /// an application begins shut down. This event cannot be cancelled.
        /// </summary>
        /// <param name="e">The event.EventArgs that contains the event data.</param>
        protected override void OnExit(ExitEventArgs e)
        {
           /*
            * Window got closed. Admin Server has to be informed.
            */
            Mediator.Current.Execute(IntPtr.Zero, "ExecuteUnregisterServiceProvider", null, new object[] { this.myId }, "enhancedPane");
            
            /*
             * Unregister own service provider, so shut it down.
             */
            Mediator.Current.UnregisterServiceProvider("enhancedPane");
        }

        /// <summary>
        /// Runs the application as a single instance and forwards later starts to the running one.
        /// </summary>
        public class SingleInstanceManager : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
        {
            /// <summary>
            /// The app
            /// </summary>
            private App app;

            /// <summary>
            /// Initializes a new instance of the <see cref="SingleInstanceManager"/> class.
            /// </summary>
            public SingleInstanceManager()
            {
                // Later launches are forwarded to OnStartupNextInstance instead of starting a
                // second process.
                this.IsSingleInstance = true;
            }

            /// <summary>
            /// Raises the startup event if this application is not single instance or this instance is started first.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns>returns boolean</returns>
            protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
            {
                this.app = new App();
                this.app.InitializeComponent();
                // Run blocks until the WPF application exits; returning false then stops the base
                // class from starting its own message loop.
                this.app.Run();
                return false;
            }

            /// <summary>
            /// On startups the next instance.
            /// </summary>
            /// <param name="eventArgs">The event args.</param>
            protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
            {
                base.OnStartupNextInstance(eventArgs);
                // Brings the existing window forward instead of opening a second one.
                this.app.Activate();
            }
        }
    }

    /// <summary>
    /// Entry point of the application.
    /// </summary>
    public static class EntryPoint
    {
        /// <summary>
        /// The main
        /// </summary>
        /// <param name="args">The args.</param>
        [System.STAThreadAttribute()]
        public static void Main(string[] args)
        {
            App.SingleInstanceManager manager = new App.SingleInstanceManager();
            manager.Run(args);
        }
    }
}
