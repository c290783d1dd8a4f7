/*
 * Thin wrappers over System.Diagnostics.Trace, so output goes wherever the trace listeners send
 * it; debug lines carry the "Debug" category and the rest use the trace level methods.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ASCIITranslatorConfigTool.Utils.Logging
{
    /// <summary>
    ///     The program's log, written to the trace listeners.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message) => Trace.WriteLine(message, "Debug");

        public static void Info(string message) => Trace.TraceInformation(message);

        public static void Warn(string message) => Trace.TraceWarning(message);

        public static void Error(string message) => Trace.TraceError(message);

        public static void Exception(string message, System.Exception exception) =>
            Trace.TraceError($"{message}: {exception}");

        /// <summary>
        /// Takes the exception first, unlike the overload above; the caller's member name and line
        /// are filled in at the call site, giving text like "Save(42): message: exception".
        /// </summary>
        public static void Exception(System.Exception exception, string message,
            [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
            Trace.TraceError($"{memberName}({lineNumber}): {message}: {exception}");
    }
}
