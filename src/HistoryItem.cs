namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Class for History Item
    /// </summary>
    public class HistoryItem
    {
        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        [XmlIgnore]
        public ItemCommand Command { get; set; }

        /// <summary>
        /// Gets or sets the viewed date.
        /// </summary>
        /// <value>The viewed date.</value>
        public DateTime ViewedDate { get; set; }

        /// <summary>
        /// Gets or sets the visited count.
        /// </summary>
        /// <value>The visited count.</value>
        public int VisitedCount { get; set; }
    }
}
