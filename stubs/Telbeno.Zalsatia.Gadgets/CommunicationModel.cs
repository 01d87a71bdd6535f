// Stand-in for the product's framework namespace Telbeno.Zalsatia.CommunicationModel, which can't be
// had. No admin service runs here: the mediator writes each call to Trace.
namespace Telbeno.Zalsatia.CommunicationModel
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Sends calls to the product's admin service.
    /// </summary>
    public class Mediator
    {
        private static readonly Mediator current = new Mediator();

        /// <summary>
        /// Gets the current mediator.
        /// </summary>
        public static Mediator Current
        {
            get { return current; }
        }

        /// <summary>
        /// Gets or sets the name of this client's pipe.
        /// </summary>
        public string MyPipeName { get; set; }

        /// <summary>
        /// Executes the named call on a service.
        /// </summary>
        public object Execute(IntPtr window, string methodName, object source, object[] args, string serviceName)
        {
            Trace.WriteLine(string.Format("{0}: {1}({2})", serviceName, methodName, args == null ? string.Empty : string.Join(", ", args)));
            return null;
        }

        /// <summary>
        /// Unregisters this client's service provider.
        /// </summary>
        public void UnregisterServiceProvider(string serviceName)
        {
            Trace.WriteLine("UnregisterServiceProvider: " + serviceName);
        }
    }

    /// <summary>
    /// Receives the calls of the pane service.
    /// </summary>
    public static class OfficePaneService
    {
        /// <summary>
        /// Gets or sets the handler that the service's calls are given to.
        /// </summary>
        public static Action<IntPtr, string, object, object[]> OnExecuteHandler { get; set; }
    }
}
