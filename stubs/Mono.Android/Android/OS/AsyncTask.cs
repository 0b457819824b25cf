// Stand-in for Android.OS.AsyncTask (Mono.Android): OnPreExecute on the UI thread, the work on a
// background thread, then OnPostExecute (or OnCancelled) back on the UI loop.
using System.Threading.Tasks;

namespace Android.OS
{
    public abstract class AsyncTask : Java.Lang.Object
    {
        private Status status = Status.Pending;
        private volatile bool cancelled;

        public bool IsCancelled => cancelled;

        public Status GetStatus() => status;

        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            if (status != Status.Pending)
                throw new Java.Lang.IllegalStateException("Cannot execute task: the task is already running or has run.");
            status = Status.Running;
            OnPreExecute();
            var looper = Looper.MainLooper;
            Task.Run(() =>
            {
                Java.Lang.Object result = null;
                System.Exception error = null;
                try
                {
                    result = DoInBackground(@params);
                }
                catch (System.Exception e)
                {
                    error = e;
                }

                looper.Enqueue(() =>
                {
                    status = Status.Finished;
                    // Android throws this on the worker thread; here it comes out on the UI loop.
                    if (error != null)
                        throw new Java.Lang.RuntimeException("An error occurred while executing DoInBackground()", error);
                    if (cancelled)
                        OnCancelled();
                    else
                        OnPostExecute(result);
                });
            });
            return this;
        }

        /// <summary>
        /// mayInterruptIfRunning is ignored; Android interrupts the worker when it is true.
        /// </summary>
        public bool Cancel(bool mayInterruptIfRunning)
        {
            if (status == Status.Finished)
                return false;
            cancelled = true;
            return true;
        }

        protected void PublishProgress(params Java.Lang.Object[] values)
        {
            if (!cancelled)
                Looper.MainLooper.Enqueue(() => OnProgressUpdate(values));
        }

        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms);

        protected virtual void OnPreExecute()
        {
        }

        protected virtual void OnPostExecute(Java.Lang.Object result)
        {
        }

        protected virtual void OnProgressUpdate(params Java.Lang.Object[] values)
        {
        }

        protected virtual void OnCancelled()
        {
        }

        public sealed class Status : Java.Lang.Object
        {
            public static readonly Status Pending = new Status("PENDING");
            public static readonly Status Running = new Status("RUNNING");
            public static readonly Status Finished = new Status("FINISHED");
            private readonly string name;

            private Status(string name)
            {
                this.name = name;
            }

            public override string ToString() => name;
        }
    }
}
