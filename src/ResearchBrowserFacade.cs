namespace Telbeno.Zalsatia.ResearchBrowser
{
    /// <summary>
    /// Provides a single shared instance of the research browser facade.
    /// </summary>
    public class ResearchBrowserFacade
    {
        /// <summary>
        /// The current
        /// </summary>
        private static ResearchBrowserFacade current;

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>The current.</value>
        public static ResearchBrowserFacade Current
        {
            get
            {
                // Lazy creation without locking, so the single instance holds only when accessed
                // from one thread.
                return current ?? (current = new ResearchBrowserFacade());            
            }
        }
    }
}
