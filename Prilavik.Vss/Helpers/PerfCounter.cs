using System;
using System.Collections.Generic;

namespace Prilavik.Vss.Helpers
{
    /// <summary>
    /// Helper class that offers methods to easily track time durations. Works a little like Stopwatch.
    /// </summary>
    public static class PerfCounter
    {
        /// <summary>
        /// There is one dictionary for the whole process, so counter ids are shared by every
        /// caller. Entries are never removed.
        /// </summary>
        private static Dictionary<String, DateTime> startValues = new Dictionary<string, DateTime>();

        /// <summary>
        /// Starts counting time for id with name counterId
        /// </summary>
        /// <param name="counterId">Id of the time counter to start</param>
        public static void Start(string counterId)
        {
            // The indexer overwrites an existing entry, so calling Start again restarts the
            // counter instead of throwing.
            startValues[counterId] = DateTime.Now;
        }

        /// <summary>
        /// Gets the number of MS ticks between Start and now if the Start was called.
        /// returns -1 if start wasn't called.
        /// </summary>
        /// <param name="counterId">The id of the time counter to get the value of</param>
        /// <returns>An int of total milliseconds since counter started, or -1 if counter wasn't started</returns>
        public static int Get(string counterId)
        {
            if (startValues.ContainsKey(counterId))
            {
                // The cast truncates toward zero: 1.9 ms elapsed returns 1.
                return (int) DateTime.Now.Subtract(startValues[counterId]).TotalMilliseconds;
            }
            else return -1;
        }

        /// <summary>
        /// Gets the number of MS ticks between Start and now if the Start was called.
        /// returns -1 if start wasn't called.
        /// </summary>
        /// <param name="counterId">The id of the time counter to get the value of</param>
        /// <returns>A double of total milliseconds since counter started, or -1 if counter wasn't started</returns>
        public static double GetDbl(string counterId)
        {
            if (startValues.ContainsKey(counterId))
            {
                return DateTime.Now.Subtract(startValues[counterId]).TotalMilliseconds;
            }
            else return -1;
        }

        /// <summary>
        /// Gets the number of MS ticks between Start and now if the Start was called.
        /// returns -1 if start wasn't called.
        /// </summary>
        /// <param name="counterId">The id of the time counter to get the value of</param>
        /// <returns>A long of ticks since counter started, or -1 if counter wasn't started</returns>
        public static long GetTicks(string counterId)
        {
            if (startValues.ContainsKey(counterId))
            {
                // One tick is 100 ns, so 1 ms elapsed returns 10000.
                return DateTime.Now.Subtract(startValues[counterId]).Ticks;
            }
            else return -1;
        }


    }
}
