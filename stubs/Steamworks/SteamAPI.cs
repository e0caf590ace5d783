// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
// Callbacks queued by the stand-in's API calls are delivered here, as Steam delivers them from RunCallbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static readonly Queue<Action> s_pending = new Queue<Action>();

        // Delivers the callbacks queued before this call to the Callback<T> handlers registered now.
        // Callbacks queued by a handler are delivered by the next call.
        public static void RunCallbacks()
        {
            Action[] batch = s_pending.ToArray();
            s_pending.Clear();
            foreach (Action deliver in batch)
            {
                deliver();
            }
        }

        internal static void Queue<T>(T callbackData) where T : struct
        {
            s_pending.Enqueue(() => Callback<T>.Dispatch(callbackData));
        }

        // Steamworks.NET catches an exception thrown by a callback handler and logs it.
        internal static void ReportHandlerException(Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }
}
