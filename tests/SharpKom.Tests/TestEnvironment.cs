using System;
using System.IO;
using System.Windows.Forms;
using SharpKom.GUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SharpKom.Tests
{
    /// <summary>Points the settings at a fresh folder and waits for the UI thread.</summary>
    static class TestEnvironment
    {
        /// <summary>
        /// Each test gets a new folder, so settings written by one test cannot reach another, and
        /// English is restored.
        /// </summary>
        public static string UseFreshPreferences()
        {
            string path = Path.Combine(Path.GetTempPath(), "sharpkom-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Options.PreferencePath = path;
            Options.Load();
            LanguageManager.SetLanguage("en-US");
            return path;
        }

        /// <summary>Pumps the message loop until the condition holds or the time runs out.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            // The condition is tested before the clock, so a condition that already holds returns
            // true even with a zero timeout; on time-out the result is false, not an exception.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                // Sleeping between pumps keeps the loop from spinning at full speed while network
                // replies arrive.
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }
    }
}
