// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
// Like Steamworks.NET's dispatcher, a created Callback<T> stays registered and receives every T delivered
// by SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> s_registered = new List<Callback<T>>();

        private readonly DispatchDelegate m_Func;

        private Callback(DispatchDelegate func)
        {
            m_Func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            s_registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param)
        {
            foreach (Callback<T> handler in s_registered.ToArray())
            {
                try
                {
                    handler.m_Func(param);
                }
                catch (Exception e)
                {
                    SteamAPI.ReportHandlerException(e);
                }
            }
        }
    }
}
