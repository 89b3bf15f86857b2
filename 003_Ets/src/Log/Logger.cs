using System;
using System.Diagnostics;
using System.Globalization;

namespace Log
{
    /// <summary>
    /// Named logger. Messages at or above the minimum trace level given to InitializeLogging go to
    /// every registered listener with the logger's name, the source file and line and the formatted text.
    /// </summary>
    public class Logger
    {
        private static readonly object _sync = new object();
        private static ILogListener[] _listeners = new ILogListener[0];
        private static TraceLevel _minLevel = TraceLevel.Off;
        private static string _basePathId;
        private static string _solutionBasePath;
        private static bool _initialized;

        private readonly string _name;

        public Logger(string name)
        {
            _name = name;
        }

        public static bool IsInitialized
        {
            get { lock (_sync) return _initialized; }
        }

        /// <summary>
        /// Sets up logging for the process.
        /// </summary>
        /// <param name="minLevel">minimum trace level; less important messages are dropped</param>
        /// <param name="vsSortOrder">sorting order like in VS (for debugging the wrapper only; not used here)</param>
        /// <param name="addProjectFilters">project filters (for debugging the wrapper only; not used here)</param>
        /// <param name="wrapperDebug">for working on the logging wrapper (not used here)</param>
        /// <param name="lineInformation">for working on the logging wrapper (not used here)</param>
        /// <param name="basePathId">written instead of solutionBasePath at the start of a file name</param>
        /// <param name="solutionBasePath">base path of the source files</param>
        /// <param name="listeners">receivers of the messages</param>
        public static void InitializeLogging(TraceLevel minLevel, bool vsSortOrder, bool addProjectFilters,
            bool wrapperDebug, bool lineInformation, string basePathId, string solutionBasePath, ILogListener[] listeners)
        {
            lock (_sync)
            {
                _minLevel = minLevel;
                _basePathId = basePathId;
                _solutionBasePath = solutionBasePath;
                _listeners = listeners ?? new ILogListener[0];
                _initialized = true;
            }
        }

        public static void Flush()
        {
            lock (_sync)
            {
                foreach (ILogListener listener in _listeners)
                {
                    listener.Flush();
                }
            }
        }

        public void LogByLine(TraceLevel level, string format, params object[] args)
        {
            Write(level, _name, null, 0, null, format, args);
        }

        public void LogByLine(TraceLevel level, Exception ex, string format, params object[] args)
        {
            Write(level, _name, null, 0, ex, format, args);
        }

        public void LogByLine(TraceLevel level, string file, uint line, string format, params object[] args)
        {
            Write(level, _name, file, line, null, format, args);
        }

        public void LogByLine(TraceLevel level, string file, uint line, Exception ex, string format, params object[] args)
        {
            Write(level, _name, file, line, ex, format, args);
        }

        public static void SLogByLine(TraceLevel level, string file, uint line, string category, string format, params object[] args)
        {
            Write(level, category, file, line, null, format, args);
        }

        public static void SLogByLine(TraceLevel level, string category, string format, params object[] args)
        {
            Write(level, category, null, 0, null, format, args);
        }

        private static void Write(TraceLevel level, string name, string file, uint line, Exception ex, string format, object[] args)
        {
            lock (_sync)
            {
                if (level == TraceLevel.Off || level > _minLevel || _listeners.Length == 0)
                {
                    return;
                }

                string message = (args == null || args.Length == 0)
                    ? format
                    : string.Format(CultureInfo.InvariantCulture, format, args);
                if (ex != null)
                {
                    message += Environment.NewLine + ex;
                }

                if (file != null && !string.IsNullOrEmpty(_solutionBasePath)
                    && file.StartsWith(_solutionBasePath, StringComparison.OrdinalIgnoreCase))
                {
                    file = _basePathId + "\\" + file.Substring(_solutionBasePath.Length).TrimStart('\\');
                }

                foreach (ILogListener listener in _listeners)
                {
                    listener.Write(level, name, file, line, message);
                }
            }
        }
    }
}
