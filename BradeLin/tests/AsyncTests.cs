/*
 * Tests CustomThreadPool and AsyncResult2. The pool tests queue work followed by a final item that
 * sets a ManualResetEvent, and wait on it for at most 5 seconds, so a stalled pool fails the test
 * rather than hanging it. They cover queue order, the background flag, flow of the caller's
 * AsyncLocal value, recovery after a throwing callback, argument checks and use after Dispose. The
 * last test checks that CompleteResponse stores the response, signals the handle and calls back
 * with the state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BradeLin.Async;
using Xunit;

namespace BradeLin.Tests
{
    public class AsyncTests
    {
        [Fact]
        public void PoolRunsQueuedWorkInOrderOnBackgroundThreadsUnderCallersContext()
        {
            // The value is set on the test thread; a work item sees it only if the pool runs items
            // under the caller's execution context.
            AsyncLocal<string> caller = new AsyncLocal<string>();
            caller.Value = "caller";
            List<string> seen = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            // With a single thread the items run one at a time in queue order, so the list needs
            // no lock.
            using (CustomThreadPool pool = new CustomThreadPool(1))
            {
                for (int i = 0; i < 5; i++)
                    pool.QueueUserWorkItem(s => seen.Add(s + ":" + Thread.CurrentThread.IsBackground + ":" + caller.Value), i);
                // Queued last, so on the single thread it runs after all five adds and the list is
                // complete once the event is set.
                pool.QueueUserWorkItem(s => done.Set(), null);
                Assert.True(done.WaitOne(5000));
            }
            // Each entry is the item's index, the worker's IsBackground flag and the AsyncLocal
            // value it saw.
            Assert.Equal(new[] { "0:True:caller", "1:True:caller", "2:True:caller", "3:True:caller", "4:True:caller" }, seen);
        }

        [Fact]
        public void PoolGoesOnToTheNextItemWhenACallbackThrows()
        {
            ManualResetEvent done = new ManualResetEvent(false);
            using (CustomThreadPool pool = new CustomThreadPool(1))
            {
                // If the exception ended the worker thread, the next item would never run and
                // WaitOne would return false after 5000 ms.
                pool.QueueUserWorkItem(s => { throw new InvalidOperationException("walk failed"); }, null);
                pool.QueueUserWorkItem(s => done.Set(), null);
                Assert.True(done.WaitOne(5000));
            }
        }

        [Fact]
        public void PoolRejectsBadArgumentsAndUseAfterDispose()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new CustomThreadPool(0));
            CustomThreadPool pool = new CustomThreadPool(1);
            Assert.Throws<ArgumentNullException>(() => pool.QueueUserWorkItem(null, null));
            pool.Dispose();
            // After Dispose, queuing throws ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(() => pool.QueueUserWorkItem(s => { }, null));
        }

        [Fact]
        public void CompleteResponseStoresSignalsAndCallsBack()
        {
            IAsyncResult calledWith = null;
            AsyncResult2<string, int> result = new AsyncResult2<string, int>(r => calledWith = r, "state");
            // WaitOne(0) polls without blocking; false shows the handle is not signalled before
            // completion.
            Assert.False(result.AsyncWaitHandle.WaitOne(0));
            result.CompleteResponse(42);
            Assert.Equal(42, result.Response);
            Assert.True(result.IsCompleted);
            Assert.True(result.AsyncWaitHandle.WaitOne(0));
            // The callback receives the result object itself, carrying the state given to the
            // constructor.
            Assert.Same(result, calledWith);
            Assert.Equal("state", calledWith.AsyncState);
        }
    }
}
