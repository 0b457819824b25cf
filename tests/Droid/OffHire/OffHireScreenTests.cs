using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.OffHire
{
    /// <summary>
    /// Item off-hire, contract off-hire and damage registration tiles from the main menu, signed in
    /// as the seed user against the server stand-in.
    /// </summary>
    public class OffHireScreenTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        [Fact]
        public void ItemOffhireSendsEachItemWithItsDamagedCount()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Item Offhire", "type txtItemNo NOPE1", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM100", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM200", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM300", "enter txtItemNo", "wait 3",
                "tap ITEM200", "tap btnPlusDamaged", "tap btnSave",
                "tap btnSave", "dialog Yes", "wait 4",
            }).ToArray());

            Assert.Contains("Item NOPE1 is not on hire.", From(transcript, "wait 3"));
            Assert.Contains("On site: 2", From(transcript, "tap ITEM200"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ContractNumber\":\"C1001\",\"ItemCode\":\"ITEM100\",\"RecordID\":\"CI1\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\"", log);
            Assert.Contains("\"ItemCode\":\"ITEM200\",\"RecordID\":\"CI2\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"1\",\"QtyLost\":\"0\",\"QtyOK\":\"1\"", log);
            // Only contract lines with status On are drawn from; ITEM300's line is not, so it stays
            // listed with the error and nothing is sent for it.
            Assert.Contains("The off-hire quantity was not found.", From(transcript, "wait 4"));
            Assert.DoesNotContain("\"ItemCode\":\"ITEM300\"", log);
        }

        [Fact]
        public void ContractOffhireSearchesAnUnknownNumberAndOffHiresTheCountedLine()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Contract Offhire", "type txtContractNo C9999", "tap btnContractSearch", "wait 2", "back",
                "type txtContractNo C1002", "tap btnContractSearch", "wait 2",
                "type txtItemNo ITEM300", "tap btnItemSearch",
                "tap btnSave", "dialog Yes", "wait 4",
            }).ToArray());

            Assert.Contains("== OffhireSearchActivity", From(transcript, "type txtContractNo C9999"));
            Assert.Contains("\"Off-hire: 0 / 3\"", From(transcript, "type txtItemNo ITEM300"));
            Assert.Contains("\"OK 1  Item damaged 0  Lost 0\"", From(transcript, "tap btnItemSearch"));
            Assert.Contains("== MenuActivity", From(transcript, "wait 4"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ContractNumber\":\"C1002\",\"ItemCode\":\"ITEM300\",\"RecordID\":\"CI3\"", log);
            Assert.DoesNotContain("\"ItemCode\":\"ITEM400\"", log);
        }

        [Fact]
        public void DamageRegistrationSavesTheChargeOnceAccountContractAndCodeAreFound()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Damage Registration", "type txtItemNo ITEM100", "tap btnItemNo",
                "type txtCustomerCode ACME01", "tap btnAccountSearch",
                "type txtContractNumber C1001", "tap btnContractSearch",
                "type txtDamageCode SCR", "tap btnDamageCodeSearch",
                "type txtMemo Scratch on door", "tap btnSave", "wait 2",
            }).ToArray());

            Assert.Contains("\"Scratched panel\"", From(transcript, "tap btnDamageCodeSearch"));
            Assert.Contains("== MenuActivity", From(transcript, "wait 2"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("InsertDamageCharges", log);
            Assert.Contains("\\\"Acct\\\":\\\"ACME01\\\",\\\"AcctName\\\":\\\"Acme Builders\\\",\\\"Code\\\":\\\"SCR\\\",\\\"ContNo\\\":\\\"C1001\\\"", log);
        }
    }
}
