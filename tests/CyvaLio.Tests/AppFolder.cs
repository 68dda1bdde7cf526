using System;
using System.IO;
using Xunit;

// The app keeps static state (App, its settings, its data folder), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyvaLio.Tests
{
    /// <summary>
    /// Points the app's local data folder at a new empty folder.
    /// </summary>
    public static class AppFolder
    {
        public static string UseNew()
        {
            var folder = Path.Combine(Path.GetTempPath(), "cyvalio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }
    }
}
