// Stand-in for the product's pane service client (namespace Telbeno.Zalsatia.Client) and the
// browser tab it drives, which can't be had. Nothing is rendered: the notifier keeps one tab's
// list of pages in memory and answers the window's calls from it.
namespace Telbeno.Zalsatia.Client
{
    using System;
    using System.Collections.Generic;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Gadgets;

    /// <summary>
    /// The notifier that the window creates, holding one tab.
    /// </summary>
    public class LeftPaneNotifier : ILeftPaneNotifier
    {
        private readonly Guid tabId = Guid.NewGuid();

        /// <summary>
        /// The tab's pages: url and title.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> pages = new List<KeyValuePair<string, string>>();

        private int current = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="LeftPaneNotifier"/> class.
        /// </summary>
        /// <param name="handle">The window's handle.</param>
        /// <param name="name">The service's name.</param>
        public LeftPaneNotifier(IntPtr handle, string name)
        {
        }

        /// <inheritdoc />
        public event Action<string, Guid> OnUrlChanged;

        /// <inheritdoc />
        public event Action<string, Guid> OnTabChanged;

        /// <inheritdoc />
        public event Action OnUpdateTheme;

        private string CurrentUrl
        {
            get { return current < 0 ? null : pages[current].Key; }
        }

        /// <inheritdoc />
        public object ExecuteSynchronous(IntPtr window, string methodName, object source, object[] args)
        {
            switch (methodName)
            {
                case "ExecuteShowResearchBrowserUrl":
                    Show((BrowserGadgetEventArgs)args[0]);
                    return null;
                case "ExecuteGetCurrentTabUrl":
                    return CurrentUrl;
                case "ExecuteGetCurrentTabTitle":
                    return current < 0 ? null : pages[current].Value;
                case "ExecuteGetCurrentTabCanGoBack":
                    return current > 0;
                case "ExecuteGetCurrentTabCanGoForward":
                    return current < pages.Count - 1;
                case "ExecuteValidateAndOpenForms":
                    // The service's sign-in check: no sign-in service runs here.
                    return true;
                default:
                    // ExecuteGetFaviconUrl among others: no page is rendered, so none has an icon address.
                    return null;
            }
        }

        /// <inheritdoc />
        public void ExecuteBroadCastRBLoadComplete()
        {
            System.Diagnostics.Trace.WriteLine("ExecuteBroadCastRBLoadComplete");
        }

        private void Show(BrowserGadgetEventArgs args)
        {
            bool firstPage = current < 0;
            string oldUrl = CurrentUrl;
            switch (args.Operation)
            {
                case "Back":
                    current = Math.Max(current - 1, 0);
                    break;
                case "Forward":
                    current = Math.Min(current + 1, pages.Count - 1);
                    break;
                case "Refresh":
                case "Stop":
                case "Print":
                    return;
                case "SearchRB":
                    // A results page has no url of its own.
                    Open(string.Empty, args.SearchText);
                    break;
                default:
                    Open(args.TabLink == "Blank Page" ? "about:blank" : args.TabLink, args.SearchText);
                    break;
            }

            if (firstPage && OnTabChanged != null)
            {
                OnTabChanged(CurrentUrl, tabId);
            }
            else if (CurrentUrl != oldUrl && OnUrlChanged != null)
            {
                OnUrlChanged(CurrentUrl, tabId);
            }
        }

        private void Open(string url, string title)
        {
            // A new page drops the pages ahead of the current one.
            pages.RemoveRange(current + 1, pages.Count - current - 1);
            pages.Add(new KeyValuePair<string, string>(url, title));
            current++;
        }
    }
}
