// Local stand-in for the Steam client (Steamworks.NET names): asynchronous call results, completed on the next RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Waits for one asynchronous call at a time. Set ties it to a call handle; RunCallbacks then
    /// hands the finished result to the delegate given to Create (or to Set).
    /// </summary>
    public sealed class CallResult<T> : StandInCalls.IResultSink where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate func;
        private SteamAPICall_t hAPICall = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            this.func = func;
        }

        /// <summary>
        /// Waits for hAPICall; a call this object was still waiting for is dropped. A null func
        /// keeps the delegate given to Create.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                this.func = func;

            Cancel();
            this.hAPICall = hAPICall;
            if (hAPICall.m_SteamAPICall != SteamAPICall_t.Invalid.m_SteamAPICall)
                StandInCalls.Listen(hAPICall, this);
        }

        public bool IsActive()
        {
            return hAPICall.m_SteamAPICall != SteamAPICall_t.Invalid.m_SteamAPICall;
        }

        public void Cancel()
        {
            if (IsActive())
                StandInCalls.StopListening(hAPICall);
            hAPICall = SteamAPICall_t.Invalid;
        }

        void StandInCalls.IResultSink.Complete(object result, bool ioFailure)
        {
            hAPICall = SteamAPICall_t.Invalid;
            if (func != null && result is T typed)
                func(typed, ioFailure);
        }
    }

    /// <summary>
    /// The stand-in's queue of asynchronous calls: each call's result is worked out when the call
    /// is made and delivered by the next SteamAPI.RunCallbacks, in the order the calls were made.
    /// </summary>
    internal static class StandInCalls
    {
        internal interface IResultSink
        {
            void Complete(object result, bool ioFailure);
        }

        private static ulong lastCall = 0;
        private static readonly List<KeyValuePair<ulong, object>> finished = new List<KeyValuePair<ulong, object>>();
        private static readonly Dictionary<ulong, IResultSink> listeners = new Dictionary<ulong, IResultSink>();

        /// <summary>Queues a finished call and returns its handle.</summary>
        internal static SteamAPICall_t Finish(object result)
        {
            lastCall++;
            finished.Add(new KeyValuePair<ulong, object>(lastCall, result));
            return new SteamAPICall_t(lastCall);
        }

        internal static void Listen(SteamAPICall_t call, IResultSink sink)
        {
            listeners[call.m_SteamAPICall] = sink;
        }

        internal static void StopListening(SteamAPICall_t call)
        {
            listeners.Remove(call.m_SteamAPICall);
        }

        /// <summary>
        /// Calls made by the delegates run here are delivered on the following RunCallbacks, as
        /// Steam never answers a call within the same frame it was made.
        /// </summary>
        internal static void Dispatch()
        {
            if (finished.Count == 0)
                return;

            List<KeyValuePair<ulong, object>> batch = new List<KeyValuePair<ulong, object>>(finished);
            finished.Clear();
            foreach (KeyValuePair<ulong, object> call in batch)
            {
                IResultSink sink;
                if (!listeners.TryGetValue(call.Key, out sink))
                    continue;
                listeners.Remove(call.Key);
                sink.Complete(call.Value, false);
            }
        }

        internal static void Clear()
        {
            finished.Clear();
            listeners.Clear();
        }
    }
}
