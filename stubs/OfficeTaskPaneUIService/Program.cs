// Stand-in for the product's task-pane service (OfficeTaskPaneUIService.exe), which can't be had.
// App.OnStartup starts it with the window's id, and the window looks it up and ends it by name;
// this plain program only waits until it is ended.
namespace Telbeno.Zalsatia.OfficeTaskPaneUIService
{
    using System.Threading;

    /// <summary>
    /// Entry point of the stand-in service.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Waits until the process is ended.
        /// </summary>
        /// <param name="args">The window's id.</param>
        public static void Main(string[] args)
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
