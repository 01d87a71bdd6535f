// Stand-in for the product's framework library Telbeno.Zalsatia.Gadgets, which can't be had:
// the controls and event arguments that the research browser window uses, called members only.
namespace Telbeno.Zalsatia.Gadgets
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Toolbar button of the window; the stand-in is a plain button without art.
    /// </summary>
    public class TelbenoImageButton : Button
    {
    }

    /// <summary>
    /// What the window asks the browser tab to do.
    /// </summary>
    public class BrowserGadgetEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the link to open.
        /// </summary>
        public string TabLink { get; set; }

        /// <summary>
        /// Gets or sets the search text, or the title of the page to open.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// Gets or sets the operation (Back, Forward, Refresh, Stop, Print, SearchRB or another).
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// Gets or sets the search scope id of a SearchRB operation.
        /// </summary>
        public string SelectedOptionForSearchRB { get; set; }
    }
}
