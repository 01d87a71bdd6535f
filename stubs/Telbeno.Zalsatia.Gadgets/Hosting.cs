// Stand-in for the product's framework namespace Telbeno.Zalsatia.Hosting, which can't be had: the
// host of the browser pane. Nothing is rendered; the pane is an empty control.
namespace Telbeno.Zalsatia.Hosting
{
    using System;
    using System.Windows.Controls;
    using Telbeno.Zalsatia.Common;

    /// <summary>
    /// A host of the browser pane.
    /// </summary>
    public interface IPaneHost
    {
        /// <summary>
        /// Joins the host to the pane service.
        /// </summary>
        void Init(ILeftPaneNotifier notifier, ref IntPtr handle, string serviceName, ApplicationType applicationType);
    }

    /// <summary>
    /// The WPF host of the browser pane.
    /// </summary>
    public class WPFPaneHost : UserControl, IPaneHost
    {
        /// <summary>
        /// Gets the notifier that the host was joined to.
        /// </summary>
        public ILeftPaneNotifier Notifier { get; private set; }

        /// <inheritdoc />
        public void Init(ILeftPaneNotifier notifier, ref IntPtr handle, string serviceName, ApplicationType applicationType)
        {
            Notifier = notifier;
        }
    }
}
