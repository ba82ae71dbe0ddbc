/*
 * Implements IAsyncResult for an operation that always finishes on another thread. The constructor
 * creates an unsignaled ManualResetEvent, and the completing side calls CompleteResponse, which
 * stores the result, sets IsCompleted, signals the handle and invokes the caller's callback.
 * RequestState is an extra slot the owner may fill for its own use.
 */
using System;
using System.Threading;

namespace BradeLin.Async
{
    public class AsyncResult2<StateType, ResponseType> : IAsyncResult
    {
        private StateType _requestState;
        private ResponseType _response;
        private AsyncCallback _callerCallback;
        private object _callerState;
        private bool _isCompleted;
        private ManualResetEvent _waitHandle;

        public AsyncResult2(AsyncCallback callerCallback, object callerState)
        {
            _callerCallback = callerCallback;
            _callerState = callerState;
            _waitHandle = new ManualResetEvent(false);
        }

        #region IAsyncResult Members

        public object AsyncState
        {
            get { return _callerState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
        }

        /// <summary>
        /// The response is stored before the handle is set and before the callback runs on the
        /// completing thread, so waiters and the callback can both read Response; a second call
        /// overwrites it and fires the callback again.
        /// </summary>
        public void CompleteResponse(ResponseType response)
        {
            _response = response;
            _isCompleted = true;
            if (_waitHandle != null)
            {
                _waitHandle.Set();
            }
            if (_callerCallback != null)
            {
                _callerCallback(this);
            }
        }
        #endregion

        public StateType RequestState
        {
            get { return _requestState; }
            set { _requestState = value; }
        }

        public ResponseType Response
        {
            get { return _response; }
        }
    }
}
