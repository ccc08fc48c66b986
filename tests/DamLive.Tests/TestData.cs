[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Quarovan.Dam.Application.Live.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using log4net.Appender;
    using log4net.Config;

    /// <summary>
    /// The example files in a new temporary folder, and the log and console of a test.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// Copies the example files to a new temporary folder and returns it.
        /// </summary>
        public static string CopyExamples()
        {
            var folder = Path.Combine(Path.GetTempPath(), "DamLive.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "examples")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            return folder;
        }

        /// <summary>
        /// Sends the log to a new memory appender.
        /// </summary>
        public static MemoryAppender CaptureLog()
        {
            var repository = log4net.LogManager.GetRepository(typeof(Program).Assembly);
            repository.ResetConfiguration();
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(repository, appender);
            return appender;
        }

        public static string[] Messages(this MemoryAppender appender)
        {
            return appender.GetEvents().Select(e => e.RenderedMessage).ToArray();
        }

        /// <summary>
        /// Calls a private static method of Program and returns what it printed on the console.
        /// </summary>
        public static string CallProgram(string method, params string[] args)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }
    }
}
