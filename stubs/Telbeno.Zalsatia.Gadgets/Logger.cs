// Stand-in for the product's framework namespace Telbeno.Zalsatia.Logger, which can't be had:
// exceptions are written to Trace.
namespace Telbeno.Zalsatia.Logger
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// The add-in's trace log.
    /// </summary>
    public static class AddInTrace
    {
        /// <summary>
        /// Writes the exception to the log.
        /// </summary>
        public static void WriteException(Exception ex)
        {
            Trace.WriteLine(ex.ToString());
        }
    }
}
