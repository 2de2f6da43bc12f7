using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    /// <summary>Tests that change the language or the limiter settings run one after another.</summary>
    [CollectionDefinition("Language")]
    public class LanguageCollection
    {
    }

    internal static class TestSupport
    {
        /// <summary>Polls until the condition holds or the time is up.</summary>
        public static async Task<bool> Eventually(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                await Task.Delay(20);
            }
            return true;
        }

        /// <summary>All the text of the day files in the program's Log folder.</summary>
        public static string LogText()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Log");
            return Directory.Exists(folder)
                ? string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText))
                : "";
        }
    }
}
