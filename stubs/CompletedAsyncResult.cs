/*
 * Helper for the stand-ins of the Xbox 360 console's Guide and LIVE session services: the
 * IAsyncResult that their Begin* methods return. Every operation of the stand-ins completes at
 * once, so the result is already complete and the callback is called before Begin* returns.
 */
using System;
using System.Threading;

namespace Stubs
{
    internal class CompletedAsyncResult : IAsyncResult
    {
        ManualResetEvent waitHandle;

        CompletedAsyncResult(object result, object asyncState)
        {
            Result = result;
            AsyncState = asyncState;
        }

        /// <summary>
        /// What the matching End* method returns.
        /// </summary>
        public object Result { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (waitHandle == null)
                {
                    waitHandle = new ManualResetEvent(true);
                }
                return waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        /// <summary>
        /// Makes a completed result and calls the callback with it at once.
        /// </summary>
        public static IAsyncResult Complete(object result, AsyncCallback callback, object asyncState)
        {
            CompletedAsyncResult asyncResult = new CompletedAsyncResult(result, asyncState);
            if (callback != null)
            {
                callback(asyncResult);
            }
            return asyncResult;
        }

        /// <summary>
        /// Gives the result of an IAsyncResult made by Complete.
        /// </summary>
        public static object End(IAsyncResult result)
        {
            CompletedAsyncResult asyncResult = result as CompletedAsyncResult;
            if (asyncResult == null)
            {
                throw new ArgumentException("The IAsyncResult was not returned by a Begin method of this library.", "result");
            }
            return asyncResult.Result;
        }
    }
}
