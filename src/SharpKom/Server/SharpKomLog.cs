/*
 * Appends timestamped lines to SharpKom.log in the preference folder from any thread. One lock
 * serialises the writes, and I/O and access errors are swallowed, so a log file that cannot be
 * written does not break the caller.
 */
using System;
using System.IO;
using SharpKom.GUI;

namespace SharpKom.Server
{
    /// <summary>Appends messages, with the time, to SharpKom.log in the preference folder.</summary>
    public static class SharpKomLog
    {
        private static readonly object logLock = new object();

        public static void Log(string message)
        {
            lock (logLock)
            {
                try
                {
                    File.AppendAllText(Path.Combine(Options.PreferencePath, "SharpKom.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
