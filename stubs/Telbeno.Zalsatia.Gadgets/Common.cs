// Stand-in for the product's framework namespace Telbeno.Zalsatia.Common, which can't be had:
// the pane service's notifier contract, the window's event arguments, the configuration read from
// Config.xml in the program's folder, and the process helpers. Called members only.
namespace Telbeno.Zalsatia.Common
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Telbeno.Zalsatia.Gadgets;

    /// <summary>
    /// Kinds of application that host a pane.
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// The research browser.
        /// </summary>
        RB
    }

    /// <summary>
    /// Operations of the window's navigation buttons.
    /// </summary>
    public enum ResearchBrowserArgsType
    {
        Back,
        Forward,
        Refresh,
        Stop,
        Print
    }

    /// <summary>
    /// The pane service as the window sees it: synchronous calls by name and the tab's events.
    /// </summary>
    public interface ILeftPaneNotifier
    {
        /// <summary>
        /// Occurs when the url of a tab changes.
        /// </summary>
        event Action<string, Guid> OnUrlChanged;

        /// <summary>
        /// Occurs when another tab becomes the current one.
        /// </summary>
        event Action<string, Guid> OnTabChanged;

        /// <summary>
        /// Occurs when the Office theme changes.
        /// </summary>
        event Action OnUpdateTheme;

        /// <summary>
        /// Executes the named call and answers its result.
        /// </summary>
        object ExecuteSynchronous(IntPtr window, string methodName, object source, object[] args);

        /// <summary>
        /// Tells the service that the research browser has loaded.
        /// </summary>
        void ExecuteBroadCastRBLoadComplete();
    }

    /// <summary>
    /// Arguments of a navigation of the research browser.
    /// </summary>
    public class ResearchBrowserEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this is the first navigation of the window.
        /// </summary>
        public bool IsFirstTimeLaunch { get; set; }

        /// <summary>
        /// Gets or sets what the browser tab is asked to do.
        /// </summary>
        public BrowserGadgetEventArgs BrowserSpecificArgs { get; set; }
    }

    /// <summary>
    /// The product's configuration: folders, settings and brand values from Config.xml.
    /// </summary>
    public class TelbenoConfiguration
    {
        private static TelbenoConfiguration instance;

        private XDocument config;

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public static TelbenoConfiguration TelbenoConfigurationInstance
        {
            get { return instance ?? (instance = new TelbenoConfiguration()); }
        }

        /// <summary>
        /// Gets the program's folder, ending in a separator.
        /// </summary>
        public string TelbenoFolderPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Gets the folder of the user's Config.xml, ending in a separator.
        /// </summary>
        public string TelbenoUserFolderPath
        {
            get { return TelbenoFolderPath; }
        }

        /// <summary>
        /// Answers a setting, or null when Config.xml lacks it.
        /// </summary>
        public string GetSingleValue(string key)
        {
            return Find("settings", key);
        }

        /// <summary>
        /// Answers a brand value, or null when Config.xml lacks it.
        /// </summary>
        public string GetSingleBrandValue(string key)
        {
            return Find("brand", key);
        }

        /// <summary>
        /// Reads Config.xml from the program's folder.
        /// </summary>
        internal void Load()
        {
            config = XDocument.Load(TelbenoFolderPath + "Config.xml");
        }

        private string Find(string section, string key)
        {
            if (config == null)
            {
                Load();
            }

            XElement item = config.Root.Elements(section).Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
            return item == null ? null : (string)item.Attribute("value");
        }
    }

    /// <summary>
    /// Loads the configuration from disk.
    /// </summary>
    public class TelbenoVcmConfiguration
    {
        private static readonly TelbenoVcmConfiguration current = new TelbenoVcmConfiguration();

        /// <summary>
        /// Gets the current instance.
        /// </summary>
        public static TelbenoVcmConfiguration Current
        {
            get { return current; }
        }

        /// <summary>
        /// Reads Config.xml again.
        /// </summary>
        public void LoadConfigFromDisk()
        {
            TelbenoConfiguration.TelbenoConfigurationInstance.Load();
        }
    }

    /// <summary>
    /// Process helpers.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Answers the running processes of that name.
        /// </summary>
        public static Process[] GetProcessesByName(string name)
        {
            return Process.GetProcessesByName(name);
        }
    }

    /// <summary>
    /// Watches and ends the processes of the product.
    /// </summary>
    public static class StateManager
    {
        /// <summary>
        /// With "CheckStatus", answers whether any process of those names runs; with
        /// "KillProcess", also ends them.
        /// </summary>
        public static bool CheckStatusOrKillProcess(IEnumerable<string> processNames, string action)
        {
            bool running = false;
            foreach (string name in processNames)
            {
                foreach (Process process in Helpers.GetProcessesByName(name))
                {
                    running = true;
                    if (action == "KillProcess")
                    {
                        process.Kill();
                    }
                }
            }

            return running;
        }
    }
}
