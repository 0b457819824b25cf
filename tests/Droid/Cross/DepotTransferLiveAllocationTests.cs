/*
 * Adds two options to the start of the seed's MobileSystemOptions array, making depot transfer
 * allocation live and setting its refresh rate. Each test then logs in, finds transfer DT100 and
 * allocates items. Each test checks the transcript and the DepotTransferAllocateItem calls in the
 * server log. The first test covers an item sent straight away and one that asks for its quantity,
 * including an empty entry. The second covers pressing plus on an empty entry.
 */
using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Cross
{
    /// <summary>
    /// Live depot transfer allocation from the main menu, against a server whose options make
    /// depot transfer allocations live (its refresh kept out of the way).
    /// </summary>
    public class DepotTransferLiveAllocationTests : IDisposable
    {
        /// <summary>
        /// The edit relies on the exact seed text, so if the seed's formatting changes, the
        /// replacement silently stops applying.
        /// </summary>
        private readonly AppShell app = new AppShell(seed => seed.Replace("\"MobileSystemOptions\": [", "\"MobileSystemOptions\": ["
            + "{ \"ConstName\": \"LIVEDEPOTTRANSFERALLOCATION\", \"Value\": \"True\" }, { \"ConstName\": \"LIVEDEPOTTRANSFERREFRESHRATE\", \"Value\": \"600000\" },"));

        public void Dispose() => app.Dispose();

        [Fact]
        public void EachItemIsSentAtOnceAndANonUniqueItemAsksForItsQuantity()
        {
            // ALC100 is allocated without a prompt. ALC300 opens the number picker, which first
            // gets an empty value and then 2.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Depot Transfer Allocation", "type txtTransNo DT100", "tap btnFind", "wait",
                "type txtItem ALC100", "tap btnAllocate", "wait",
                "type txtItem ALC300", "tap btnAllocate", "wait",
                "type txtNumberPickerValue ", "tap btnNumberPickerSelect",
                "type txtNumberPickerValue 2", "tap btnNumberPickerSelect", "wait",
            }).ToArray());

            Assert.Contains("== dialog \"Barrier panel\"", LoginTests.From(transcript, "tap btnAllocate"));
            // Selecting an empty picker value must bring up the invalid-number toast instead of
            // sending.
            Assert.Contains("toast: Please enter a valid number.", LoginTests.From(transcript, "type txtItem ALC300"));
            var screen = LoginTests.From(transcript, "wait");
            // After the allocations, the first line reads 1/2 and the second reads 2/3.
            Assert.True(screen.Contains("TextView_Quantity TextView \"1/2\"") && screen.Contains("TextView_Quantity TextView \"2/3\""), screen);
            // Live mode hides Save: nothing waits to be saved.
            Assert.DoesNotContain("btnSave", screen);

            // Exactly two calls are expected, in order. ALC100 goes in group DTG1. ALC300 goes in
            // DTG2 with the quantity picked.
            var sent = File.ReadAllLines(app.Server.LogPath).Where(l => l.Contains("\tDepotTransferAllocateItem\t")).ToList();
            Assert.Equal(2, sent.Count);
            Assert.Contains("\"GroupRecId\":\"DTG1\",\"ItemNo\":\"ALC100\"", sent[0]);
            Assert.Contains("\"GroupRecId\":\"DTG2\",\"ItemNo\":\"ALC300\"", sent[1]);
            Assert.Contains("\"Quantity\":2.0", sent[1]);
        }

        [Fact]
        public void PlusOnAClearedQuantityAsksForANumberAndTheQuantityCanStillBeGiven()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Depot Transfer Allocation", "type txtTransNo DT100", "tap btnFind", "wait",
                "type txtItem ALC300", "tap btnAllocate", "wait",
                "type txtNumberPickerValue ", "tap btnNumberPickerPlus",
                "type txtNumberPickerValue 2", "tap btnNumberPickerSelect", "wait",
            }).ToArray());

            // Plus on an empty value gives the same toast as selecting it, and the picker still
            // accepts 2 afterwards.
            Assert.Contains("toast: Please enter a valid number.", LoginTests.From(transcript, "tap btnNumberPickerPlus"));
            // Only one allocation may reach the server, carrying the quantity typed after the
            // toast.
            var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tDepotTransferAllocateItem\t"));
            Assert.Contains("\"ItemNo\":\"ALC300\"", sent);
            Assert.Contains("\"Quantity\":2.0", sent);
        }
    }
}
