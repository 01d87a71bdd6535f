namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Helper;
    using Telbeno.Zalsatia.CommunicationModel;
    using Telbeno.Zalsatia.Logger;

    /// <summary>
    /// Handles a click on a history item.
    /// </summary>
    /// <param name="url">The item's url.</param>
    public delegate void OnHistoryItemClicked(string url);

    /// <summary>
    /// Class to retain history of favorites
    /// </summary>
    public class HistoryManager
    {
        /// <summary>
        /// Occurs when [on history item clicked].
        /// </summary>
        [System.CLSCompliant(false)]
        public event OnHistoryItemClicked OnHistoryItemClickedEventHandler;

        #region private members
        /// <summary>
        /// The m_notifier
        /// </summary>
        private readonly ILeftPaneNotifier m_notifier;

        /// <summary>
        /// The m_rbhandle
        /// </summary>
        private readonly IntPtr m_rbHandle;

        /// <summary>
        /// The m_ history
        /// </summary>
        private ObservableCollection<HistoryItem> m_History;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryManager" /> class.
        /// </summary>
        public HistoryManager()
        {
            // The parameterless constructor leaves the notifier unset, so a failed favicon
            // download later reaches a null notifier in GetFavicon.
            m_History = new ObservableCollection<HistoryItem>();

            // Load History file from local disk
            LoadHistory();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryManager" /> class.
        /// </summary>
        /// <param name="notifier">The notifier.</param>
        /// <param name="rbHandle">The rb handle.</param>
        public HistoryManager(ILeftPaneNotifier notifier, IntPtr rbHandle)
        {
            m_History = new ObservableCollection<HistoryItem>();

            // Load History file from local disk
            LoadHistory();

            // LoadHistory runs before these fields are set, so loading must not depend on the
            // notifier or handle.
            m_notifier = notifier;
            m_rbHandle = rbHandle;
        }

        /// <summary>
        /// Gets the history.
        /// </summary>
        /// <value>The history.</value>
        public ObservableCollection<HistoryItem> History
        {
            get
            {
                return m_History;
            }
        }

        /// <summary>
        /// Gets or sets the retention period.
        /// </summary>
        /// <value>The retention period.</value>
        public int RetentionPeriod { get; set; }

        /// <summary>
        /// Deletes the history.
        /// </summary>
        public static void DeleteHistory()
        {
            try
            {
               // The history file lives per user under the common application data folder; the
               // file is deleted only if that user's folder already exists.
               string telbenoDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\DRBHistory\" + Telbeno.Zalsatia.Helper.Preferences.Current.CurrentTelbenoUserId + @"\";
               if (Directory.Exists(telbenoDir))
               {
                   File.Delete(telbenoDir + "DRB.dat");
               }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Saves the history.
        /// </summary>
        public void SaveHistory()
        {
            try
            {
                // The serializer type must match how LoadHistory reads the file back: a root whose
                // children are HistoryItem elements.
                var ser = new XmlSerializer(typeof(Collection<HistoryItem>));

                string path = this.GetHistoryPath();
                // An empty path means the user's folder does not exist yet, and nothing is
                // written.
                if (!string.IsNullOrEmpty(path))
                {
                    using (TextWriter writer = new StreamWriter(path))
                    {
                        ser.Serialize(writer, this.History);
                    }
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Add/Modify item to/in history list
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddItemtoHistory(HistoryItem item)
        {
            try
            {
                if (item == null)
                {
                    return;
                }

                var ub = new UriBuilder(item.Url);
                var telbenoUrl = new Uri(Resource.TelbenoHome);

                string iconUrl = ub.Scheme + "://" + ub.Host + "/" + "favicon.ico";

                if (ub.Host.Equals(telbenoUrl.Host))
                {
                    iconUrl = Resource.TelbenoFavIconHome;
                }

                // Each visit gets its own random icon file name, so icons are never shared between
                // entries and unreferenced ones are removed by CleanUpIcons on the next load.
                string iconFileName = Guid.NewGuid() + ".png";

                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                              + @"\TelbenoNexis\DRBHistory\" + Telbeno.Zalsatia.Helper.Preferences.Current.CurrentTelbenoUserId;

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string iconPath = path + @"\" + iconFileName;

                // The item is added to the history only inside the favicon steps, so the entry
                // appears once an icon is downloaded or the fallback is chosen.
                var itemToAdd = new HistoryItem()
                {
                    ViewedDate = item.ViewedDate,
                    Icon = iconPath,
                    Title = item.Title, 
                    Url = item.Url, 
                    VisitedCount = item.VisitedCount, 
                    Command = new ItemCommand(p => this.GetUrlData(item.Url))
                };

                try
                {
                    this.GetFavicon(itemToAdd, iconUrl);
                }
                catch (Exception ex)
                {
                    // Logged, not rethrown, so a failed favicon step never crashes the caller.
                    AddInTrace.WriteException(ex);
                }
            }
            catch (SystemException ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Gets the history path.
        /// </summary>
        /// <returns>returns history path</returns>
        private string GetHistoryPath()
        {
            try
            {
                string userId = Telbeno.Zalsatia.Helper.Preferences.Current.CurrentTelbenoUserId;

                string telbenoDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\DRBHistory\" + userId + @"\";
                // Returns an empty string rather than a path when the folder is missing; callers
                // treat that as "no history".
                if (Directory.Exists(telbenoDir))
                {
                    return telbenoDir + "DRB.dat";
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Cleans up icons, if file is not present in history list
        /// </summary>
        private void CleanUpIcons()
        {
            try
            {
                string userId = Telbeno.Zalsatia.Helper.Preferences.Current.CurrentTelbenoUserId;

                string telbenoDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\DRBHistory\" + userId + @"\";
                if (Directory.Exists(telbenoDir))
                {
                    foreach (string file in Directory.GetFiles(telbenoDir))
                    {
                        // Any file whose name contains ".png" counts as an icon, and it is deleted
                        // unless some history entry points to that exact path.
                        if (!string.IsNullOrEmpty(file)
                            && file.ToLower().Contains(".png"))
                        {
                            if (m_History.Where(h => h.Icon == file).Count() < 1)
                            {
                                File.Delete(file);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Saves the favicon.
        /// </summary>
        /// <param name="historyItem">The history item.</param>
        /// <param name="iconUrl">The icon URL.</param>
        /// <returns>return true, if success else false</returns>
        private bool SaveFavicon(HistoryItem historyItem, string iconUrl)
        {
            if (historyItem != null)
            {
                WebRequest webReq = null;
                HttpWebResponse webResponse = null;
                try
                {
                    webReq = WebRequest.Create(iconUrl);
                    // Five second timeout in milliseconds for the probe request.
                    webReq.Timeout = 5000;
                    webResponse = (HttpWebResponse)webReq.GetResponse();

                    if (webResponse != null)
                    {
                        if (webResponse.StatusCode == System.Net.HttpStatusCode.OK
                            || webResponse.StatusCode == System.Net.HttpStatusCode.MovedPermanently
                            || webResponse.StatusCode == System.Net.HttpStatusCode.Found)
                        {
                            // Only responses with an image content type are downloaded, so an HTML
                            // error page is never saved as an icon.
                            if (webResponse.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                            {
                                using (var client = new WebClient())
                                {
                                    client.UseDefaultCredentials = true;
                                    try
                                    {
                                        try
                                        {
                                            // A failed download is logged, and the item is added
                                            // below with the default icon.
                                            client.DownloadFile(new Uri(iconUrl), historyItem.Icon);
                                        }
                                        catch (Exception e)
                                        {
                                            historyItem.Icon = WriteExceptionLogger(iconUrl, e);
                                        }

                                        // Adding here means a successful probe always adds the
                                        // item, whatever the download result.
                                        m_History.Add(historyItem);
                                    }
                                    catch (Exception)
                                    {
                                        return false;
                                    }
                                }

                                return true;
                            }
                        }
                    }
                }
                catch (WebException we)
                {
                    if (webReq != null)
                    {
                        webReq.Abort();
                        WriteExceptionLogger(iconUrl, we);
                    }
                }
                finally
                {
                    if (webResponse != null)
                    {
                        webResponse.Close();
                    }
                }
            }

            // False tells GetFavicon to try the page's own icon address next.
            return false;
        }

        /// <summary>
        /// Gets the URL data.
        /// </summary>
        /// <param name="url">The URL.</param>
        private void GetUrlData(string url)
        {
            if (OnHistoryItemClickedEventHandler != null)
            {
                OnHistoryItemClickedEventHandler(url);
            }
        }

        /// <summary>
        /// Writes the exception logger.
        /// </summary>
        /// <param name="Icon">The icon.</param>
        /// <param name="ex">The ex.</param>
        /// <returns>returns exception icon URL</returns>
        private static string WriteExceptionLogger(string Icon, Exception ex)
        {
            AddInTrace.WriteException(ex);
            // Only the download step in SaveFavicon uses the returned fallback path.
            Icon = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";

            return Icon;
        }

        /// <summary>
        /// Gets the favicon.
        /// </summary>
        /// <param name="historyItem">The history item.</param>
        /// <param name="iconUrl">The icon URL.</param>
        private void GetFavicon(HistoryItem historyItem, string iconUrl)
        {
            if (historyItem != null)
            {
                if (!this.SaveFavicon(historyItem, iconUrl))
                {
                    // if SaveFavicon(historyItem, iconUrl) is false then look for favicon in DOM via DRB.
                    string responsefaviconurl = (string)m_notifier.ExecuteSynchronous(m_rbHandle, "ExecuteGetFaviconUrl", null, new object[] { });

                    if (!string.IsNullOrEmpty(responsefaviconurl))
                    {
                        iconUrl = responsefaviconurl;

                        if (!SaveFavicon(historyItem, iconUrl))
                        {
                            // if iconurl from DOM is also an invalid URL then use favicon.png
                            historyItem.Icon = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";
                            m_History.Add(historyItem);
                        }
                    }
                    else
                    {
                        historyItem.Icon = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";
                        m_History.Add(historyItem);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the history.
        /// </summary>
        private void LoadHistory()
        {
            try
            {
                string path = this.GetHistoryPath();

                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    XDocument xDoc = null;

                    using (var strm = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        xDoc = XDocument.Load(strm);
                    }

                    // A null Title is left out by the serializer and reads back as null. Elements
                    // missing any of the other children make Value throw, and the catch then
                    // drops the whole load rather than one entry.
                    var xNodes = from node in xDoc.Root.Elements("HistoryItem") select node;
                    var historyItems = from xNode in xNodes
                                       let icon = xNode.Element("Icon").Value
                                       let title = (string)xNode.Element("Title")
                                       let url = xNode.Element("Url").Value
                                       let viewCount = xNode.Element("VisitedCount").Value
                                       let viewDate = xNode.Element("ViewedDate").Value
                                       select new HistoryItem()
                                       {
                                         Icon = icon,
                                         Title = title,
                                         Url = url,
                                         VisitedCount = Convert.ToInt32(viewCount),
                                         ViewedDate = Convert.ToDateTime(viewDate),              
                                       };

                    var validHistoryList = historyItems.Where(fav => fav != null);

                    foreach (var historyItem in validHistoryList)
                    {
                        historyItem.Command = new ItemCommand(param => this.GetUrlData(historyItem.Url));

                        m_History.Add(historyItem);
                    }
                }

                // Runs even when no history file exists, removing every icon in the folder when
                // the history is empty.
                CleanUpIcons();
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }
    }
}
