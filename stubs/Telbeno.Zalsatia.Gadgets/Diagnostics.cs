// Stand-in for the product's framework namespace Telbeno.Zalsatia.Diagnostics, which can't be had:
// usage records are written to Trace.
namespace Telbeno.Zalsatia.Diagnostics
{
    using System.Diagnostics;

    /// <summary>
    /// Categories of usage records.
    /// </summary>
    public enum InstrumentationCategory
    {
        Dropdown
    }

    /// <summary>
    /// Functions that usage records tell of.
    /// </summary>
    public enum InstrumentationFunctionality
    {
        TelbenoContent,
        TelbenoContentAndWeb,
        MyComputer,
        Web
    }

    /// <summary>
    /// Makes usage records.
    /// </summary>
    public static class InstrumentationHelper
    {
        /// <summary>
        /// Makes the record of a use.
        /// </summary>
        public static string PrepareInstrumentationData(string functionality, string category, string application, string details)
        {
            return string.Format("{0}|{1}|{2}|{3}", functionality, category, application, details);
        }
    }

    /// <summary>
    /// The usage log.
    /// </summary>
    public class Instrumentation
    {
        private static readonly Instrumentation current = new Instrumentation();

        /// <summary>
        /// Gets the current log.
        /// </summary>
        public static Instrumentation Current
        {
            get { return current; }
        }

        /// <summary>
        /// Writes the record to the log.
        /// </summary>
        public void InstrumentLog(string record)
        {
            Trace.WriteLine(record);
        }
    }
}
