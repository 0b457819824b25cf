using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.POD
{
    /// <summary>
    /// Proof of delivery, collection, exchange and over-the-counter tiles from the main menu,
    /// signed in as the seed user against the server stand-in.
    /// </summary>
    public class PODScreenTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh shell with its own
        /// home folder and server, and Dispose removes both.
        /// </summary>
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        /// <summary>
        /// Cuts the transcript at the last echo of the command ("&gt; " plus the command), so
        /// assertions see only what followed it. If the command never appears, LastIndexOf gives -1
        /// and Substring throws.
        /// </summary>
        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        /// <summary>
        /// Opens the given tab, types a printed name, draws a three-point signature and saves it,
        /// then saves the POD and ends with wait 8 so the send can finish.
        /// </summary>
        internal static string[] SignAndSave(string tab) => new[]
        {
            "tap " + tab, "type txtPrintedName Bob", "tap btnSignature",
            "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave", "wait 8",
        };

        /// <summary>Writes a blank JPEG of the given size into the shell's device storage.</summary>
        private static string NewPhoto(AppShell shell, int width, int height)
        {
            // CreateDirectory returns the folder whether or not it already exists. Each call
            // writes to the same photo.jpg and replaces the file from any earlier call.
            var photo = Path.Combine(Directory.CreateDirectory(shell.Storage).FullName, "photo.jpg");
            using (var image = new System.Drawing.Bitmap(width, height))
                image.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
            return photo;
        }

        [Fact]
        public void DeliverySendsThePodWithAPartlyDeliveredItem()
        {
            // Partly delivers ITEM200: tapping its "2 / 2" row opens the partial entry, where 1 is
            // typed and saved. A first save with no name must then be refused before SignAndSave
            // completes the POD.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Delivery", "type txtSearch 5001", "tap btnSearch", "wait 2",
                "tap Items", "tap 2 / 2", "type txtPartialDelivered 1", "tap btnPartialSave",
                "tap Proof of Delivery", "tap btnSave", "dialog OK",
            }).Concat(SignAndSave("Proof of Delivery")).ToArray());

            Assert.Contains("Breaker 110v", From(transcript, "tap Items"));
            Assert.Contains("\"1 / 2\"", From(transcript, "tap btnPartialSave"));
            Assert.Contains("Printed Name is required.", transcript);
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"OrderNumber\":\"5001\"", log);
            // The item line in the log must show 1 delivered and none damaged.
            Assert.Contains("\"Quantity\":\"1\",\"DamagedQuantity\":\"0\",\"ItemNumber\":\"ITEM200\"", log);
        }

        [Fact]
        public void DeliverySendsTwoPhotosPickedFromTheCameraAndTheGalleryWithItsPod()
        {
            var photo = NewPhoto(app, 40, 30);
            // btnNewPhoto goes to the camera, which the shell reports as outside the app, and the
            // pick after it answers with the file. btnAddPhoto is answered by the second pick, so
            // the grid ends with two photos.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Delivery", "type txtSearch 5001", "tap btnSearch", "wait 2",
                "tap Photos", "tap btnNewPhoto", "pick " + photo, "tap btnAddPhoto", "pick " + photo,
            }).Concat(SignAndSave("Proof of Delivery")).Concat(new[] { "wait 12" }).ToArray());

            Assert.Contains("outside the app: android.media.action.IMAGE_CAPTURE", From(transcript, "tap btnNewPhoto"));
            Assert.Contains("GridViewPhotos GridView (2 rows)", From(transcript, "tap btnAddPhoto"));
            var log = File.ReadAllLines(app.Server.LogPath);
            Assert.Contains(log, l => l.Contains("\tProofOfDeliverySend\tSMITH\t") && l.Contains("\"OrderNumber\":\"5001\""));
            // Each photo is sent in its own ActionImage call, so two log lines are expected.
            Assert.Equal(2, log.Count(l => l.Contains("\tActionImage\tSMITH\t")));
        }

        [Fact]
        public void APhotoPickedFromTheGalleryWithCompressionOnLeavesTheOriginalAsItWas()
        {
            // Inserts an ALTERNATEIMAGECOMPRESSION constant set to True as a new seed entry just
            // before IMAGECOMPRESSIONRATE, by closing one object and opening another inside the
            // replaced text.
            using (var app = new AppShell(seed => seed.Replace("\"ConstName\": \"IMAGECOMPRESSIONRATE\"", "\"ConstName\": \"ALTERNATEIMAGECOMPRESSION\", \"Value\": \"True\" }, { \"ConstName\": \"IMAGECOMPRESSIONRATE\"")))
            {
                // The photo is 1600 by 1200, and its bytes are kept so the test can show the file
                // in storage is unchanged after the pick.
                var photo = NewPhoto(app, 1600, 1200);
                var original = File.ReadAllBytes(photo);
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap Delivery", "type txtSearch 5001", "tap btnSearch", "wait 2", "tap Photos", "tap btnAddPhoto", "pick " + photo,
                }).ToArray());

                // There is only one pick command, so From with "pick " lands on it.
                Assert.Contains("GridViewPhotos GridView (1 rows)", From(transcript, "pick "));
                Assert.Equal(original, File.ReadAllBytes(photo));
            }
        }

        [Fact]
        public void CollectionAndExchangeSendTheirPods()
        {
            // 9999 matches no collection, so the search list opens empty, and back returns to the
            // search box before 6002 is tried.
            var transcript = app.Run(app.Login("SMITH", "test")
                .Concat(new[] { "tap Collection", "type txtSearch 9999", "tap btnSearch", "wait 2", "back", "type txtSearch 6002", "tap btnSearch", "wait 2" })
                .Concat(SignAndSave("Proof of Collection")).Concat(new[] { "tap btnSkip", "dialog Yes", "back" })
                .Concat(new[] { "tap Exchange", "type txtSearch 7002", "tap btnSearch", "wait 2" })
                .Concat(SignAndSave("Exchange")).Concat(new[] { "wait 5" }).ToArray());

            // A saved POD goes on to its note email.
            Assert.Contains("== CollectionNoteEmailActivity", From(transcript, "tap btnSkip"));
            // An unknown number opens the search list with nothing in it.
            Assert.Contains("== PODSearchActivity \"Collection Search\" [up]\n  txtSearch EditText \"9999\"\n  searchButton ImageButton\n  List ListView (0 rows)", transcript);
            var log = File.ReadAllText(app.Server.LogPath);
            // Both PODs must be sent for depot D1 and contract C1002, each with its own order
            // status.
            Assert.Contains("\"OrderNumber\":\"6002\",\"Depot\":\"D1\",\"Username\":\"SMITH\",\"ContractNumber\":\"C1002\",\"OrderStatus\":\"1\"", log);
            Assert.Contains("\"OrderNumber\":\"7002\",\"Depot\":\"D1\",\"Username\":\"SMITH\",\"ContractNumber\":\"C1002\",\"OrderStatus\":\"2\"", log);
        }

        [Fact]
        public void OverTheCounterTakesOnlyASignedRequest()
        {
            // The first save comes before any signature is drawn and must be refused with a toast.
            // The second follows a drawn stroke and is accepted.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Over The Counter", "wait 6", "tap btnOTCSignatureSave",
                "draw otcSignatureView 10,10 40,50 80,20", "tap btnOTCSignatureSave", "wait 2",
            }).ToArray());

            Assert.Contains("toast: Please sign before saving.", From(transcript, "tap Over The Counter"));
            Assert.Contains("== OverTheCounterActivity", From(transcript, "wait 2"));
            // The accepted signature must update the status of message M900 on the server.
            Assert.Contains("UpdateMessageStatus\tSMITH\tid ", File.ReadAllText(app.Server.LogPath));
            Assert.Contains("\"MessageId\":\"M900\",\"Status\":\"5\"", File.ReadAllText(app.Server.LogPath));
        }
    }
}
