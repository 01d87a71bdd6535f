using System.Drawing;
using System.Xml.Serialization;

namespace Telbeno.Zalsatia.ResearchBrowser
{
    /// <summary>
    /// This is a class which has the properties to hold the Favorite Url, Image and Click Event
    /// </summary>
    public class Favorite
    {
        /// <summary>
        /// This will return Icon info
        /// </summary>
        public Icon Icon { get; set; }

        /// <summary>
        /// This property will return Title of the Fav
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// This property will return the Url of the fav
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Click event to load favorite.
        /// </summary>
        [XmlIgnore]
        public FavoriteCommand Command { get; set; }
    }
}
