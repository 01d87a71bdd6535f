/*
 * Shared setup for the manager tests. Each test instance makes the product folders, and points the
 * default web proxy at a closed local port so no request leaves the machine. On Dispose it
 * restores the proxy and the Config.xml text, reloads the configuration, and deletes only the top
 * folders it created. Helpers build managers, read titles, write a favorites file and change the
 * Adaptation setting, while IconServer briefly takes over the proxy to answer with a chosen
 * content type.
 */
namespace Telbeno.Zalsatia.ResearchBrowser.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;
    using Telbeno.Zalsatia.Client;
    using Telbeno.Zalsatia.Common;

    /// <summary>
    /// The managers share their files and folders, so the tests run one at a time.
    /// </summary>
    public abstract class ManagerTestBase : IDisposable
    {
        protected static readonly string Common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        protected static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        /// <summary>The icon folder, spelled as the managers spell it.</summary>
        protected static readonly string IconFolder = Common + @"\TelbenoNexis\Favorites\";

        protected static readonly string DefaultIcon = Common + @"\TelbenoNexis\favicon.png";

        protected static readonly string FavoritesFile = Path.Combine(AppData, "TelbenoNexis", "Favorites", "MyFavorites.XML");

        protected static readonly string HistoryFolder = Path.Combine(Common, "TelbenoNexis", "DRBHistory", Environment.UserName);

        /// <summary>
        /// This is Config.xml in the program's folder, which SetAdaptation rewrites. Its text is
        /// read per test instance so Dispose can restore it.
        /// </summary>
        private static readonly string ConfigFile = TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoFolderPath + "Config.xml";

        private readonly string config = File.ReadAllText(ConfigFile);

        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        /// <summary>The folders that this test makes, and so removes.</summary>
        private readonly string[] made = new[] { Path.Combine(AppData, "TelbenoNexis"), Path.Combine(Common, "TelbenoNexis") }.Where(d => !Directory.Exists(d)).ToArray();

        /// <summary>
        /// Field initializers run first, so made lists only the folders that were missing before
        /// these CreateDirectory calls.
        /// </summary>
        protected ManagerTestBase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FavoritesFile));
            Directory.CreateDirectory(Path.Combine(Common, "TelbenoNexis", "Favorites"));

            // No request leaves the machine: a proxy on a closed port of this machine refuses them all.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 gets a free port from the system. Once the listener stops, nothing listens
            // there, so every connection to the proxy is refused.
            probe.Start();
            int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", closedPort);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = proxy;
            File.WriteAllText(ConfigFile, config);
            // The configuration keeps the XML it loaded, so it is reloaded after the file is
            // restored; otherwise a changed Adaptation would outlive the test.
            TelbenoVcmConfiguration.Current.LoadConfigFromDisk();
            foreach (string folder in made)
            {
                // Deletes, recursively, only a folder this test created; folders that existed
                // before are kept.
                Directory.Delete(folder, true);
            }
        }

        protected static FavoriteManager NewFavoriteManager()
        {
            // LoadFavorites is called here so each test gets a loaded list.
            var manager = new FavoriteManager(new LeftPaneNotifier(IntPtr.Zero, "enhancedPane"), new IntPtr(89393));
            manager.LoadFavorites();
            return manager;
        }

        protected static HistoryManager NewHistoryManager()
        {
            // There is no load call: the history tests read History right after construction.
            return new HistoryManager(new LeftPaneNotifier(IntPtr.Zero, "enhancedPane"), new IntPtr(89393));
        }

        protected static string Home
        {
            get { return TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("TelbenoResearchSystem"); }
        }

        protected static string[] Titles(FavoriteManager manager)
        {
            return manager.Favorites.Select(f => f.Title).ToArray();
        }

        /// <summary>
        /// Titles of a new manager's list, without the defaults that every load adds at its end.
        /// </summary>
        protected static string[] UserTitles()
        {
            string[] defaults = { Home, "Telbeno® Web", "Bing", "Google" };
            // Filtering by title also drops a user favorite named like a default.
            return Titles(NewFavoriteManager()).Where(t => !defaults.Contains(t)).ToArray();
        }

        protected static string[] FileTitles()
        {
            return XDocument.Load(FavoritesFile).Root.Elements("Favorite").Select(e => e.Element("Title").Value).ToArray();
        }

        /// <summary>
        /// Writes the favorites file with the given titles and urls, each with an icon file of its own.
        /// </summary>
        protected static void WriteFavorites(params string[] titlesAndUrls)
        {
            var root = new XElement("ArrayOfFavorite");
            // Arguments come in title, url pairs, so their count must be even. For a pair (Alpha,
            // u) it writes a one-byte Alpha.png and an entry whose Icon has the Url attribute u +
            // favicon.ico and the text IconFolder + Alpha.png.
            for (int i = 0; i < titlesAndUrls.Length; i += 2)
            {
                File.WriteAllBytes(Path.Combine(Common, "TelbenoNexis", "Favorites", titlesAndUrls[i] + ".png"), new byte[1]);
                root.Add(new XElement(
                    "Favorite",
                    new XElement("Icon", new XAttribute("Url", titlesAndUrls[i + 1] + "favicon.ico"), IconFolder + titlesAndUrls[i] + ".png"),
                    new XElement("Title", titlesAndUrls[i]),
                    new XElement("Url", titlesAndUrls[i + 1])));
            }

            root.Save(FavoritesFile);
        }

        protected static void SetAdaptation(string adaptation)
        {
            // Replaces the value of the entry keyed Adaptation; a file without that key is left as
            // it was. Writing ${1} keeps the group number apart from the inserted text.
            File.WriteAllText(ConfigFile, Regex.Replace(File.ReadAllText(ConfigFile), "(key=\"Adaptation\" value=\")[^\"]*", "${1}" + adaptation));
            TelbenoVcmConfiguration.Current.LoadConfigFromDisk();
        }

        /// <summary>
        /// A proxy on 127.0.0.1 that answers every request with the given content.
        /// </summary>
        protected sealed class IconServer : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public IconServer(string contentType, byte[] body)
            {
                listener.Start();
                var thread = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            using (TcpClient client = listener.AcceptTcpClient())
                            using (NetworkStream stream = client.GetStream())
                            {
                                var reader = new StreamReader(stream, Encoding.ASCII);
                                // Reads and drops the request's header lines, up to the blank line
                                // that ends them.
                                while (!string.IsNullOrEmpty(reader.ReadLine()))
                                {
                                }

                                // Every request gets the same 200 answer with the given type and
                                // body, and the connection closes after it.
                                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                                stream.Write(head, 0, head.Length);
                                stream.Write(body, 0, body.Length);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // The listener was stopped.
                    }
                });
                // A background thread, so one still blocked in AcceptTcpClient does not keep the
                // test process alive.
                thread.IsBackground = true;
                thread.Start();
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            }

            public void Dispose()
            {
                // Stopping makes the blocked AcceptTcpClient throw, which ends the thread. The
                // proxy still points here until the base's Dispose restores it, so later requests
                // are refused.
                listener.Stop();
            }
        }
    }
}
