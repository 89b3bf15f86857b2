using System.Diagnostics;

namespace Log
{
    /// <summary>
    /// Receives the messages of all loggers once it is registered through Logger.InitializeLogging.
    /// </summary>
    public interface ILogListener
    {
        /// <summary>Writes one message (already formatted) of the logger named loggerName.</summary>
        void Write(TraceLevel level, string loggerName, string file, uint line, string message);

        /// <summary>Writes out what the listener still buffers.</summary>
        void Flush();
    }
}
