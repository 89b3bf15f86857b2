using System.Diagnostics;
using Log;

namespace Ets3Log
{
    /// <summary>
    /// Log listener of the plug-in: forwards the messages to the host's log. The host offers no log
    /// interface to the plug-in, so the messages go through System.Diagnostics.Trace.
    /// </summary>
    public class Ets3LogListener : ILogListener
    {
        private readonly string _name;

        public Ets3LogListener(string name)
        {
            _name = name;
        }

        public void Write(TraceLevel level, string loggerName, string file, uint line, string message)
        {
            string text = file != null
                ? string.Format("{0}({1}): {2} {3}: {4}", file, line, level, loggerName, message)
                : string.Format("{0} {1}: {2}", level, loggerName, message);
            Trace.WriteLine(text, _name);
        }

        public void Flush()
        {
            Trace.Flush();
        }
    }
}
