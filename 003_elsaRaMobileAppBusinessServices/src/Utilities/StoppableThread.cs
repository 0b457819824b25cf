/*
 * Runs a worker on a new thread and lets the caller ask it to stop. The worker receives a function
 * that reports whether Stop has been called, and it must check this itself.
 */
using System;
using System.Threading;

namespace elsaRa.Mobile.AppBusinessServices.Utilities
{
    public class StoppableThread
    {
        private readonly Thread thread;
        /// <summary>
        /// Marked volatile so the worker thread sees the write made by Stop.
        /// </summary>
        private volatile bool stopFlag;

        public StoppableThread(Action<Func<bool>> stoppableWorker)
        {
            if (stoppableWorker == null)
            {
                throw new ArgumentNullException(nameof(stoppableWorker));
            }

            thread = new Thread(() => { stoppableWorker(() => stopFlag); });
        }

        public void Start()
        {
            // A Thread can be started only once, so calling this a second time throws.
            thread.Start();
        }

        /// <summary>
        /// Only sets the flag; it neither waits for the thread nor interrupts it.
        /// </summary>
        public void Stop()
        {
            stopFlag = true;
        }
    }
}
