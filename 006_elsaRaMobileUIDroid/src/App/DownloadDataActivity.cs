/*
 * Downloads offline data on a background task. The button disables itself and runs DownloadData on
 * the thread pool, which reports progress through a callback posted to the UI thread and polls
 * stopRequested to know when to stop. When the download returns, ShowResults lists the outcome and
 * turns the button back on.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.App
{
    /// <summary>
    /// The DownloadOfflineData tile: downloads the records queued for the user's group for
    /// offline work, showing progress, then one row per record with its outcome.
    /// </summary>
    [Activity(Label = "@string/DownloadOfflineData")]
    class DownloadDataActivity : ActivityBase
    {
        DownloadDataController controller;
        Button btnDownload;
        TextView txtProgress;
        ListView lstResults;
        bool stopRequested;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DownloadData);

            controller = new DownloadDataController(Session);
            btnDownload = FindViewById<Button>(Resource.Id.btnDownloadData);
            txtProgress = FindViewById<TextView>(Resource.Id.txtDownloadProgress);
            lstResults = FindViewById<ListView>(Resource.Id.lstDownloadResults);

            btnDownload.Click += (s, e) => StartDownload();
        }

        void StartDownload()
        {
            btnDownload.Enabled = false;
            Task.Run(() =>
            {
                // progress is zero-based, so message "Contracts" with max 10 and progress 0 shows
                // "Contracts (1/10)". The stop check reads the flag set in OnDestroy.
                controller.DownloadData((message, max, progress) => RunOnUiThread(() => txtProgress.Text = string.Format("{0} ({1}/{2})", message, progress + 1, max)), () => stopRequested);
                // Results are shown only after DownloadData has returned.
                RunOnUiThread(ShowResults);
            });
        }

        void ShowResults()
        {
            // A row reads "TypeName Number: OK" on success and shows the controller's message in
            // place of OK on failure.
            var rows = controller.GetResults().Select(x => x.TypeName + " " + x.Number + ": " + (x.Success ? "OK" : x.Message)).ToList();
            // The count comes from the controller, not from the number of rows.
            txtProgress.Text = controller.DownloadCount.ToString() + " downloaded";
            lstResults.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
            btnDownload.Enabled = true;
        }

        protected override void OnDestroy()
        {
            // A download still running stops after its current record.
            stopRequested = true;
            base.OnDestroy();
        }
    }
}
