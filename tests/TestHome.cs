using System;
using System.IO;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("elsaRa.Mobile.Tests.TestHome", "elsaRaMobile.Tests")]

namespace elsaRa.Mobile.Tests
{
    /// <summary>
    /// xunit's own test framework, which also makes the home folder the test project gives the tests
    /// (HOME, where the app keeps App.db3, Data.db3 and ErrorLog.db3) and removes it once they ran.
    /// </summary>
    public class TestHome : XunitTestFramework, IDisposable
    {
        private readonly string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public TestHome(IMessageSink messageSink) : base(messageSink)
        {
            Directory.CreateDirectory(home);
        }

        void IDisposable.Dispose()
        {
            base.Dispose();
            // Only the home elsaRaMobile.Tests.csproj names, never a user's own.
            if (Path.GetFileName(home).StartsWith("elsaRaMobile-tests-"))
                Directory.Delete(home, true);
        }
    }
}
