using System;
using System.Linq;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>The Service Test tile: the test screen finds the item to test on the server stand-in.</summary>
    public class ServiceTestTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        [Fact]
        public void ServiceTestTileOpensTheTestScreenWhichFindsTheItem()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Service Test", "type txtSearch GEN001", "tap btnSearch", "wait 2", "back",
            }).ToArray());

            var test = LoginTests.From(transcript, "tap Service Test");
            Assert.Contains("== ServiceTestsActivity", test);
            Assert.Contains("tabs: [Test] | Results", test);
            Assert.Contains("txtItemDescription TextView \"GEN001 Generator 20kVA\"", LoginTests.From(transcript, "tap btnSearch"));
            Assert.Contains("== MenuActivity", LoginTests.From(transcript, "back"));
        }
    }
}
