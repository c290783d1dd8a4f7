// Stand-in for Dranetia.Phoenix.Common.Logging.Log (the maker's shared WPF library): writes to the trace listeners.
using System;
using System.Diagnostics;

namespace Dranetia.Phoenix.Common.Logging
{
    public static class Log
    {
        public static void Error(string message) => Trace.TraceError(message);

        public static void WarnException(Exception exception, string message) =>
            Trace.TraceWarning($"{message}: {exception}");

        public static void DebugException(string message, Exception exception) =>
            Trace.WriteLine($"{message}: {exception}", "Debug");
    }
}
