/*
 * Runs queued callbacks on a fixed set of background threads created in the constructor.
 * QueueUserWorkItem adds an item under a lock and releases the semaphore once. Each worker waits
 * on that semaphore, dequeues one item and runs it inside the execution context captured when the
 * item was queued. Dispose interrupts every worker and marks the pool disposed by nulling the
 * thread list.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace BradeLin.Async
{
    public sealed class CustomThreadPool : IDisposable
    {
        /// <summary>
        /// Counts queued items that no worker has taken yet; because each Enqueue is paired with
        /// one Release, a worker that gets past WaitOne always finds an item to Dequeue.
        /// </summary>
        private readonly Semaphore _workWaiting;
        private readonly Queue<WaitQueueItem> _queue;
        private List<Thread> _threads;

        private class WaitQueueItem
        {
            public WaitCallback Callback;
            public object State;
            public ExecutionContext Context;
        }

        private static log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CustomThreadPool));

        public CustomThreadPool(int numThreads)
        {
            if (numThreads <= 0)
                throw new ArgumentOutOfRangeException("numThreads");

            _threads = new List<Thread>(numThreads);
            _queue = new Queue<WaitQueueItem>();
            _workWaiting = new Semaphore(0, Int32.MaxValue);
            for (int i = 0; i < numThreads; i++)
            {
                Thread thread = new Thread(Run);
                // Background threads do not keep the process alive if Dispose is never called.
                thread.IsBackground = true;
                _threads.Add(thread);
                thread.Start();
            }
        }

        public void Dispose()
        {
            if (_threads != null)
            {
                // Interrupt makes each worker throw ThreadInterruptedException at its next
                // blocking wait, which ends its loop.
                _threads.ForEach(new Action<Thread>(t => t.Interrupt()));
                _threads = null;
            }
        }

        public void QueueUserWorkItem(WaitCallback callback, object state)
        {
            if (_threads == null)
                throw new ObjectDisposedException(GetType().Name);

            if (callback == null)
                throw new ArgumentNullException("callback");

            WaitQueueItem item = new WaitQueueItem();
            item.Callback = callback;
            item.State = state;
            // Capturing the context here lets the callback run with the queuing thread's execution
            // context rather than the worker's.
            item.Context = ExecutionContext.Capture();

            lock (_queue)
                _queue.Enqueue(item);

            _workWaiting.Release();
        }

        private void Run()
        {
            try
            {

                while (true)
                {
                    _workWaiting.WaitOne();

                    WaitQueueItem item;
                    lock (_queue)
                        item = _queue.Dequeue();

                    // A failed callback is logged and the worker goes on with the next item; only
                    // the interrupt from Dispose ends the loop.
                    try
                    {
                        ExecutionContext.Run(
                            item.Context,
                            item.Callback.Invoke,
                            item.State);
                    }
                    catch (ThreadInterruptedException)
                    {
                        // Rethrown so that an interrupt surfacing inside a callback stops the
                        // worker instead of being logged as a callback failure.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _log.Error("CustomThreadPool callback failed.", ex);
                    }
                }
            } catch (ThreadInterruptedException tie)
            {
                _log.Error("CustomThreadPool.Run Failed.", tie);
            }
        }
    }
}
