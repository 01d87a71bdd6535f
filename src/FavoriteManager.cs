/*
 * Keeps the browser's favorites in an observable list saved as XML under the user's
 * ApplicationData, with icon images kept as png files under CommonApplicationData. Reading
 * Favorites the first time calls LoadFavorites, which parses the file, repairs icon paths, drops
 * and re-adds the default entries for the configured adaptation, saves the file and deletes
 * unreferenced icons. A new favorite from AddFavorite joins the list only inside GetFavicon or
 * SaveFavicon, once an icon has been fetched or the default icon chosen. Every successful save
 * raises OnFavoritesUpdatedEventHandler, and running a favorite's command raises
 * OnFavoritesClickedEventHandler with its Url.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Telbeno.Zalsatia.Logger;
using Telbeno.Zalsatia.Common;
using System.Xml;

namespace Telbeno.Zalsatia.ResearchBrowser
{
    /// <summary>
    /// Handles a change of the favorites list.
    /// </summary>
    public delegate void OnFavoritesUpdated();

    /// <summary>
    /// Handles a click on a favorite.
    /// </summary>
    /// <param name="url">The favorite's url.</param>
    public delegate void OnFavoritesClicked(string url);

    public class FavoriteManager
    {
        /// <summary>
        /// Raised after each successful write of the favorites file; not raised when the write
        /// throws.
        /// </summary>
        public event OnFavoritesUpdated OnFavoritesUpdatedEventHandler;
        /// <summary>
        /// Raised with the favorite's Url when its command runs; with no subscriber a click does
        /// nothing.
        /// </summary>
        public event OnFavoritesClicked OnFavoritesClickedEventHandler;
        /// <summary>
        /// Used only when the direct icon download fails, to ask for another icon Url; the
        /// parameterless constructor leaves it null.
        /// </summary>
        private Telbeno.Zalsatia.Common.ILeftPaneNotifier m_notifier;
        private IntPtr m_rbHandle;
        public FavoriteManager()
        {
        }

        public FavoriteManager(Telbeno.Zalsatia.Common.ILeftPaneNotifier notifier, IntPtr rbHandle)
        {
            m_notifier = notifier;
            m_rbHandle = rbHandle;
        }
        /// <summary>
        /// Set by each LoadFavorites call; empty when the Favorites folder under ApplicationData
        /// does not exist.
        /// </summary>
        public string TelbenoFavoritesFilePath { get; set; }
        /// <summary>
        /// Null until the first load; most methods use it directly and so need a load to have run
        /// first.
        /// </summary>
        ObservableCollection<Favorite> m_favorites;

        [XmlElement(ElementName = "Favorites")]
        public ObservableCollection<Favorite> Favorites
        {
            // Loads lazily once; a later LoadFavorites call swaps in a new collection, so
            // references to the old one stop seeing changes.
            get
            {
                if (m_favorites == null)
                    LoadFavorites();
                return m_favorites;
            }
        }

        /// <summary>
        /// This function will load favorites to list.
        /// Load File -> case 1: loading default Favorites (with Telbeno Total Research System)
        /// Update File with all Favourites
        /// 
        /// case 2: loading existing elements.
        /// 
        /// </summary>
        public void LoadFavorites()
        {
            try
            {
                // Created first so that a failure leaves an empty or partial list instead of null,
                // and so that Favorites read during the saves below does not start another load.
                m_favorites = new ObservableCollection<Favorite>();
                XDocument xmlData = null;
                // With an empty path nothing is read, and every later save in UpdateFavoriteFile
                // throws inside its own catch, so the list then exists only in memory.
                TelbenoFavoritesFilePath = GetFavoritesFileLocation();
                if (!string.IsNullOrEmpty(TelbenoFavoritesFilePath))
                {
                    if (File.Exists(TelbenoFavoritesFilePath))
                    {
                        using (System.IO.FileStream fsTelbenoFavourites = new System.IO.FileStream(TelbenoFavoritesFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            xmlData = XDocument.Load(fsTelbenoFavourites);
                        }
                        // Each Favorite element must have Url and an Icon element with a Url
                        // attribute. If one is missing, the query throws, the catch in this
                        // method swallows it, and the list stays partly filled. A null Title is
                        // left out by the serializer and reads back as null.
                        var favouriteItems = from node in xmlData.Root.Elements("Favorite") select node;
                        var favoriteEntries = from xNode in favouriteItems
                                              let Title = (string)xNode.Element("Title")
                                              let Url = xNode.Element("Url").Value
                                              let icon = xNode.Element("Icon").Value
                                              let iconUrl = xNode.Element("Icon").Attribute("Url").Value
                                              select new
                                              {
                                                  iconUrl,
                                                  icon,
                                                  Title,
                                                  Url
                                              };
                        foreach (var favorite in from fr in favoriteEntries
                                                 select new Favorite
                                                 {
                                                     Icon = new Icon { Url = fr.iconUrl, LocalFile = fr.icon },
                                                     Title = fr.Title,
                                                     Url = fr.Url
                                                 } into fav
                                                 where fav != null
                                                 select fav)
                        {
                            // The command reads favorite.Url when it runs, so a Url changed later
                            // by UpdateFavorite is the one opened.
                            favorite.Command = new FavoriteCommand(param => this.GetUrlData(favorite.Url));
                            if (!File.Exists(favorite.Icon.LocalFile))
                            {
                                string commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                                // A stored path outside the current CommonApplicationData is
                                // rebased: with commonPath C:\ProgramData,
                                // D:\Data\TelbenoNexis\Favorites\a.png becomes
                                // C:\ProgramData\TelbenoNexis\Favorites\a.png, which is used if
                                // that file exists.
                                if (!favorite.Icon.LocalFile.Contains(commonPath))
                                {
                                    // The relative part is taken from the "\TelbenoNexis\Favorites\"
                                    // segment onward. A stored path without that segment gets
                                    // the default icon.
                                    int segment = favorite.Icon.LocalFile.IndexOf(@"\TelbenoNexis\Favorites\");
                                    string subpathFavs = segment < 0 ? string.Empty : commonPath + favorite.Icon.LocalFile.Substring(segment);
                                    if (File.Exists(subpathFavs))
                                        favorite.Icon.LocalFile = subpathFavs;
                                    else
                                        favorite.Icon.LocalFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";

                                    m_favorites.Add(favorite);
                                }
                                else
                                {
                                    // A missing icon inside the current folder is fetched again
                                    // under a fresh GUID name; the favorite is added only by
                                    // GetFavicon, which may also save the file before loading
                                    // ends.
                                    favorite.Icon.LocalFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\Favorites\" + Guid.NewGuid() + ".png";
                                    GetFavicon(favorite);
                                }
                            }
                            else
                                m_favorites.Add(favorite);
                        }
                    }
                }
                // Defaults are applied after the file entries, then the whole list is saved, and
                // icons are cleaned last so every icon still referenced by the final list is kept.
                UpdateDefaultFavorites();
                UpdateFavoriteFile();
                CleanUpIcons();
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Adds new Favorite and updates the Favorite File.
        /// </summary>
        /// <param name="favoriteurl"></param>
        /// <param name="title"></param>
        public void AddFavorite(Uri favoriteurl, string title)
        {
            // A null Url is ignored without raising any event.
            if (favoriteurl == null) return;

            string iconString = favoriteurl.Scheme + "://" + favoriteurl.Host + "/favicon.ico";
            string guid = Guid.NewGuid() + ".png";
            string localFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\TelbenoNexis\\Favorites\\" + guid;
            // Resource.TelbenoHome is parsed outside the try, so a value that is not an absolute
            // Uri throws to the caller.
            Uri telbenoHomeuri = new Uri(Resource.TelbenoHome);

            // Favorites on the home host share one fixed icon file, so adding another overwrites
            // it instead of making a new GUID file.
            if (favoriteurl.Host.Equals(telbenoHomeuri.Host))
            {
                localFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\Favorites\zalsaren.png"; ;
            }
            // This command holds the Url as given here, unlike loaded favorites, whose command
            // reads favorite.Url at click time.
            Favorite fav = new Favorite
            {
                Icon = new Icon { Url = iconString, LocalFile = localFile },
                Title = title,
                Url = favoriteurl.AbsoluteUri,
                Command = new FavoriteCommand(param => this.GetUrlData(favoriteurl.AbsoluteUri)),
            };
            // GetFavicon adds the favorite itself; an exception escaping it is logged and not
            // rethrown, so the caller cannot tell whether the favorite was added.
            try
            {
                GetFavicon(fav);
            }
            catch (Exception ex)
            {
                WriteExceptionLogger(iconString, ex);
            }
        }

        public void GetUrlData(Uri url)
        {
            if (url == null) return;
            GetUrlData(url.AbsoluteUri);
        }

        public void GetUrlData(string url)
        {
            if (OnFavoritesClickedEventHandler != null)
            {
                OnFavoritesClickedEventHandler(url);
            }
        }

        /// <summary>
        /// Needs a prior load; removing a favorite not in the list still rewrites the file and
        /// raises the update event.
        /// </summary>
        public void DeleteFavorite(Favorite fav)
        {
            m_favorites.Remove(fav);
            UpdateFavoriteFile();
        }

        /// <summary>
        /// Reorders nothing; it saves the collection in the order it currently holds and raises the
        /// update event.
        /// </summary>
        public void sortFavorite()
        {
            UpdateFavoriteFile();
        }

        /// <summary>
        /// Adds only when no favorite has this title or this Url: an existing Bing entry with
        /// another Url blocks a second Bing.
        /// </summary>
        private void CheckFavorite(string title, Uri url)
        {
            if (url == null) return;
            Favorite fav = m_favorites.Where(n => n.Title == title || n.Url == url.AbsoluteUri).FirstOrDefault();
            if (fav == null)
                AddFavorite(url, title);
        }

        /// <summary>
        /// Matches on title alone; a hit only changes Url in memory, which the save at the end of
        /// LoadFavorites writes out, and keeps the old icon.
        /// </summary>
        private void UpdateFavorite(string title, Uri url)
        {
            if (url == null) return;
            Favorite fav = m_favorites.Where(n => n.Title == title).FirstOrDefault();
            if (fav != null)
            {
                fav.Url = url.AbsoluteUri;
            }
            else
            {
                AddFavorite(url, title);
            }
        }
        /// <summary>
        /// This method will update favorites
        /// Right now adding or inserting search engines
        /// </summary>
        private void UpdateDefaultFavorites()
        {
            try
            {
                // Removing the default titles first means the UpdateFavorite and CheckFavorite
                // calls below find none of them and re-add each through AddFavorite, fetching its
                // icon again on every load.
                RefreshDefaultFavorites();
                // A configured value that is not an absolute Uri makes new Uri throw, and the
                // catch then skips every adaptation entry below.
                string url = Telbeno.Zalsatia.Common.TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("ResearchBrowserHomePage");
                UpdateFavorite(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleBrandValue("TelbenoResearchSystem"), new Uri(url));

                if (TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("Adaptation") == "CA")
                {
                    UpdateFavorite("Telbeno® Web", new Uri("http://legalweb.example/"));
                    CheckFavorite("Bing", new Uri("http://www.bing.com/?cc=ca"));
                    CheckFavorite("Google", new Uri("http://www.google.ca/"));
                }
                if (TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("Adaptation") == "AU")
                {
                    CheckFavorite("Bing", new Uri("http://www.bing.com/?cc=au"));
                    CheckFavorite("Google", new Uri("http://www.google.com/"));
                }
                if (TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("Adaptation").Equals("NZ"))
                {
                    CheckFavorite("Bing", new Uri("http://www.bing.com/?cc=nz"));
                    CheckFavorite("Google", new Uri("http://www.google.co.nz"));
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }
        /// <summary>
        /// This function will refresh default favorites
        /// </summary>
        private void RefreshDefaultFavorites()
        {
            try
            {
                // Only the first favorite with each title is removed, so each load takes away one
                // copy of a duplicated title; each removal rewrites the file.
                string[] defaultFav = new string[] { "Telbeno® Total Research System", "ZalsaRen®", "ZalsaRen® Quicklaw®", "Telbeno® Web", "Bing", "Google", "TelbenoResearchSystem" };
                for (int i = 0; i < defaultFav.Length; i++)
                {
                    Favorite fav = m_favorites.FirstOrDefault(fr => fr.Title == defaultFav[i]);
                    if (fav != null)
                        DeleteFavorite(fav);
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// This function will return Favorites File location
        /// </summary>
        /// <returns></returns>
        private static string GetFavoritesFileLocation()
        {
            try
            {
                // Favorites are stored per user under ApplicationData, while icons share
                // CommonApplicationData; the folder is never created here.
                string dirPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\TelbenoNexis\Favorites\";
                if (Directory.Exists(dirPath))
                {
                    return dirPath + "MyFavorites.XML";
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// This function will clean not in use icon files.
        /// </summary>
        private void CleanUpIcons()
        {
            try
            {
                // Every file in the icon folder whose path contains .png in any case is deleted
                // unless some favorite's LocalFile equals it exactly; the default favicon.png sits
                // one folder up and is not touched.
                string favriteFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\Favorites\";
                if (Directory.Exists(favriteFilePath))
                {
                    string[] favIcons = Directory.GetFiles(favriteFilePath);
                    foreach (string file in favIcons)
                    {
                        if (!string.IsNullOrEmpty(file))
                        {
                            if (file.ToLower().Contains(".png"))
                            {
                                if (m_favorites.Where(f => f.Icon.LocalFile == file).Count() < 1)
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
        /// This function will save Url fav Icon on predefined saved location
        /// </summary>
        /// <param name="favourite">Favorite whose Icon is to be saved</param>
        private void GetFavicon(Favorite favourite)
        {
            // Tries the guessed icon Url, then asks the host through m_notifier for another Url
            // and tries that; if both fail the default icon is assigned and the favorite is still
            // added and saved.
            if (favourite != null)
            {
                if (!SaveFavicon(favourite))
                {
                    // Reached only after a failed download, and needs the constructor that sets
                    // m_notifier; the result is cast to string, and null or empty falls to the
                    // default icon.
                    string returnValue = (string)m_notifier.ExecuteSynchronous(m_rbHandle, "ExecuteGetFaviconUrl", null, new object[0]);

                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        favourite.Icon.Url = returnValue;
                        if (!SaveFavicon(favourite))
                        {
                            favourite.Icon.LocalFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";
                            m_favorites.Add(favourite);
                            UpdateFavoriteFile();
                        }
                    }
                    else
                    {
                        favourite.Icon.LocalFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";
                        m_favorites.Add(favourite);
                        UpdateFavoriteFile();
                    }

                }
            }
        }

        /// <summary>
        /// Returns true once the response is an image, even when the download itself fails and is
        /// only logged; false for other content types or a WebException.
        /// </summary>
        private bool SaveFavicon(Favorite favourite)
        {
            if (favourite != null)
            {
                System.Net.WebRequest req = null;
                HttpWebResponse response = null;
                try
                {
                    // The Url is requested twice: this request checks status and content type,
                    // then WebClient fetches the bytes; exceptions other than WebException, such
                    // as one for an unsupported scheme, reach the caller.
                    req = System.Net.WebRequest.Create(favourite.Icon.Url);
                    req.Timeout = 5000;
                    response = (HttpWebResponse)req.GetResponse();
                    if (response != null && (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.MovedPermanently))
                    {
                        if (response.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                        {
                            using (WebClient webClient = new System.Net.WebClient())
                            {
                                webClient.UseDefaultCredentials = true;
                                try
                                {
                                    try
                                    {
                                        webClient.DownloadFile(new Uri(favourite.Icon.Url), favourite.Icon.LocalFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        WriteExceptionLogger(favourite.Icon.Url, ex);
                                    }
                                    // The favorite is added and saved even when DownloadFile
                                    // failed, leaving LocalFile naming a file that may not exist.
                                    m_favorites.Add(favourite);
                                    UpdateFavoriteFile();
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
                catch (WebException eweb)
                {
                    if (req != null)
                    {
                        // Aborts the pending request before logging; the method then returns false
                        // so GetFavicon tries its fallback.
                        req.Abort();
                        WriteExceptionLogger(favourite.Icon.Url, eweb);
                    }
                }
                finally
                {
                    if (response != null) response.Close();
                }
            }
            return false;
        }

        private static string WriteExceptionLogger(string IconLoc, Exception ex)
        {
            AddInTrace.WriteException(ex);
            // The incoming IconLoc is replaced, so the result is always the default icon path.
            IconLoc = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\TelbenoNexis\favicon.png";
            return IconLoc;
        }
        /// <summary>
        /// This function will serialize the collection
        /// </summary>
        private void UpdateFavoriteFile()
        {
            try
            {
                // Writes an ArrayOfFavorite root with one Favorite element per item, the shape
                // LoadFavorites reads; Command is skipped by XmlIgnore and rebuilt on load.
                XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<Favorite>));
                // The whole file is rewritten from the current list each time.
                // TelbenoFavoritesFilePath must already be set, which LoadFavorites does.
                using (StreamWriter writer = new StreamWriter(this.TelbenoFavoritesFilePath))
                    ser.Serialize(writer, this.Favorites);
                if (OnFavoritesUpdatedEventHandler != null)
                {
                    OnFavoritesUpdatedEventHandler();
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }

        }
    }
}
