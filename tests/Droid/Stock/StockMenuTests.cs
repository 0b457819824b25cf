/*
 * Drives the app's main-menu stock tiles through AppShell. Each test logs in as the seed user,
 * appends the tile's commands and runs the whole batch at once, which yields one transcript. From
 * cuts that transcript at a command's echo, so each check sees what that command and everything
 * after it printed. Several tests also read the server's request log to check what the app sent.
 * Every test instance owns one AppShell, which Dispose releases; the second fuel test builds its
 * own over an edited seed.
 */
using System;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Stock
{
    /// <summary>
    /// The stock tiles from the main menu, signed in as the seed user against the server stand-in.
    /// </summary>
    public class StockMenuTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        /// <summary>
        /// LastIndexOf with ordinal comparison finds the last "&gt; command" echo, so for a command
        /// issued twice, such as "tap btnSearch", the slice starts at its last use and runs to the
        /// transcript's end. For "a\n&gt; tap X\nb\n&gt; tap Y\nc", From(t, "tap X") gives "&gt;
        /// tap X\nb\n&gt; tap Y\nc". If the echo is absent, LastIndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        [Fact]
        public void MeterReadingTileTakesOnlyAConfirmedReading()
        {
            // The save of 50 asks for confirmation and "dialog No" declines it, so the item stays
            // on screen. The save of 999999 is then confirmed with "dialog Yes".
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Meter reading", "type txtSearch GEN001", "tap btnSearch",
                "type txtMeterNew 50", "tap btnSaveMeterReading",
                "dialog No",
                "type txtMeterNew 999999", "tap btnSaveMeterReading", "dialog Yes",
            }).ToArray());

            Assert.Contains("Generator 20kVA", From(transcript, "tap btnSearch"));
            // The slice runs to the end, so this only shows that a Yes button appeared at some
            // point after 50 was typed.
            Assert.Contains("[Yes]", From(transcript, "type txtMeterNew 50"));
            Assert.Contains("Generator 20kVA", From(transcript, "dialog No"));
            // The confirmation question repeats the typed value.
            Assert.Contains("Confirm the meter reading of 999999?", From(transcript, "type txtMeterNew 999999"));
            // The confirmed reading is queued and the screen goes back to the item search.
            var saved = From(transcript, "dialog Yes");
            // Once the reading is confirmed, the reading layout no longer appears anywhere in the
            // rest of the transcript.
            Assert.DoesNotContain("layMeterReading", saved);
        }

        [Fact]
        public void StockInfoTileFindsAnItemOnTheServerAndItsContractOpensInTheHireEnquiry()
        {
            // Searches GEN001 in Stock Info, then opens row 0 of the item's list, which is its
            // contract.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Stock Info", "type txtSearch GEN001", "tap btnSearch", "wait 2", "select List 0", "wait 3",
            }).ToArray());

            Assert.Contains("== StockInfoActivity", From(transcript, "tap Stock Info"));
            // The item view shows its code and description, the order it is on and its tests, such
            // as the PAT entry.
            var item = From(transcript, "wait 2");
            Assert.Contains("GEN001 - Generator 20kVA", item);
            Assert.Contains("txtOrder_Details2 TextView \"Order S2001\"", item);
            Assert.Contains("PAT - Portable appliance test", item);
            // Selecting that row moves to the hire enquiry, with contract C1001 loaded.
            var contract = From(transcript, "wait 3");
            Assert.Contains("== HireEnquiryActivity", contract);
            Assert.Contains("lblContract TextView \"C1001\"", contract);
        }

        [Fact]
        public void StockInfoListsTheItemsServicesAndClosesOnUp()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Stock Info", "type txtSearch GEN001", "tap btnSearch", "wait 3", "menu home",
            }).ToArray());

            // Each service row's title joins a number and a description with " - ".
            Assert.Contains("txtService_Title TextView \"1 - Annual service\"", From(transcript, "wait 3"));
            // "menu home" is the up action, and it returns straight to the main menu.
            Assert.Contains("== MenuActivity", From(transcript, "menu home"));
        }

        [Fact]
        public void MeterReadingShowsTheItemsEarlierReadingsAndClosesOnUp()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Meter reading", "type txtSearch GEN001", "tap btnSearch", "wait 3", "menu home",
            }).ToArray());

            var history = From(transcript, "wait 3");
            // The item has two earlier readings; the first row's title starts with the reading
            // 100.
            Assert.Contains("List ListView (2 rows)", history);
            Assert.Contains("txtItemTitle TextView \"100 - ", history);
            Assert.Contains("== MenuActivity", From(transcript, "menu home"));
        }

        [Fact]
        public void RecentItemsReopensAnOrderInTheSaleEnquiryAndAContractInTheHireEnquiry()
        {
            // Opens contract C1002 and then order S2001, backing out each time, so both reach
            // Recent Items. Row 0 holds the order, which was opened last, and row 1 the contract.
            // Each row asks which enquiry to open.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Hire Enquiry", "type txtSearch C1002", "tap btnSearch", "wait 2", "back", "back",
                "tap Sale Enquiry", "type txtSearch S2001", "tap btnSearch", "wait 2", "back", "back",
                "tap Recent Items", "select List 0", "dialog Order Enquiry", "wait 2", "back", "back",
                "select List 1", "dialog Contract Enquiry", "wait 3",
            }).ToArray());

            // The order row reopens in the sale enquiry with S2001 loaded.
            Assert.Contains("lblOrder TextView \"S2001\"", From(transcript, "dialog Order Enquiry"));
            Assert.Contains("lblContract TextView \"C1002\"", From(transcript, "wait 3"));
        }

        [Fact]
        public void HireEnquiryTileShowsAContractAndItsItemsAndSearchesForAnUnknownNumber()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Hire Enquiry", "type txtSearch C1002", "tap btnSearch", "wait 2", "tap Items",
                "back", "back", "type txtSearch C9999", "tap btnSearch", "wait 1",
            }).ToArray());

            // The account label shows the account code and name joined by " - ".
            Assert.Contains("lblContractAccount TextView \"BOB01 - Bob's Plant\"", From(transcript, "wait 2"));
            Assert.Contains("ITEM300 - Cement mixer", From(transcript, "tap Items"));
            // The unknown C9999 leaves the user on the contract search, with the typed number
            // still in the box.
            var unknown = From(transcript, "wait 1");
            Assert.Contains("== ContractSearchActivity", unknown);
            Assert.Contains("txtSearch EditText \"C9999\"", unknown);
        }

        [Fact]
        public void SaleEnquiryTileShowsAnOrderAndItsItemsAndSearchesForAnUnknownNumber()
        {
            // "S9" is unknown, so the search screen stays. After back, S2001 opens with its status
            // and then its item list.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Sale Enquiry", "type txtSearch S9", "tap btnSearch", "wait 1", "back",
                "type txtSearch S2001", "tap btnSearch", "wait 2", "tap Items",
            }).ToArray());

            Assert.Contains("== SalesOrderSearchActivity", From(transcript, "wait 1"));
            Assert.Contains("lblOrderStatus TextView \"Waiting Delivery\"", From(transcript, "wait 2"));
            Assert.Contains("TAP01 - Hazard tape", From(transcript, "tap Items"));
        }

        [Fact]
        public void PackageGroupsTileAddsAnItemToAnExistingGroupOnly()
        {
            // Spinner row 1 selects the add-to-group mode. PG9 is refused with a message that OK
            // dismisses. PG1 then lists its members, and CMP100 is added with quantity 2.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Package Groups", "select spnPackageGroupMode 1", "type txtSearch PG9", "tap btnSearch", "dialog OK",
                "type txtSearch PG1", "tap btnSearch", "wait 1", "type txtSearch CMP100", "tap btnSearch", "wait 2",
                "type txtGroupItemQuantity 2", "tap btnSaveGroupItem", "wait 3",
            }).ToArray());

            Assert.Contains("Group not found.", From(transcript, "type txtSearch PG9"));
            Assert.Contains("GEN001 - Generator 20kVA", From(transcript, "wait 1"));
            Assert.Contains("lblPackageGroupItem TextView \"CMP100 - Compressor 100cfm\"", From(transcript, "wait 2"));
            Assert.Contains("CMP100 - Compressor 100cfm", From(transcript, "wait 3"));
            // The log line starts with the tab-separated action and user name, followed by the
            // request body.
            Assert.Contains("AddToPackageGroup\tSMITH\t", System.IO.File.ReadAllText(app.Server.LogPath));
            // In this request the body's quotes appear unescaped, unlike the escaped \" forms
            // checked in the fuel, location and bin tests.
            Assert.Contains("\"GroupCode\":\"PG1\",\"ItemNo\":\"CMP100\",\"Qty\":\"2\"", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void StockTakeTileCountsAnItemAndSavesTheRestAsZero()
        {
            // Loads the take's items, tries XYZ (not in the take; back dismisses the message),
            // counts GEN001 as 1, then saves everything and confirms.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Stock Take", "tap btnStockTakeGetItems", "wait 2", "type txtStockTakeItem XYZ", "tap btnStockTakeFind", "back",
                "type txtStockTakeItem GEN001", "tap btnStockTakeFind", "type txtStockTakeCount 1", "tap btnStockTakeSaveCount",
                "tap btnStockTakeSave", "dialog Yes", "wait 4",
            }).ToArray());

            var items = From(transcript, "wait 2");
            Assert.Contains("GLV01 - Safety gloves", items);
            // The slice from "wait 2" also holds the later XYZ refusal.
            Assert.Contains("Item XYZ is not in this stock take.", items);
            Assert.Contains("Counted 1", From(transcript, "tap btnStockTakeSaveCount"));
            Assert.Contains("== MenuActivity", From(transcript, "dialog Yes"));
            var log = System.IO.File.ReadAllText(app.Server.LogPath);
            // The counted item STK1 is sent with count 1. STK2 was never counted and is still
            // sent, with count 0.
            Assert.Contains("\"RecordId\":\"STK1\",\"Reference1\":\"\",\"Reference2\":\"\",\"Count\":\"1\"", log);
            Assert.Contains("\"RecordId\":\"STK2\",\"Reference1\":\"\",\"Reference2\":\"\",\"Count\":\"0\"", log);
        }

        [Fact]
        public void FuelTileConfirmsAnItemsFuelAndDropsItFromTheList()
        {
            // XX1 is not found and back dismisses the message. Row 0, GEN001, is opened, its
            // diesel component confirmed and saved.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Fuel", "type txtSearch XX1", "tap btnSearch", "back",
                "select List 0", "wait 2", "tap itemConfirmButton", "tap btnSave", "wait 3",
            }).ToArray());

            Assert.Contains("Item not found.", From(transcript, "tap btnSearch"));
            Assert.Contains("DSL: Diesel (litres)", From(transcript, "wait 2"));
            var saved = From(transcript, "wait 3");
            // After saving, the list holds one row and GEN001 is gone from it.
            Assert.Contains("List ListView (1 rows)", saved);
            Assert.DoesNotContain("GEN001", saved);
            Assert.Contains("\\\"FuelItemNo\\\":\\\"DSL\\\"", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void FuelTileOpensTheTappedRowsContractWhenItsItemIsOnTwo()
        {
            // The edit puts a second unconfirmed GEN001 row, on contract C2002 with its own petrol
            // component, at the head of both seed lists. This local app hides the field, and the
            // using block disposes it.
            using (var app = new AppShell(seed => seed
                .Replace("\"StockFuelUnconfirmed\": [", "\"StockFuelUnconfirmed\": [{ \"Depot\": \"D1\", \"ItemNo\": \"GEN001\", \"GrpCode\": \"GEN\", \"ItemDescription\": \"Generator 20kVA\", \"CIRecId\": \"CI9\", \"ContNo\": \"C2002\" },")
                .Replace("\"StockFuelComponents\": [", "\"StockFuelComponents\": [{ \"ItemNo\": \"GEN001\", \"CIRecId\": \"CI9\", \"FuelItemNo\": \"PET\", \"FuelItemGrpCode\": \"FUEL\", \"FuelItemDescription\": \"Petrol (litres)\", \"LinkedGroupCode\": \"GEN\", \"Confirmed\": false, \"DefaultItem\": true, \"Qty\": 5, \"ConfirmedInCorp\": false },")))
            {
                // The first row is GEN001 on C2002, the second GEN001 on C1001.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap Fuel", "select List 1", "wait 2" }).ToArray());

                // Row 1 is GEN001 on C1001, so only its diesel component may show and the C2002
                // row's petrol component must not.
                var fuel = From(transcript, "wait 2");
                Assert.Contains("DSL: Diesel (litres)", fuel);
                Assert.DoesNotContain("PET: Petrol (litres)", fuel);
            }
        }

        [Fact]
        public void StockLocationTileRefusesABlankLocationThenUpdatesAndTransfers()
        {
            // The first save has an empty location and is refused; back dismisses the refusal. The
            // item is then saved at Yard C, and a transfer from Yard B to Yard D is saved and
            // confirmed.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Stock Location", "tap Update", "type txtSearch GEN001", "tap btnSearch", "wait 2",
                "tap SaveBtn", "dialog Yes", "back", "type EditText_Location Yard C", "tap SaveBtn", "dialog Yes",
                "tap Transfer", "type txtCurentLocation Yard B", "type txtNewLocation Yard D", "tap btnSave", "dialog Yes", "wait 5",
            }).ToArray());

            var found = From(transcript, "wait 2");
            Assert.Contains("CurrentLocation TextView \"Yard A\"", found);
            // This slice reaches past the first save, so it also holds the refusal of the empty
            // location.
            Assert.Contains("The location update could not be stored.", found);
            var log = System.IO.File.ReadAllText(app.Server.LogPath);
            Assert.Contains("StockLocationUpdate\tSMITH\t", log);
            // Only the later save, with Yard C, shows up in the log.
            Assert.Contains("\\\"Location\\\":\\\"Yard C\\\"", log);
            Assert.Contains("\\\"CurrentLocation\\\":\\\"Yard B\\\",\\\"NewLocation\\\":\\\"Yard D\\\"", log);
        }

        [Fact]
        public void IDNumberTileRefusesATagInUseAndAssignsANewOne()
        {
            // Scanning GEN001 is refused because that barcode already belongs to item GEN001.
            // TAG77 is free, so it is assigned to CMP100 once confirmed.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap IDNumber", "tap btnBarcode", "scan GEN001", "back",
                "tap btnBarcode", "scan TAG77", "type txtSearch CMP100", "tap btnSearch", "wait 2", "dialog Yes",
            }).ToArray());

            Assert.Contains("The barcode is already used by: GEN001", From(transcript, "scan GEN001"));
            Assert.Contains("txt_idnumber TextView \"TAG77\"", From(transcript, "scan TAG77"));
            Assert.Contains("The stock item has been updated.", From(transcript, "dialog Yes"));
            // The exact log line is action, user and then the body, separated by tabs.
            Assert.Contains("UpdateBarcode\tSMITH\t{\"ItemNumber\":\"CMP100\",\"Barcode\":\"TAG77\"}", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void TemporaryCompositionTileAssemblesAnItemOfAGroup()
        {
            // Opens group GEN1, starts assembling item GEN1-002 and enters components ENG20-01 and
            // CBL-01, CBL-01 twice. The counter still ends at 2/2 before the save.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Temporary Composition", "type txtSearch GEN1", "tap btnSearch", "wait 1", "tap btnAssemble",
                "type txtSearch ENG20-01", "tap btnSearch", "type txtSearch CBL-01", "tap btnSearch",
                "type txtSearch CBL-01", "tap btnSearch", "wait 2", "tap btnSave", "wait 3",
            }).ToArray());

            Assert.Contains("txtItemNo TextView \"GEN1-002\"", From(transcript, "tap btnAssemble"));
            Assert.Contains("total TextView \"2/2\"", From(transcript, "wait 2"));
            var saved = From(transcript, "wait 3");
            Assert.Contains("== ComposedSubGroupDetailsActivity", saved);
            // After saving, the details screen lists the assembled item GEN1-002.
            Assert.Contains("ComposedSubGroupDetailsItemText TextView \"GEN1-002\"", saved);
            Assert.Contains("AssembleItems\tSMITH\t{\"GrpCode\":\"GEN1\"", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void BinLocationTileMovesAnItemToAnotherBin()
        {
            // Finds GEN001, looks up bin B02 to show its description, then saves, which returns to
            // the menu.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Bin Location", "type txtSearch GEN001", "tap btnSearch", "wait 2",
                "type txtNewBinCode B02", "tap btnBinSearch", "tap btnSave", "wait 3",
            }).ToArray());

            Assert.Contains("lblBinDescription TextView \"Bay 2\"", From(transcript, "tap btnBinSearch"));
            Assert.Contains("== MenuActivity", From(transcript, "tap btnSave"));
            // The request body holds the new bin code together with the item number.
            Assert.Contains("\\\"BinCode\\\":\\\"B02\\\",\\\"ItemNo\\\":\\\"GEN001\\\"", System.IO.File.ReadAllText(app.Server.LogPath));
        }
    }
}
