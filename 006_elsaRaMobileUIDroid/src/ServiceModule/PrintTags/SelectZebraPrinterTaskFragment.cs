/*
 * Runs printer discovery off the UI thread. A progress dialog appears first and controller.Refresh
 * runs in the background. On completion, PrintersRefreshed is raised and the dialog is dismissed,
 * so listeners redraw only after the new data is ready.
 */
using elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PrintTags
{
    class SelectZebraPrinterTaskFragment : TypedTaskFragment<SelectZebraPrinterController>
    {
        /// <summary>
        /// Each call starts a new RefreshTask.
        /// </summary>
        internal void Refresh()
        {
            RefreshTask task = new RefreshTask(this);
            task.Execute();
        }

        private class RefreshTask : AsyncTaskBase
        {
            readonly SelectZebraPrinterTaskFragment parent;

            public RefreshTask(SelectZebraPrinterTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Working, Resource.String.PleaseWait);
            }

            /// <summary>
            /// The returned true only signals completion; OnPostExecute does not read it.
            /// </summary>
            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                parent.Controller.Refresh();
                return true;
            }

            /// <summary>
            /// The event is raised before the progress dialog is dismissed, so the list is being
            /// updated while the dialog is still visible.
            /// </summary>
            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                parent.Controller.RaisePrintersRefreshed();
                parent.DismissProgress();
            }
        }
    }
}
