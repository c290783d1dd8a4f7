using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ASCIITranslatorConfigTool.Utils
{
    public static class TaskExtensions
    {
        /// <summary>
        ///     Waits until the condition holds or the timeout passes
        /// </summary>
        /// <returns><see langword="true" /> when the condition held in time</returns>
        public static async Task<bool> WaitForTruth(Func<bool> condition, TimeSpan timeout)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                if (stopwatch.Elapsed >= timeout)
                    return false;

                await Task.Delay(100);
            }

            return true;
        }
    }
}
